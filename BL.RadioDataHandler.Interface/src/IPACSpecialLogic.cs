/*
 * Declares a handler contract for radio and codeplug work: creating an empty EM configuration for
 * a product family and an empty radio and codeplug pair, setting a property from an options
 * collection, extracting MVO entries and PCI fields, updating version and timing fields of a BL
 * document, and building sync data from a BL record.
 */
using System.Collections.Generic;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.RadioDataHandler.Interface
{
    public interface IPACSpecialLogic : BL.RFHooks.IRFHandler
    {
        void UpdateVersionAndTimingFieldsOfRadio_WhileNewDefault(IBLDocument Doc_C_R_MVO);

        Pritatro.CommonCPS.Server.EntityModel.Configuration EmptyEMConfiguration(ProductFamily productFamily);
        KeyValuePair<Pritatro.CommonCPS.Server.EntityModel.Radio, Pritatro.CommonCPS.Server.EntityModel.Codeplug> EmptyEMRadio();

        void SetCFSProperty(KeyValuePair<Pritatro.CommonCPS.Server.EntityModel.Radio, Codeplug> emRadio, OptionsCollection options);

        MVOEntry RetrievePureMVOFromRadio(KeyValuePair<Pritatro.CommonCPS.Server.EntityModel.Radio, Pritatro.CommonCPS.Server.EntityModel.Codeplug> emRadio);

        /// <summary>
        /// Takes an options collection and a codeplug version string in addition to the pair used
        /// by RetrievePureMVOFromRadio.
        /// </summary>
        MVOEntry RetrievePureMVOForFlashport(
            KeyValuePair<Pritatro.CommonCPS.Server.EntityModel.Radio, Pritatro.CommonCPS.Server.EntityModel.Codeplug> emRadio,
            OptionsCollection optionsCollection,
            string codeplugVersion);

        /// <summary>
        /// Same signature as IRecordSyncHandler's method, though this interface does not inherit
        /// from IRecordSyncHandler.
        /// </summary>
        SyncData_Record GenerateSyncDataFromBLRecord(IRecord TopRecord, DataUsageEnum DataUsageOption, ICE_Creater _CE_Creater, ISyncMapHandler _SyncMapHandler);

        MultipleFieldsXML GetPCIFields(KeyValuePair<Radio, Codeplug> emRadio);
    }
}
