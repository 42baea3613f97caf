/*
 * Builds a one-row dialog whose text box holds the case path. The browse button fills the box from
 * an open-file dialog. The Debug button closes the dialog with true only when the box is not
 * empty, and Cancel closes it with false through IsCancel.
 */
using System.Windows;
using System.Windows.Controls;

namespace RadioFeatures.TestTool.UIControls
{
    /// <summary>
    /// Asks for the file of a failed test case; DebugFailedCasePath is the chosen file once ShowDialog gives true.
    /// </summary>
    public class DebugFailedTestCase : Window
    {
        private readonly TextBox _pathBox = new TextBox { Width = 400 };

        public DebugFailedTestCase()
        {
            Title = "Debug Failed Test Case";
            SizeToContent = SizeToContent.WidthAndHeight;

            Button browse = new Button { Content = "...", Margin = new Thickness(5, 0, 0, 0) };
            browse.Click += (s, e) =>
            {
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Test case (*.case)|*.case|All files (*.*)|*.*" };
                // When the file dialog is cancelled, the box keeps whatever text it had.
                if (dialog.ShowDialog(this) == true)
                    _pathBox.Text = dialog.FileName;
            };
            Button ok = new Button { Content = "Debug", IsDefault = true, Margin = new Thickness(5, 0, 0, 0) };
            // Setting DialogResult closes the window, so an empty box closes it with false, just
            // as Cancel does.
            ok.Click += (s, e) => DialogResult = !string.IsNullOrEmpty(DebugFailedCasePath);
            Button cancel = new Button { Content = "Cancel", IsCancel = true, Margin = new Thickness(5, 0, 0, 0) };

            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(10) };
            panel.Children.Add(new Label { Content = "Failed case" });
            panel.Children.Add(_pathBox);
            panel.Children.Add(browse);
            panel.Children.Add(ok);
            panel.Children.Add(cancel);
            Content = panel;
        }

        public string DebugFailedCasePath
        {
            get { return _pathBox.Text; }
        }
    }
}
