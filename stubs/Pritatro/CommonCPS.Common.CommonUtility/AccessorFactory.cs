// Stand-in for the outside library Pritatro.CommonCPS.Common.CommonUtility: sets the members of an object by name
// (through reflection).
using System;
using System.Reflection;

namespace Pritatro.CommonCPS.Common.CommonUtility
{
    /// <summary>
    /// Reads and writes the public properties and fields of one type by member name.
    /// </summary>
    public interface IAccessor
    {
        void SetValue(object target, string memberName, object value);

        object GetValue(object target, string memberName);
    }

    public static class AccessorFactory
    {
        public static IAccessor BuildAccessor<T>()
        {
            return new ReflectionAccessor(typeof(T));
        }

        private class ReflectionAccessor : IAccessor
        {
            private const BindingFlags Flags = BindingFlags.Public | BindingFlags.Instance;
            private readonly Type type;

            public ReflectionAccessor(Type type)
            {
                this.type = type;
            }

            /// <summary>
            /// Sets the property or field of that name; throws ArgumentOutOfRangeException when the type has none.
            /// </summary>
            public void SetValue(object target, string memberName, object value)
            {
                PropertyInfo property = type.GetProperty(memberName, Flags);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, value, null);
                    return;
                }

                FieldInfo field = type.GetField(memberName, Flags);
                if (field == null)
                    throw new ArgumentOutOfRangeException("memberName", memberName);
                field.SetValue(target, value);
            }

            public object GetValue(object target, string memberName)
            {
                PropertyInfo property = type.GetProperty(memberName, Flags);
                if (property != null && property.CanRead)
                    return property.GetValue(target, null);

                FieldInfo field = type.GetField(memberName, Flags);
                if (field == null)
                    throw new ArgumentOutOfRangeException("memberName", memberName);
                return field.GetValue(target);
            }
        }
    }
}
