using System.Collections.Generic;

namespace ASTRO.RadioFeatures.Consts
{
    /// <summary>
    /// The ASTRO radio profile: the fields that each radio keeps apart from the configuration it shares, so that
    /// a compare of two codeplugs of one configuration may find them different.
    /// </summary>
    public static class RadioProfilesSet
    {
        private static readonly List<string> separatedRadioFields = new List<string>();

        /// <summary>
        /// The names of the fields kept per radio; none is listed yet.
        /// </summary>
        public static IList<string> GetSeparatedRadioFieldsName()
        {
            return separatedRadioFields.AsReadOnly();
        }
    }
}
