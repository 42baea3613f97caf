/*
 * Defines the hooks that product-specific logic plugs into around reading, writing, upgrading and
 * restoring a radio's codeplug. These cover validation fields and infos, device info, database
 * columns, passwords, languages, voice announcements and packing. Subclasses must supply every
 * abstract member. Each virtual member either has an empty body or returns a fixed default, so a
 * product family overrides only the steps it needs. The base class keeps no state: everything
 * flows through arguments such as PbaObject, Codeplug, CruncherData and IBLDocument, and the only
 * rule subclasses cannot change is IsRestore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Common.Communication.Pba;
using BL.Compile.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server;
using BL.Utility;
using BL.Compile.Interface.Parameters;

namespace BL.RFHooks
{
    public abstract class CMDBLLLogicManager : IRFHandler
    {
        /// <summary>
        /// Virtual, unlike the static-backed Name of ConstManager and the other managers, so a
        /// subclass may report its own handler name; the default is the base class name.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return "CMDBLLLogicManager";
            }
        }

        //populate the validate fields from XXXData section to be used as the constraints when compiling
        //for example, for MOTOTRBO: DeviceMatcher, FloatDeviceType, FloatDeviceSubType, MOTOTRBODeviceType, MOTOTRBOSubType, LargestPartitionSize, Flash size.
        public abstract List<ValidationField> PopulateValidationFields(PbaObject pba, ContextForWriteTarget contextForWriteTarget, ProductFamily productFamily, DeviceInfo devInfo);

        /// <summary>
        /// Upgrade counterpart of PopulateValidationFields; changeIndicator may be null, and
        /// IsUpgrade takes the same nullable indicator.
        /// </summary>
        public abstract List<ValidationField> PopulateUpgradeValidationFields(PbaObject pba, ContextForWriteTarget contextForWriteTarget, int? changeIndicator, ProductFamily productFamily, DeviceInfo devInfo);

        public abstract List<ValidationInfo> PopulateValidationInfosFromPBA(Codeplug codePlug, ContextForWriteTarget contextForWriteTarget);

        /// <summary>
        /// Takes both the current and the target codeplug, whereas the non-upgrade variant works
        /// from a single codeplug.
        /// </summary>
        public abstract List<ValidationInfo> PopulateUpgradeValidationInfosFromPBA(Codeplug currentCodeplug, Codeplug targetCodeplug, ContextForWriteTarget contextForWriteTarget);        

        /// <summary>
        /// devInfo is passed by ref, so an implementation may replace the caller's DeviceInfo
        /// instance itself, not only change its fields, while building the update data.
        /// </summary>
        public abstract UpdateDeviceData BuildUpdateDataForCruncher(ref DeviceInfo devInfo, PbaObject upgradedPba, Codeplug codeplug);

        public abstract DeviceInfo GenerateDeviceInfofromBLDocument(IBLDocument doc);
        /// <summary>
        /// Empty by default, so the codeplug, PBA and document stay as they are unless a subclass
        /// overrides it.
        /// </summary>
        public virtual void PopulateTextToSpeech(Codeplug codePlug, PbaObject pba, IBLDocument doc)
        {
           
        }
        public abstract void PopulateColumns(CruncherData cruncherData, IBLDocument doc);

        public abstract void PCIValidate(IBLDocument workingDoc, PbaObject currentPBA);

        public abstract void GetWelcomeBitmap(PbaObject pba, IBLDocument doc, ProductFamily productFamily);

        public virtual void PopulateDBColumnsFromDocAfterRead(CruncherData jpData, PbaObject pba, IBLDocument doc)
        {
        }

        public abstract void PopulateDBColumnsAfterRead(CruncherData jpData, PbaObject pba, DeviceInfo devInfo);

        public abstract bool IsUpgrade(int? changeIndicator);

        public abstract void PopulateLanguagePackageAfterRead(Codeplug codePlug, PbaObject pba, IBLDocument doc);

        public abstract void PopulateVoiceAnnouncementAfterRead(CruncherData cruncherData, PbaObject pba, IBLDocument doc);

        public abstract bool ValidatePassword(DeviceInfo deviceInfo, OperationType op, string password, IBLDocument doc);

        public abstract void ApplyPasswordToBLDoc(IBLDocument doc, Codeplug codeplug, ProductFamily productFamily);

        public abstract void HandleVATTSDependency(IBLDocument doc, Codeplug codeplug);

        public abstract void AddPasswordValidation(List<ValidationField> validationFields, PbaObject TargetPba, string Password);

        public virtual void ValidateRadioAfterRead(IBLDocument doc)
        {
        }

        public virtual void PopulatePassword2CodeplugColumn(IBLDocument doc,
            OperationType op,
            KeyValuePair<Radio, Codeplug> EMRadio,
            DeviceInfo devInfo)
        {

        }

        public virtual void AddFwTypeValidation(ProductFamily productFamily, List<ValidationField> validationFields, PbaObject TargetPba)
        {
        }

        public virtual void UpdatePinPasswordBeforeUpgrade(IBLDocument doc)
        {
        }

        /// <summary>
        /// Defaults to false for every PBA; the argument is not read.
        /// </summary>
        public virtual bool PinPasswordFlag(Pritatro.Common.Communication.Pba.PbaObject currentPba)
        {
            return false;
        }

        public virtual void AddFlashSizeValidation(List<ValidationField> validationFields, PbaObject TargetPba, DeviceInfo devInfo)
        {
        }

        public virtual void ProcessSecurityKeysBeforePack(Configuration configuration)
        {

        }

        public abstract void ProcessLanguageBeforeWrite(ContextForWriteTarget contextForWriteTarget, PbaObject pba, Codeplug currentCodeplug);

        public abstract void ProcessLanguageBeforeUpgrade(ContextForWriteTarget contextForWriteTarget, PbaObject TargetPba, Codeplug currentCodeplug);

        public abstract void UpdateDocumentBeforePacking(IBLDocument doc, PrepackData data);

        public virtual void ProcessLanguagePacksForExport(PbaObject pba, Codeplug workingCodeplug)
        {

        }

        public virtual void ProcessTTSLanguageBeforeWrite(ContextForWriteTarget contextForWriteTarget, PbaObject pba, Codeplug currentCodeplug)
        {

        }

        public virtual void ProcessTTSLanguageBeforeUpgrade(ContextForWriteTarget contextForWriteTarget, PbaObject TargetPba, Codeplug currentCodeplug)
        {

        }

        public virtual void ProcessFileItemBeforeWrite(ContextForWriteTarget contextForWriteTarget, PbaObject pba)
        {
        }

        public abstract void GetVoiceAnnouncements(Codeplug codeplug, PbaObject pba, IBLDocument doc);

        public virtual void UpdateCodeplugVersion(Radio radio, Codeplug codeplug, DeviceInfo devInfo)
        {
        }

        /// <summary>
        /// Both default to true whatever the family, so a product must override these to skip the
        /// unpack or pack step.
        /// </summary>
        public virtual bool RequireUnpackCodeplug(ProductFamily productFamily)
        {
            return true;
        }

        public virtual bool RequirePackCodeplug(ProductFamily productFamily)
        {
            return true;
        }

        public virtual void ProcessNotRequireUnpackCodeplug(ResultOfImportPBA result, PbaObject pba, ProductFamily productFamily, KeyValuePair<Radio, Codeplug>? EMRadioOnServer)
        {
        }

        /// <summary>
        /// The default ignores currentPba, changeIndicator and devInfo and hands back writePba
        /// itself, so no copy is made and later changes land on the caller's object.
        /// </summary>
        public virtual PbaObject ClonePba(ProductFamily family, PbaObject currentPba, PbaObject writePba, int? changeIndicator, DeviceInfo devInfo)
        {
            return writePba;
        }

        /// <summary>
        /// Non-virtual: a job is a restore exactly when its cruncher data holds a non-null restore
        /// target PBA file; a null cruncherData throws NullReferenceException.
        /// </summary>
        public bool IsRestore(CruncherData cruncherData)
        {
            return cruncherData.RestoreTargetPbaFile != null;
        }

        /// <summary>
        /// The default performs no upgrade: the result only wraps the given DeviceInfo and PBA, and
        /// cruncherData is not read.
        /// </summary>
        public virtual RadioUpgradeResult UpgradeRadio(DeviceInfo deviceInfo, PbaObject pbaObject, CruncherData cruncherData)
        {
            return new RadioUpgradeResult
            {
                DeviceInfo = deviceInfo,
                Pba = pbaObject
            };
        }

        #region upgrade codeplug
        public virtual void FillJobUpdateDataInUpgrade(CruncherData cruncherData, Pritatro.Common.Communication.Pba.PbaObject pba, Pritatro.Common.Communication.CommonUtil.DeviceInfo deviceInfo)
        {

        }

        public virtual void SyncCodeplugDataIntoUpdateImage(
            ProductFamily productFamily,
            int? changeIndicator,
            PbaObject pba,
            RadioUpgradeResult radioUpgradeResult)
        {

        }

        #endregion
        public virtual void GetApplications(Codeplug codeplug, PbaObject pba, IBLDocument doc)
        {
        }

        public virtual void PostHandlePBA(PbaObject pba, ContextForWriteTarget contextForWriteTarget, DeviceInfo devInfo)
        {
            
        }

        public virtual void AttachInterestTypeList(PbaObject pba, ProductFamily productFamily)
        {

        }

        /// <summary>
        /// Defaults to false for every family and every version string, including null.
        /// </summary>
        public virtual bool DoesntSupportDirectlyModifyPba(ProductFamily _productFamily, string Version)
        {
            return false;
        }

        public virtual void UpdateField_DeviceInfoToDoc(DeviceInfo deviceInfo, IBLDocument iBLDocument)
        {
        }

        public virtual void UpdateField_DocToDeviceInfo(DeviceInfo deviceInfo, IBLDocument doc)
        {
        }

        public virtual void PopulateDBColumnsFromDeviceInfo(CruncherData jpData, DeviceInfo devInfo)
        {
        }

        public virtual void SpecialHandlingAfterPacking(byte[] provTables, PbaObject targetPBA)
        {

        }

        /// <summary>
        /// Defaults to false, so unless a subclass overrides it no job counts as a recover job,
        /// independent of what IsRestore reports.
        /// </summary>
        public virtual bool IsRecover(CruncherData jpData)
        {
            return false;
        }

        /// <summary>
        /// Abstract, so each product family must say how the target PBA changes for a restore job;
        /// the extra parameters arrive bundled in one input object.
        /// </summary>
        public abstract PbaObject ModifyTargetPbaObject_forRestoreJob(ProductFamily productFamily, PbaObject TargetPba, InputParamForModifyPba_ForRestoreJob inputParameters, DeviceInfo devInfo);

    }
}
