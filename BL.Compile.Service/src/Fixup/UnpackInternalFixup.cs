/*
 * Performs unpack-time internal fixups on a BL document. In construct mode, when the global switch
 * allows, a visitor collects record sets that need records, and each is padded up to the minimum
 * record count of the latest version reported for the product line. In edit mode, invalid nodes
 * inside radio sets are checked against the editable field list, and the first one not in it is
 * logged and raised as an error.
 */
using BL.Compile.Definitions;
using BL.Compile.Definitions.RFHandler;
using BL.Compile.Interface;
using BL.Compile.Service.BLVisitors;
using BL.Constructor.Service;
using BL.Core.Interface;
using BL.Utility;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BL.Compile.Service.Fixup
{
    internal class UnpackInternalFixup
    {
        private static UnpackInternalFixup _self = new UnpackInternalFixup();

        internal UnpackInternalFixup() 
        {
        }

        internal static UnpackInternalFixup Instance
        {
            get { return _self; }
        }

        internal void ExecuteInConstructMode(IBLDocument doc, IFixupService msgSender)
        {
            if (CompileGlobalSwitch.WhetherAppendDefaultRecordsForNewEmbeddedSet)
            {
                AppendDefaultRecordsForNewEmbeddedSet(doc, msgSender);
            }
        }

        private void AppendDefaultRecordsForNewEmbeddedSet(IBLDocument doc, IFixupService msgSender)
        {
            using (var v = new AppendRecordsForNewSetVisitor())
            {
                doc.Root.Accept(v);

                // With nothing to pad, no version lookup is made.
                if (v.Need2AppendRecordsForNewSet == null || v.Need2AppendRecordsForNewSet.Count == 0)
                {
                    return;
                }

                var pac = doc.ProductLine.Convert();
                var mvo = new MVOEntry
                {
                    Productfamily = doc.ProductLine,
                };

                // One lookup returns the minimum record count per set name for all collected sets.
                var nameRecVersDict = MVOHandlerFactory.Instance(pac).GetRecsetLatestVersionMinNumber(mvo, v.Need2AppendRecordsForNewSet.Select(t => t.Name).ToList());

                foreach (var recSetNode in v.Need2AppendRecordsForNewSet)
                {
                    var recMinNumber = nameRecVersDict[recSetNode.Name];
                    // Example: a minimum of 8 with 5 records present appends 3; with 10 present
                    // the difference is -2 and the set is left as is, so records are never
                    // removed.
                    var append = recMinNumber - recSetNode.TotalNum;
                    if (append > 0)
                    {
                        recSetNode.AppendRecordsWiChildSet(append);
                    }
                }
            }
        }

        internal void ExecuteInEditMode(IBLDocument doc, IFixupService msgSender)
        {
            ValidateRadioSpecificFields(doc, msgSender);
        }

        private void ValidateRadioSpecificFields(IBLDocument doc, IFixupService msgSender)
        {
            List<string> allEditableFields = RFHandlerServiceFactory.Instance.GetRFHandlerService(doc.ProductLine).GetCompileManager().GetEditableFieldList(doc.ProductLine);
            // Only nodes the document reports as invalid are checked; an invalid node inside a
            // radio set is accepted only when its name is an editable field.
            foreach (var node in doc.GetInvalidNodeList())
            {
                foreach (string setName in RadioSets)
                {
                    if (node.FullName.Contains(setName) && !allEditableFields.Contains(node.Name))
                    {
                        string msg = string.Format(CultureInfo.InvariantCulture, "ValidateRadioSpecificFields failed: {0}.", node.FullName);
                        msgSender.Log(msg);
                        LogManager.GetLogger("Exception_Logger").Error(msg);
                        if (node as IField != null)
                        {
                            msgSender.Log(string.Format(CultureInfo.InvariantCulture, "The field's value is: {0}.", (node as IField).GetFieldValue().ToString()));
                        }
                        
                        // The message and, for fields, the current value are sent before throwing
                        // so the failure shows in the caller's log; checking stops at the first
                        // offending node.
                        throw new CommonException(CommonErrorCode.ErrorCodeValidateRadioSpecificFieldFailed);
                    }
                }
            }
        }

        /// <summary>
        /// Each pattern matches the set at index 0 as a path segment: a full name containing
        /// /Radios[0]/ matches, while /Radios[1]/ does not.
        /// </summary>
        private static string[] RadioSets = new string[] { GetSetParrtern("Radios"), GetSetParrtern("VirtualRadioModel"), GetSetParrtern("VirtualRadioOptions") };
        private static string GetSetParrtern(string setName) { return "/" + setName + "[0]/"; }
    }
}
