/*
 * Base for converters that map integer fields through two protected integer delegates: Pack
 * applies GUI2CP to Value, and UnPack applies CP2GUI to the CP value read as Int32.
 */
namespace BL.Compile.Interface.Converters {
    using System;
    using System.Globalization;
    using BL.Core.Interface;

    public abstract class ExpressionConverter : AbstractBLValueConverter {
        protected ConvertInteger CP2GUI;
        protected ConvertInteger GUI2CP;

        public override void Pack(IField dlField) {
            if (dlField is IIntegerField intField) {
                // Throws when the needed delegate is unset or the field is not an integer field.
                if (GUI2CP == null) {
                    throw new Exception("GUI2CP == null");
                }
                intField.CPValue = GUI2CP(intField.Value);
            } else {
                throw new Exception("incorrect type : " + dlField.FullName);
            }
        }

        public override void UnPack(IField dlField) {
            if (dlField is IIntegerField intField) {
                if (CP2GUI == null) {
                    throw new Exception("CP2GUI == null");
                }
                // The CP value goes through Convert.ToInt32, so any numeric form works.
                intField.Value = CP2GUI(Convert.ToInt32(intField.CPValue, CultureInfo.InvariantCulture));
            } else {
                throw new Exception("incorrect type : " + dlField.FullName);
            }
        }
    }
}
