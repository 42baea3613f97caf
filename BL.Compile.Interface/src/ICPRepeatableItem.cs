/*
 * Base for repeatable items: enumerable, indexed by name, listed, and carrying its own index.
 */
using System.Collections;
using System.Collections.Generic;

namespace BL.Compile.Interface
{
    public interface ICPRepeatableItem<T> : IEnumerable<T>
    {
        T this[string itemName] { get; set; }
        List<T> Items { get; }
        int Index { get; }
    }
}
