/*
 * Sub-command that writes the MVOEntry passed as its argument to an XML file and then opens a
 * window on that same file, owned by the main window.
 */
using System.Windows;
using ASTRO.RadioFeatures.TestCaseHelper;
using BL.Core.Interface;
using Client.Controller;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Client.Commands.ConstraintTest
{
    public class CmdMVOSerializedString : ISubCommand
    {

        #region ISubCommand Members

        public void DoAction(object arg)
        {
            var mvo = arg as MVOEntry;

            // The path is relative, so the temp folder is resolved against the current working
            // directory, and the window below reads the same literal path, so the two strings must
            // stay in step.
            SerializerUtility.SerializeToXmlFile("temp\\MVOSerializedXmlFile.xml", typeof(MVOEntry), mvo);

            Window w = new WindowShowTempMethod("temp\\MVOSerializedXmlFile.xml");

            w.Owner = PureUIControllerSingleTon.Instance.MainWindow;
            w.Show();
        }

        #endregion

        #region IMenuCommand Members

        public bool CanAction()
        {
            return true;
        }
        #endregion
    }
}
