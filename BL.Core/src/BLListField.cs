using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CustomException;
using BL.Core.Interface;

namespace BL.Core
{
    /// <summary>
    ///  Class representing string list fields.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class BLListField : BLField<string>, IListField
    {
        override public bool CheckIfInFixedRangeForInvalidField()
        {
            return ValidateInternalIfInapplicable(this);
        }

        override public bool CheckIfFieldValueInRange()
        {
            return ValidateInternalIfInapplicable(this);
        }

        public bool UIValidateChoiceItem(string itemValue)
        {
            if(itemValue == this.InternalValue)
            {
                return UIValid;
            }

            ValueChoiceInfo valueChoiceInfo = this.InternalAllChoices.SingleOrDefault(ChoiceItem => ChoiceItem.Name == itemValue);

            if (valueChoiceInfo == null)
            {
                return false;
            }

            return ValidateChoiceItemValue(valueChoiceInfo);
        }

        /// <summary>
        /// Valid string value choices of a BLListField object.
        /// </summary>
        public string[] ValidChoices
        {
            get
            {
                this.ConManager.ConsChecking.checkIfAccessFromConsMethod(this, this.ConManager.checkNode, this.ConManager.LastConsMethodInfo, "ValidChoices");

                IList<string> validChoices = new List<string>();
                foreach (ValueChoiceInfo choiceInfo in this.AllChoices)
                {
                    bool valid = ValidateChoiceItemValue(choiceInfo);
                    if (valid)
                    {
                        validChoices.Add(choiceInfo.Name);
                    }
                }

                return validChoices.ToArray();
            }
        }

        /// <summary>
        /// All of string value choices of a BLListField object.
        /// </summary>
        public ValueChoiceInfo[] AllChoices
        {
            get
            { 
                this.ConManager.ConsChecking.checkIfAccessFromConsMethod(this, this.ConManager.checkNode, this.ConManager.LastConsMethodInfo, "AllChoices");
                return this.InternalAllChoices;
            }
        }

        internal ValueChoiceInfo[] InternalAllChoices
        {
            get
            {
                IList<KeyValuePair<int, ValueChoiceInfo>> valueChoiceMap = this.ValueChoiceMap;
                if (valueChoiceMap != null && valueChoiceMap.Count > 0)
                {
                    List<ValueChoiceInfo> allChoices = new List<ValueChoiceInfo>();
                    for (int i = 0; i < valueChoiceMap.Count; i++)
                    {
                        allChoices.Add(valueChoiceMap[i].Value);
                    }

                    return allChoices.ToArray();
                }


                return new ValueChoiceInfo[0];
            }
        }

        /// <summary>
        /// Value choice mappings of a BLListField object.
        /// </summary>
        public IList<KeyValuePair<int, ValueChoiceInfo>> ValueChoiceMap
        {
            get
            {
                return this._blFieldInternal._valueChoiceMap;
            }

            set
            {
                this._blFieldInternal._valueChoiceMap = value;
            }
        }

        /// <summary>
        /// Check valid value for an item based on constraint.
        /// </summary>
        /// <returns>Succeed or fail to validate.</returns>
        [Constraint("Valid_ItemValue")]
        public IList<ConsMethodInfo> ConValidChoiceItemValue
        {
            get
            {
                return this.RetrieveMulitpleConsMethodInfo("Valid_ItemValue");
            }
        }

        public override bool TryParseStringValueToValue(string strValue, out string tValue)
        {
            tValue = string.Empty;
            ValueChoiceInfo choiceInfo = this.AllChoices.SingleOrDefault(valueChoiceInfo => valueChoiceInfo.Name == strValue);
            if (choiceInfo != null)
            {
                tValue = choiceInfo.Name;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check the valid state of an enum string item according to all of ConValidChoiceItemValue constraints.
        /// </summary>
        /// <param name="choiceInfo">ValueChoiceInfo to valid.</param>
        /// <returns>Succeed or fail.</returns>
        private bool ValidateChoiceItemValue(ValueChoiceInfo choiceInfo)
        {
            bool bValidChoice = true;
            this.CallConstraintSetPerAndRelationship<string>(this.ConValidChoiceItemValue, "Valid_ItemValue", ref bValidChoice, choiceInfo.Name);
            return bValidChoice;
        }

        public override bool ValidateConsExternal(INode self)
        {
            return this.ValidateExternal(self);
        }

        /// <summary>
        /// Check Field with invalid state and inapplicable case.
        /// </summary>
        /// <param name="self">Current node to be validated.</param>
        /// <returns>Succeed or fail.</returns>
        private bool ValidateInternalIfInapplicable(INode self)
        {
            if(this._blFieldInternal._valueChoiceMap == null && this.ConValidChoiceItemValue == null)
            {
                this.SetInvalidErrorInternal(CPSErrorCodes.PST_SYSTEM_THEOREM_VALUE_CHOICE_MAP_NEED_INIT, null);
                return false;
            }

            string fieldValue = InternalValue;
            ValueChoiceInfo valueChoiceInfo = this.InternalAllChoices.SingleOrDefault(ChoiceItem => ChoiceItem.Name == fieldValue);
            if (valueChoiceInfo == null)
            {
                this.SetInvalidErrorInternal(CPSErrorCodes.PST_SYSTEM_THEOREM_VALUE_NOT_IN_CHOICES, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check the valid state of a BLListField object by internal field value.
        /// </summary>
        /// <param name="self">Current node to be validated by ConValidChoiceItemValue.</param>
        /// <returns>Succeed or fail.</returns>
        private bool ValidateInternal(INode self)
        {
            if (this._blFieldInternal._valueChoiceMap == null && this.ConValidChoiceItemValue == null)
            {
                this.SetInvalidErrorInternal(CPSErrorCodes.PST_SYSTEM_THEOREM_VALUE_CHOICE_MAP_NEED_INIT, null);
                return false;
            }

            string fieldValue = InternalValue;
            ValueChoiceInfo valueChoiceInfo = this.InternalAllChoices.SingleOrDefault(ChoiceItem => ChoiceItem.Name == fieldValue);
            if (valueChoiceInfo == null)
            {
                this.SetInvalidErrorInternal(CPSErrorCodes.PST_SYSTEM_THEOREM_VALUE_NOT_IN_CHOICES, null);
                return false;
            }

            // if the PE tieredOut is not true, and this DB-loaded Rec is not tied out by the RecSet's tieredOut property or weakType tied out,
            // means that the item-value isnt currrently applicable
            if (!valueChoiceInfo.Visibility && !this.TieredOut && !PropertyUtility.GetTieredOutPropertyFromRecSet(this) && !this.IsWeakTypeTieredOut)
            {
                this.SetInvalidErrorInternal(CPSErrorCodes.PST_SYSTEM_THEOREM_VALUE_NOT_QUALIFIED, null);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check the valid state of a BLListField object by consValidChoiceItemValue
        /// </summary>
        /// <param name="self">Current node to be validated by ConValidChoiceItemValue.</param>
        /// <returns>Succeed or fail.</returns>
        private bool ValidateExternal(INode self)
        {
            string fieldValue = InternalValue;
            ValueChoiceInfo valueChoiceInfo = InternalAllChoices.SingleOrDefault(ChoiceItem => ChoiceItem.Name == fieldValue);
            return valueChoiceInfo == null ? true : ValidateChoiceItemValue(valueChoiceInfo);
        }

        public override bool ValidateConsInternal(INode self)
        {
            return this.ValidateInternal(self);
        }


        /// <summary>
        /// Create an object of type BLListField.
        /// </summary>
        /// <returns>Created object.</returns>
        public override IField Make()
        {
            return new BLListField();
        }

        /// <summary>
        ///  Fills property info with dictionary for record comparator
        /// </summary>
        public override IDictionary<string, object> ComparablePropertyInfo()
        {
            IDictionary<string, object> propertyMap = base.ComparablePropertyInfo();
            propertyMap.Add("AllChoices", this.AllChoices);
            propertyMap.Add("Value", this.Value);
            return propertyMap;
        }

        /// <summary>
        /// Dispose method for garbage collection.
        /// </summary>
        /// <param name="disposing">
        /// This parameter indicates whether explicitly disposing or called from finalizer.
        /// </param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage",
            "CA2215:Dispose methods should call base class dispose",
            Justification = "Suppress this as base class Dispose method is made internal")]
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
