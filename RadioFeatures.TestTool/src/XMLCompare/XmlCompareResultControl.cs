using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RadioFeatures.TestTool.XMLCompare
{
    /// <summary>
    /// Shows the rows of an XML compare: level, path, old and new value.
    /// </summary>
    public class XmlCompareResultControl : Window
    {
        public XmlCompareResultControl(IList<XMLCompareResultForGUI> results)
        {
            Title = "XML Compare Result (" + results.Count + ")";
            Width = 1000;
            Height = 600;
            Content = new DataGrid { ItemsSource = new List<XMLCompareResultForGUI>(results), IsReadOnly = true, AutoGenerateColumns = true };
        }
    }
}
