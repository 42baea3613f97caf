/*
 * Root of the element tree: the document repeats ICPBlockType items, and each block type repeats
 * ICPRecord items. It indexes block types by int item type and records by IshItemName. It carries
 * output, serialization and sorted-visitor entry points, a codeplug version string and a product
 * family.
 */
using BL.Compile.Interface.CPVisitor;

using Pritatro.Common.Utility;

using Pritatro.CommonCPS.Server.CommonDBConstants;

using System.Collections.Generic;

namespace BL.Compile.Interface
{
    public interface ICPDocument : ICPRepeatableItem<ICPBlockType>, ICPElement
    {
        List<ICPBlockType> CPSets { get; }
        ICPBlockType this[int ishItemType] { get; }
        ICPRecord this[IshItemName ishName] { get; }
        /// <summary>
        /// Because packing defaults to true, calling Output() with no argument passes true.
        /// </summary>
        void Output(bool packing = true);
        string Serialize();
        void AcceptWithSortedItems(CPAVisitor vt, object context);
        string CodeplugVersion { get; }
        ProductFamily ProductFamily { get; }
        void DelCPRecord(IshItemName ishName);
        void DelBlockType(string blockType);
        List<ICPFieldContainer> GetFieldContainer(string name);
    }

}
