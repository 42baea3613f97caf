/*
 * Routes each sync record to the merge handler registered for its TargetEntityType. Handler
 * instances are created once in the static constructor and reused for every record. A type with no
 * registration raises a CommonException instead of being skipped.
 */
using System;
using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.CustomException;
using System.Globalization;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{

    internal class RecordToConfigurationMergeUtil
    {
        /// <summary>
        /// The key is the record's data type; RadioProperties and CodeplugProperties get separate
        /// instances even though they run the same merge.
        /// </summary>
        static Dictionary<SyncDataTypes, IMergeHandler> handlers;

        static RecordToConfigurationMergeUtil()
        {
            // A duplicate key in this initializer throws during type initialization, which makes
            // every later call to this class fail.
            handlers = new Dictionary<SyncDataTypes, IMergeHandler>()
            {
               {SyncDataTypes.CodeplugProperties, new CodeplugPropertiesHandler()},
               {SyncDataTypes.RadioProperties, new RadioPropertiesHandler()},
               {SyncDataTypes.APXRadioSystem, new APXRadioSystemHandler()},
               {SyncDataTypes.APXDataProfile, new APXDataProfileHandler()},
               {SyncDataTypes.LanguagePack, new LanguagePackDataHandler()},
               {SyncDataTypes.VoiceAnnouncement, new VoiceAnnouncementDataHandler()},
               {SyncDataTypes.TextToSpeech, new TextToSpeechDataHandler()},
               {SyncDataTypes.Apk_Application, new ApkApplicationDataHandler()},
               {SyncDataTypes.Apk_DisplayedApps, new TELTERAApplicationShortcutDataHandler()},
               {SyncDataTypes.PCRKey, new PCRKeyHandler()},
               {SyncDataTypes.PCRRadioSystem, new PCRRadioSystemHandler()},
               {SyncDataTypes.PCRPCRSiteSelection, new PCRPCRSiteSelectionHandler()},
               {SyncDataTypes.FNERadioSystem, new FNEMergeHandler()},
               {SyncDataTypes.APXZone, new ZoneMergeHandler()},
               {SyncDataTypes.PCREntityCertMapAttribute, new PCRDeviceCertificatesMergeHandler()}
            };
        }

        /// <summary>
        /// When parentUuid is omitted or null, the handler runs its plain merge; a value sends the
        /// record to the handler's parent-aware merge.
        /// </summary>
        internal static void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record, Guid? parentUuid = null)
        {
            IMergeHandler handler = null;

            if (handlers.TryGetValue(record.TargetEntityType, out handler))
            {
                handler.Merger(dataSource, record, parentUuid);
            }
            else
            {
                // The message is formatted with the invariant culture and names the unsupported
                // type.
                throw new CommonException(CommonErrorCode.ERR_NOT_SUPPORT_SYNC_DATA_TYPE, String.Format(CultureInfo.InvariantCulture, "Sync Data type :{0} was not supported by current system! ", record.TargetEntityType.ToString()));
            }
        }
    }
}
