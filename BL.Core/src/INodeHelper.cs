/*
 * Adds to the internal node contract a field list, a full path, and appending of the node's path
 * segment to a builder.
 */
namespace BL.Core
{
    using System.Text;
    using System.Collections.Generic;
    using BL.Core.Interface;

    public interface INodeHelper : INodeInternal
    {
        IList<IField> FieldList { get; }
        void GetMyNameForPath(StringBuilder builder);
        string FullPath { get; }
    }
}
