using System;
using System.Collections.Generic;
using BL.Compile.Interface;

namespace BL.Compile.Core.Ish.Collections
{
    /// <summary>
    /// Provides generic collection search functions.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    public interface ICollectionFind<T>
    {
        /// <summary>
        /// Searches for first item matching specified predicate.
        /// </summary>
        /// <param name="match">Predicate to match.</param>
        /// <returns>Matching item.</returns>
        T Find(Predicate<T> match);

        /// <summary>
        /// Searches for all items matching specified predicate.
        /// </summary>
        /// <param name="match">Predicate to match.</param>
        /// <returns>Collection of matching items.</returns>
        ICollection<T> FindAll(Predicate<T> match);
    }

    /// <summary>
    /// Provides IshItem collection search functions.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    /// <typeparam name="U">Type definition.</typeparam>
    public interface IIshItemCollectionFind<T, U> : ICollectionFind<T>
        where T : IshItem
        where U : IshType
    {        
        /// <summary>
        /// Searches for ISH item with specified type/ID pair.
        /// </summary>
        /// <param name="type">ISH item type.</param>
        /// <param name="id">ISH item ID.</param>
        /// <returns>ISH item object.</returns>
        T Find(int type, int id);

        /// <summary>
        /// Searches for ISH item with specified ISH item name.
        /// </summary>
        /// <param name="name">ISH item name.</param>
        /// <returns>ISH item object.</returns>
        T Find(IshItemName name);

        /// <summary>
        /// Searches for ISH item with specified type definition and ID.
        /// </summary>
        /// <param name="ishType">Type definition object.</param>
        /// <param name="id">ISH ID</param>
        /// <returns>ISH item object.</returns>
        T Find(U ishType, int id);

        /// <summary>
        /// Searches for all ISH items with specified type definition.
        /// </summary>
        /// <param name="ishType">Type definition object.</param>
        /// <returns>Collection of ISH item objects.</returns>
        ICollection<T> FindAll(U ishType);
    }

    /// <summary>
    /// Provides list item collection collection search functions.
    /// </summary>
    public interface IListItemCollectionCollectionFind : ICollectionFind<ListItemCollection>
    {
        /// <summary>
        /// Gets list item collection at specified index.
        /// </summary>
        /// <param name="index">Collection index.</param>
        /// <returns>List item collection.</returns>
        ListItemCollection this[int index] { get; }
        
        /// <summary>
        /// Searches for specific list item collection.
        /// </summary>
        /// <param name="ishType">Header type of list item collection.</param>
        /// <param name="id">ID of header in list item collection.</param>
        /// <returns>List item collection.</returns>
        ListItemCollection Find(ListHeaderType ishType, int id);

        /// <summary>
        /// Searches for all list item collections with specified header type.
        /// </summary>
        /// <param name="ishType">Header type of list item collection.</param>
        /// <returns>Collection of list item collecitons.</returns>
        ListItemCollectionCollection Find(ListHeaderType ishType);
    }    

    /// <summary>
    /// Provides ISH structure layout collection search functions.
    /// </summary>
    /// <typeparam name="T">Layout type.</typeparam>
    /// <typeparam name="V">Type definition type.</typeparam>
    public interface IStructureLayoutCollectionFind<T, V> : ICollectionFind<T>
        where T : Layouts.StructureLayout
        where V : IshType
    {
        /// <summary>
        /// Searches for ISH structure layout with specified type value.
        /// </summary>
        /// <param name="type">ISH type value.</param>
        /// <returns>ISH structure layout.</returns>
        T Find(int type);

        /// <summary>
        /// Searches for ISH structure layout with specified type definition.
        /// </summary>
        /// <param name="ishType">ISH type definition object.</param>
        /// <returns>ISH structure layout.</returns>
        T Find(V ishType);
    }

    /// <summary>
    /// Provides IshType collection search functions.
    /// </summary>
    /// <typeparam name="T">IshType type.</typeparam>
    public interface IIshTypeCollectionFind<T> : ICollectionFind<T> 
        where T : IshType
    {
        /// <summary>
        /// Searches for ISH type with specified type value.
        /// </summary>
        /// <param name="value">ISH type value.</param>
        /// <returns>ISH type object.</returns>
        T Find(int value);
    }

    /// <summary>
    /// Provides partition collection search functions.
    /// </summary>
    public interface IPartitionCollectionFind : ICollectionFind<Partition>
    {
        /// <summary>
        /// Searches for partition with specified partition type.
        /// </summary>
        /// <param name="type">Partition type.</param>
        /// <returns>Partition object.</returns>
        Partition Find(PartitionType type);
    }
}
