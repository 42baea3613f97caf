using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Core.Interface;

namespace BL.Core
{
    /// <summary>
    ///  Class representing integer fields. (A version of <see cref="BL.Core.BLNumericField{T}"/> for integer types)
    /// </summary>
    /// <remarks>
    /// This object deals <see cref="int"/> typed value.
    /// </remarks>
    [Serializable]
    [DataContract(IsReference = true)] 
    public sealed class BLIntegerField : BLNumericField<int>, IIntegerField
    {
        /// <summary>
        /// Custom ValueChoice mappings.
        /// </summary>
        /// <remarks>
        /// The mappings is composed of pairs of int value and descriptions.
        /// </remarks>
        public IList<KeyValuePair<int, string>> CustomValueChoiceMap
        {
            get
            {
                if (CustomValueChoiceMapData == null)
                {
                    return null;
                }
                IEnumerable<KeyValuePair<int, ValueChoiceInfo>> query =
                    from item in CustomValueChoiceMapData
                    where item.Value.Visibility == true
                    select item;
                if (query != null)
                {
                    IList<KeyValuePair<int, string>> myCustomValueChoiceMap = new List<KeyValuePair<int, string>>();
                    foreach (KeyValuePair<int, ValueChoiceInfo> pair in query)
                    {
                        myCustomValueChoiceMap.Add(new KeyValuePair<int, string>(pair.Key, pair.Value.Name));
                    }

                    return myCustomValueChoiceMap;
                }
                return null;
            }
        }

        /// <summary>
        /// Property to get and set Custom ValueChoice mappings.
        /// </summary>
        /// <remarks>
        /// The mappings is composed of pairs of int value and ValueChoiceInfo.
        /// </remarks>
        public IList<KeyValuePair<int, ValueChoiceInfo>> CustomValueChoiceMapData
        {
            get
            {
                return BLNumericFieldInternal._customValueChoiceMapData;
            }

            set
            {
                BLNumericFieldInternal._customValueChoiceMapData = value;
            }
        }

        /// <summary>
        /// Create an object of type IIntegerField.
        /// </summary>
        /// <returns>Created object.</returns>
        public override IField Make()
        {
            return new BLIntegerField();
        }

        public override bool TryParseStringValueToValue(string strValue, out int tValue)
        {
            tValue = 0;
            if (int.TryParse(strValue, out tValue))
            {
                return true;
            }
            return false;
        }

        public void SetFieldRange(int[][] rangeSection, int step)
        {
            BLNumericFieldInternal.rangeSections = rangeSection;
            BLNumericFieldInternal.step = step;
        }

        protected override bool ValidateValueInDefinedRange(int[][] checkRangeSections, int step, int val)
        {
            bool bValueInRange = false;

            for (int i = 0; i < checkRangeSections.Length; i++)
            {
                int min = checkRangeSections[i][0];
                int max = checkRangeSections[i][1];

                if (val >= min && val <= max)
                {                    
                    if (step > 0)
                    {
                        bValueInRange = bValueInRange || ValidateValueInStep(val, min, max, step);
                    }
                    else
                    {
                        bValueInRange = true;
                    }
                }
            }
            return bValueInRange;
        }

        /// <summary>
        /// Validate if the val complies with the step
        /// </summary>
        /// <param name="val"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="step"></param>
        /// <returns></returns>
        private static bool ValidateValueInStep(int val, int min, int max, int step)
        {
            if (val >= min && val <= max)
            {
                long count = Convert.ToInt64((val - min) / step);
                double cmp = count * step;
                if (Convert.ToDecimal(val - min) == Convert.ToDecimal(cmp))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get or set the default value of IIntegerField object.
        /// </summary>
        public override int Default
        {
            get
            {
                int val = base.Default;
                HandleDefaultValueExtension(ref val);
                return val;
            }

            set
            {
                base.Default = value;
            }
        }
        /// <summary>
        /// For IIntegerField
        /// Get default value with key field format
        /// </summary>
        /// <returns></returns>
        public int GetKeyIntFieldFormat()
        {
            int value = base.Default;
            return value;
        }
        /// <summary>
        /// Handle default Value Extension
        /// </summary>
        /// <param name="tempDefaultValue">temp value</param>
        private void HandleDefaultValueExtension(ref int tempDefaultValue)
        {
            if (this.IsKeyField == true)
            {
                int IValue = (Parent as IRecord).RecNum + tempDefaultValue;
                if (IValue != tempDefaultValue)
                {
                    IValue = DefaultValueExtension.GetDefautValue<int>(this, string.Empty, IValue, null);
                }

                tempDefaultValue = IValue;
            }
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
