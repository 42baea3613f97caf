/*
 * Sets a choice field on a CP record from the feature identifiers of the BL record's product line.
 * The CP side supplies a block name: the record's own name, or for a list entry its owning
 * record's name, passed through RemoveLastIndex. The BL side supplies its parent record-set name.
 * The first feature identifier that matches both writes its mapped value into the CP field named
 * after that identifier.
 */
using System;
using System.Globalization;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Interface;
using BL.Compile.Interface.Resolver;
using BL.Compile.Metadata;
using BL.Compile.Metadata.Service;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Service.Classifier
{
    [CPStructureClassifierAttribute(ProductFamily.ALL, "")]
    static public class DefaultCPRecordClassifier
    {
        /// <summary>
        /// Only records and list entries are accepted; any other container throws, so callers must
        /// pass one of those two kinds.
        /// </summary>
        internal static string GetBlockName(ICPFieldContainer cpItem)
        {
            if (cpItem is ICPRecord)
            {
                return (cpItem as ICPRecord).Name.RemoveLastIndex();
            }
            else if (cpItem is ICPListEntry)
            {
                return (cpItem as ICPListEntry).Parent.Name.RemoveLastIndex();
            }
            else
            {
                throw new Exception("incorrect type..");
            }
        }

        #region Classifier "Default_Classify_By_ChoiceMap"
        public static void ClassifyCPStructureByIdentifiers_ByChoiceMap(IRecord blRec, ICPFieldContainer cpRec)
        {
            bool matchedChoice = false;
            string blockName = GetBlockName(cpRec);
            string recSetName = blRec.Parent.Name;

            // Identifiers are checked in list order, and after a match the return at the top of
            // the next pass ends the scan, so only the first match is written. Example: an
            // identifier for the record's block whose map has SetName equal to the parent set and
            // Value "2" sets its field to 2.
            foreach (var featureid in CompileMetadataServiceSingleton.Instance.GetCompileSettingService(blRec.Document.ProductLine).GetFeatureIdentifierList())
            {
                if (matchedChoice)
                {
                    return;
                }

                if (featureid.BlockName == blockName)
                {
                    foreach (var fsm in featureid.FeatureSetMapList)
                    {
                        if (fsm.SetName == recSetName)
                        {
                            cpRec[featureid.Name].CPValue = Convert.ToInt64(fsm.Value, CultureInfo.InvariantCulture);
                            matchedChoice = true;
                            break;
                        }
                    }
                }
            }
        } 
        #endregion
    }
}
