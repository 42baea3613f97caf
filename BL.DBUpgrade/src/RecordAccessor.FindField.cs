/*
 * Declares a callback type that takes a DBNodeTreeNode. Gives RecordAccessor a typed field lookup
 * that turns a missing node, or a node of another type, into a CommonException carrying the field
 * id.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;

namespace BL.DBUpgrade
{
    public delegate void DBNodeTreeNodeAction(DBNodeTreeNode node);
}

namespace BL.DBUpgrade
{
    using Pritatro.Common.CustomException;

    internal partial class RecordAccessor
    {
        /// <summary>
        /// The record's field of that name, of the type asked for
        /// </summary>
        private T FindField<T>(string fieldId) where T : Field
        {
            var node = FindNode(fieldId);
            if (node == null)
            {
                throw new CommonException(CommonErrorCode.RecordFieldNotExist, fieldId);
            }

            // The as cast gives null for any node not derived from T. A node that exists but has
            // another field type therefore gets CanNotChangeType, not RecordFieldNotExist.
            T result = node as T;
            if (result == null)
            {
                throw new CommonException(CommonErrorCode.CanNotChangeType, fieldId);
            }

            return result;
        }
    }
}
