using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BL.Core.Interface;

namespace ASTRO.RadioFeatures.TestCaseHelper
{
    /// <summary>
    /// Shows the result of a document compare, one row a changed property (node, property, old and new value);
    /// after a recording also the steps recorded, which it saves as a test case file (*.case).
    /// </summary>
    public class TestCaseHelperWindow : Window
    {
        private readonly DataGrid _grid = new DataGrid { IsReadOnly = true, AutoGenerateColumns = true };
        private readonly DockPanel _root = new DockPanel();

        /// <param name="isCompileCompare">true: the compare of a compile round trip; false: of a recording</param>
        public TestCaseHelperWindow(bool isCompileCompare)
        {
            Title = isCompileCompare ? "Compile Compare Result" : "Recording Result";
            Width = 1000;
            Height = 600;
            _root.Children.Add(_grid);
            Content = _root;
        }

        /// <param name="compareResult">the changed nodes</param>
        /// <param name="withRecordedSteps">show the steps of RecordingLog too, and offer to save them as a case</param>
        public void InitCompareResult(IList<CompareResult> compareResult, bool withRecordedSteps)
        {
            _grid.ItemsSource = (compareResult ?? new List<CompareResult>())
                .SelectMany(r => (r.NewValues ?? new Dictionary<string, object>()).Keys
                    .Union((r.OldValues ?? new Dictionary<string, object>()).Keys)
                    .Select(key => new
                    {
                        Node = r.Node == null ? string.Empty : r.Node.FullName,
                        Property = key,
                        OldValue = Value(r.OldValues, key),
                        NewValue = Value(r.NewValues, key)
                    }))
                .ToList();

            if (!withRecordedSteps)
                return;

            List<string> steps = RecordingLog.RecordedSteps.ToList();
            Button save = new Button { Content = "Save case...", Margin = new Thickness(5) };
            save.Click += (s, e) =>
            {
                Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog { Filter = "Test case (*.case)|*.case", DefaultExt = ".case" };
                if (dialog.ShowDialog(this) == true)
                    File.WriteAllLines(dialog.FileName, steps);
            };
            StackPanel stepsPanel = new StackPanel();
            stepsPanel.Children.Add(new ListBox { ItemsSource = steps, MaxHeight = 200 });
            stepsPanel.Children.Add(save);
            DockPanel.SetDock(stepsPanel, Dock.Bottom);
            _root.Children.Insert(0, stepsPanel);
        }

        private static string Value(IDictionary<string, object> values, string key)
        {
            object value;
            return values != null && values.TryGetValue(key, out value) ? System.Convert.ToString(value) : string.Empty;
        }
    }
}
