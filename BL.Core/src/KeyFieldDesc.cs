/*
 * Identifies a key field by name and record UUID, plus a flag for limited key fields. Equality
 * compares all three values, while the hash covers only the name and UUID.
 */
namespace BL.Core
{
    using System.Globalization;

    class KeyFieldDesc
    {
        public string FieldName { get; set; }

        public bool IsLimitedKeyField { get; set; }

        public string RecordUUID { get; set; }

        public KeyFieldDesc(string fieldName)
        {
            this.FieldName = fieldName;
            this.IsLimitedKeyField = false;
            this.RecordUUID = string.Empty;
        }

        public KeyFieldDesc(string fieldName, bool limitedKeyField, string recordUUID)
        {
            this.FieldName = fieldName;
            this.IsLimitedKeyField = limitedKeyField;
            this.RecordUUID = recordUUID;
        }

        /// <summary>
        /// Equal descriptors always share a hash. ("Code", true, "") and ("Code", false, "") also
        /// share one but are not equal.
        /// </summary>
        public override int GetHashCode()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", this.FieldName, this.RecordUUID).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // The exact type check means an instance of a subclass never equals a plain
            // KeyFieldDesc.
            if (obj == null || (this.GetType() != obj.GetType()))
            {
                return false;
            }

            var val = (KeyFieldDesc) obj;
            return val.FieldName == this.FieldName && val.IsLimitedKeyField == this.IsLimitedKeyField &&
                   val.RecordUUID == this.RecordUUID;
        }
    }
}
