using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Utility
{
    /// <summary>
    /// Conversions between product families and the product lines (PACType) that hold them.
    /// </summary>
    public static class ProductFamilyExtension
    {
        /// <summary>
        /// The families of each product line.
        /// </summary>
        private static readonly Dictionary<PACType, ProductFamily> pacFamilies = new Dictionary<PACType, ProductFamily>
        {
            { PACType.PAC, ProductFamily.XTSSeries | ProductFamily.P25Portable | ProductFamily.MTM5000 | ProductFamily.SF_AP },
            { PACType.TELTERA, ProductFamily.TELTERA },
            { PACType.ABCPlus, ProductFamily.Converged }
        };

        #region public method
        /// <summary>
        /// The product line that holds the family (the first family of a sum); Unknown when none does.
        /// </summary>
        public static PACType Convert(this ProductFamily productFamily)
        {
            ProductFamily first = productFamily.ConvertProductFamilyMassToList().FirstOrDefault();
            foreach (KeyValuePair<PACType, ProductFamily> pac in pacFamilies)
            {
                if (first != ProductFamily.None && (pac.Value & first) == first)
                    return pac.Key;
            }

            return PACType.Unknown;
        }

        /// <summary>
        /// The single families of a sum of families, lowest bit first.
        /// </summary>
        public static List<ProductFamily> ConvertProductFamilyMassToList(this ProductFamily productFamily)
        {
            List<ProductFamily> list = new List<ProductFamily>();
            foreach (ProductFamily single in Enum.GetValues(typeof(ProductFamily)))
            {
                long bits = (long)single;
                if (bits != 0 && (bits & (bits - 1)) == 0 && (productFamily & single) == single)
                    list.Add(single);
            }

            return list;
        }

        /// <summary>
        /// The single families of the product line.
        /// </summary>
        public static List<ProductFamily> GetProductFamilies(this PACType pacType)
        {
            return pacType.GetProductFamiliesEnum().ConvertProductFamilyMassToList();
        }

        /// <summary>
        /// The sum of the families of the product line; None for a line that holds none.
        /// </summary>
        public static ProductFamily GetProductFamiliesEnum(this PACType pacType)
        {
            ProductFamily families;
            return pacFamilies.TryGetValue(pacType, out families) ? families : ProductFamily.None;
        }
        #endregion
    }
}
