/*
 * Supplies TELTERA's behaviour for the CMDBLLLogicManager hooks. Reading applications, filling
 * database columns after a read and preparing file items before a write are passed to
 * TELTERA_ContextForReadWriteTargetHelper. Codeplug unpacking and packing are switched off, so an
 * import goes through ProcessNotRequireUnpackCodeplug instead. The remaining hooks do nothing,
 * return empty results, accept the password or build minimal objects. Restore jobs get their
 * target PBA emptied in place.
 */
using BL.RFHooks;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.Communication.CommonUtil;
using System.Collections.Generic;
using BL.Compile.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.Communication;
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;
using TELTERA.Utility;
using Configuration = Pritatro.CommonCPS.Server.EntityModel.Configuration;

namespace TELTERA.CMDBLL.SpecialLogic
{
	public class SpecialLogicManager : CMDBLLLogicManager
	{
		#region Internal to TELTERA Application

		public override void GetApplications(Codeplug codeplug, PbaObject pba, IBLDocument doc)
		{
			TELTERA_ContextForReadWriteTargetHelper.GetApplications(codeplug, pba, doc);
		}

		public override void PopulateDBColumnsAfterRead(CruncherData jpData, PbaObject pba, DeviceInfo devInfo)
		{
			TELTERA_ContextForReadWriteTargetHelper.PopulateDBColumnsAfterRead(jpData, pba, devInfo);
		}

		public override void ProcessFileItemBeforeWrite(
			ContextForWriteTarget contextForWriteTarget, PbaObject pba)
		{
			TELTERA_ContextForReadWriteTargetHelper.ProcessWrite(contextForWriteTarget, pba);
		}




		//To not to run SoftPack, per Compile Spec
		public override bool RequireUnpackCodeplug(ProductFamily productFamily)
		{
			return false;
		}

		//To not to run SoftPack, per Compile Spec
		public override bool RequirePackCodeplug(ProductFamily productFamily)
		{
			return false;
		}

		//product team can add lang/voice/image here.
		public override void ProcessNotRequireUnpackCodeplug(
			ResultOfImportPBA result,
			PbaObject pba,
			ProductFamily productFamily,
			KeyValuePair<Radio, Codeplug>? EMRadioOnServer)
		{
			// A new Configuration replaces whatever result held, carrying only the given family
			// and an empty extension; nothing from the server radio's codeplug is copied into it.
			result.ConfigColumn = new Configuration();
			result.ConfigColumn.ProductFamily = productFamily;
			result.ConfigColumn.ConfigurationExt = new ConfigurationExtention();

			// With no radio on the server, only this configuration is set. Otherwise applications
			// are read from that radio's codeplug into the unpacked document.
			if (EMRadioOnServer.HasValue)
			{
				if (EMRadioOnServer.HasValue)
				{
					// This calls the class's own override, so the work goes to the helper.
					GetApplications(EMRadioOnServer.Value.Value, pba, result.UnpackedDoc);
				}
			}

		}

		//product team can add lang/voice/image here.
		public override void PopulateColumns(
			CruncherData cruncherData,
			IBLDocument doc)
		{
		}
		#endregion




		#region Not For Rel1.6


		//Rel 1.6 - FTU/EasyMode
		public override bool IsUpgrade(int? changeIndicator)
		{
			// Returns false for any change indicator, so no input ever counts as an upgrade.
			return false;
		}
		#endregion




		#region Not For RM2K 1.0


		//RM2K Requirement: For EasyMode
		public override void PopulateLanguagePackageAfterRead(Codeplug codePlug, PbaObject pba, IBLDocument doc)
		{

		}

		//RM2K Requirement: For EasyMode
		public override void PopulateVoiceAnnouncementAfterRead(CruncherData cruncherData, PbaObject pba, IBLDocument doc)
		{

		}

		//RM2K - Language - Silicon change
		public override void ProcessLanguageBeforeWrite(ContextForWriteTarget contextForWriteTarget, PbaObject pba, Codeplug currentCodeplug)
		{

		}

		//This function is used to process pack, before applications like Cloning, FinalPackCodepugl are taking codeplug and appplications.
		//3036/3030 will need it, to populate wifiSettings with radioProgrammedState.
		public override void UpdateDocumentBeforePacking(IBLDocument doc, PrepackData data)
		{

		}

		#endregion

		#region Not for 2.4

		/// <summary>
		/// Product Team has chance to implement logic when modifying PBA file from DvMng, for BackupJob and RestartJOb
		/// </summary>
		public override PbaObject ModifyTargetPbaObject_forRestoreJob(ProductFamily productFamily, PbaObject TargetPba, BL.Compile.Interface.Parameters.InputParamForModifyPba_ForRestoreJob inputParameters, DeviceInfo devInfo)
		{
			// Changes the given object in place and returns the same reference. File sets and both
			// memory-image lists are emptied, the factory-reset flag and reboot count are reset,
			// and the radio UUID is cleared. UpdateData and PreUpdateData must be non-null.
			TargetPba.FileSetList.Clear();
			TargetPba.IsFactoryResetOp = false;
			TargetPba.RadioUuid = null;
			TargetPba.RebootCount = 0;

			TargetPba.UpdateData.MemoryImages.Clear();
			TargetPba.PreUpdateData.MemoryImages.Clear();

			return TargetPba;
		}


		public override bool ValidatePassword(DeviceInfo deviceInfo, OperationType op, string password, IBLDocument doc)
		{
			// Accepts any password, for any operation and device.
			return true;
		}


		public override void AddPasswordValidation(List<ValidationField> validationFields,
			PbaObject TargetPba, string Password)
		{

		}

		public override void ApplyPasswordToBLDoc(IBLDocument doc, Codeplug codeplug, ProductFamily productFamily)
		{

		}

		public override void HandleVATTSDependency(IBLDocument doc, Codeplug codeplug)
		{
		}
		#endregion

		#region Not used by TELTERA

		//A TELTERA write sends files, not a codeplug image: there is nothing in a codeplug to check the radio against.
		public override List<ValidationField> PopulateValidationFields(PbaObject pba, ContextForWriteTarget contextForWriteTarget, ProductFamily productFamily, DeviceInfo devInfo)
		{
			// Each call returns a new empty list, so a caller may add to it without affecting
			// later calls.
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

		public override UpdateDeviceData BuildUpdateDataForCruncher(ref DeviceInfo devInfo, PbaObject upgradedPba, Codeplug codeplug)
		{
			// devInfo is passed by ref but is left unchanged.
			return new UpdateDeviceData();
		}

		public override DeviceInfo GenerateDeviceInfofromBLDocument(IBLDocument doc)
		{
			// Fills only the family, as the enum name in text, and the codeplug version.
			TELTERADeviceInfo radInfo = new TELTERADeviceInfo();
			radInfo.Family = ProductFamily.TELTERA.ToString();
			radInfo.CodeplugVersion = doc.CodeplugVersion;
			return radInfo;
		}

		public override void PCIValidate(IBLDocument workingDoc, PbaObject currentPBA)
		{
		}

		public override void GetWelcomeBitmap(PbaObject pba, IBLDocument doc, ProductFamily productFamily)
		{
		}

		public override void GetVoiceAnnouncements(Codeplug codeplug, PbaObject pba, IBLDocument doc)
		{
		}

		public override void ProcessLanguageBeforeUpgrade(ContextForWriteTarget contextForWriteTarget, PbaObject TargetPba, Codeplug currentCodeplug)
		{
		}
		#endregion
	}
}
