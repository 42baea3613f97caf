/*
 * Describes a list structure made of a header block and an optional listlet block. The constructor
 * checks the capacities and sizes. It then builds a data area layout for the list entries and,
 * when headerDataAreaSize is positive, one for the header data. Last, it links the header and
 * listlet types to each other in both directions. Size is derived from the capacities: the header
 * is 18 bytes plus its data area plus headerCapacity entries, and the listlet block is 6 bytes
 * plus listletCapacity entries. For example, a header data area of 4, headerCapacity 2,
 * listletCapacity 3 and listEntrySize 8 give 38 + 30 = 68 bytes. MaxSize equals Size, so the list
 * never grows beyond its declared capacities.
 */
using System;
using System.Collections.Generic;
using BL.Compile.Core.Utility;
using BL.Compile.Definitions;
using BL.Compile.Core.Ish.Fields;
using BL.Compile.Core.Ish.Apdm;
using BL.Compile.Core.Ish.Collections;
using BL.Compile.Core.Ish.Xml.Adapters;

namespace BL.Compile.Core.Ish.Layouts
{
    public class ListLayout : StructureLayout
    {
        #region Fields

        private int listCapacity;
        private int headerCapacity;
        private int listletCapacity;
        private int listEntrySize;
        private int headerDataAreaSize;
        private DataAreaLayout headerDataAreaLayout;
        private DataAreaLayout listEntryLayout;
        private bool allowEmptyList;
        #endregion

        #region Constructors

        public ListLayout(string name, ListHeaderType headerType, ListListletType listletType, int listCapacity, int headerCapacity, int listletCapacity,
            int headerDataAreaSize, int listEntrySize, bool allowEmptyList, bool allowBlockNotExist)
            : base(name, StructureLayoutType.DynamicStructure, allowBlockNotExist, new IshType[] { headerType, listletType })
        {
            // Both types must still be unlinked. A header or listlet type already paired by
            // another list layout is rejected here.
            if (headerType.ListletType != null)
            {
                throw new ArgumentException("headerType");
            }
            if (listletType != null)
            {
                if (listletType.HeaderType != null)
                {
                    throw new ArgumentException("listletType");
                }
                if (listletCapacity < 0)
                {
                    throw new ArgumentOutOfRangeException("listletCapacity");
                }
            }
            else
            {
                // Without a listlet type, the listlet capacity must be zero.
                if (listletCapacity != 0)
                {
                    throw new ArgumentOutOfRangeException("listletCapacity");
                }
            }
            if (listCapacity <= 0)
            {
                throw new ArgumentOutOfRangeException("listCapacity");
            }
            if (headerCapacity < 0)
            {
                throw new ArgumentOutOfRangeException("headerCapacity");
            }
            if (headerDataAreaSize < 0)
            {
                throw new ArgumentOutOfRangeException("headerDataAreaSize");
            }
            if (listEntrySize <= 0)
            {
                throw new ArgumentOutOfRangeException("listEntrySize");
            }
            // A header data area size of zero leaves HeaderDataAreaLayout null, so users of that
            // property must handle null.
            if (headerDataAreaSize > 0)
            {
                headerDataAreaLayout = new DataAreaLayout(this, DataAreaType.ListHeaderLayout, name + " Header Data Area Layout", headerDataAreaSize);
            }
            else
            {
                headerDataAreaLayout = null;
            }
            listEntryLayout = new DataAreaLayout(this, DataAreaType.ListEntryLayout, name + " List Entry Data Area Layout", listEntrySize);

            // Linking happens only after every argument check has passed, so a rejected argument
            // leaves both types unlinked.
            headerType.ListletType = listletType;
            if (listletType != null)
            {
                listletType.HeaderType = headerType;
            }
            this.listCapacity = listCapacity;
            this.headerCapacity = headerCapacity;
            this.listletCapacity = listletCapacity;
            this.allowEmptyList = allowEmptyList;
            this.listEntrySize = listEntrySize;
            this.headerDataAreaSize = headerDataAreaSize;
        }
        #endregion

        #region Properties

        /// <summary>
        /// ListCapacity is the only value that can change after construction, and it does not feed
        /// into Size.
        /// </summary>
        public int ListCapacity
        {
            get
            {
                return this.listCapacity;
            }
            set
            {
                this.listCapacity = value;
            }
        }

        public int HeaderCapacity
        {
            get
            {
                return this.headerCapacity;
            }
        }

        public int ListletCapacity
        {
            get
            {
                return this.listletCapacity;
            }
        }

        public int ListEntrySize
        {
            get
            {
                return this.listEntrySize;
            }
        }

        public int HeaderDataAreaSize
        {
            get
            {
                return this.headerDataAreaSize;
            }
        }

        public DataAreaLayout HeaderDataAreaLayout
        {
            get
            {
                return this.headerDataAreaLayout;
            }
        }

        public DataAreaLayout ListEntryLayout
        {
            get
            {
                return this.listEntryLayout;
            }
        }

        public ListHeaderType HeaderType
        {
            get
            {
                // The as cast gives null if the first type is not a ListHeaderType.
                return this.IshTypes[0] as ListHeaderType;
            }
        }

        public ListListletType ListletType
        {
            get
            {
                // A one-element type list means there is no listlet type.
                if (this.IshTypes.Count == 1)
                {
                    return null;
                }
                return this.IshTypes[1] as ListListletType;
            }
        }

        public bool AllowEmptyList
        {
            get
            {
                return allowEmptyList;
            }
        }

        public override int Size
        {
            get
            {
                return this.HeaderSize + this.ListletSize;
            }
        }

        public int HeaderSize
        {
            get
            {
                // For example, data area 4, headerCapacity 2 and entry size 8 give 18 + 4 + 16 =
                // 38.
                return 18 + headerDataAreaSize + (headerCapacity * listEntrySize);
            }
        }

        public int ListletSize
        {
            get
            {
                // The fixed 6 bytes are counted even when listletCapacity is zero. For example,
                // listletCapacity 0 gives 6.
                return 6 + (listletCapacity * listEntrySize);
            }
        }

        public override int MaxSize
        {
            get
            {
                return this.Size;
            }
        }
        #endregion
    }
}
