namespace Common.RadioFeatures.Constraints
{
    using BL.Core.Interface;

    class UtilityMack
    {
        public static bool IsFreon(IRecord virtualRadioModelSet)
        {
            return (virtualRadioModelSet.GetField("RadioInfoGeneralIsFreon") as IBoolField).Value;
        }

        /// <summary>
        /// Check if the model is APX4000XH.
        /// </summary>
        /// <param name="virtualRadioModelSet">The radio model record</param>
        /// <returns>true/false</returns>
        public static bool IsAPX4000XH(IRecord virtualRadioModelSet)
        {
            if (null != virtualRadioModelSet)
            {
                IStrField virtualRadioModelNumberField = virtualRadioModelSet.GetField("RadInfoGeneralModelNumber_A8539") as IStrField;
                return "H51VCH9PW7AN".Equals(virtualRadioModelNumberField.Value);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Check if the model is a portable (handheld) radio: its model number starts with H, as H51VCH9PW7AN does.
        /// </summary>
        /// <param name="virtualRadioModelSet">The radio model record</param>
        /// <returns>true/false</returns>
        public static bool IsPortable(IRecord virtualRadioModelSet)
        {
            if (null == virtualRadioModelSet)
            {
                return false;
            }

            IStrField virtualRadioModelNumberField = virtualRadioModelSet.GetField("RadInfoGeneralModelNumber_A8539") as IStrField;
            return virtualRadioModelNumberField != null && !string.IsNullOrEmpty(virtualRadioModelNumberField.Value)
                && virtualRadioModelNumberField.Value.StartsWith("H", System.StringComparison.Ordinal);
        }
    }
}
