/*
 * Modal dialog for picking a version of a given product family. The family is handed to the view
 * model before the view is built and bound; the caller reads the chosen version and the
 * DialogResult after the dialog closes.
 */
using System.Windows.Forms;
using System.Windows;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Operations;
using Client.Controller;
using Client.Lib;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Client.Commands
{
    public partial class SelectCPVersion : Window
    {
        public DialogResult Result
        {
            get { return result; }
        }

        private SelectCPVersionViewModel _viewModel = new SelectCPVersionViewModel();

        /// <summary>
        /// Cancel is the default, so closing without the Select button reports Cancel.
        /// </summary>
        private DialogResult result = System.Windows.Forms.DialogResult.Cancel;

        public SelectCPVersion(Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily)
        {
            _viewModel.CurProductFamily = productFamily;
            InitializeComponent();
            this.DataContext = _viewModel;
        }

        public string SelectedCPVersion
        {
            // Returns an empty string rather than null when nothing was chosen.
            get { return _viewModel.SelectedCPVersion; }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            result = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
            result = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }
}
