/*
 * Routes generic item creation to one of three abstract typed overloads, chosen by the runtime
 * type of the item type. Subclasses implement those overloads. They also get helpers that wrap
 * regions of a shared byte array as read-only streams and check requested sizes against what
 * remains in the reader's stream.
 */
using System;
using System.IO;
using BL.Compile.Core.Ish;
using BL.Compile.Core.Ish.Exceptions;
using BL.Compile.Core.Ish.Ishs;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Interface;

namespace BL.Compile.Core.ISHBasic {
    internal abstract class IshItemFactory
        : IIshItemFactory<IshItem, IshType, StructureLayout>,
          IIshItemFactory<CompositeItem, CompositeType, CompositeLayout>,
          IIshItemFactory<ListHeaderItem, ListHeaderType, ListLayout>,
          IIshItemFactory<ListListletItem, ListListletType, ListLayout> {
        /// <summary>
        /// Sentinel meaning "no region"; CreateBufferStream returns null for it instead of a
        /// stream.
        /// </summary>
        protected const int INVALID_OFFSET = -1;

        public abstract CompositeItem CreateItem(CompositeType ishType, int id, CompositeLayout layout, int length,
            ByteBufferStreamReader reader);

        public abstract ListHeaderItem CreateItem(ListHeaderType ishType, int id, ListLayout layout, int length,
            ByteBufferStreamReader reader);

        public abstract ListListletItem CreateItem(ListListletType ishType, int id, ListLayout layout, int length,
            ByteBufferStreamReader reader);

        public IshItem CreateItem(IshType ishType, int id, StructureLayout layout, int length,
            ByteBufferStreamReader reader) {
            if (ishType == null) {
                throw new ArgumentNullException("ishType");
            }

            if (layout == null) {
                throw new ArgumentNullException("layout");
            }

            if (reader == null) {
                throw new ArgumentNullException("reader");
            }

            IshItem item = null;

            // The checks run in this order and the first match wins. The layout is cast with as,
            // so a layout of the wrong kind reaches the overload as null rather than failing here.
            if (ishType is ListHeaderType) {
                item = this.CreateItem(ishType as ListHeaderType, id, layout as ListLayout, length, reader);
            }
            else if (ishType is ListListletType) {
                item = this.CreateItem(ishType as ListListletType, id, layout as ListLayout, length, reader);
            }
            else if (ishType is CompositeType) {
                item = this.CreateItem(ishType as CompositeType, id, layout as CompositeLayout, length, reader);
            }
            else {
                // Any IshType that is none of the three handled kinds is rejected.
                throw new InvalidCastException();
            }

            return item;
        }

        protected ByteBufferStream CreateBufferStream(byte[] buf, int offset, int size) {
            if (offset == INVALID_OFFSET) {
                return null;
            }
            else {
                // Wraps buf[offset, offset+size) without copying and as non-writable; the
                // constructor throws ArgumentException if buf is shorter than offset+size.
                return new ByteBufferStream(buf, offset, size, false);
            }
        }

        protected void ValidateOffset(int offset, ByteBufferStream stream) {
            var spaceLeft = this.GetStreamSpaceLeft(stream);
            // The offset argument is really a byte count compared with Length minus Position: with
            // Length 20 and Position 12, 8 bytes remain, so asking for 9 throws
            // InvalidDataException.
            if (offset > spaceLeft) {
                throw new InvalidDataException();
            }
        }

        private long GetStreamSpaceLeft(Stream stream) {
            var spaceLeft = stream.Length - stream.Position;
            // Position can lie past Length after a seek, so a negative remainder counts as 0.
            if (spaceLeft < 0) {
                return 0;
            }
            else {
                return spaceLeft;
            }
        }
    }
}
