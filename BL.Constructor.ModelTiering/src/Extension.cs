using BL.Constructor.Attribute;
using BL.Core.Interface;
using EM=Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using CDB = Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Constructor.ModelTiering
{
    public static class Extension
    {
        public static bool IsCommonField(this string fieldName)
        {
            return (fieldName == "SetName" || fieldName == "Comments" || fieldName == "LastModifiedDate");
        }

        public static IList<BL.Core.Interface.IField> SearchAll(this IRecSet recSet, string fieldName)
        {
            IList<IField> fieldColl = new List<IField>();
            for (int i = 0; i < recSet.TotalNum; i++)
            {
                var curRecord = (INodePath)recSet[i];
                var curField = curRecord.GetField(fieldName);
                if (curField != null)
                {
                    fieldColl.Add(curField);
                }
            }
            return fieldColl;
        }

        public static void SetOriginalVersion(this IBLDocument doc, CDB.PACType curPac)
        {
            using (var visitor = new SetFieldOriginalVersionVisitor(curPac))
            {
                doc.Root.AcceptStructureOnly(visitor);
            }

            // CC set
            if (doc.ConfigurationSet != null)
            {
                SetRecsetOriginalVersion((doc.ConfigurationSet as IRecSetInternal).DefRecord);
            }

            // RC set
            if (doc.RadioSet != null)
            {
                SetRecsetOriginalVersion((doc.RadioSet as IRecSetInternal).DefRecord);
            }
        }

        private static void SetRecsetOriginalVersion(INode defRecord)
        {
            if (defRecord.Children == null || defRecord.Children.Length == 0)
                return;
            // Step 1: Setup Original Version on Deeper Child RecSet
            foreach (var childNode in defRecord.Children)
            {
                if (childNode is IRecSet)
                {
                    SetRecsetOriginalVersion((childNode as IRecSetInternal).DefRecord);
                }
            }

            // Step 2: Setup current RecSet
            string recsetOriginalversion = string.Empty;

            // Loop each child :
            // Case 1: ignore Comment, SetName
            // Case 2: compare its original version with recsetOriginalversion of current node, once find the smaller one, replace original version to be that
            // Finally : set the original version on the RecSet
            foreach (var curChildNode in defRecord.Children)
            {
                // Bypass common field like Comment, Setname
                if (curChildNode.Name.IsCommonField())
                    continue;

                var curMO = curChildNode.OriginalVersion;
                if(!string.IsNullOrEmpty(curMO))
                {
                    if (string.IsNullOrEmpty(recsetOriginalversion))
                    {
                        recsetOriginalversion = curMO;
                    }
                    else if (string.Compare(recsetOriginalversion, curMO, StringComparison.Ordinal) > 0)
                    {
                        recsetOriginalversion = curMO;
                    }
                }
            }
            // We need to set the Original version to the RecSet
            (defRecord.Parent as IRecSet).OriginalVersion = recsetOriginalversion;
        }
    }
}
