using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Core.Interface
{
    /// <summary>
    /// Limits a constraint method to a product family and a codeplug version range. Version is "14.00.00" (that one
    /// and later), "-14.00.00" (earlier than that one) or "14.00.00-16.00.00"; no family and no version means any.
    /// The constraint map keeps each one as a ProductCPVersionSection (ConsMethodInfo.LstProductCPVersion).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class ProductCPVersionAttribute : Attribute
    {
        public ProductFamily Product { get; set; }

        public string Version { get; set; }
    }
}
