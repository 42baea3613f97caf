namespace BL.Compile.Interface.Converters {
    using System;
    using BL.Core.Interface;

    //Set field to default value 
    //ResetToDefalutConverter is a special converter used for post process.
    //It make bitconverter reset the bitfield when getting null constant because of setting fields with doPost
    public class ResetToDefalutConverter : PackOnlyConverter {
        //Underlying Converter
        IBLValueConverter _underlyingConverter;

        public ResetToDefalutConverter(IBLValueConverter underlyingConverter) {
            this._underlyingConverter = underlyingConverter;
        }

        public ResetToDefalutConverter() {       
        }
        
        public override void Pack(IField dlField) {
            var prop = dlField.GetType().GetProperty("DefaultOriginal");
            if (prop == null)
                throw new Exception("cannot found property: DefaultOriginal");

            object value = prop.GetValue(dlField, null);
            if (value == null)
                throw new Exception("value == null");

            if (_underlyingConverter != null)
            {
                //Reset field, this will reset the bitcoverter
                dlField.Reset(true);
                _underlyingConverter.Pack(dlField);
            }

            else if(dlField is IListField)
                new CPListConverter().Pack(dlField as IListField, value);

            else  if (dlField is IRefField)
                new BLRefFieldConverter().Pack(dlField as IRefField, value);
            else
                dlField.CPValue = value;
        }
    }
}
