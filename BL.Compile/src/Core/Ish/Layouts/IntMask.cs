/*
 * Describes a contiguous run of bits whose highest bit is bitOffset and which extends bitSize bits
 * toward bit 0. Pack shifts a value up into that run and clears the bits outside it. Unpack
 * isolates the run and shifts it back down to bit 0. For example, bitOffset 11 and bitSize 4 give
 * shift 8 and mask 0xF00. Packing 5 gives 0x500, and unpacking 0x5A3 gives 5.
 */
using System;
using BL.Compile.Definitions;

namespace BL.Compile.Core.Ish.Layouts
{
    public class IntMask : INumericMask<int>
    {
        #region Fields

        private int mask;
        private int bitOffset;
        private int bitSize;
        private int shift;
        private int maxBitOffset = 63;
        private int maxBitSize = 64;
        #endregion

        #region Constructors

        public IntMask(int bitOffset, int bitSize)
        {
            if (bitOffset < 0 || bitOffset > MaxBitOffset)
            {
                throw new ArgumentOutOfRangeException("bitOffset");
            }
            if (bitSize <= 0 || bitSize > MaxBitSize)
            {
                throw new ArgumentOutOfRangeException("bitSize");
            }
            // The run may not reach below bit 0. For example, bitOffset 2 with bitSize 4 would
            // need shift -1.
            if ((bitOffset - bitSize + 1) < 0)
            {
                throw new ArgumentOutOfRangeException("bitSize");
            }

            this.mask = GenerateMask(bitOffset, bitSize, out shift);
            this.bitOffset = bitOffset;
            this.bitSize = bitSize;
        }

        private int GenerateMask(int bitOffset, int bitSize, out int shift)
        {
            shift = bitOffset - bitSize + 1;
            // The shift uses a long, so bitSize 32 yields 0xFFFFFFFF before the cast to int
            // instead of overflowing an int shift.
            return (int)(((1L << bitSize) - 1) << shift);
        }
        #endregion

        #region Properties

        public int BitOffset
        {
            get
            {
                return this.bitOffset;
            }
        }

        public int BitSize
        {
            get
            {
                return this.bitSize;
            }
        }

        public int MaxBitOffset
        {
            get
            {
                return this.maxBitOffset;
            }
        }

        public int MaxBitSize
        {
            get
            {
                return maxBitSize;
            }
        }

        public int Shift
        {
            get
            {
                return shift;
            }
        }

        public int Mask
        {
            get
            {
                return mask;
            }
        }
        #endregion

        #region Methods

        public int Apply(int value, MaskApplication application)
        {
            if (application == MaskApplication.Unpack)
            {
                // The cast to uint makes the right shift logical, so a run that includes bit 31
                // unpacks without sign extension.
                return (int)((uint)(value & mask) >> shift);
            }
            else
            {
                // Value bits that do not fit the run are dropped by the mask without an error.
                // Callers that need an overflow check must do it first.
                return (value << shift) & mask;
            }
        }

        public uint Apply(uint value, MaskApplication application)
        {
            if (application == MaskApplication.Unpack)
            {
                return ((value & (uint)mask)) >> shift;
            }
            else
            {
                return (uint)(((value << shift) & (uint)mask));
            }
        }
        #endregion
    }
}
