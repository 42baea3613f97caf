using System;

namespace BL.Constructor.Interface
{
    /// <summary>
    /// Marks fields with a version string; a field may carry several of these, and the attribute is
    /// inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class OriginalReleaseVer : Attribute
    {
        public string Version { get; set; }
    }
}
