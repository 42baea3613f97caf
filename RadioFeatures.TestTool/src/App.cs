using System;
using System.Windows;

namespace RadioFeatures.TestTool
{
    /// <summary>
    /// The test tool's start: one main window, which every command reaches through PureUIControllerSingleTon.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.Run(new MainWindow());
        }
    }
}
