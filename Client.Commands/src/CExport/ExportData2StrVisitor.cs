/*
 * Visitor that builds a plain-text report in one StringBuilder. Each field adds a line with its
 * relative path, its runtime type name and three tiered-out flags. Each record adds a line with
 * its valid, applicable and visible flags. Each record set adds a line with its name, set type and
 * the same three flags. Result returns everything appended so far.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using BL.Core.Interface;

namespace Client.Commands.CExport
{
    public class ExportData2StrVisitor : Visitor
    {
        private StringBuilder sw = new StringBuilder();

        public ExportData2StrVisitor()
        {


        }
        public string Result
        {
            get
            {
                return sw.ToString();
            }
        }
        

        #region overrides of Visitor
        public override void VisitField(IField a)
        {


            
            // For example, a field whose FullRelPath is "A/B" starts as "A/B:" plus a tab, then
            // its class name and " - ".
            string fieldResult = a.FullRelPath + ":\t";
            
            fieldResult += a.GetType().Name + " - \t";
            // Every visited field must also be an INodeInternal; otherwise the as-cast yields null
            // and reading the property throws.
            fieldResult += string.Format(CultureInfo.InvariantCulture, "FamilyTiredOut={0}   ", (a as INodeInternal).PossibleFamilyTieredOut);
            fieldResult += string.Format(CultureInfo.InvariantCulture, "ModelTiredOut={0}   ", (a as INodeInternal).IsPotentialMVOStaticTieredOut);
            fieldResult += string.Format(CultureInfo.InvariantCulture, "ModelTiredOutOnlyByOptions={0}   ", (a as INodeInternal).PossibleMVOTieredOutOnlyByOptions);
            
            this.sw.Append(fieldResult);
            this.sw.AppendLine();

        }

        public override void VisitRecord(IRecord set)
        {
            // The record line carries only a fixed label and the three flags, with no record
            // identifier.
            this.sw.Append(" Record UIID------------------");
            this.sw.Append(string.Format( CultureInfo.InvariantCulture,"   valid={0}, applicable={1} visible={2}", set.Valid, set.Applicable, set.Visible));
            this.sw.AppendLine();

        }


        public override void VisitRecSet(IRecSet set)
        {
            this.sw.Append(string.Format(CultureInfo.InvariantCulture,"RecSet:{0}=============={1}", set.Name, set.RecSetType.ToString()));
            this.sw.Append(string.Format(CultureInfo.InvariantCulture, "   valid={0}, applicable={1} visbile={2}", set.Valid, set.Applicable, set.Visible));
            this.sw.AppendLine();
        }
        #endregion
    }
}
