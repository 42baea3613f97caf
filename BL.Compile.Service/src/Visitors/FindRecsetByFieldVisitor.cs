/*
 * Visitor that collects, in visit order, every visited record set whose definition record has a
 * child with the given field name.
 */
using System.Collections.Generic;
using BL.Core.Interface;

namespace BL.Compile.Service.Visitors
{
    class FindRecsetByFieldVisitor : Visitor
    {
        #region Field

        private List<IRecSet> _foundRS = new List<IRecSet>();

        public List<IRecSet> FoundRS
        {
            get { return _foundRS; }
        }

        private string _fieldName = string.Empty;

        #endregion Field

        internal FindRecsetByFieldVisitor(string fieldName)
        {
            _fieldName = fieldName;
        }

        public override void VisitRecSetHeader(IRecSet set)
        {
            // The check uses the definition record rather than actual records, so sets with no
            // records still match.
            if ((set as IRecSetInternal).DefRecord.GetChild(_fieldName) != null)
            {
                _foundRS.Add(set);
            }
        }
    }
}
