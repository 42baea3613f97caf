/*
 * Node container that looks up fields by key and keeps its fields and child sets in name-keyed
 * dictionaries.
 */
using System.Collections.Generic;

namespace BL.Core.Interface
{
    public interface INodeSet : ISet
    {
        IField this[string key] { get; }

        IDictionary<string, IField> FieldsCollection { get; }

        IDictionary<string, ISet> SetsCollection { get; }

        void Clean();
    }
}
