/*
 * Builds a SyncData_Record from one changed BL record. It looks up the map items for the record's
 * RecSet name and data usage, asks the converter creator for one converter per item, and adds each
 * non-null converted value as a field item under that item's EM type. The RecSet map passed to the
 * public constructor contributes only the IsEntryForSyncData flag; the sync map handler supplies
 * the item list. The thread culture is switched to invariant for the whole conversion and restored
 * in a finally block, so converters do not depend on the caller's locale.
 */
using System.Collections.Generic;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Globalization;
using System.Threading;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.RadioDataHandler.Interface
{
    /// <summary>
    /// class for mapping the changed BL record to EM data items in <see cref="MapOfOneTypeOfRecset"/>
    /// </summary>
    public abstract class Base_RecordSyncHandler : IRecordSyncHandler
    {
        #region members
        /// <summary>
        /// Set only by the public constructor. The protected parameterless one leaves it null, so a
        /// subclass using that constructor must assign it, or override
        /// GenerateSyncDataFromBLRecord, because the method reads IsEntryForSyncData from it.
        /// </summary>
        protected MapOfOneTypeOfRecset MapOfOneRecSetSyncItem;
        #endregion

        #region constructors
        protected Base_RecordSyncHandler()
        {
        }

        public Base_RecordSyncHandler(MapOfOneTypeOfRecset thisMapOfRecSet)
        {
            this.MapOfOneRecSetSyncItem = thisMapOfRecSet;
        }
        #endregion

        #region public methods
        public virtual SyncData_Record GenerateSyncDataFromBLRecord(IRecord TopRecord,
                                                                    DataUsageEnum DataUsageOption, ICE_Creater _CE_Creater, ISyncMapHandler _SyncMapHandler)
        {
            // Saved here so the finally block can put it back even when a converter throws.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                SyncData_Record result = new SyncData_Record();

                result.BLRecordUuid = TopRecord.UUID;
                result.BLRecSetName = TopRecord.RecSet.Name;
                result.IsEntryForSyncData = MapOfOneRecSetSyncItem.IsEntryForSyncData;

                #region Create start flag item for SyncRecord
                // Items come from the sync map handler rather than from MapOfOneRecSetSyncItem,
                // filtered by RecSet name and DataUsageOption.
                IList<MapOfSyncItem> MATCHITEMS = _SyncMapHandler.FindMapOfSyncItemList(TopRecord.RecSet.Name, DataUsageOption);
                SyncDataTypes? ChildType = null;
                foreach (var item in MATCHITEMS)
                {
                    // The first matching item's EmType becomes the record's target entity type,
                    // and later items with another EmType still add fields under their own type.
                    // With no matching items, TargetEntityType keeps its default.
                    if (null == ChildType)
                    {
                        ChildType = item.EmType;
                        result.TargetEntityType = ChildType.Value;
                    }
                    List<INode> children = SyncDataUtility.GetChildren(TopRecord, item);
                    object convertedValue = _CE_Creater.CreateFieldValueConverter(item).ConvertFromBL2EM(children);

                    // A null converted value adds no field item at all.
                    if (convertedValue != null)
                    {
                        SyncData_FieldItem fieldItem = new SyncData_FieldItem(item.PropertyInfoName, convertedValue);
                        // Radio-specific items are marked NotAboutConfiguration; items with any
                        // other usage leave the flag at its default.
                        if (item.DataUsage == DataUsageEnum.Radio_Specific)
                        {
                            fieldItem.NotAboutConfiguration = true;
                        }
                        result.AddFieldItem(item.EmType, fieldItem);
                    }
                }
                #endregion

                return result;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
        #endregion
    }
}
