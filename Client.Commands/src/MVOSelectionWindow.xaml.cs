/*
 * Dialog for choosing an MVO. Construction first shows a modal product-line picker, then copies
 * its product family and region into the view model and binds it. Select runs the selection
 * command on the assembled entry when isDefault is true and closes with OK. Cancel closes with
 * Cancel, and the string button runs the serialization command without closing.
 */
using System.Windows;
using System.Windows.Controls;
using Pritatro.CommonCPS.Server.EntityModel;
using Client.Lib;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.OperationsForTest;
using System.Xml.Serialization;
using Client.Controller;
using Client.Commands.AFile;
using System.Windows.Forms;
using RMCBLL;

namespace Client.Commands
{
    public partial class MVOSelectionWindow : Window
    {
        /// <summary>
        /// Starts as Cancel, so closing the window any other way reports Cancel.
        /// </summary>
        private DialogResult result = System.Windows.Forms.DialogResult.Cancel;
        public DialogResult Result { get { return result; } }

        private MVOSelectionViewModel _viewModel = new MVOSelectionViewModel();
        public MVOSelectionViewModel ViewModel { get { return _viewModel; } }

        public MVOSelectionWindow()
        {
            this.isDefault = true;
            InitializeComponent();

            SelectProductLine selectCPSRadioForm = new SelectProductLine();
            selectCPSRadioForm.ShowDialog();

            // If the picker is cancelled, the constructor returns before DataContext is set,
            // leaving the view model's family and region at their defaults.
            if (selectCPSRadioForm.Result == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            _viewModel.curProductFamily = selectCPSRadioForm.CurProductFamily;
            _viewModel.curRegion = selectCPSRadioForm.CurRegion;

            this.DataContext = _viewModel;
            _viewModel.SelfWindow = this;
        }

        /// <summary>
        /// Set to true in the constructor. When false, Select closes with OK without running the
        /// selection command.
        /// </summary>
        public bool isDefault
        {
            get;
            set;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            result = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void Select_Click(object sender, RoutedEventArgs e)
        {
            if (this.isDefault)
            {
                // SelectedMVO is rebuilt on each read, so CanExecute and Execute receive separate
                // entry objects built from the same state.
                if (_viewModel.MVOSelectedCommand.CanExecute(_viewModel.SelectedMVO))
                {
                    _viewModel.MVOSelectedCommand.Execute(_viewModel.SelectedMVO);
                }
            }

            result = System.Windows.Forms.DialogResult.OK;

            this.Close();
        }

        private void MVOStringButton_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel.MVOSerializedStringCommand.CanExecute(_viewModel.SelectedMVO))
            {
                _viewModel.MVOSerializedStringCommand.Execute(_viewModel.SelectedMVO);
            }
        }

    }

}
