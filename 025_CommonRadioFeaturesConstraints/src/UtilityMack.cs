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
    }
}
