/*
 * Visits CP fields and stores in MatchedCPField the field whose FieldName equals the given name.
 */
using BL.Compile.Interface;
using BL.Compile.Interface.CPVisitor;

namespace BL.Compile.Core.CPVisitor
{
    internal class FindCPFieldVisitor : CPAVisitor
    {
        string _fieldName;
        public ICPField MatchedCPField { set; get; }

        internal FindCPFieldVisitor(string fieldName)
        {
            _fieldName = fieldName;
        }
        public override object VisitField(ICPField field, object context)
        {
            // The walk does not stop early: with duplicate names the last match wins, and
            // MatchedCPField stays null when nothing matches.
            if (field.FieldName == _fieldName)
            {
                this.MatchedCPField = field;
            }
            return context;
        }

    }
}
