/*
 * Two always-enabled commands that run a reference-relationship analysis and show its printed
 * result in a non-modal window owned by the main window. Both follow the same sequence: build raw
 * data for a PAC type, set up the set paths, run Analysis, then read PrintResult. They differ only
 * in the PAC type and in which set-path method they call.
 */
using Client.Controller;
using UI.Lib;
using BL.Core.Interface;
using BL.RadioDataHandler.Factory;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Service;
using BL.RadioDataHandler;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Windows;

using System.Windows.Forms;
using BL.OperationsForTest;

namespace Client.Commands.BEdit
{
    /// <summary>
    /// ASTRO variant: raw data comes from PACType.Pritatro, with the ASTRO set paths.
    /// </summary>
    public class CmdASTROReferRelationshipAnalysis : IMenuCommand
    {
        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            RelationshipRawAnalysis referAnalysis = new RelationshipRawAnalysis();
            referAnalysis.CreateRawData(PACType.Pritatro);
            // Set paths are created after the raw data and before Analysis; the steps run in that
            // order.
            referAnalysis.CreateSetPathForASTRO();
            referAnalysis.Analysis();

            ResultWindow resultWindow = new ResultWindow("ASTRO relatonship Data");
            resultWindow.Owner = PureUIControllerSingleTon.Instance.MainWindow;

            resultWindow.DisplayString = referAnalysis.PrintResult();
            // Show is non-modal, so the command returns while the window stays open.
            resultWindow.Show();
        }
    }


    /// <summary>
    /// PCR variant: raw data comes from PACType.Flash, with the PCR set paths.
    /// </summary>
    public class CmdPCRReferRelationshipAnalysis : IMenuCommand
    {
        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            RelationshipRawAnalysis referAnalysis = new RelationshipRawAnalysis();
            referAnalysis.CreateRawData(PACType.Flash);
            referAnalysis.CreateSetPathForPCR();
            referAnalysis.Analysis();

            ResultWindow resultWindow = new ResultWindow("PCR relatonship Data");
            resultWindow.Owner = PureUIControllerSingleTon.Instance.MainWindow;

            resultWindow.DisplayString = referAnalysis.PrintResult();
            resultWindow.Show();
        }

        
    }
}
