/*
 * Base for attributes that carry a version string and a product family; each subclass defines the
 * Identifier it reports.
 */
using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Compile.Interface
{
    public abstract class VersioningAttribute : Attribute
    {
        public string Version { get; set; }

        public ProductFamily ProductFamily { get; set; }

        public VersioningAttribute(string ver, ProductFamily prodF)
        {
            Version = ver;
            ProductFamily = prodF;
        }

        public abstract string Identifier { get; }

    }
}
