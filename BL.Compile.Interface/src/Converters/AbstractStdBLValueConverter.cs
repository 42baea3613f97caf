/*
 * Generic base that routes the untyped Pack and UnPack to typed overloads for field type T. Pack
 * reads the field's value by reflection and UnPack passes the field's CPValue, each after
 * ConvertTo has cast the field.
 */
using BL.Core.Interface;
using System;

namespace BL.Compile.Interface.Converters
{
    internal abstract class AbstractStdBLValueConverter<T> : AbstractBLValueConverter, IStdBLValueConverter<T>
        where T : IField
    {
        #region IStdBLValueConverter<T> Members

        public abstract void Pack(T dlField, object value);

        public abstract void Unpack(T dlField, object cpValue);

        #endregion

        #region IBLValueConverter Members

        public override void Pack(IField dlField)
        {
            T fldTyped = ConvertTo<T>(dlField);
            if (null != fldTyped)
            {
                Pack(fldTyped, GetFieldValue(fldTyped));
            }
            else
                throw new Exception("converter internal error!");
        }

        public override void UnPack(IField dlField)
        {
            T fldTyped = ConvertTo<T>(dlField);
            if (null != fldTyped)
            {
                Unpack(fldTyped, fldTyped.CPValue);
            }
            else
                throw new Exception("converter internal error!");
        }

        #endregion

        object GetFieldValue(T field)
        {
            // Looks up a public property named Value through typeof(T); if the lookup finds none,
            // packing throws instead of passing a null value on.
            System.Reflection.PropertyInfo pi = typeof(T).GetProperty("Value");
            if (pi == null)
            {
                throw new Exception("internal error");
            }
            else
            {
                return pi.GetValue(field);
            }
        }
    }
}
