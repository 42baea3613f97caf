/*
 * Keeps a two-way index between Ish item names and the records they map to, so a record can be
 * found from an item name and an item name from a record. AddReferenceMap fills both dictionaries
 * and the pair list together; the FindReferenceMap overloads and FindReferenceMapForDynamicaRefer
 * only read them, and Output logs the pairs. A record lookup falls back through alias container
 * blocks from the compile settings and finally to the record's first mapped item.
 */
namespace BL.Compile.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BL.Core.Interface;
    using BL.Compile.Definitions;
    using BL.Compile.Interface;
    using BL.Compile.Metadata;
    using BL.Compile.Metadata.Service;

    /// <summary>
    /// Map (TargetSetName, TargetRecord) <=> IshItemName
    /// </summary>
    internal class ReferenceMap
    {
        /// <summary>
        /// AddReferenceMap never sets this; it fills only IshItemName and TargetRecord.
        /// </summary>
        public string TargetSetName { get; set; }
        public IshItemName IshItemName { get; set; }
        public IRecord TargetRecord { get; set; }
    }

    /// <summary>
    /// 
    /// Map (TargetSetName, TargetRecord) <=> IshItemName
    /// </summary>
    internal class ReferenceTracker
    {
        /// <summary>
        /// One entry per distinct item/record pair, in the order first added; only Output reads it.
        /// </summary>
        private List<ReferenceMap> _referenceMaps = new List<ReferenceMap>();
        // for quick search based on ishType
        private Dictionary<IshItemName, List<IRecord>> _dictReferenceMapsKeyByIshName =
            new Dictionary<IshItemName, List<IRecord>>();
        // for quick search back based on record
        private Dictionary<IRecord, List<IshItemName>> _dictReferenceMapsKeyByRecord =
            new Dictionary<IRecord, List<IshItemName>>();

        /// <summary>
        /// Registers the pair in both directions, skipping a side that already holds it, so
        /// repeating the same pair changes nothing; the pair list grows only when the record side
        /// is new, which keeps it in step with the record index.
        /// </summary>
        public void AddReferenceMap(IshItemName ishItemName, IRecord targetRecord)
        {
            if (!_dictReferenceMapsKeyByIshName.ContainsKey(ishItemName))
            {
                _dictReferenceMapsKeyByIshName[ishItemName] = new List<IRecord>();
            }
            if (!_dictReferenceMapsKeyByIshName[ishItemName].Contains(targetRecord))
            {
                _dictReferenceMapsKeyByIshName[ishItemName].Add(targetRecord);
            }

            if (!_dictReferenceMapsKeyByRecord.ContainsKey(targetRecord))
            {
                _dictReferenceMapsKeyByRecord[targetRecord] = new List<IshItemName>();
            }
            if (!_dictReferenceMapsKeyByRecord[targetRecord].Contains(ishItemName))
            {
                _dictReferenceMapsKeyByRecord[targetRecord].Add(ishItemName);
                _referenceMaps.Add(new ReferenceMap { IshItemName = ishItemName, TargetRecord = targetRecord });
            }
        }

        /// <summary>
        /// Looks among the records mapped to the item for one whose own set is named in
        /// targetSetNames and returns it; failing that, it checks three parents up and returns the
        /// record two levels up instead. Example: record R in set S inside record P inside set T,
        /// with T listed, yields P. An unmapped item gives null.
        /// </summary>
        public IRecord FindReferenceMap(IshItemName ishItemName, string[] targetSetNames)
        {
            if (!_dictReferenceMapsKeyByIshName.ContainsKey(ishItemName))
            {
                return null;
            }
            List<IRecord> recs = _dictReferenceMapsKeyByIshName[ishItemName];
            // Firstly, check the record's parent set Name
            IRecord rec = recs.Find(s => targetSetNames.Contains(s.Parent.Name));
            if (rec != null)
            {
                return rec;
            }
            // Secondly, check the record's parent set' parent Name(Parent.Parent.Parent)
            rec = recs.Find(s => s.Parent.Parent.Parent != null && targetSetNames.Contains(s.Parent.Parent.Parent.Name));
            if (rec != null)
            {
                return rec.Parent.Parent as IRecord;
            }
            return null;
        }

        /// <summary>
        /// Returns the record registered first for the item, or null when the item has no mapping.
        /// </summary>
        public IRecord FindReferenceMap(IshItemName ishItemName)
        {
            if (!_dictReferenceMapsKeyByIshName.ContainsKey(ishItemName))
            {
                return null;
            }
            List<IRecord> recs = _dictReferenceMapsKeyByIshName[ishItemName];

            if (recs.Count() > 0)
            {
                return recs[0];
            }

            return null;
        }
        /// <summary>
        /// Map between record and ishtype
        /// </summary>
        /// <param name="rec"></param>
        /// <param name="cpDoc"></param>
        /// <param name="ishType"></param>
        /// <returns></returns>
        public IshItemName FindReferenceMap(IRecord rec, ICPDocument cpDoc, int ishType)
        {
            // Resolves in order: the record's item whose Type equals ishType; else, for the first
            // mapped item whose block has an alias map in the product line's compile settings, the
            // item of the map's container block type, built from that type and the record's RecNum
            // when none is mapped; else the record's first item. An unmapped record logs a warning
            // and returns default(IshItemName).
            string aliasBlockName = null;
            // Handle reference to other items(>2disp 0190).
            if (_dictReferenceMapsKeyByRecord.ContainsKey(rec))
            {
                // first, use its identity type
                List<IshItemName> items = _dictReferenceMapsKeyByRecord[rec];
                // List.Find yields default(IshItemName) when nothing matches.
                IshItemName item = items.Find(s => s.Type == ishType);
                if (item.IsNull)
                {
                    foreach (IshItemName ishItemName in items)
                    {
                        // get the block name(alias item)
                        string blockName = GetBlockNameByIshType(ishItemName.Type, cpDoc);
                        if (!string.IsNullOrEmpty(blockName))
                        {
                            AliasItemMap aliasItemMap = CompileMetadataServiceSingleton.Instance.GetCompileSettingService(rec.Document.ProductLine).FindContainerItemName(blockName);
                            if (aliasItemMap != null)
                            {
                                aliasBlockName = aliasItemMap.AliasItemName;
                                aliasBlockName = aliasItemMap.ContainerItemName;
                                break;
                            }
                        }
                    }
                    // get real item name
                    if (!string.IsNullOrEmpty(aliasBlockName))
                    {
                        // GetIshTypeByBlockName returns 0 for a block the document lacks, so the
                        // test below skips that case.
                        int realItemName = GetIshTypeByBlockName(aliasBlockName, cpDoc);
                        if (realItemName > 0)
                        {
                            item = items.Find(s => s.Type == realItemName);
                            if(item.IsNull)
                            {
                                Loger.Debug("Refer target empty: " + aliasBlockName);
                                // issue the compial but target is empty
                                item = new IshItemName(realItemName, rec.RecNum);
                            }
                        }
                    }

                    // temp fix, others will choose item that real item is empty
                    if (item.IsNull)
                        item = items[0];
                }
                return item;
            }
            Loger.Warn("Cannot find the refer type: " + rec.FullName + " - " + ishType);
            return default(IshItemName);
        }

        /// <summary>
        /// Returns the record's first item whose Type is in referingIshTypes, else its first item;
        /// unlike the other record lookup it throws when the record is unmapped or has no items.
        /// </summary>
        public IshItemName FindReferenceMapForDynamicaRefer(IRecord rec, ICPDocument cpDoc,
                List<int> referingIshTypes)
        {
            if (!_dictReferenceMapsKeyByRecord.ContainsKey(rec))
            {
                throw new Exception("cannot not find the mapped ish item");
            }
            List<IshItemName> items = _dictReferenceMapsKeyByRecord[rec];
            if (items.Count == 0)
                throw new Exception("cannot not find the refer ish item");

            IshItemName item = items.Find(s => referingIshTypes.Contains(s.Type));
            if (item.IsNull)
            {
                item = items[0];

            }
            return item;
        }

        /// <summary>
        /// Logs every stored pair at debug level as record full name, item type and id.
        /// </summary>
        public void Output()
        {
            foreach (ReferenceMap map in _referenceMaps)
            {
                Loger.Debug("TargetRecord=" + map.TargetRecord.FullName + "; IshItem=" + map.IshItemName.Type + "--" + map.IshItemName.Id);
            }
        }

        # region Private Method
        /// <summary>
        /// Gives the layout name of the block the document returns for the type, or null when it
        /// returns none.
        /// </summary>
        private string GetBlockNameByIshType(int type, ICPDocument cpDoc)
        {
            ICPBlockType blockType = cpDoc[type];
            if (blockType != null)
            {
                return blockType.Layout.Name;
            }
            return null;
        }

        /// <summary>
        /// Gives the first Ish type value of the named block's structure layout, or 0 when the
        /// document has no such block.
        /// </summary>
        private int GetIshTypeByBlockName(string name, ICPDocument cpDoc)
        {
            ICPBlockType blockType = cpDoc[name];
            if (blockType != null)
            {
                return (blockType.Layout as BL.Compile.Core.Ish.Layouts.StructureLayout).IshTypes[0].Value;
            }
            return 0;
        }
        # endregion
    }
}
