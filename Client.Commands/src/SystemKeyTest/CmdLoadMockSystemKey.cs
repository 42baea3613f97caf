/*
 * Menu command, always enabled, that opens the LoadSystemKey window without blocking, owned by the
 * main window.
 */
using System.Windows;
using Client.Controller;
using RadioFeatures.TestTool;
using RadioFeatures.TestTool.UIControls;
using Client.Lib;


namespace Client.Commands.SystemKeyTest {
    //加载虚拟的密钥
    public class CmdLoadMockSystemKey : IMenuCommand {
        #region Implementation of IMenuCommand


        public void DoAction(object arg) {
            Window form = new LoadSystemKey();
            // An owned window stays above the main window and closes with it; Show returns at
            // once.
            form.Owner = PureUIControllerSingleTon.Instance.MainWindow;
            form.Show();
        }

        public bool CanAction() {
            return true;
        }

        #endregion
    }
}
