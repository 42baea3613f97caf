/*
 * Boolean field type that creates fresh instances of itself, adds its value to the comparable
 * property set, and parses text into a bool.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BL.Core.Interface;

namespace BL.Core
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class BLBoolField : BLField<bool>, IBoolField, IField
    {

        public override IField Make()
        {
            return new BLBoolField();
        }

        public override IDictionary<string, object> ComparablePropertyInfo()
        {
            IDictionary<string, object> dict = base.ComparablePropertyInfo();
            dict.Add("Value", this.Value);
            return dict;
        }

        /// <summary>
        /// Accepts true or false text case-insensitively through bool.TryParse, and otherwise any
        /// unsigned integer: "0" gives false and "12" gives true. Input such as "-1" or "yes"
        /// fails, returning false with tValue false.
        /// </summary>
        public override bool TryParseStringValueToValue(string strValue, out bool tValue)
        {
            tValue = false;
            if (bool.TryParse(strValue, out tValue))
            { return true; }
            uint parsedUint;
            if (uint.TryParse(strValue, out parsedUint))
            {
                tValue = (parsedUint != 0);
                return true;
            }
            return false;
        }


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
