using System.Collections.Generic;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.RFHooks;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.RadioDataHandler.Interface
{
    public interface ISyncMapHandler : IRFHandler
    {
        #region Data
        List<string> GetPCIFieldList();

        IList<string> BLRecSetsList
        {
            get; 
        }


        MapOfOneTypeOfRecset Search_MapOfOneRecSet(string RecSetName);
        IList<MapOfOneTypeOfRecset> Search_MapOfRecSetList_ContainsRadioSpecific();
        IList<MapOfSyncItem> SearchMapItem(string RecSetName, string ChildItemName, DataUsageEnum DataUsageOption);
        IList<MapOfSyncItem> FindMapOfSyncItemList(string RecSetName, Pritatro.CommonCPS.Server.CommonDBConstants.DataUsageEnum DataUsageOption);
        #endregion //Data

        #region Operation
        /// <summary>
        /// 
        /// </summary>
        /// <param name="TopRecSetName"></param>
        /// <param name="dataUsageEnum">Input DataUsageEnum.Radio_Specific will help reduce loop times.
        /// Just make sure every items in one RecSet have same DataUsageOption, or think it carefully.
        /// </param>
        /// <returns></returns>
        bool IfRecSetContainsNeedSyncData(string TopRecSetName, DataUsageEnum dataUsageEnum = DataUsageEnum.One_Way_PCS_to_Radio);

        bool IfRecordModificationImpactWholeConfigurationSync(string TopRecSetName, DataUsageEnum dataUsageEnum = DataUsageEnum.One_Way_PCS_to_Radio);

        bool IfModifiedNodeNeedSync(ref IRecord CurrentRecord, string CurrentChildNodeName, DataUsageEnum dataUsageEnum = DataUsageEnum.One_Way_PCS_to_Radio);
        //Why nesssacry:
        //Because the record will regard "ListItem" in a ListField as "Modified" rather than delete this ListItem and insert a new one.
        bool IfModifiedTopRecord_NeedSync(DocChangedLog changedLog, KeyValuePair<string, List<INode>> ValueChangedChild);
        #endregion //Operation

        #region Not used in GR3
        List<MapOfSyncItem> Search_EmbeddedRecSetItemsOfConfigNode();
        IList<MapOfSyncItem> Search_RadioConvert_Items();
        IList<MapOfOneTypeOfRecset> Search_RadioConvert_RecSets();
        #endregion
    }
}
