/*
 * Visitor that builds a lookup from field name to the full names of the record sets holding that
 * field.
 */
using System.Collections.Generic;
using System.Linq;
using BL.Compile.Definitions;
using BL.Core.Interface;

namespace BL.Compile.Service.Visitors
{
    /// <summary>
    /// Key: FieldName
    /// Value: list of recset full names
    /// </summary>
    class CreateFieldMapVisitor : Visitor
    {
        #region Field

        private Dictionary<string, List<string>> _fieldMapDict = new Dictionary<string, List<string>>();

        #endregion Field

        public Dictionary<string, List<string>> FieldMapDict
        {
            get
            {
                return _fieldMapDict;
            }
        }

        public override void VisitField(IField field)
        {
            if (!_fieldMapDict.Keys.Contains(field.Name))
            {
                _fieldMapDict[field.Name] = new List<string>();
            }

            // The set is the field's grandparent (field, record, set). One name is appended per
            // visited field, so a set can appear more than once if its field is visited in several
            // records.
            _fieldMapDict[field.Name].Add((field.Parent.Parent as IRecSet).FullName);
        }
    }
}
