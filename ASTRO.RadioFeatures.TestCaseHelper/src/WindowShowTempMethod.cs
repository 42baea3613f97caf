using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace ASTRO.RadioFeatures.TestCaseHelper
{
    /// <summary>
    /// Shows a text file (an object serialized for a test case) read-only, to copy from.
    /// </summary>
    public class WindowShowTempMethod : Window
    {
        public WindowShowTempMethod(string filePath)
        {
            Title = filePath;
            Width = 800;
            Height = 600;
            Content = new TextBox
            {
                Text = File.ReadAllText(filePath),
                IsReadOnly = true,
                FontFamily = new System.Windows.Media.FontFamily("Consolas"),
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
            };
        }
    }
}
