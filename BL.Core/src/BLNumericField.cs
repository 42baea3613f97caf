using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.Utilities;
using BL.Core.Interface;
using Pritatro.Common.CustomException;
using System.Globalization;

namespace BL.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class BLNumericFieldConstData<T>
    {
        [DataMember] // Internal field RangeSections member data contract 
        public T[][] rangeSections;
        [DataMember] // Internal field TempExcludes member data contract 
        public T[][] tempExcludes;
        [DataMember] // Internal field Step member data contract 
        public T step;
        [DataMember] // Internal field CustomValueChoiceMapData member data contract 
        public IList<KeyValuePair<T, ValueChoiceInfo>> _customValueChoiceMapData;
        [DataMember] // Internal field IsCustomRange member data contract 
        public bool isCustomRange;
        public T minVal { get { return this.rangeSections[0][0]; } }
        public T maxVal { get { int num = this.rangeSections.Length; return this.rangeSections[num - 1][1]; } }
    }
    /// <summary>
    /// Abstract BLNumericField class that is parent of any numeric type classes.
    /// </summary>
    /// <typeparam name="T">Template for integer, long, float, or double.</typeparam>
    [Serializable]
    [DataContract(IsReference = true)]
    public abstract class BLNumericField<T> : BLField<T> where T : IComparable<T>
    {
        /// <summary>
        /// Field holding Range/Step values in a numeric field.
        /// </summary>
        [DataMember] // Member data contract 
        protected BLNumericFieldConstData<T> BLNumericFieldInternal = new BLNumericFieldConstData<T>();

        /// <summary>
        /// Abstract function to validate a value within defined ranges.
        /// </summary>
        /// <param name="checkRangeSections">Range sections to check against.</param>
        /// <param name="step">Step distance, such as 10.</param>
        /// <param name="val">Incoming value to be validated.</param>
        /// <returns>Succeed or fail.</returns>
        protected abstract bool ValidateValueInDefinedRange(T[][] checkRangeSections, T step, T val);

        /// <summary>
        /// Validate the Min value by MinimumValue constraint.
        /// </summary>
        /// <returns>NULL or MinimumValue constraint.</returns>
        public T Min
        {
            get
            {
                T min = this.BLNumericFieldInternal.minVal;
                if (this.ConMinValConstraint != null)
                {
                    this.CallConstraint<T>(this.ConMinValConstraint, "Min", ref min);
                }
                else if (this.ConRangeSectionConstraint != null)
                {
                    T[][] rangetemp = null;
                    this.CallConstraint<T[][]>(this.ConRangeSectionConstraint, "RangeSection", ref rangetemp);
                    if (rangetemp != null && rangetemp.Length !=0)
                    {
                        return rangetemp[0][0];
                    }
                }
                return min;
            }
        }

        /// <summary>
        /// Validate the Max value by MaximumValue constraint.
        /// </summary>
        /// <returns>NULL or MaximumValue constraint.</returns>
        public T Max
        {
            get
            {
                T max = this.BLNumericFieldInternal.maxVal;
                if (this.ConMaxValConstraint != null)
                {
                    this.CallConstraint<T>(this.ConMaxValConstraint, "Max", ref max);
                } 
                else if (this.ConRangeSectionConstraint != null)
                {
                    T[][] valRangeSection = null;
                    bool isProcessed = this.CallConstraint<T[][]>(this.ConRangeSectionConstraint, "RangeSection", ref valRangeSection);
                    if (isProcessed && valRangeSection != null && valRangeSection.Length !=0)
                    {
                        return valRangeSection[valRangeSection.Length - 1][1];
                    }
                }
                return max;
            }
        }

        /// <summary>
        /// Validate the step value by StepValue constraint.
        /// </summary>
        public T Step
        {
            get
            {
                T valMyStep = this.BLNumericFieldInternal.step;
                if (this.ConStepConstraint != null)
                {
                    this.CallConstraint<T>(this.ConStepConstraint, "Step", ref valMyStep);
                }
                return valMyStep;
            }

            set
            {
                this.BLNumericFieldInternal.step = value;
            }
        }

        /// <summary>
        /// Get the original value of Range without being validated.
        /// </summary>
        public T MinOriginal {
            get
            {
                return this.BLNumericFieldInternal.minVal;
            }
        }

        /// <summary>
        /// Get the original value of Range without being validated.
        /// </summary>
        public T MaxOriginal
        {
            get
            {
                return this.BLNumericFieldInternal.maxVal;
            }
        }

        /// <summary>
        /// Get the original value of Range without being validated.
        /// </summary>
        public T[][] RangeSectionOriginal
        {
            get
            {
                T[][] validRange = this.RangeSectionClone(this.BLNumericFieldInternal.rangeSections);
                return validRange;
            }
        }

        /// <summary>
        /// Get the original value of Step without being validated.
        /// </summary>
        public T StepOriginal
        {
            get
            {
                return this.BLNumericFieldInternal.step;
            }
        }

        /// <summary>
        /// Get or set custom range status.
        /// </summary>
        public bool IsCustomRange
        {
            get
            {
                return this.BLNumericFieldInternal.isCustomRange;
            }

            set
            {
                this.BLNumericFieldInternal.isCustomRange = value;
            }
        }
       
        /// <summary>
        /// Get maximum value of a numeric field.
        /// </summary>
        [Constraint("Max")]
        public ConsMethodInfo ConMaxValConstraint
        {
            get
            {
                return this.RetrieveSingleConsMethodFromMultiplePerDataContext("Max");
            }
        }

        /// <summary>
        /// Get minimum value of a numeric field.
        /// </summary>
        [Constraint("Min")]
        public ConsMethodInfo ConMinValConstraint
        {
            get
            {
                return this.RetrieveSingleConsMethodFromMultiplePerDataContext("Min");
            }
        }

        /// <summary>
        /// Get step value of a numeric field.
        /// </summary>
        [Constraint("Step")]
        public ConsMethodInfo ConStepConstraint
        {
            get
            {
                return this.RetrieveSingleConsMethodFromMultiplePerDataContext("Step");
            }
        }

        /// <summary>
        /// Get range section value of a numeric field.
        /// </summary>
        [Constraint("RangeSection")]
        public ConsMethodInfo ConRangeSectionConstraint
        {
            get
            {
                return this.RetrieveSingleConsMethodFromMultiplePerDataContext("RangeSection");
            }
        }

        /// <summary>
        /// Check Field with invalid state and inapplicable state.
        /// </summary>
        /// <returns>Succeed or fail.</returns>
        public override bool CheckIfInFixedRangeForInvalidField()
        {
            bool checkRange = this.ValidateValueInCPRange(this.InternalValue);

            if (!checkRange)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check Field in the range or not.
        /// </summary>
        /// <returns>Succeed or fail.</returns>
        public override bool CheckIfFieldValueInRange()
        {
            bool bCheckOK = this.ValidateValueInRange(this, this.Value);

            if (!bCheckOK)
            {
                this.SetInvalidErrorInternal(CPSErrorCodes.PST_SYSTEM_THEOREM_INVALID_RANGESECTION_FIELD, null);
            }

            if (bCheckOK && this.IsKeyField)
            {
                bCheckOK = this.ValidateIfKeyFieldForNewRecord();

                if (!bCheckOK)
                {
                    this.SetInvalidErrorInternal(CPSErrorCodes.PST_SYSTEM_THEOREM_INVALID_RANGESECTION_DUPLICATE_KEY_FIELD, null);
                }
            }

            return bCheckOK;
        }

        /// <summary>
        /// Check value in range before.
        /// </summary>
        /// <param name="setValue">Value to set.</param>
        protected override bool DoPreCheckByElement(ref T setValue)
        {
            if (!this.ValidateValueInRange(this, setValue, true))
            {
                this.PostVolatileMessage(MessageLevel.WARN, CPSErrorCodes.PST_SYSTEM_THEOREM_INVALID_RANGESECTION_VALUE);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get and set the range for a numeric type field.
        /// </summary>
        public T[][] RangeSection
        {
            get
            {
                this.NumericFieldRangeChecking();

                T[][] valRangeSection = this.RangeSectionClone(this.BLNumericFieldInternal.rangeSections);
                if (this.ConMinValConstraint != null || this.ConMaxValConstraint != null)
                {
                    valRangeSection[0][0] = this.Min;
                    valRangeSection[0][1] = this.Max;
                    return valRangeSection;
                }
                else if (this.ConRangeSectionConstraint != null)
                {
                    this.CallConstraint<T[][]>(this.ConRangeSectionConstraint, "RangeSection", ref valRangeSection);
                    return valRangeSection;
                }
                return valRangeSection;
            }
            set
            {
                this.BLNumericFieldInternal.rangeSections = value;
            }
        }

        private void NumericFieldRangeChecking()
        {
            if (this.ConMinValConstraint != null || this.ConMaxValConstraint != null)
            {
                if (this.ConRangeSectionConstraint != null)
                {
                    throw new CommonException(CommonErrorCode.VALIDATION_FAILED_TO_GET_RECORD, string.Format(CultureInfo.InvariantCulture, "Range section with min/max constraints"));
                }
                else
                {
                    T[][] rangeTmp = this.BLNumericFieldInternal.rangeSections;
                    if (rangeTmp.Length != 1)
                    {
                        throw new CommonException(CommonErrorCode.VALIDATION_FAILED_TO_GET_RECORD, string.Format(CultureInfo.InvariantCulture, "Range section with min/max constraints"));
                    }
                }
            }
        }

        /// <summary>
        /// Check the valid state of a BLNumericField object by 3 internal fields.
        /// </summary>
        /// <param name="self">Current node to be validated.</param>
        /// <returns>Succeed or fail.</returns>
        public override bool ValidateConsInternal(INode self)
        {
            bool bValueInRange = this.ValidateValueInRange(self, this.Value);

            if (!bValueInRange)
            {
                this.SetInvalidErrorInternal(CPSErrorCodes.PST_SYSTEM_THEOREM_INVALID_RANGESECTION_FIELD, null);
            }

            if (bValueInRange && this.IsKeyField)
            {
                bValueInRange = this.ValidateIfKeyField();

                if (!bValueInRange)
                {
                    this.SetInvalidErrorInternal(CPSErrorCodes.PST_SYSTEM_THEOREM_INVALID_RANGESECTION_DUPLICATE_KEY_FIELD, null);
                }
            }

            return bValueInRange;
        }

        /// <summary>
        ///  Fills property info with dictionary for record comparator
        /// </summary>
        public override IDictionary<string, object> ComparablePropertyInfo()
        {
            IDictionary<string, object> propertyMap = base.ComparablePropertyInfo();
            propertyMap.Add("Value", this.Value);
            propertyMap.Add("RangeSection", this.RangeSection);
            propertyMap.Add("Step", this.Step);
            return propertyMap;
        }

        /// <summary>
        /// Validating if a field is in range.
        /// </summary>
        /// <param name="self">Current node to be validated.</param>
        /// <param name="checkVal">Value to be validated.</param>
        /// <param name="beforeSetValue">Before or after setting the value.</param>
        /// <returns>Succeed or fail.</returns>
        protected bool ValidateValueInRange(INode self, T checkVal, bool beforeSetValue = false)
        {
            bool bValueInRange = false;
            T[][] rangeSections = null;
            T step;

            if (beforeSetValue)
            {
                if (this.ForceValueInRange)
                {
                    rangeSections = this.RangeSection;
                    step = this.Step;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                rangeSections = this.RangeSection;
                step = this.Step;
            }

            bValueInRange = this.ValidateValueInDefinedRange(rangeSections, step, checkVal);

            return bValueInRange;
        }

        /// <summary>
        /// Check the field is a key field or not to see if the value has conflict.
        /// </summary>
        /// <returns>Succeed or fail.</returns>
        protected bool ValidateIfKeyField()
        {
            bool ret = true;

            if (!this.IsKeyField)
            {
                return true;
            }

            IList<object> dupFieldLst = (this.RecSet as BLRecSet).GetDupValueList(this.Name, this.RecSet);
            if (dupFieldLst != null && dupFieldLst.Contains(this.Value))
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Check the field is a key field or not to see if the value has conflict.
        /// </summary>
        /// <returns>Succeed or fail.</returns>
        protected  bool ValidateIfKeyFieldForNewRecord()
        {
            if (!this.IsKeyField)
            {
                return true;
            }

            bool ret = true;

            HashSet<object> distList = (this.RecSet as BLRecSet).GetDistValueList(this.Name, this.RecSet);
            if (distList != null && distList.Contains(this.Value))
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Clone the range section values.
        /// </summary>
        /// <param name="rangeSections">Range section value.</param>
        /// <returns>Cloned range section value.</returns>
        protected T[][] RangeSectionClone(T[][] rangeSections)
        {
            int rangeLen = rangeSections.Length;
            T[][] validRange = new T[rangeLen][];
            for (int i = 0; i < rangeLen; i++)
            {
                validRange[i] = rangeSections[i].Clone() as T[];
            }

            return validRange;
        }

        /// <summary>
        /// Check the max and min value.
        /// </summary>
        /// <param name="checkVal"></param>
        /// <returns>Succeed or fail.</returns>
        protected bool ValidateValueInCPRange(T checkVal)
        {
            T[][] rangeSections = this.BLNumericFieldInternal.rangeSections;
            T step = this.BLNumericFieldInternal.step;
            bool bValueInRange = this.ValidateValueInDefinedRange(rangeSections, step, checkVal);
            if (!bValueInRange)
            {
                this.SetInvalidErrorInternal(CPSErrorCodes.PST_SYSTEM_THEOREM_INVALID_RANGESECTION_FIELD, null);
            }

            return bValueInRange;
        }
    }
}
