/*
 * Menu command that runs a scripted check against the current document. The document becomes the
 * testing document, two conventional personality fields are set to fixed values, a reference field
 * is pointed at the MDCSystems set with a UUID, and the test asserts that a related field is
 * editable. Paths carry a /Configs[0] prefix when the document is in the default mode and start at
 * ConventionalPersonality otherwise.
 */
using System;
using System.Linq;
using BL.Core.Interface;
using BL.Core.Service;
using BL.Operations;
using BL.OperationsForTest;
using Client.Controller;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.CommonError;
using Pritatro.CommonCPS.Server.EntityModel;
using RadioFeatures.TestTool;
using Pritatro.CommonCPS.Server.Utility;
using BL.Compile.Metadata;

namespace Client.Commands.DocTest
{
    public class CmdCurReferSetTest : IMenuCommand
    {
        #region ICommand Members

        public bool CanAction()
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
                return false;
            else
                return true;
  

        }

        public void DoAction(object arg)
        {
            if (PureUIControllerSingleTon.Instance.BLDocument.DocMode == DocMode.Default)
            {
                // A fresh GUID is the fallback reference value; it is replaced below only when an
                // MDCSystems record set is found.
                string uuid = Guid.NewGuid().ToString("D");

                // After this call, TestUtility path lookups and TestUtility.TestingDocument act on
                // the document passed here.
                TestUtility.ReplaceTestingDocument(PureUIControllerSingleTon.Instance.BLDocument, false);


                // Define The RadioInfo System
                
                IRecSet mdcSystemRecSet = TestUtility.GetRecSetByPath("/Configs[0]/MDCSystems");
                if (mdcSystemRecSet != null)
                {
                    // An empty MDCSystems set gets one default record so the reference has an
                    // existing target; otherwise the first record's UUID is reused.
                    if (mdcSystemRecSet.Count() == 0)
                    {
                        uuid = TestUtility.AppendOneDefaultRecord("/Configs[0]/MDCSystems").UUID;
                    }
                    else 
                    {
                        uuid = TestUtility.GetUuidFromRecord(mdcSystemRecSet[0]);
                    }
                }


                // make the editable to default value
                TestUtility.SetFieldValue("/Configs[0]/ConventionalPersonality[0]/CP_SELECT5CHAN", "StrValue", "False");
                TestUtility.SetFieldValue("/Configs[0]/ConventionalPersonality[0]/CP_PERSTYPE", "StrValue", "ANLGCONV");


                // Set current refed is  "MDCSystems"
                string pathTempPath =  "/Configs[0]/ConventionalPersonality[0]/CP_TXSIGSYSIT";
                // rf1 is used without a null check, so this path must name a reference field that
                // exists in the document.
                IRefField rf1 = TestUtility.TestingDocument.Root.GetField(pathTempPath) as IRefField;
                rf1.CurReferSetType = "MDCSystems";
                rf1.Value = uuid;
                
                // test if edtiable node is editable
                TestUtility.Assert("/Configs[0]/ConventionalPersonality[0]/CP_RPTACID", "Editable", true);
            }
            else
            {
                // Outside the default mode no MDCSystems record is looked up, so the reference
                // value here is always a new GUID.
                string uuid = Guid.NewGuid().ToString("D");

                TestUtility.ReplaceTestingDocument(PureUIControllerSingleTon.Instance.BLDocument, false);


                // make the editable to default value
                TestUtility.SetFieldValue("/ConventionalPersonality[0]/CP_SELECT5CHAN", "StrValue", "False");
                TestUtility.SetFieldValue("/ConventionalPersonality[0]/CP_PERSTYPE", "StrValue", "ANLGCONV");


                // Set current refed is  "MDCSystems"
                string pathTempPath = "ConventionalPersonality[0]/CP_TXSIGSYSIT";
                IRefField rf1 = TestUtility.TestingDocument.Root.GetField(pathTempPath) as IRefField;
                rf1.CurReferSetType = "MDCSystems";
                rf1.Value = uuid;

                // test if edtiable node is editable
                TestUtility.Assert("/ConventionalPersonality[0]/CP_RPTACID", "Editable", true);
            }
        }

        #endregion


    }
}
