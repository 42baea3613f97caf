/*
 * Each handler folds one SyncRecordShell into the shared dataSource dictionary under a
 * SyncDataTypes key. The property handlers collect field values into a flat name-to-value map. The
 * APX handlers keep one object per record uuid and set its properties through an IAccessor by
 * field id, so repeated records with the same uuid merge into one object. The list handlers
 * rebuild a list of descriptors from two nested levels of field items and replace their whole
 * entry on every call. TextToSpeech and VoiceAnnouncement read and overwrite each other's entries,
 * so the order in which they are merged matters.
 */
using CommonUtility;
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Common.CommonUtility;

namespace Pritatro.Common.RadioSyncAlgorithm.RecordToConfigurationHandler
{
    internal class CodeplugPropertiesHandler : IMergeHandler
    {
        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
            object codeplugProperties = null;
            Dictionary<string, object> data = null;
            // The entry is reused across calls, so fields from several records of this type build
            // up in one map.
            if (dataSource.TryGetValue(record.TargetEntityType, out codeplugProperties))
            {
                data = codeplugProperties as Dictionary<string, object>;
            }
            else
            {
                data = new Dictionary<string, object>();
                // Add cannot hit a duplicate key here because TryGetValue has just reported the
                // key missing.
                dataSource.Add(record.TargetEntityType, data);
            }
            foreach (var item in record.FieldItems)
            {
                // Indexer assignment lets a later value for the same field id overwrite an earlier
                // one, whether it comes from this record or a previous one; for example fields A=1
                // then A=2 leave A=2.
                data[item.FieldID] = item.FieldValue;
            }
        }
    }

    /// <summary>
    /// Inherits the flat map merge unchanged; its entry is stored under RadioProperties because the
    /// key comes from the record's TargetEntityType.
    /// </summary>
    internal class RadioPropertiesHandler : CodeplugPropertiesHandler
    {
    }

    internal class APXRadioSystemHandler : IMergeHandler
    {
        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
            object subDataSource = null;
            Dictionary<Guid, APXRadioSystem> systems = null;
            APXRadioSystem system = null;

            // An entry that is present but null is treated like a missing one and replaced with a
            // new map through the indexer.
            if (dataSource.TryGetValue(record.TargetEntityType, out subDataSource) && subDataSource != null)
            {
                systems = subDataSource as Dictionary<Guid, APXRadioSystem>;
            }
            else
            {
                systems = new Dictionary<Guid, APXRadioSystem>();
                dataSource[record.TargetEntityType] = systems;
            }

            // There is one APXRadioSystem per record uuid; a second record with the same uuid
            // updates the existing object instead of creating another.
            if (!systems.TryGetValue(record.RecordUuid, out system))
            {
                system = new APXRadioSystem();
                systems.Add(record.RecordUuid, system);
            }
            // A record with no field items still leaves an empty APXRadioSystem registered under
            // its uuid.
            if (record.FieldItems != null)
            {
                IAccessor accessor = AccessorFactory.BuildAccessor<APXRadioSystem>();
                foreach (var item in record.FieldItems)
                {
                    accessor.SetValue(system, item.FieldID, item.FieldValue);
                }
            }
        }
    }

    internal class APXDataProfileHandler : IMergeHandler
    {
        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
            object subDataSource = null;
            Dictionary<Guid, APXDataProfile> profiles = null;
            APXDataProfile profile = null;

            if (dataSource.TryGetValue(record.TargetEntityType, out subDataSource) && subDataSource != null)
            {
                profiles = subDataSource as Dictionary<Guid, APXDataProfile>;
            }
            else
            {
                profiles = new Dictionary<Guid, APXDataProfile>();
                dataSource[record.TargetEntityType] = profiles;
            }

            // Uses the same per-uuid reuse as the radio system handler, so repeated uuids update
            // one APXDataProfile.
            if (!profiles.TryGetValue(record.RecordUuid, out profile))
            {
                profile = new APXDataProfile();
                profiles.Add(record.RecordUuid, profile);
            }

            if (record.FieldItems != null)
            {
                IAccessor accessor = AccessorFactory.BuildAccessor<APXDataProfile>();
                foreach (var item in record.FieldItems)
                {
                    accessor.SetValue(profile, item.FieldID, item.FieldValue);
                }
            }
        }
    }

    internal class LanguagePackDataHandler : IMergeHandler
    {
        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
            // Built fresh on each call and stored at the end, replacing the whole LanguagePack
            // entry, so only the last merged record's uuid and list remain.
            Dictionary<Guid, List<LanguageSettingDesc>> dataDictionary = new Dictionary<Guid, List<LanguageSettingDesc>>();
            List<LanguageSettingDesc> lst = new List<LanguageSettingDesc>();
            if (record.FieldItems != null)
            {
                IAccessor accessor = AccessorFactory.BuildAccessor<LanguageSettingDesc>();
                foreach (var item in record.FieldItems)
                {
                    // The data has two levels: each field item's value is a list of entries, and
                    // each entry's value is the list of fields for one LanguageSettingDesc. For
                    // example, one field item holding two entries of three fields each yields two
                    // descriptors.
                    foreach (var p in (item.FieldValue as List<SyncData_FieldItem>))
                    {
                        var LanguageSettingData = new LanguageSettingDesc();
                        foreach (var k in (p.FieldValue as List<SyncData_FieldItem>))
                        {
                            accessor.SetValue(LanguageSettingData, k.FieldID, k.FieldValue);
                        }
                        lst.Add(LanguageSettingData);
                    }
                }
            }

            // With null FieldItems the record still stores an empty list under its uuid.
            dataDictionary.Add(record.RecordUuid, lst);
            if (dataSource.ContainsKey(SyncDataTypes.LanguagePack))
            {
                dataSource[SyncDataTypes.LanguagePack] = dataDictionary;
            }
            else
            {
                dataSource.Add(SyncDataTypes.LanguagePack, dataDictionary);
            }
        }
    }

    internal class VoiceAnnouncementDataHandler : IMergeHandler
    {
        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
            // This fresh map replaces any previous VoiceAnnouncement entry, so only this record's
            // uuid is kept.
            Dictionary<Guid, List<string>> voiceAnnumentDictionary = new Dictionary<Guid, List<string>>();
            List<String> lst = new List<string>();
            if (record.FieldItems != null)
            {
                foreach (var item in record.FieldItems)
                {
                    // Outer values that are not field-item lists are skipped; each innermost value
                    // is converted with ToString and appended in order.
                    var list = item.FieldValue as List<SyncData_FieldItem>;
                    if (list != null)
                    {
                        foreach (var p in list)
                        {
                            foreach (var k in p.FieldValue as List<SyncData_FieldItem>)
                            {
                                lst.Add(k.FieldValue.ToString());
                            }
                        }
                    }
                }
            }
            bool isTextToSpeech = false;
            // An earlier TextToSpeech record empties this list only when it kept a value.
            var textToSpeechEntry = dataSource.ContainsKey(SyncDataTypes.TextToSpeech) ? dataSource[SyncDataTypes.TextToSpeech] as Dictionary<Guid, string> : null;
            // An entry of another type casts to null and counts as absent, and a TextToSpeech map
            // whose only value is null does not suppress the list.
            if (textToSpeechEntry != null && textToSpeechEntry.Values.Any(v => v != null))
            {
                isTextToSpeech = true;
            }
            if (isTextToSpeech)
            {
                // When text-to-speech is in effect, the collected strings are discarded and the
                // record gets an empty list.
                voiceAnnumentDictionary.Add(record.RecordUuid, new List<string>());
            }
            else
            {
                voiceAnnumentDictionary.Add(record.RecordUuid, lst);
            }

            if (dataSource.ContainsKey(SyncDataTypes.VoiceAnnouncement))
            {
                dataSource[SyncDataTypes.VoiceAnnouncement] = voiceAnnumentDictionary;
            }
            else
            {
                dataSource.Add(SyncDataTypes.VoiceAnnouncement, voiceAnnumentDictionary);
            }
        }
    }

    internal class TextToSpeechDataHandler : IMergeHandler
    {
        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
            string strTextToSpeech = null;
            if (record.FieldItems != null)
            {
                // Each field item overwrites the running value, so only the last item decides the
                // result.
                foreach (var item in record.FieldItems)
                {
                    strTextToSpeech = item.FieldValue as string;
                    // A string without an underscore, or a value that is not a string, ends up
                    // null. For example, items "en_US" then "abc" leave null, while "abc" then
                    // "en_US" leave "en_US".
                    if (strTextToSpeech != null && !strTextToSpeech.Contains("_"))
                    {
                        strTextToSpeech = null;
                    }
                }

            }
            // Replaces any earlier TextToSpeech entry and stores the uuid even when the value is
            // null, so VoiceAnnouncementDataHandler finds the entry but does not treat it as
            // active.
            dataSource[SyncDataTypes.TextToSpeech] = new Dictionary<Guid, string>()
            { { record.RecordUuid, strTextToSpeech } };

            // A kept value also resets VoiceAnnouncement to an empty list for this uuid,
            // discarding announcements merged earlier; this covers the order in which voice
            // announcements arrive first.
            if (strTextToSpeech != null)
            {
                Dictionary<Guid, List<string>> voiceAnnumentDictionary = new Dictionary<Guid, List<string>>();
                voiceAnnumentDictionary.Add(record.RecordUuid, new List<string>());
                if (dataSource.ContainsKey(SyncDataTypes.VoiceAnnouncement))
                {
                    dataSource[SyncDataTypes.VoiceAnnouncement] = voiceAnnumentDictionary;
                }
                else
                {
                    dataSource.Add(SyncDataTypes.VoiceAnnouncement, voiceAnnumentDictionary);
                }
            }

        }
    }

    internal class ApkApplicationDataHandler : IMergeHandler
    {
        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
            // Uses the same two-level layout as the language pack handler but builds
            // ApkApplicationDesc items; each call replaces the whole Apk_Application entry.
            Dictionary<Guid, List<ApkApplicationDesc>> dataDictionary = new Dictionary<Guid, List<ApkApplicationDesc>>();
            List<ApkApplicationDesc> lst = new List<ApkApplicationDesc>();
            if (record.FieldItems != null)
            {
                IAccessor accessor = AccessorFactory.BuildAccessor<ApkApplicationDesc>();
                foreach (var item in record.FieldItems)
                {
                    // Each field item value and each entry value must be a
                    // List<SyncData_FieldItem>, because they are cast with as and iterated
                    // directly.
                    foreach (var p in (item.FieldValue as List<SyncData_FieldItem>))
                    {
                        var ApkApplicationData = new ApkApplicationDesc();
                        foreach (var k in (p.FieldValue as List<SyncData_FieldItem>))
                        {
                            accessor.SetValue(ApkApplicationData, k.FieldID, k.FieldValue);
                        }
                        lst.Add(ApkApplicationData);
                    }
                }
            }
            dataDictionary.Add(record.RecordUuid, lst);
            if (dataSource.ContainsKey(SyncDataTypes.Apk_Application))
            {
                dataSource[SyncDataTypes.Apk_Application] = dataDictionary;
            }
            else
            {
                dataSource.Add(SyncDataTypes.Apk_Application, dataDictionary);
            }
        }
    }

    /// <summary>
    /// Same two-level layout, building TELTERAShortcutDesc items. The last merged record replaces the
    /// whole Apk_DisplayedApps entry.
    /// </summary>
    internal class TELTERAApplicationShortcutDataHandler : IMergeHandler
    {
        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
            Dictionary<Guid, List<TELTERAShortcutDesc>> dataDictionary = new Dictionary<Guid, List<TELTERAShortcutDesc>>();
            List<TELTERAShortcutDesc> lst = new List<TELTERAShortcutDesc>();
            if (record.FieldItems != null)
            {
                IAccessor accessor = AccessorFactory.BuildAccessor<TELTERAShortcutDesc>();
                foreach (var item in record.FieldItems)
                {
                    foreach (var p in (item.FieldValue as List<SyncData_FieldItem>))
                    {
                        var ApkApplicationData = new TELTERAShortcutDesc();
                        foreach (var k in (p.FieldValue as List<SyncData_FieldItem>))
                        {
                            accessor.SetValue(ApkApplicationData, k.FieldID, k.FieldValue);
                        }
                        lst.Add(ApkApplicationData);
                    }
                }
            }
            dataDictionary.Add(record.RecordUuid, lst);
            if (dataSource.ContainsKey(SyncDataTypes.Apk_DisplayedApps))
            {
                dataSource[SyncDataTypes.Apk_DisplayedApps] = dataDictionary;
            }
            else
            {
                dataSource.Add(SyncDataTypes.Apk_DisplayedApps, dataDictionary);
            }
        }
    }

    /// <summary>
    /// Records of this type are accepted by the dispatcher but leave dataSource unchanged.
    /// </summary>
    internal class PCRKeyHandler : IMergeHandler
    {
        internal override void Merger(Dictionary<SyncDataTypes, object> dataSource, SyncRecordShell record)
        {
        }
    }

}
