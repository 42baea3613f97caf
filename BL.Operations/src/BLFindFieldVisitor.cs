/*
 * Collects, during a visitor walk, every field whose name or culture-insensitive string value
 * contains a search string, compared case-insensitively by upper-casing both sides with the
 * invariant culture. Callers pass the visitor into a node's traversal and then read
 * LstFindingFields before disposing the visitor, because disposal clears that list.
 */
namespace BL.Operations
{
    using System;
    using System.Collections.Generic;

    using BL.Core.Interface;
    internal class BLFindFieldVisitor : Visitor
    {
        private bool _checkRsource = false;
        private string _findString = string.Empty;
        private IList<INode> _lstFindingFields = new List<INode>();
        public BLFindFieldVisitor(string findString, bool bCheckResource = false)
        {
            this._checkRsource = bCheckResource;
            // The search text is upper-cased once here, so each visited field only needs its own
            // text upper-cased; an empty search string matches every field, since every string
            // contains the empty string.
            this._findString = findString.ToUpperInvariant();
        }

        public IList<INode> LstFindingFields
        {
            get
            {
                return this._lstFindingFields;
            }
        }

        /// <summary>
        /// Visit field which name or value contain provided value
        /// </summary>
        /// <param name="field"></param>
        public override void VisitField(IField field)
        {
            // The value test runs only when the name misses, so a field that matches on both is
            // added once.
            if (field.Name.ToUpperInvariant().Contains(this._findString))
            {
                _lstFindingFields.Add(field);
            }
            else if (!string.IsNullOrEmpty(field.StrValueCultureInsensitive) && field.StrValueCultureInsensitive.ToUpperInvariant().Contains(this._findString))
            {
                _lstFindingFields.Add(field);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._lstFindingFields.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
