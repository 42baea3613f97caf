/*
 * A window lets the user pick one of four command names from a list and confirm or cancel. The
 * view model supplies the choices and holds the selected string, which the window reads back and
 * maps to a JType. After the window closes, a caller reads Result and CurJobType.
 */
using System.Windows;
using Client.Lib;
using System.Collections.ObjectModel;

using System.Windows.Forms;
using Client.Controller;
using RadioFeatures.TestTool;
using System;
using System.Windows.Controls;

namespace Client.Commands.UINotifier {
    /// <summary>
    /// SelectCMDBLLCommand.xaml 的交互逻辑
    /// </summary>
    public partial class SelectCMDBLLCommand : Window {
        public DialogResult Result { get { return result; } }


        SelectCMDBLLCommandViewModel _viewModel = new SelectCMDBLLCommandViewModel();
        /// <summary>
        /// Starts as Cancel, so closing the window any way other than the Select button reports
        /// Cancel.
        /// </summary>
        DialogResult result = System.Windows.Forms.DialogResult.Cancel;

        public SelectCMDBLLCommand() {
            InitializeComponent();
            this.DataContext = _viewModel;
        }


        /// <summary>
        /// 当前命令信息
        /// </summary>
        public JType CurJobType {
            get {
                JType curCommandType = default(JType);
                // The comparison is case-sensitive against the strings added in
                // SelectCommandChoices, so both lists must stay in step. A null or unmatched
                // selection yields default(JType); for example, pressing Select with nothing
                // chosen gives OK with that default value.
                if(_viewModel.SelectedCommand == "Read")
                    curCommandType = JType.Read;
                else if(_viewModel.SelectedCommand == "Write")
                    curCommandType = JType.Write;
                else if(_viewModel.SelectedCommand == "Create")
                    curCommandType = JType.Create;
                else if(_viewModel.SelectedCommand == "Version")
                    curCommandType = JType.Version;
                return curCommandType;
            }
        }


        /// <summary>
        /// 选择按钮
        /// </summary>
        private void Select_Click(object sender, RoutedEventArgs e) {
            // Set before Close so the value is already in place when the window has closed.
            result = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            result = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
    }


    public  class SelectCMDBLLCommandViewModel : ObservableObject {
        private ObservableCollection<string> selectCommandChoices = new ObservableCollection<string>();
        public ObservableCollection<string> SelectCommandChoices {
            get {
                // Filled lazily on first read, in the order Version, Read, Write, Create. Because
                // the check is on Count, an emptied collection is refilled on the next read.
                if(selectCommandChoices.Count == 0) {
                    selectCommandChoices.Add("Version");
                    selectCommandChoices.Add("Read");
                    selectCommandChoices.Add("Write");
                    selectCommandChoices.Add("Create");
                }
                return selectCommandChoices;
            }
        }

        private string selectedCommand;
        public string SelectedCommand {
            get {
                return selectedCommand;
            }
            set {
                selectedCommand = value;
                // The name string must match the property name for the change notification to
                // reach bindings.
                RaisePropertyChanged("SelectedCommand");
            }
        }

    }
}
