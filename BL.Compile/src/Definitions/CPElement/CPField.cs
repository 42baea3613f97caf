/*
 * A typed configuration field keeps its value in InternalValue alongside two flags: one says the
 * field is absent from the image, and one says its value is null. The CPValue setter is the single
 * entry point that turns an incoming object into T. It maps the NotExist and NullValue sentinels
 * onto the flags and converts booleans, strings and other values. The getter reverses this,
 * handing back NotExist, null or the stored value. AssignValue goes through the same setter but
 * also marks the field initialized, and MakeCopy rebuilds a field of the same runtime type through
 * that setter.
 */
using System;
using System.Globalization;
using BL.Compile.Definitions.Interface;
using BL.Compile.Interface;
using BL.Compile.Interface.CPValue;
using BL.Compile.Interface.CPVisitor;
using BL.Core.Interface;
using ConfigurationProgrammingValue = BL.Compile.Interface.CPValue.CPValue;

namespace BL.Compile.Definitions.CPElement
{
    public class CPField<T> : AbstractCPElement, ICPField, ICPField_Internal
    {
        /// <summary>
        /// In this class only AssignValue sets this flag; assigning CPValue directly leaves it
        /// unchanged.
        /// </summary>
        protected bool isInit;
        protected T InternalValue { get; set; }

        // for flag
        protected bool notExistInCPImage;
        /// <summary>
        /// True when the last value set was null or the NullValue sentinel; the getter then reports
        /// null whatever InternalValue holds.
        /// </summary>
        protected bool valueIsEqualNull;
        private IField blField;

        public object BLValue { get; set; }
        public string BLPath { get; set; }

        public ICPDocument CPDocument { get; set; }

        public IField BLField
        {
            get { return blField; }
            set { blField = value; }
        }

        public bool IsInited => isInit;

        public virtual object CPValue
        {
            get
            {
                // Absence is checked before null, so callers see the NotExist sentinel rather than
                // a default value for a missing field.
                if (notExistInCPImage)
                {
                    return ConfigurationProgrammingValue.NotExist;
                }
                if (valueIsEqualNull)
                {
                    return null;
                }
                return (object) InternalValue;
            }
            set
            {
                // Every assignment clears the absence flag first, so only the NotExist sentinel
                // itself can leave it set.
                notExistInCPImage = false;
                valueIsEqualNull = value == null;
                if (valueIsEqualNull)
                {
                    // A plain null resets the stored value to default(T), e.g. 0 for long, and the
                    // conversion block below is skipped.
                    InternalValue = default(T);
                }
                if (value != null)
                {
                    // Sentinels are compared by reference and only raise a flag; InternalValue
                    // keeps its previous contents.
                    if (value == (object) ConfigurationProgrammingValue.NotExist)
                    {
                        notExistInCPImage = true;
                        return;
                    }
                    if (value == (object) ConfigurationProgrammingValue.NullValue)
                    {
                        valueIsEqualNull = true;
                        return;
                    }
                    if (typeof (T) == typeof (long))
                    {
                        long res = 0;
                        // For long fields a boolean becomes 1 or 0, e.g. true stores 1L.
                        if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                        {
                            if ((bool) value)
                            {
                                InternalValue =
                                    (T) (object)
                                    Convert.ToInt64("1", CultureInfo.InvariantCulture);
                                return;
                            }
                            else
                            {
                                InternalValue =
                                    (T) (object)
                                    Convert.ToInt64("0", CultureInfo.InvariantCulture);
                                return;
                            }
                        }
                        // A ReferenceValue skips parsing and leaves InternalValue unchanged.
                        // Anything else is turned into invariant-culture text and parsed as an
                        // integer, so "42" or the int 42 store 42L, while 4.5 becomes "4.5", fails
                        // to parse and throws.
                        if (!(value is ReferenceValue))
                        {
                            if (!long.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out res))
                            {
                                throw new Exception("invalid long value.");
                            }
                            InternalValue = (T) (object) res;
                            return;
                        }
                    }
                    else if (typeof (T) == typeof (ulong))
                    {
                        if (Type.GetTypeCode(value.GetType()) == TypeCode.Boolean)
                        {
                            if ((bool) value)
                            {
                                InternalValue =
                                    (T) (object)
                                    Convert.ToUInt64("1", CultureInfo.InvariantCulture);
                                return;
                            }
                            else
                            {
                                InternalValue =
                                    (T) (object)
                                    Convert.ToUInt64("0", CultureInfo.InvariantCulture);
                                return;
                            }
                        }
                        if (!(value is ReferenceValue))
                        {
                            ulong res;
                            // Unlike the long branch, parsing here uses NumberStyles.Any with the
                            // invariant culture, so text such as "1,000" is accepted as 1000; text
                            // that still fails throws with the value and the field name.
                            if (!ulong.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture),
                                NumberStyles.Any, CultureInfo.InvariantCulture, out res))
                            {
                                throw new Exception(String.Format("invalid ulong value {0} for the Field {1}.",
                                    value.ToString(), FieldName));
                            }
                            InternalValue = (T) (object) res;
                            return;
                        }
                    }
                    else if (Type.GetTypeCode(value.GetType()) == TypeCode.Object &&
                             Type.GetTypeCode(typeof (T)) == TypeCode.Object)
                    {
                        InternalValue = (T) value;
                        return;
                    }
                    else if (value is string)
                    {
                        // Strings go through Convert.ChangeType with the invariant culture, so
                        // "12" becomes 12 for an integer-typed T; a failing conversion lets
                        // ChangeType's exception escape.
                        InternalValue = (T) Convert.ChangeType(value, typeof (T), CultureInfo.InvariantCulture);
                        return;
                    }
                    else
                    {
                        // This is the same conversion as for strings, but here it is logged at
                        // debug level with the field name and the target type.
                        InternalValue = (T) Convert.ChangeType(value, typeof (T), CultureInfo.InvariantCulture);
                        Loger.Debug("CPField: [" + FieldName + "] Type: [" + typeof (T).FullName + "]");
                    }
                }
            }
        }


        /// <summary>
        /// Alias for the element's Name; setting one changes the other.
        /// </summary>
        public string FieldName
        {
            get { return Name; }
            set { Name = value; }
        }

        /// <summary>
        /// Resolved through the parent, so the field must be attached to a container before
        /// Document is read.
        /// </summary>
        public override ICPDocument Document => Parent.Document;


        public override void Accept(CPAVisitor vt, object context)
        {
            vt.VisitField(this, context);
        }


        /// <summary>
        /// The runtime type needs a public parameterless constructor, because Activator builds the
        /// copy. Parent and FullName are not copied, so callers such as the container CopyFields
        /// methods set them afterwards. The value passes through the getter and setter, so a
        /// NotExist or null state carries over as a flag, while an object-typed value such as a
        /// byte array is shared, not cloned.
        /// </summary>
        public virtual ICPField MakeCopy()
        {
            var ret = Activator.CreateInstance(GetType()) as ICPField;
            ret.FieldName = Name;
            (ret as ICPElement).Layout = Layout;
            ret.CPValue = CPValue;
            return ret;
        }

        /// <summary>
        /// Routes default(T) through the setter: for long or ulong this stores 0, while for string
        /// or object the default is null and raises the null flag.
        /// </summary>
        public virtual void AssignToDefault()
        {
            CPValue = default(T);
        }

        public void AssignValue(object value)
        {
            // The initialized flag is raised before the conversion in the setter runs.
            isInit = true;
            CPValue = value;
        }

        public void Pack()
        {
        }

        public void Unpack()
        {
        }
    }
}
