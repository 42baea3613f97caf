/*
 * Searches a DB node tree for a field by name. Res holds the last matching field the walk reached,
 * or null if none matched; every visit returns null.
 */
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Constructor.Interface;

namespace BL.Constructor.Service
{
    public class FindFieldInDBNodeVisitor : DBNodeVisitor
    {
        private DBNode res;

        public DBNode Res
        {
            get { return res; }
        }

        private string _fieldName;

        public FindFieldInDBNodeVisitor(string fieldName)
        {
            _fieldName = fieldName;
        }

        public override object VisitField(DBNode node, object context)
        {
            if (node.Name == _fieldName)
            {
                res = node;
            }
            return null;
        }
    }
}
