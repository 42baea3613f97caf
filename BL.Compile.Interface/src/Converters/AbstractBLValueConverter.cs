/*
 * Base for converters that move a BL field's value to and from its CPValue through the abstract
 * Pack and UnPack. Init stores a callback and a context object, and GetBLValueOfOtherField later
 * hands both to that callback to obtain another field's value, so Init has to run first. Protected
 * flags, set by subclasses, decide what NeedRunPack and NeedRunUnpack return.
 */
using System;
using BL.Core.Interface;

namespace BL.Compile.Interface.Converters
{
   public abstract class AbstractBLValueConverter : IBLValueConverter
    {
       /// <summary>
       /// Whether or not the settled converter is standard.
       /// </summary>
       protected bool isStandardConverter = false;

       protected bool checkCPValueForNonCPFieldWhenPacking = false;

       protected bool checkCPValueForUnpack = true;

       private object converterContext;

       #region IBLValueConverter Members

       private ExecuteConverterFunc converterCaller = null;
       public abstract void Pack(IField dlField);

       public abstract void UnPack(IField dlField);

       /// <summary>
       /// Returns the field cast to T or throws naming the field, so callers never get null back
       /// from it.
       /// </summary>
       public T ConvertTo<T>(IField dlField)
       {
           if (dlField is T)
           {
               return (T)dlField;
           }
           else
               throw new Exception("unexpected type: " + dlField.FullName);
       }

       public void Pack<T>(IField dlField) where T : class, IField
       {
           T fld = dlField as T;
       }

       public void Init(ExecuteConverterFunc ConverterCaller, object context)
       {
	        converterContext = context;
            converterCaller = ConverterCaller;
       }

       /// <summary>
       /// With the default flag value true this returns false; a subclass that clears the flag
       /// makes it return true.
       /// </summary>
       public virtual bool NeedRunUnpack(IField field)
       {
           return !this.checkCPValueForUnpack;
       }
       public virtual bool NeedRunPack(IField dlField)
       {
           return this.checkCPValueForNonCPFieldWhenPacking;
       }

       public object GetBLValueOfOtherField(IField field)
       {
           // Thrown when Init has not supplied a callback.
           if (converterCaller == null)
           {
               throw new Exception("internal error");
           }
           return converterCaller(field, converterContext);
       }

       public object ConverterContext
       {
           get { return converterContext; }
       }

       public virtual bool IsStandardConverter
       {
           get
           {
               return isStandardConverter;
           }
           set
           {
               isStandardConverter = value;
           }
       }

       #endregion

       private ICallbackLoger _loger;
       public ICallbackLoger Loger
       {
           get
           {
              return _loger;
           }
           set
           {
              _loger = value;
           }
       }

        
    }
}
