/*
 * Gives the ASTRO based product lines a CMDBLL logic manager whose read step copies the device
 * identity and versions into the cruncher rows. Its other hooks do nothing or return neutral
 * results: new empty lists, false, true or their own input. The derived product lines inherit
 * these results unless they override them.
 */
using System.Collections.Generic;
using BL.Compile.Interface;
using BL.Compile.Interface.Parameters;
using BL.Core.Interface;
using BL.RFHooks;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;

namespace ASTRO.CMDBLL.SpecialLogic
{
    /// <summary>
    /// The ASTRO CMDBLL logic manager: the base of the product lines built on ASTRO (Converged), which give the
    /// device info of a document themselves.
    /// </summary>
    public abstract class SpecialLogicManager : CMDBLLLogicManager
    {
        #region read
        /// <summary>
        /// The radio row takes the identity the device layer read (serial and model number), the codeplug row its
        /// codeplug and firmware versions.
        /// </summary>
        public override void PopulateDBColumnsAfterRead(CruncherData jpData, PbaObject pba, DeviceInfo devInfo)
        {
            // jpData.Radio, jpData.Codeplug and devInfo must all be non-null, or this first access
            // throws a NullReferenceException; the values are assigned as read, with no check or
            // conversion.
            jpData.Radio.SerialNumber = devInfo.SerialNumber;
            jpData.Radio.ModelNumber = devInfo.ModelNumber;
            jpData.Codeplug.CodeplugVersion = devInfo.CodeplugVersion;
            // The device's SoftwareVersion is stored in the codeplug row's FirmwareVersion column.
            jpData.Codeplug.FirmwareVersion = devInfo.SoftwareVersion;
        }

        /// <summary>
        /// Nothing of the document is copied into the cruncher data beyond what
        /// PopulateDBColumnsAfterRead sets.
        /// </summary>
        public override void PopulateColumns(CruncherData cruncherData, IBLDocument doc)
        {
        }

        public override void PopulateLanguagePackageAfterRead(Codeplug codePlug, PbaObject pba, IBLDocument doc)
        {
        }

        public override void PopulateVoiceAnnouncementAfterRead(CruncherData cruncherData, PbaObject pba, IBLDocument doc)
        {
        }

        public override void GetVoiceAnnouncements(Codeplug codeplug, PbaObject pba, IBLDocument doc)
        {
        }

        public override void GetWelcomeBitmap(PbaObject pba, IBLDocument doc, ProductFamily productFamily)
        {
        }
        #endregion

        #region write and upgrade
        public override List<ValidationField> PopulateValidationFields(PbaObject pba, ContextForWriteTarget contextForWriteTarget, ProductFamily productFamily, DeviceInfo devInfo)
        {
            // A new empty list on each call, so no validation field is produced for a write and
            // the list is not shared between callers.
            return new List<ValidationField>();
        }

        public override List<ValidationField> PopulateUpgradeValidationFields(PbaObject pba, ContextForWriteTarget contextForWriteTarget, int? changeIndicator, ProductFamily productFamily, DeviceInfo devInfo)
        {
            return new List<ValidationField>();
        }

        public override List<ValidationInfo> PopulateValidationInfosFromPBA(Codeplug codePlug, ContextForWriteTarget contextForWriteTarget)
        {
            return new List<ValidationInfo>();
        }

        public override List<ValidationInfo> PopulateUpgradeValidationInfosFromPBA(Codeplug currentCodeplug, Codeplug targetCodeplug, ContextForWriteTarget contextForWriteTarget)
        {
            return new List<ValidationInfo>();
        }

        /// <summary>
        /// devInfo is passed by ref but left as it came in; the result is a fresh UpdateDeviceData
        /// with its defaults.
        /// </summary>
        public override UpdateDeviceData BuildUpdateDataForCruncher(ref DeviceInfo devInfo, PbaObject upgradedPba, Codeplug codeplug)
        {
            return new UpdateDeviceData();
        }

        public override void PCIValidate(IBLDocument workingDoc, PbaObject currentPBA)
        {
        }

        public override bool IsUpgrade(int? changeIndicator)
        {
            // Every change indicator, null included, counts as not an upgrade.
            return false;
        }

        public override void ProcessLanguageBeforeWrite(ContextForWriteTarget contextForWriteTarget, PbaObject pba, Codeplug currentCodeplug)
        {
        }

        public override void ProcessLanguageBeforeUpgrade(ContextForWriteTarget contextForWriteTarget, PbaObject TargetPba, Codeplug currentCodeplug)
        {
        }

        public override void UpdateDocumentBeforePacking(IBLDocument doc, PrepackData data)
        {
        }

        public override PbaObject ModifyTargetPbaObject_forRestoreJob(ProductFamily productFamily, PbaObject TargetPba, InputParamForModifyPba_ForRestoreJob inputParameters, DeviceInfo devInfo)
        {
            // The target PBA comes back as the same object, unmodified, whatever the family,
            // parameters or device info.
            return TargetPba;
        }
        #endregion

        #region password
        public override bool ValidatePassword(DeviceInfo deviceInfo, OperationType op, string password, IBLDocument doc)
        {
            // Returns true for any password, null or empty included, for every operation type and
            // document.
            return true;
        }

        public override void ApplyPasswordToBLDoc(IBLDocument doc, Codeplug codeplug, ProductFamily productFamily)
        {
        }

        public override void HandleVATTSDependency(IBLDocument doc, Codeplug codeplug)
        {
        }

        /// <summary>
        /// The validation list is left as given, with no password field added.
        /// </summary>
        public override void AddPasswordValidation(List<ValidationField> validationFields, PbaObject TargetPba, string Password)
        {
        }
        #endregion
    }
}
