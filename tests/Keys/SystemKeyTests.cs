/*
 * Drives the system key manager singleton and the radio access validator with permission keys
 * built in memory. Each test first loads its keys through Load, then asks the manager about fields
 * and ranges or asks the validator to allow a radio write. Radio builds the security data of a
 * radio owned by OwnerSystem, so a key is accepted or refused by whether its SystemID matches that
 * owner. The validator is created without the manager, so the write tests depend on the keys
 * loaded through GetInstance reaching it. The last two tests cover keys read from files and from a
 * button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASK.Interface;
using ASKLib;
using Xunit;

namespace Security.Tests.Keys
{
    public class SystemKeyTests
    {
        /// <summary>
        /// System ID that Radio names as owner and that every matching key carries.
        /// </summary>
        private const int OwnerSystem = 0x1A2;

        /// <summary>
        /// Builds a system-ID key from the ASK source with a fresh UuId on each call; acl is the
        /// access record XML that decides which elements and ranges the key opens.
        /// </summary>
        private static SystemKeyPermissionData Key(int systemId, string serial, string acl)
        {
            return new SystemKeyPermissionData
            {
                UuId = Guid.NewGuid(),
                SystemID = systemId,
                Type = (int)KeyType.SystemID,
                Source = (int)KeySource.ASK,
                SerialNumber = serial,
                AccessLevel = acl,
            };
        }

        /// <summary>
        /// Loads the keys into the instance GetInstance returns and hands that instance back, so
        /// later calls on it see these keys.
        /// </summary>
        private static ISystemKeyManager Load(params SystemKeyPermissionData[] keys)
        {
            ISystemKeyManager manager = SystemKeyManager.GetInstance();
            manager.LoadUserKeys(keys.ToList());
            return manager;
        }

        /// <summary>
        /// history becomes AskProgLog; the radio asks for advanced protection and an ASK, is write
        /// protected and names OwnerSystem as owner through its one trunking system.
        /// </summary>
        private static SecurityData Radio(string history = null)
        {
            return new SecurityData
            {
                ProtectionOptn = ProtectionOption.AnyAdvanced,
                ASKRequired = true,
                WriteProtected = true,
                OwnerAdvancedKeyType = (int)OwnerKeyType.OwnerKeyTypeSystemID,
                OwnerSystemID = OwnerSystem,
                Systems = new List<IAskSystem>
                {
                    new AskSystem("sys-1", "Trunking 1", OwnerSystem, 0, 100, AskSystemType.Trunking,
                                  AskSystemSubType.ASTRO25, AskTrkSysCoverageType.SmartZone, false, false),
                },
                AskProgLog = history,
            };
        }

        [Fact]
        public void KeysAreLoadedAndMergedThenFieldsAreAnsweredFromTheirAcl()
        {
            // Two keys for the same system: the first opens unit IDs 100 to 199, and the second
            // opens 300 to 399 plus the talkgroup element.
            ISystemKeyManager manager = Load(
                Key(OwnerSystem, "0400000000000A01",
                    "<AccessRecord Name='units low'><Range Id='TRK_SYS_GEN_HPD_UNIT_ID_ELEMENT' Min='100' Max='199' /></AccessRecord>"),
                Key(OwnerSystem, "0400000000000A02",
                    "<AccessRecord Name='units high'><Element Id='TRK_PER_TG_TG_ELEMENT' />" +
                    "<Range Id='TRK_SYS_GEN_HPD_UNIT_ID_ELEMENT' Min='300' Max='399' /></AccessRecord>"));

            // Exactly one loaded entry carries the owner system and its source is MERGED, while
            // the list still counts two entries.
            ISystemKeyData merged = manager.LoadedUserSystemKeys.Single(k => k.SystemID == OwnerSystem);
            Assert.Equal(KeySource.MERGED, merged.Source);
            Assert.Equal(2, manager.LoadedUserSystemKeys.Count);

            Assert.True(manager.IsFieldEditable(AccessElementIDType.TRK_PER_TG_TG_ELEMENT, KeyType.SystemID, OwnerSystem, true));
            // The write-protect element is in neither access record, so it stays locked.
            Assert.False(manager.IsFieldEditable(AccessElementIDType.WRITE_PROTECT_RADIO_ELEMENT, KeyType.SystemID, OwnerSystem, true));

            Assert.True(manager.IsRangeField(AccessElementIDType.TRK_SYS_GEN_HPD_UNIT_ID_ELEMENT));
            // Range checks answer from both keys together: 150 lies in 100 to 199, 350 lies in 300
            // to 399, and 250 lies in neither.
            Assert.True(manager.IsRangeValueValid(AccessElementIDType.TRK_SYS_GEN_HPD_UNIT_ID_ELEMENT, KeyType.SystemID, OwnerSystem, 150, true));
            Assert.True(manager.IsRangeValueValid(AccessElementIDType.TRK_SYS_GEN_HPD_UNIT_ID_ELEMENT, KeyType.SystemID, OwnerSystem, 350, true));
            Assert.False(manager.IsRangeValueValid(AccessElementIDType.TRK_SYS_GEN_HPD_UNIT_ID_ELEMENT, KeyType.SystemID, OwnerSystem, 250, true));
        }

        [Fact]
        public void RadioWriteIsValidatedAndTheProgrammingHistoryUpdated()
        {
            // The key's serial is given in lower case, while the history entry for it is expected
            // in upper case.
            Load(Key(OwnerSystem, "0400000000000a1b", "<AccessRecord Name='owner' Level='FullAccess' />"));
            const string older = "<AstroASKProgrammingHistory><Version>1</Version><Recset>" +
                                 "<Node LastProgramDateTime='2020-01-01T00:00:00.0000000Z' SerialNumber='0400000000000001' />" +
                                 "</Recset></AstroASKProgrammingHistory>";
            // Only the codeplug carries earlier history, so the updated history has to be written
            // into it and the radio's stays null.
            SecurityData radio = Radio(), codeplug = Radio(older);

            bool updated;
            string message;
            bool granted = new RMCRadioAccessValidator().ValidateAstroRadioWrite(radio, codeplug, 0, out updated, out message);

            Assert.True(granted, message);
            Assert.True(updated);
            var history = new AstroASKProgrammingHistory(codeplug.AskProgLog);
            // The new entry comes first, ahead of the older node: 0400000000000A1B, then
            // 0400000000000001.
            Assert.Equal(new[] { "0400000000000A1B", "0400000000000001" }, history.Recset.Select(r => r.SerialNumber));
            Assert.Null(radio.AskProgLog);
        }

        [Fact]
        public void RadioWriteIsRefusedForAKeyOfAnotherSystem()
        {
            // 0x3B4 is not OwnerSystem, so this key opens nothing on the radio even though its
            // level is full access.
            Load(Key(0x3B4, "0400000000000c2d", "<AccessRecord Name='other' Level='FullAccess' />"));
            SecurityData radio = Radio(), codeplug = Radio();

            bool updated;
            string message;
            bool granted = new RMCRadioAccessValidator().ValidateAstroRadioWrite(radio, codeplug, 0, out updated, out message);

            Assert.False(granted);
            // The refusal message is the resource for writing without an ASK, and no history is
            // written into the codeplug.
            Assert.Equal(Pritatro.CommonCPS.ResourceRepository.Resources.Permission_Denied_Write_Without_ASK, message);
            Assert.False(updated);
            Assert.Null(codeplug.AskProgLog);
        }
        [Fact]
        public void LegacyKeyFilesAreRefused()
        {
            string file = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllText(file, "1A2\n");

                // Reading this plain one-line file is expected to give an empty result rather than
                // throw.
                Assert.Empty(SystemKeyManager.GetInstance().ReadLegacySoftwareKeys(new[] { file }));
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void LegacyKeysAreUnlimitedButNotAsks()
        {
            // what a validated legacy key file yields: the unlimited field code, no serial number
            SystemKeyPermissionData legacy = Key(OwnerSystem, null,
                "<AccessRecord Name='Unlimited' FieldCode='fffffffffffffffffffffffffff7ffffffffffffffffffff' />");
            // Turns the key into a Normal key from the legacy source instead of an ASK system-ID
            // key.
            legacy.Type = (int)KeyType.Normal;
            legacy.Source = (int)KeySource.LEGACY;
            ISystemKeyManager manager = Load(legacy);

            // The same field is editable when the last argument is false and locked when it is
            // true, and the key does not count as an unlimited ASK.
            Assert.True(manager.IsFieldEditable(AccessElementIDType.TRK_PER_TG_STRAP_ELEMENT, KeyType.Normal, OwnerSystem, false));
            Assert.False(manager.IsFieldEditable(AccessElementIDType.TRK_PER_TG_STRAP_ELEMENT, KeyType.Normal, OwnerSystem, true));
            Assert.False(manager.IsUnLimitedASKLoaded(OwnerSystem, KeyType.Normal, false));
        }

        [Fact]
        public void HardwareKeysAreNotReadFromAButtonWithoutAuthorisationFile()
        {
            // The button reader is set up with these bytes before the wrapper below opens a
            // button.
            IButtonReader.Attach(new byte[] { 0x04, 0x21, 0x22, 0x23, 0x24, 0x25, 0x26 }, IButtonReader.Formatted());
            var button = new MelbeTia.SglBtnWrapper();
            button.OpenNonTorlalioBtn(0);
            byte[] keys = System.Text.Encoding.ASCII.GetBytes("418 0 FULL\n");
            // Only the key file SKEY.0 is written; no authorisation file goes onto the button.
            button.WriteFile("SKEY.0", (short)keys.Length, keys);
            // The ROM serial is read before the button is closed so it can be matched against the
            // error message.
            string serial = button.GetROMSerialNumString();
            button.CloseButton();

            // Reading hardware keys fails with an exception whose message names the button serial
            // and whose Data holds an ErrorCode entry.
            var refused = Assert.Throws<Exception>(() => SystemKeyManager.GetInstance().ReadHardwareKeys());

            Assert.Contains(serial, refused.Message);
            Assert.True(refused.Data.Contains("ErrorCode"));
        }
    }
}
