/*
 * Declares the attributes that describe database resolvers. Class-level attributes name a master
 * set with its target version and any related sets, given as same-config sets or as reference
 * links between host and referred sets. Method-level attributes mark resolver methods and the sets
 * a method may create.
 */
using System;
using System.Runtime.Serialization;
using BL.RFHooks;

namespace BL.DBUpgrade
{
    [DataContract(IsReference = true)]
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class DBResolverSetAttribute : System.Attribute
    {
        public string MasterSet { get; set; }
        public string ToVersion { get; set; }
    }

    [DataContract(IsReference = true)]
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class RelatedSetAttribute : System.Attribute
    {
    }

    [DataContract(IsReference = true)]
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class SameConfigSetAttribute : RelatedSetAttribute
    {
        public string Set { get; set; }
    }

    [DataContract(IsReference = true)]
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class ReferenceSetAttribute : RelatedSetAttribute
    {
        /// <summary>
        /// Describes a reference link: the field that refers, the top set it refers to, and the
        /// host's top and embedded sets.
        /// </summary>
        public string ReferField { get; set; }
        public string ReferTopSet { get; set; }
        public string HostTopSet { get; set; }

        public string HostEmbedSet { get; set; }
    }

    [DataContract(IsReference = true)]
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class DBResolverAttribute : System.Attribute
    {
    }

    [DataContract(IsReference = true)]
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class NewSetAttribute : System.Attribute
    {
        public string Set { get; set; }
    }
}
