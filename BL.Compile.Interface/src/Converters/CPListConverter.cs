namespace BL.Compile.Interface.Converters {
    using System;
    using System.Linq;
    using System.Globalization;
    using BL.Core.Interface;

    //Converter for list CP value, mapped through the choice map
    public class CPListConverter : AbstractBLValueConverter,
                                   IStdBLValueConverter<IListField> {
        public override void Pack(IField dlField) {
            IListField listField = ConvertTo<IListField>(dlField);
            if (listField != null) {
                this.Pack(listField, listField.Value);
            }
        }

        public override void UnPack(IField dlField) {
            IListField listField = this.ConvertTo<IListField>(dlField);
            if (listField != null) {
                this.Unpack(listField, ((IField)listField).CPValue);
            }
        }

        public void Pack(IListField listField, object value) {
            //Get value from choice map and check value
            ((IField)listField).CPValue = GetCPValueFromChoiceMap(listField, value as string);
        }

        public void Unpack(IListField listField, object cpValue) {
            listField.Value = GetGUIValueFromChoiceMap(listField, Convert.ToInt32(cpValue, CultureInfo.InvariantCulture));
        }

        //Get CP value from choice map by GUI value. GUI value is string
        protected int GetCPValueFromChoiceMap(IListField dlField, string blValue) {
            int valueMapValue = dlField.ValueChoiceMap.FindCPValueByStringValue(blValue);
            if (valueMapValue == BLElementsConst.ChoiceNotFound.Value) {
                throw new Exception("Find CP Value from Choice Map failed. - " + dlField.FullName);
            }
            return valueMapValue;
        }

        //Get GUI value from choice map by CP value. CP value is integer
        protected string GetGUIValueFromChoiceMap(IListField dlField, int cpValue) {
            string guiString = dlField.ValueChoiceMap.FindStringValueByCPValue(cpValue);

            if (guiString == BLElementsConst.ChoiceNotFound.Key) {
                Loger.Log("Find GUI Value from Choice Map failed. - " + dlField.FullName);
            }

            return guiString;
        }
    }
}
