/*
 * Reports which options the current document's changes need. It takes the document's change log,
 * reloads the UI, asks MVOProvider for the minimum option set per changed record, and lists every
 * enabled option ID under a Used Features heading. For ASTRO only, it also asks MVOProvider for
 * messages about mismatched options based on the collected ASTRO IDs and lists them under Disabled
 * Features. The text is shown in a non-modal result window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Client.Controller;
using System.Windows.Forms;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using CommonUtility;
using BL.OperationsForTest;

namespace Client.Commands.AFile
{
    public class CmdMinimumOptionTest : IMenuCommand
    {
        #region IMenuCommand Members

        public void DoAction(object arg)
        {
            IBLDocument doc = PureUIControllerSingleTon.Instance.BLDocument;

            DocChangedLog docChangedLog = doc.GetDocChangedLog();
             
            PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(doc);

            List<IRecord> listAllRecords = new List<IRecord>();
            listAllRecords.AddRange(docChangedLog.AddRecods.Values);
            listAllRecords.AddRange(docChangedLog.ValueChangeRecords.Values);

           
            //receive all indication.

            PACType curPACType = PureUIControllerSingleTon.Instance.CurPACType;

            // Results are keyed by record, so an option enabled for several records appears once
            // per record, both in the report and in usedOptionIDsForEntireDoc.
            Dictionary<IRecord, OptionsCollection> optionCollectionPerRec= 
                            BL.Operations.MVOProvider.SingleInstance.EvalutationMinimumOptionPerRecord(curPACType, docChangedLog);

            StringBuilder builder = new StringBuilder();
            builder.Append("[Used Features:]");
           

            List<ASTRO_OptionIDs> usedOptionIDsForEntireDoc = new List<ASTRO_OptionIDs>();
            foreach (KeyValuePair<IRecord, OptionsCollection> recPair in optionCollectionPerRec)
            {
                OptionsCollection optionColPerRec = recPair.Value; 
                foreach(OptionDesItem optionItem in optionColPerRec.OptionsList)
                {
                    if (optionItem.OptionStatus == OptionStatusEnum.Enabled)
                    {
                        builder.Append(System.Environment.NewLine);
                        // ASTRO and ASTRO25_R2 options are cast to ASTRO_OptionIDDefinition and
                        // also collected for the disabled-feature check. PCR options only go into
                        // the text, and any other PAC type adds a bare line break with no ID.
                        if (PureUIControllerSingleTon.Instance.CurPACType == PACType.ASTRO || PureUIControllerSingleTon.Instance.CurPACType == PACType.ASTRO25_R2)
                        {
                            builder.Append("   " + (optionItem.OptionID as Pritatro.CommonCPS.Server.EntityModel.GenericModel.ASTRO_OptionIDDefinition).OptionID.ToString());
                            usedOptionIDsForEntireDoc.Add((optionItem.OptionID as Pritatro.CommonCPS.Server.EntityModel.GenericModel.ASTRO_OptionIDDefinition).OptionID);
                        }
                        else if (PureUIControllerSingleTon.Instance.CurPACType == PACType.PCR)
                        {
                            builder.Append("   " + (optionItem.OptionID as  Pritatro.CommonCPS.Server.EntityModel.GenericModel.PCR_OptionIDDefinition).OptionID.ToString());
                        }
                    }
                }
            }
            // Only PACType.ASTRO gets the disabled-feature section; for ASTRO25_R2 the collected
            // IDs are not used here.
            if (PureUIControllerSingleTon.Instance.CurPACType == PACType.ASTRO )
            {
                List<string> hintMessageInfoForDisabledFeatures = BL.Operations.MVOProvider.SingleInstance.GetMessageForMismatchedOptions(doc, usedOptionIDsForEntireDoc);
                builder.Append(System.Environment.NewLine);
                builder.Append("[Disabled Features:]");
                foreach (string messageInfo in hintMessageInfoForDisabledFeatures)
                {
                    builder.Append(System.Environment.NewLine);
                    builder.Append("   " + messageInfo);
                }
            }
            ResultWindow window = new ResultWindow(builder.ToString());
            window.Title = "Minimum option test";
            window.Owner = PureUIControllerSingleTon.Instance.MainWindow;
            window.DisplayString = builder.ToString();
            window.Show();
        }


        /// <summary>
        /// Only a loaded document is required; DoAction reads its change log without any further
        /// check.
        /// </summary>
        public bool CanAction()
        {
            return PureUIControllerSingleTon.Instance.BLDocument != null;
        }

        #endregion
    }
}
