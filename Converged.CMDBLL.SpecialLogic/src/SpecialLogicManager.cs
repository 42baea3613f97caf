/*
 * Specialises the ASTRO special logic manager. Reading applications goes straight to the TELTERA
 * helper, and post-read column filling runs the base step and then the helper. A device info is
 * built from the first records of two top-level sets of a document, and codeplug pack and unpack
 * are both required whatever the family.
 */
using ASTRO.CMDBLL.SpecialLogic;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.Common.Communication.Pba;
using TELTERA.Utility;
using BL.Core.Interface;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Common.CommonUtility;

namespace Converged.CMDBLL.SpecialLogic
{
    public class SpecialLogicManager : ASTRO.CMDBLL.SpecialLogic.SpecialLogicManager
    {
        public override void GetApplications(Codeplug codeplug, PbaObject pba, IBLDocument doc)
        {
            // The base implementation is not called here, so only the helper decides which
            // applications are read.
            TELTERA_ContextForReadWriteTargetHelper.GetApplications(codeplug, pba, doc);            
        }

        public override void PopulateDBColumnsAfterRead(CruncherData jpData, PbaObject pba, DeviceInfo devInfo)
        {
            base.PopulateDBColumnsAfterRead(jpData, pba, devInfo);
            // This runs after the base, so where both set the same value on jpData, the helper's
            // value is the one left.
            TELTERA_ContextForReadWriteTargetHelper.PopulateDBColumnsAfterRead(jpData, pba, devInfo);
        }

        public override DeviceInfo GenerateDeviceInfofromBLDocument(IBLDocument doc)
        {
            TELTERADeviceInfo radInfo = new TELTERADeviceInfo();
            // Only the first record of each top-level set is read. A field that is missing or is
            // not an IStrField makes the as-cast yield null, and the .Value access below then
            // throws.
            IRecord virtualRadioModel = doc.Root.GetRecSetOfTopLevel("VirtualRadioModel")[0];
            IRecord radios = doc.Root.GetRecSetOfTopLevel("Radios")[0];

            radInfo.CodeplugVersion = doc.CodeplugVersion;
            // Family is TELTERA for every document; it is not read from the document.
            radInfo.Family = Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily.TELTERA.ToString();
            radInfo.ModelNumber = (virtualRadioModel.GetField("RadInfoGeneralModelNumber_A8539") as IStrField).Value;
            radInfo.SerialNumber = (radios.GetField("RadInfoGeneralSerialNumber_A9122") as IStrField).Value;
            radInfo.ConnectionInfo = new ConnectionInfo();
            radInfo.ConnectionInfo.UniqueAddress = (radios.GetField("DataWideGeneralSubscriberIPAddress1_A9222") as IStrField).Value;
            radInfo.SoftwareVersion = (radios.GetField("RadInfoGeneralFirmwareVersion_A8124") as IStrField).Value;
            radInfo.ESN = AESCryptoUtil.CIPHER_DEF_KEY;

            return radInfo;
        }

        public override bool RequireUnpackCodeplug(Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily)
        {
            // The parameter is ignored: this returns true for every product family, and so does
            // RequirePackCodeplug below.
            return true;
        }

        public override bool RequirePackCodeplug(Pritatro.CommonCPS.Server.CommonDBConstants.ProductFamily productFamily)
        {
            return true;
        }

    }
}
