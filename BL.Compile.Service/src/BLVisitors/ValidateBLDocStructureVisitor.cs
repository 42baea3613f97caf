/*
 * Checks record headers for a structural failure. Passed starts true, and the first record whose
 * parent name satisfies IsNotRootSet triggers an error log to the "Exception_Logger" logger and
 * clears Passed. Later records are skipped because the check requires Passed to be true. The
 * caller reads Passed after traversal.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using BL.Compile.Definitions;
using BL.Compile.Metadata;
using BL.Core.Interface;
using BL.Utility;
using Set = BL.Compile.Metadata.Set;

namespace BL.Compile.Service.BLVisitors
{
    internal class ValidateBLDocStructureVisitor : Visitor
    {
        internal ValidateBLDocStructureVisitor()
        {
            // The check starts as passing, and only VisitRecordHeader can clear it.
            Passed = true;
        }

        internal bool Passed { get; set; }

        public override void VisitRecordHeader(IRecord set)
        {
            // Requiring Passed makes only the first failing record log.
            if (set.Parent.Name.IsNotRootSet() && Passed)
            {
                if (Passed)
                {
                    var strBuilder = new StringBuilder();
                    strBuilder.AppendLine("ValidateBLDocStructureVisitor meet failed.");
                    // When any part of the chain is null, a short null notice is logged instead of
                    // the detailed report.
                    if (set != null
                        && set.Parent != null
                        && set.Document != null
                        && set.Children != null
                        && (set.Parent as IRecSetInternal).DefRecord != null
                        && (set.Parent as IRecSetInternal).DefRecord.Children != null)
                    {
                        strBuilder.AppendFormat(CultureInfo.InvariantCulture, "ValidateBLDocStructureVisitor meet failed. set.FullName {0}; set.Parent.Name {1}; Doc Hash: '{2}'; Record Hash: '{3}'.\n",
                            set.FullName,
                            set.Parent.Name,
                            set.Document.GetHashCode(),
                            set.GetHashCode());

                        // Logs the record's child count beside the parent's default record child
                        // count, so the two can be compared.
                        strBuilder.AppendFormat(CultureInfo.InvariantCulture, "record has {0} children; record.parent.defRecord has {1} children.\n",
                            set.Children.Count(),
                            (set.Parent as IRecSetInternal).DefRecord.Children.Count());
                    }
                    else
                    {
                        strBuilder.AppendLine("There is a null object.");
                    }

                    string errorInfo = strBuilder.ToString();

                    LogManager.GetLogger("Exception_Logger").Error(errorInfo);
                }
                // Once set false, Passed stays false for the rest of the traversal.
                Passed = false;
            }
        }
    }
}
