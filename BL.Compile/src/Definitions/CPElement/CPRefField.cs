/*
 * A field that stores its value unconverted, typically a reference value, plus the container it
 * has been resolved to.
 */
using BL.Compile.Interface;
using BL.Compile.Interface.CPValue;
using BL.Core.Interface;
using ConfigurationProgrammingValue = BL.Compile.Interface.CPValue.CPValue;

namespace BL.Compile.Definitions.CPElement
{
    public class CPRefField : CPField<object>, ICPRefField
    {
        private ICPFieldContainer referredCPItem;

        public override object CPValue
        {
            // The getter returns InternalValue even when the field is flagged as missing, so
            // NotExist never comes back from here.
            get { return InternalValue; }
            // Stores the incoming object as is, with no null flag or conversion; only the NotExist
            // sentinel is mapped to a flag, and every assignment marks the field initialized.
            set
            {
                isInit = true;
                notExistInCPImage = false;
                if (value == (object) ConfigurationProgrammingValue.NotExist)
                {
                    notExistInCPImage = true;
                    return;
                }
                InternalValue = value;
            }
        }

        public ReferenceValue RefValue
        {
            // Returns null when the stored value is not a ReferenceValue, e.g. after
            // AssignToDefault stores 0.
            get { return InternalValue as ReferenceValue; }
        }

        public ICPFieldContainer ReferredCPItem
        {
            get { return referredCPItem; }
            set { referredCPItem = value; }
        }

        public override void AssignToDefault()
        {
            // Stores the boxed int 0, not null.
            CPValue = 0;
        }
    }
}
