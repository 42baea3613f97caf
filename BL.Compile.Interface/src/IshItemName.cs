/*
 * Value type that splits a 32-bit tag into a 16-bit type in the high half and a 16-bit id in the
 * low half, with equality, implicit conversion to Int32 and a tag builder. A type and id of both
 * zero is the null name. Only the (type, id) constructor checks ranges, and only when both parts
 * are nonzero; the integer constructors accept any bit pattern.
 */
using System;

namespace BL.Compile.Interface
{
    public struct IshItemName : IIshItemName
    {
        private int type;
        private int id;
        public const int MinTypeValue = 0x0001;
        public const int MaxTypeValue = 0xFFFD;
        public const int MinIdValue = 0x0000;
        public const int MaxIdValue = 0xFFFE;


        private static IshItemName nullName = new IshItemName();

        #region Construction
        public IshItemName(UInt32 name)
        {
            // e.g. 0x00030005 gives type 3 and id 5.
            type = (int)((name >> 16) & 0xFFFF);
            id = (int)(name & 0xFFFF);
        }

        public IshItemName(Int32 name)
        {
            // The mask after the arithmetic shift drops sign extension, so a negative tag still
            // gives a type in 0-0xFFFF.
            type = ((name >> 16) & 0xFFFF);
            id = (name & 0xFFFF);
        }

        public IshItemName(int type, int id)
        {
            // When either part is zero no bound is checked, and negative values are never checked.
            if ((type != 0) && (id != 0))
            {
                if (type > MaxTypeValue)
                {
                    throw new ArgumentOutOfRangeException("type");
                }
                if (id > MaxIdValue)
                {
                    throw new ArgumentOutOfRangeException("id");
                }
            }
            this.type = type;
            this.id = id;
        }
        #endregion Construction

        public static IshItemName Null
        {
            get { return nullName; }
        }
        public int Type
        {
            get { return type; }
        }
        public int Id
        {
            get { return id; }
        }

        public int Tag
        {
            // id is cut to 16 bits before the OR, so (3, 5) gives 0x00030005, and a type of 0x8000
            // or more gives a negative tag.
            get { return (type << 16) | (UInt16)id; }
        }

        public bool IsNull
        {
            get { return type == 0 && id == 0; }
        }

        #region Equals

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


        public override bool Equals(object obj)
        {
            return obj is IshItemName && Equals((IshItemName)obj);
        }

        public bool Equals(IshItemName obj)
        {
            return obj.type == type && obj.id == id;
        }


        public static bool operator ==(IshItemName a, IshItemName b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(IshItemName a, IshItemName b)
        {
            return !(a == b);
        }
        public static implicit operator Int32(IshItemName name)
        {
            return name.Tag;
        }
        #endregion Equals

        public static Int32 CreateTag(int type, int id)
        {
            // Same packing as Tag, for any type and id without building a name.
            return (Int32)((UInt32)type << 16 | (UInt16)id);
        }

        #region ToString

        public override string ToString()
        {
            // For a struct base.ToString() gives the full type name, so the output is that name
            // followed by '(3, 5)'.
            string s = base.ToString();
            s += "(" + type + ", " + id + ")";
            return s;
        }
        #endregion ToString

    }
}
