/*
 * Indexes, by field name, the record set two levels above each visited field, so every record set
 * holding a field of a given name can be looked up in Field2RecsetMap.
 */
namespace BL.Compile.Engine.BLVisitor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BL.Core.Interface;
    using BL.Compile.Interface;

    internal class BuildField2RecSetMapVisitor : Visitor
    {
        private Dictionary<string, List<IRecSet>> _field2RecsetMap = new Dictionary<string,List<IRecSet>>();

        public Dictionary<string,List<IRecSet>> Field2RecsetMap
        {
            get { return _field2RecsetMap; }
        }

        #region Field
        public override void VisitField(IField field)
        {
            AddField(field.Name, field.Parent.Parent as IRecSet);
        }

        #endregion

        /// <summary>
        /// A set is appended once per visited field, so a set holding two same-named fields is
        /// listed twice; a grandparent that is not an IRecSet adds null.
        /// </summary>
        private void AddField(string name, IRecSet recset)
        {
            if(!_field2RecsetMap.Keys.Contains(name))
            {
                _field2RecsetMap[name] = new List<IRecSet>();
            }
            _field2RecsetMap[name].Add(recset);
        }
    }
}
