/*
 * Converts a BL node that holds an embedded RecSet into a list of SyncData_FieldItem values. Each
 * record becomes one "ListItem" entry wrapping the converted values of that record's children. The
 * child map does not come from the sync map handler: the constructor calls init, which finds an
 * embedded resource in the concrete type's assembly whose name contains ChildMapItemsDefFile and
 * deserializes it into mapOfRecSet and CEMapItems. Each child item is converted through the
 * converter creator held by the base class. The EM to BL direction returns null and writes
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BL.Core.Interface;
using System.Xml.Serialization;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Reflection;
using Pritatro.Common.CommonLib;

namespace BL.RadioDataHandler.Interface
{
    ///<summary>
    ///This type of CE can support the embedded RecordSet one way converting between Entity and BL.
    ///But if meets code plug element, we still need to hard code.
    ///</summary>
    public class CE_DefaultEmbeddedRecSet : CE_Base
    {

        #region protected members
        //map resource file for embedded recordset
        protected List<MapOfSyncItem> CEMapItems;
        /// <summary>
        /// Holds the whole deserialized child map; CEMapItems is its ItemsList.
        /// </summary>
        protected MapOfOneTypeOfRecset mapOfRecSet;

        /// <summary>
        /// Name fragment matched against manifest resource names, read from the map item given to
        /// the base constructor.
        /// </summary>
        private string MapItemsDefFile
        {
            get
            {
                return ThisMapOfSyncItem.ChildMapItemsDefFile;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Returns null and changes no BL node.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, object> ConvertFromEM2BL(object emValue, List<BL.Core.Interface.INode> blNode, object entityInstance)
        {
            return null;
        }


        public override object ConvertFromBL2EM(List<INode> blNodes)
        {
            // Exactly one node, the embedded RecSet, is expected.
            SyncDataUtility.AssertOnlyOne(blNodes);

            List<SyncData_FieldItem> list = new List<SyncData_FieldItem>();

            // An empty RecSet yields an empty list, not null.
            if ((blNodes[0] as IRecSet).Count() > 0)
            {
                foreach (IRecord record in (blNodes[0] as IRecSet))
                {

                    List<SyncData_FieldItem> record_FieldItem = new List<SyncData_FieldItem>();

                    // Every child map item produces a field item for each record even when its
                    // converted value is null, unlike the top-level record handler, which drops
                    // nulls. Example: 3 records and 4 map items give 3 ListItem entries of 4 field
                    // items each.
                    foreach (MapOfSyncItem CeMapItem in CEMapItems)
                    {
                        var children = SyncDataUtility.GetChildren(record, CeMapItem);
                        object convertedValue = My_CE_Creater.CreateFieldValueConverter(CeMapItem).ConvertFromBL2EM(children);

                        SyncData_FieldItem temp = new SyncData_FieldItem(CeMapItem.PropertyInfoName, convertedValue);

                        //Notes: for embedded recordset, we need to pass down the item's usage for some data which doesn't belong to any FieldItems(Like MultipleFieldsXML).
                        if (CeMapItem.DataUsage == Pritatro.CommonCPS.Server.CommonDBConstants.DataUsageEnum.Radio_Specific)
                        {
                            temp.NotAboutConfiguration = true;
                        }

                        record_FieldItem.Add(temp);
                    }

                    

                    // Each record's items are wrapped under the fixed name "ListItem", in the
                    // RecSet's enumeration order.
                    list.Add(new SyncData_FieldItem("ListItem", record_FieldItem));
                }
            }

            return list;
        }
        #endregion //publich methods

        #region constructor

        public CE_DefaultEmbeddedRecSet(ICE_Creater ce_Creater, MapOfSyncItem thisMapOfSyncItem)
            : base(ce_Creater, thisMapOfSyncItem)
        {
            init();
        }

        #endregion

        /// <summary>
        /// Runs from the constructor. MapItemsDefFile must match at least one manifest resource
        /// name, or First throws InvalidOperationException. If several names match, the first in
        /// GetManifestResourceNames order is used.
        /// </summary>
        protected void init()
        {
            //get map item from embeded xml
            Assembly TmpAssembly = GetCurrentAssembly();
            string MapItemsFileNameFullPath = TmpAssembly.GetManifestResourceNames().Where(name => name.Contains(MapItemsDefFile)).First();
            
            using (Stream resStream = EmbeddedResourceManager.GetStream(TmpAssembly, MapItemsFileNameFullPath))
            {
                this.mapOfRecSet = MapOfOneTypeOfRecset.DeserializeFromXmlStream(resStream);

                this.CEMapItems = mapOfRecSet.ItemsList;
            }

        }

        #region overridable methods

        /// <summary>
        /// Returns null here; subclasses may override it.
        /// </summary>
        public virtual string OneTypeRecsetEMUuid
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a new filtered copy on every access.
        /// </summary>
        protected List<MapOfSyncItem> RadioSpecificItems
        {
            get
            {
                List<MapOfSyncItem> RadioSpecificItems = new List<MapOfSyncItem>(
                                                                CEMapItems.Where(item => item.DataUsage == Pritatro.CommonCPS.Server.CommonDBConstants.DataUsageEnum.Radio_Specific));

                return RadioSpecificItems;

            }
        }

        /// <summary>
        /// For each radio-specific child item, reads the entity property named by PropertyInfoName
        /// via reflection and lets that item's converter write the value into the matching children
        /// of blRecord.
        /// </summary>
        private void CopyRadioSpecificFieldsFromEM2BL(IEntity entityInstance, IRecord blRecord)
        {
            foreach (MapOfSyncItem itemOfItems in RadioSpecificItems)
            {
                object emValue = entityInstance.GetType().GetProperty(itemOfItems.PropertyInfoName).GetValue(entityInstance, null);
                List<INode> childNodes = SyncDataUtility.GetChildren(blRecord, itemOfItems);

                My_CE_Creater.CreateFieldValueConverter(itemOfItems).ConvertFromEM2BL(emValue, childNodes, entityInstance);
            }
        }
        #endregion //overridable methods

        /// <summary>
        /// Uses the runtime type, so a subclass in another assembly loads its map from its own
        /// resources.
        /// </summary>
        protected Assembly GetCurrentAssembly()
        {
            return Assembly.GetAssembly(this.GetType());
        }
    }
}
