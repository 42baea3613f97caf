using System;
using BL.Compile.Core.Ish.Layouts;
using BL.Compile.Core.Ish.Fields;
using BL.Compile.Core.Utility;


namespace BL.Compile.Core.Ish
{
    /// <summary>
    /// Provides functionality to create ISH items.
    /// </summary>
    public interface IIshItemFactory<TItem, TType, TLayout>
        where TItem : IshItem
        where TType : IshType
        where TLayout : StructureLayout
    {
        /// <summary>
        /// Creates ISH item.
        /// </summary>
        /// <param name="type">ISH type definition object.</param>
        /// <param name="id">ISH ID.</param>
        /// <param name="layout">ISH structure layout.</param>
        /// <param name="length">Length, in bytes, of item.</param>
        /// <param name="reader">Byte buffer stream reader.</param>
        /// <returns>ISH item object.</returns>
        IshItem CreateItem(IshType type, int id, StructureLayout layout, int length, 
            ByteBufferStreamReader reader);

        /// <summary>
        /// Creates ISH item.
        /// </summary>
        /// <param name="ishType">ISH type object.</param>
        /// <param name="id">ISH ID.</param>
        /// <param name="layout">ISH structure layout.</param>
        /// <param name="length">Length, in bytes, of item.</param>
        /// <param name="reader">Byte buffer reader.</param>
        /// <returns>ISH item object.</returns>
        TItem CreateItem(TType ishType, int id, TLayout layout,
            int length, ByteBufferStreamReader reader);
    }
}
