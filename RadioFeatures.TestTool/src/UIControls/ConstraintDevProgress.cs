using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace RadioFeatures.TestTool.UIControls
{
    /// <summary>
    /// The progress of a product family's constraint cases: how many of its cases (the cases whose path names the
    /// family) were run, passed and failed in the last run.
    /// </summary>
    public class ConstraintDevProgress : Window
    {
        public ConstraintDevProgress(ProductFamily productFamily)
        {
            Title = "Constraint Dev Progress - " + productFamily;
            SizeToContent = SizeToContent.WidthAndHeight;

            string family = productFamily.ToString();
            var cases = TestController.Instance.Results
                .Where(r => r.CasePath != null && r.CasePath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Contains(family))
                .ToList();
            int passed = cases.Count(r => r.Passed);

            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "Cases run: " + cases.Count });
            panel.Children.Add(new TextBlock { Text = "Passed: " + passed });
            panel.Children.Add(new TextBlock { Text = "Failed: " + (cases.Count - passed) });
            panel.Children.Add(new ListBox { ItemsSource = cases.Where(r => !r.Passed).Select(r => r.CaseName + ": " + r.Message).ToList(), MaxHeight = 300 });
            Content = panel;
        }
    }
}
