/*
 * Contract for a container that repeats ICPField items and links to mapped IRecord lists. It
 * carries an item name and a mark flag, and it steps to the previous or next container.
 */
using BL.Core.Interface;

using System.Collections.Generic;

namespace BL.Compile.Interface
{
    public interface ICPFieldContainer : ICPRepeatableItem<ICPField>
    {
        List<IRecord> MappedBLRecords { get; set; }
        List<ICPField> CPFields { get; }
        IIshItemName IshItem { get; set; }
        bool Marked { get; set; }
        ICPFieldContainer Previous ();
        ICPFieldContainer Next();
        bool IsDefaultContainer { get; }
    }
}
