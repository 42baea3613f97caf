/*
 * Marks a method with a flag parsed from the attribute's string argument, which the assembly reads
 * back through Flag.
 */
using System;

namespace BL.Core
{
    [AttributeUsage( AttributeTargets.Method )]
    public sealed class ConstraintMethodAttribute : Attribute
    {
        internal enum MethodFlagType
        {
            None,
            OverWrite
        }

        private MethodFlagType _flag = MethodFlagType.None;

        public ConstraintMethodAttribute(string flag)
        {
            try
            {
                // Enum.Parse is case-sensitive here, so only "None" or "OverWrite" are accepted;
                // any other text throws, and the catch rethrows it unchanged.
                _flag = (MethodFlagType)Enum.Parse(typeof(MethodFlagType), flag);
            }
            catch
            {
                throw;
            }
        }

        internal MethodFlagType Flag
        {
            get { return _flag; }
        }
    }
}
