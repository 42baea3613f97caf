using BL.Core.Interface;
using BL.Utility;
using System;
using System.Diagnostics;

namespace BL.Compile.Interface.Converters
{
    /// <summary>
    /// Converts between the GUI frequency, in MHz or in kHz when kiloHertz is set, and the stored
    /// integer.
    /// </summary>
    public class CPFreqConverter : AbstractBLValueConverter, IStdBLValueConverter<IDecimalField>
    {
        private bool kiloHertz = false;
        public CPFreqConverter(bool kiloHertz)
        {
            this.kiloHertz = kiloHertz;
        }
        #region IBLValueConverter Members

        public override void Pack(IField dlField)
        {
            IDecimalField fldDec = this.ConvertTo<IDecimalField>(dlField);
            if (null != fldDec)
            {
                this.Pack(fldDec, fldDec.Value);
            }
            else
            {
                throw new Exception("internal error");
            }
        }

        public override void UnPack(IField dlField)
        {
            IDecimalField fldDec = dlField as IDecimalField;
            fldDec.Value = Convert.ToDecimal(this.Unpack(fldDec));//generated double value will bring some problem, used by valid rule...
        }
        #endregion

        #region IStdBLValueConverter<IDecimalField> Members

        public void Pack(IDecimalField @field, object value)
        {
            decimal gui = (decimal)value;

            decimal multiplier;

            if (kiloHertz)
                multiplier = 1000;
            else
                multiplier = 1000000; // scale to MHz
            decimal GUIvalue = gui * multiplier;
            decimal Step = @field.Step * multiplier; // friendly stepping, won't bark at dws table that is off a little on step
            //-------------Not on Step Check-------------
            decimal m = GUIvalue - Math.Floor(GUIvalue / Step) * Step;
            if (m == (decimal)0.0)
            {
                decimal GUIvalueInHz = (decimal)5; // run CP against Hz. Someday the range checking may do this for us
                // Example in MHz mode: 150.0125 with step 0.0125 scales to 150012500 and 12500,
                // remainder 0. 150012500 / 5 stores 30002500.
                m = GUIvalue - Math.Floor(GUIvalue / GUIvalueInHz) * GUIvalueInHz;
                if (m == (decimal)0.0)
                    gui = GUIvalue / GUIvalueInHz;
                else
                    throw new ArgumentException("AcpResources.UI_Value_Not_On_Step");
            }
            else
            {
                throw new ArgumentException("cpResources.UI_Value_Not_On_Step");
            }
            // The checks above ensure gui is already whole, so the cast drops nothing. Values
            // beyond the int range throw OverflowException.
            @field.CPValue = (int)gui; // no rounding, convert to hz
        }

        public double Unpack(IDecimalField dlField)
        {
            double val = 0.0;

            // do the conversion only if there is something to convert

            if (null != dlField)
            {
                // A null field or a null CPValue yields 0.0; a null CPValue is also traced.
                if (null != dlField.CPValue)
                {
                    val = DataCvt.FrequencyConvertFromCP2GUI(dlField.CPValue, kiloHertz);
                }
                else
                    Trace.WriteLine("incorrect unpacking : " + dlField.FullName);
            }
            return val;
        }

        public void Unpack(IDecimalField dlField, object cpValue)
        {
            // Callers must use UnPack(IField) or Unpack(IDecimalField). This overload always
            // throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
