/*
 * Shared constants: a separator for ref-set names, XML resource file names, MTF element and
 * attribute names, and two model-number keys.
 */
using System;

namespace BL.Constructor.Interface.Object
{
    public class Consts
    {
        /// <summary>
        /// Separates ref-set names within one string, so "A;B" splits into A and B.
        /// </summary>
        public const char RefSetNameSplitChar=';';

        public const string AliasMap = "AliasMap.xml";
        public const string HOptions = "HOptions.xml";
        public const string Fields = "Fields.xml";
        public const string PCIFields = "PCIFields.xml";
        public const string RecordSets = "RecordSets.xml";
        public const string SupportedVersion = "SupportedVersions.xml";
        /// <summary>
        /// MTF element names for the record count limits and defaults.
        /// </summary>
        public const string MTFMaxRecord = "MaxRecord";
        public const string MTFMinRecord = "MinRecord";
        public const string MTFDefaultRecord = "DefaultRecord";
        public const string MTFMaxPoolRecord = "MaxPoolRecord";
        public  const string MTFOptionAttribute = "option";
        public const string MTFValueAttribute = "value";

        public  const string FPSModelNumber = "SupportedFPSOptions";
        public const string DepotModelNumber = "SupportedDepotOptions";

    }
}
