/*
 * Serializable field holding an untyped value, with a null test and a cast getter.
 */
using System.Runtime.Serialization;

namespace BL.Compile.Interface
{
    [DataContract]
    public class CPFieldData : ICPFieldData
    {
        private object _value;

        [DataMember]
        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public bool IsNull { get { return _value == null; } }

        public T GetFieldValue<T>()
        {
            // A wrong T throws; a null value throws for non-nullable value types.
            return (T)_value;
        }
    }
}
