/*
 * Abstract ISH block handler that turns item contexts into the arguments of BeginItemPack_Internal
 * and answers list-sizing questions. BeginItemPack takes the type, name and data size from the
 * item's own ISH type. BeginListletItemPack takes them from the list layout's listlet type and a
 * size the caller gives. Both pass the caller's index as the item id. The list helpers split an
 * entry count into list-header records and listlets through CalculateListHeaderRecordsCount. Like
 * the size, header, end and close methods, it throws NotImplementedException here, so those paths
 * only work once a subclass overrides them.
 */
using System;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.Utility;
using BL.Compile.Interface;

namespace BL.Compile.Core.CPHandler
{
    abstract internal class ISHBlockHandlerBase: BlockHandlerBase, IISHItemHandler
    {
        internal ISHBlockHandlerBase(PackUnpackContext context)
            :base(context)
        {

        }

        /// <summary>
        /// Subclasses write the item header here; the returned long goes straight back to the
        /// callers of both Begin methods.
        /// </summary>
        protected abstract long BeginItemPack_Internal(IshItemContext itCtx,
      LogHelper logHelper, string itemName, int type, int id, int itemDataSize, ItemStructureType structureType);

        public long BeginItemPack(IshItemContext itCtx, LogHelper logHelper, int itemIndex)
        {
            var type = itCtx.ishType.Value; // ISH_ITEM_TYPE
            var id = itemIndex; // ISH_ITEM_ID
            var itemName = itCtx.ishType.Name;
            var itemDataSize = itCtx.itemDataSize;

            var structTp = IshItemHelper.GetItemStructureType(itCtx.ishType);

            return BeginItemPack_Internal(itCtx, logHelper, itemName, type, id, itemDataSize, structTp);
        }

        public long BeginListletItemPack(IshItemContext itCtx, LogHelper logHelper,
          int itemIndex, int itemDataSize)
        {
            // The cast uses as, so a block layout that is not a ListLayout leaves layout null and
            // the next line throws a NullReferenceException.
            var layout = (itCtx.blkLayout as ListLayout);

            var type = layout.ListletType.Value; // ISH_ITEM_TYPE
            var id = itemIndex; // ISH_ITEM_ID
            var itemName = layout.ListletType.Name;

            var structTp = IshItemHelper.GetItemStructureType(layout.ListletType);

            return BeginItemPack_Internal(itCtx, logHelper, itemName, type, id, itemDataSize, structTp);
        }

        /// <summary>
        /// Given listIndex, return the next required listlet's ISH item name
        /// </summary>
        /// <param name="listLayout"> </param>
        /// <param name="index"> </param>
        /// <returns> </returns>
        public virtual int CalculateISHItemNameByEntryIndex(ListLayout listLayout, int index)
        {
            // Works with a count rather than an index: entry index 0 becomes k = 1, the number of
            // entries once this one is added.
            var k = index + 1;

            var isListHeaderType = listLayout.HeaderType.Value;
            var isListletType = listLayout.ListletType.Value;
            var listHeaderEntries = CalculateListHeaderRecordsCount(listLayout, k);

            // Header records covering more than k entries cannot happen, so this throws. Example:
            // if the override returns 3 for k = 3, the entry at index 2 needs a new list header.
            // If it returns 2, the one remaining entry is handed on to the listlet calculation.
            if (k < listHeaderEntries)
            {
                throw new Exception("internal error ");
            }
            else if (k == listHeaderEntries)
            {             
              // need a new listHeader
              return isListHeaderType;
            }

            // Entries beyond those held in header records go to
            // IshItemHelper.CalculateListletsRequired. A positive result means this entry needs a
            // listlet; zero or less throws.
            var n = IshItemHelper.CalculateListletsRequired(listLayout, k - listHeaderEntries);

            if (n > 0)
            {             
              // need a new listlet
              return isListletType;
            }

            throw new Exception("internal error!");
        }

        /// <summary>
        /// Calculate how many extended list listlet ISH items is required by a list
        /// </summary>
        /// <param name="listLayout"> </param>
        /// <param name="TotalListLetNum"> </param>
        /// <returns> </returns>
        public virtual int CalculateListletsRequired(ListLayout listLayout, int TotalListLetNum)
        {
            // Entries covered by header records need no listlet. When the header count equals
            // TotalListLetNum the result is 0; otherwise only the remainder is passed to
            // IshItemHelper.
            var jn = CalculateListHeaderRecordsCount(listLayout, TotalListLetNum);

            if (TotalListLetNum == jn)
            {
                return 0;
            }

            jn = IshItemHelper.CalculateListletsRequired(listLayout, TotalListLetNum - jn);

            return jn;
        }

        /// <summary>
        /// Calculate Data Size of composite
        /// </summary>
        /// <param name="itCtx">
        /// The it ctx.
        /// </param>
        /// <param name="layout">
        /// The layout.
        /// </param>
        /// <returns>
        /// </returns>
        public virtual int CalculateCompositeItemDataSize(IshItemContext itCtx, CompositeLayout layout)
        {
            throw new NotImplementedException();
        }

        public virtual int CalculateListItemDataSize(ItemStructureType structureType, ListLayout layout, int listEntries)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Calculate the list header records count
        /// </summary>
        /// <param name="listLayout"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public virtual int CalculateListHeaderRecordsCount(ListLayout listLayout, int count)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The ext-list packing, end and close operations below each throw in this base class; a
        /// concrete handler supplies them.
        /// </summary>
        public virtual long PackExtListHeader(
          IshItemContext itCtx,
          LogHelper logHelper,
          int listCount, IshItemName firstListletName)
        {
            throw new NotImplementedException();
        }

        public virtual long PackExtListListletHeader(
          IshItemContext itCtx,
          LogHelper logHelper, IshItemName nextListletName)
        {
            throw new NotImplementedException();
        }

        public virtual void EndItemPack(IshItemContext itCtx, LogHelper logHelper, Crc16Generator crcGenerator)
        {
            throw new NotImplementedException();
        }

        public virtual void CloseListItem(IshItemContext itCtx, LogHelper logHelper, long entryCount,
                                           Crc16Generator crcGenerator)
        {
            throw new NotImplementedException();
        }
    }
}
