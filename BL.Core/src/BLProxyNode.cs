using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BL.Core.Interface;
using System.Globalization;
using Pritatro.Common.CustomException;
using BL.Utility;
using EntityModel;

namespace BL.Core
{
    /// <summary>
    /// Indicate a field in AssociateRecordSet
    /// This field extists in associated SetType to describe relationship.
    /// Used in Proxy Node.
    /// Active Value Setter is executed first, and then Valid Rule.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class BLProxyNode : BLNode
    {
        /// <summary>
        /// Associated with RecordSet
        /// </summary>
        [DataMember]
        private IRecSet associateSet = null;

        /// <summary>
        /// Proxy node, has no internal value node. Can not set internal value.
        /// </summary>
        /// <param name="constData"></param>
        public BLProxyNode(BLNodeConstData constData) : base(constData._Name)
        {
            _blNodeInternal = constData;
        }

        /// <summary>
        /// Now, allow to set RecSet for value of ProxyNode 
        /// </summary>
        public IRecSet AssociateSet
        {
            get
            {
                return associateSet;
            }
            set
            {
                associateSet = value;
                Parent = associateSet;
            }
        }

        public override bool ValidateConsExternal(INode self)
        {
            IDictionary<INode, bool> result = new Dictionary<INode, bool>();

            if (ConValidAll == null)
            {
                throw new CommonException(CommonErrorCode.IDALCommonConstraintInvalidSetting, "do not need proxy fields if valid All");
            }
            if (Name == "Record")
            {
                foreach (IRecord record in associateSet)
                {
                    result.Add((INode)record, true);
                }
            }
            else
            {

                foreach (IRecord record in associateSet)
                {
                    var t = ((INodePath)record).GetNode(Name);
                    result.Add(t, true);
                }
            }
            DoValidateAll(result);
            return true;
        }


        /// <summary>
        /// Constraints with type, used by Radio Set
        /// </summary>
        protected void DoValidateAll(IDictionary<INode, bool> result)
        {
            try
            {
                bool isCalled = true;
                object vs = null;
                isCalled = CallConstraint<object>(ConValidAll, "ValidAll", ref vs, new object[] { result }, ConstraintLevel.Record);

                if (isCalled)
                {
                    foreach (INode key in result.Keys)
                    {

                        BLNode node = key as BLNode;
                        // Save the origial status
                        bool flag = node.validateStatus;
                        // Set to new status
                        node.validateStatus = result[key];
                        // Update Error Record
                        node.RecordValidMessage(flag, false);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string formatStr = "{0}: BC2031 error";
                LogManager.GetLogger("Core_Logger").Error(ex, formatStr, associateSet.FullName + " " + Name, "Validate All");

                if (Document.IsTestMode)
                {
                    throw new CommonException(CommonErrorCode.IDALCommonConstraintInvalidSetting, string.Format(
                                                                 CultureInfo.InvariantCulture,
                                                                 "active ValueSetter error. Constraint of '{0}' Error. "
                                                                 + "InnerEx.Msg: '{1}'",
                                                                 FullName,
                                                                 ex.Message), ex);
                }
            }
        }

        // Has no children
        public override INode[] Children
        {
            get
            {
                return null;
            }
        }

        // Valid always 
        public override bool UIValid
        {
            get
            {
                return true;
            }
        }
        public override bool IsExistingChild(string name)
        {
            return false;
        }

        public override INode GetChild(string name)
        {
            return null;
        }

    }
}
