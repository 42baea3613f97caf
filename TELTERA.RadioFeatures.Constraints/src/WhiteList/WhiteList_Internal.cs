/*
 * Validates the white-list app records. A record-set check reports every record whose label, ID,
 * version and hash repeat those of an earlier record. A per-field check requires all four of those
 * fields to be non-empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pritatro.Common.CustomException;
using BL.Core.Interface;
using TELTERA.RadioFeatures.Consts;
using RFResourceRepository;

namespace TELTERA.RadioFeatures.Constraints.WhiteList
{
    [ConstraintSettingClass("WhiteApp", ConstraintLevel.InternalCrossColumnBasedSharing)]
    public static class WhiteList_Internal
    {
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERANodeName.RecSet)]
        [ReferSet(TELTERANodeName.WhiteApp)]
        public static bool conWhiteListFileValidity(INode self)
        {
            IRecSet recSet = self as IRecSet;
            StringBuilder sb = new StringBuilder();
            Dictionary<string, string> WhiteList = new Dictionary<string, string>();
            string bufferString = "";
            string recNum = "";

            foreach (IRecord record in recSet)
            {
                // Record numbers are reported 1-based, so RecNum 0 appears as record 1.
                recNum = (record.RecNum+1).ToString();
                string label = (record.GetField(TELTERAWhiteListConsts.WhiteListLabel) as IStrField).Value;
                string id = (record.GetField(TELTERAWhiteListConsts.WhiteListID) as IStrField).Value;
                string version = (record.GetField(TELTERAWhiteListConsts.WhiteListVersion) as IStrField).Value;
                string hash = (record.GetField(TELTERAWhiteListConsts.WhiteListHash) as IStrField).Value;
                // Length prefixes keep keys distinct when values contain spaces: label "a b" with
                // ID "c" gives "3:a b 1:c ...", while label "a" with ID "b c" gives "1:a 3:b c
                // ...". Null and empty values produce the same key. The hash needs no prefix
                // because it comes last.
                string concatString = (label ?? "").Length + ":" + label + " " + (id ?? "").Length + ":" + id + " " + (version ?? "").Length + ":" + version + " " + hash;
                

                // The dictionary keeps the first record number for each key, so every later
                // duplicate is reported against that first record. For example, identical records
                // 1, 3 and 5 give one line for 1 and 3 and another for 1 and 5.
                if (WhiteList.TryGetValue(concatString, out bufferString))
                {
                    //Record 1 and 2 have the same label, ID, version and hash defined.
                    bufferString = string.Format(RFResources.WhiteList_Already_Exists_MSG, bufferString, recNum);
                    sb.AppendLine(bufferString);

                }
                else
                {
                    //Add current rec to the dictionary.
                    WhiteList.Add(concatString, recNum);
                }
            }

                if (sb.Length > 0)
            {
                // Strips the newline that AppendLine added after the last message line.
                self.SendInvalidError(CPSErrorCodes.PBBWHITELISTAPPALREADYEXISTS, sb.ToString().Substring(0, sb.Length - Environment.NewLine.Length));
                return false;
            }

            return true;
        }

        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERAWhiteListConsts.WhiteListLabel)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERAWhiteListConsts.WhiteListID)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERAWhiteListConsts.WhiteListVersion)]
        [HostNode(ConstraintJsonKeyDef.ConJsonKey_Validity, TELTERAWhiteListConsts.WhiteListHash)]
        [ReferSet(TELTERANodeName.WhiteApp)]
        public static bool conWhiteListLabelValidity(INode self)
        {
            if (string.IsNullOrEmpty((self as IStrField).Value))
            {
                self.SendInvalidError(CPSErrorCodes.MANDATORY_FIELD_MISSED);
                return false;
            }
            return true;
        }
    }
}
