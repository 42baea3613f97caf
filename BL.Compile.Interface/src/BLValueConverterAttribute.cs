/*
 * Repeatable class attribute binding a converter to a set and field for a product family and
 * version. The two-argument form leaves AttachedSetName null and targets the general
 * internal-field key, so Identifier, which returns the set name, is null for it. EnabledInRM and
 * EnabledInCPS default to true.
 */
using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Interface
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class BLValueConverterAttribute : VersioningAttribute
    {
        public static readonly string GENERAL_CONVERTER_FOR_INTERNAL_FIELD = "GENERAL_CONVERTER_FOR_INTERNAL_FIELD"; 

        public static readonly string ALLVERSIONS = "ALLVERSIONS";

        public string AttachedSetName { get; set; }

        public string AttachedFieldName { get; set; }

        public bool EnabledInRM = true;

        public bool EnabledInCPS = true;

        public BLValueConverterAttribute(ProductFamily productFamily, string ver)
            : base(ver, productFamily)
        {
            // Default target when no field is named; the four-argument constructor overwrites it
            // with its own field name.
            AttachedFieldName = GENERAL_CONVERTER_FOR_INTERNAL_FIELD;
        }

        public BLValueConverterAttribute(string setName, string fieldName, ProductFamily productFamily, string ver)
            : this(productFamily, ver)
        {
            AttachedSetName = setName;
            AttachedFieldName = fieldName;
            Version = ver;
            ProductFamily = productFamily;
        }

        public override string Identifier
        {
            get { return AttachedSetName; }
        }
    }
}
