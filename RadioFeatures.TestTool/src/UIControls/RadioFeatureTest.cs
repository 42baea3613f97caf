/*
 * Builds the tool bar and the result grid of the constraint test window. The grid is bound to
 * TestController.Instance.Results, an observable collection, so each result a run adds appears
 * without rebinding. Case list and Dev progress look their command up by name and pass it the
 * current results or the chosen product family. Every button action goes through Try, which shows
 * the message of any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace RadioFeatures.TestTool.UIControls
{
    /// <summary>
    /// The constraint test window: runs the cases of a folder on the current document through TestController and
    /// lists their results; exports the list of cases and shows the progress of a product family's cases through
    /// the sub-commands of Client.Commands (ExportCaseListCmd, CmdTestCaseDevProgressReport).
    /// </summary>
    public class RadioFeatureTest : Window
    {
        /// <summary>
        /// The default is a relative folder, which Directory.GetFiles resolves against the
        /// process's current directory.
        /// </summary>
        private readonly TextBox _folderBox = new TextBox { Width = 400, Text = "TestCases" };
        private readonly ComboBox _familyBox = new ComboBox { Width = 150 };

        public RadioFeatureTest()
        {
            Title = "Radio Feature Test";
            Width = 900;
            Height = 600;

            Button run = new Button { Content = "Run", Margin = new Thickness(5, 0, 0, 0) };
            run.Click += (s, e) => Try(() => TestController.Instance.RunCases(_folderBox.Text));
            Button export = new Button { Content = "Case list", Margin = new Thickness(5, 0, 0, 0) };
            // ToList hands the command a new list, so a later run that clears Results does not
            // change what it received.
            export.Click += (s, e) => Try(() => TestCommandUtility.GetCommandByName("ExportCaseListCmd").Execute(TestController.Instance.Results.ToList()));
            // The box lists every ProductFamily value, and index 0 is selected so that a family is
            // chosen before the first click.
            _familyBox.ItemsSource = Enum.GetValues(typeof(ProductFamily));
            _familyBox.SelectedIndex = 0;
            Button progress = new Button { Content = "Dev progress", Margin = new Thickness(5, 0, 0, 0) };
            progress.Click += (s, e) => Try(() => TestCommandUtility.GetCommandByName("CmdTestCaseDevProgressReport").Execute(_familyBox.SelectedItem));

            StackPanel bar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(5) };
            bar.Children.Add(new Label { Content = "Cases" });
            bar.Children.Add(_folderBox);
            bar.Children.Add(run);
            bar.Children.Add(export);
            bar.Children.Add(_familyBox);
            bar.Children.Add(progress);

            DataGrid results = new DataGrid { ItemsSource = TestController.Instance.Results, IsReadOnly = true, AutoGenerateColumns = true };
            DockPanel root = new DockPanel();
            // The bar docks at the top, and the grid, added last, fills the rest because DockPanel
            // fills its last child by default.
            DockPanel.SetDock(bar, Dock.Top);
            root.Children.Add(bar);
            root.Children.Add(results);
            Content = root;
        }

        /// <summary>
        /// Runs a button action and shows any exception's message in a box owned by this window, so
        /// one failing command does not end the window.
        /// </summary>
        private void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Title);
            }
        }
    }
}
