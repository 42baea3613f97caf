/*
 * Repeatable, data-contract-serializable method attribute naming a top set; unlike the versioning
 * attributes it carries no family or version.
 */
using System;
using System.Runtime.Serialization;

namespace BL.Compile.Interface
{
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    [DataContract(IsReference = true)]
    public class UpdatedTopSetAttribute : Attribute
    {
        [DataMember]
        public string SetName { get; set; }

        public UpdatedTopSetAttribute(string setName)
        {
            SetName = setName;
        }
    }
}
