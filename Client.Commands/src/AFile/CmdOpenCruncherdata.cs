/*
 * Lets the user pick a serialized cruncher data file, splits its embedded payload into PBA bytes
 * and device info, opens the PBA as a document for the family named in that device info, and
 * reloads the UI with the result. The same open step is offered as static helpers that start from
 * a path or from an already loaded PbaObject. Every open goes through the test operations factory
 * singleton. GetXpbaData turns a .pba or .xpba path into a device-info and PBA pair, and
 * AttachTestRadio2Configuration adds a mocked radio record to an opened document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Client.Controller;
using CommonUtility;
using Pritatro.Common.CommonLib;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using BL.OperationsForTest;
using BL.OperationsForTest.Interfaces;
using CommonUtil = Pritatro.Common.Communication.CommonUtil;


namespace Client.Commands.AFile
{
    public class CmdOpenCruncherdata : IMenuCommand
    {
        public void DoAction(object arg)
        {
            ProductFamily preProdFam = default(ProductFamily);
            OpenFileDialog fileDialog = new OpenFileDialog();
            // This is a relative path, so the folder the dialog starts in depends on the process
            // working directory.
            fileDialog.InitialDirectory = @"..\..\Code\Platform\Compile\BL.Compile.Data\";
            fileDialog.Filter = "cruncher Files (*.*)|*.*";
            fileDialog.Multiselect = false;
            // The dialog result is ignored, and a cancelled dialog leaves FileName empty, so the
            // check below is what stops processing.
            fileDialog.ShowDialog();
            if (!string.IsNullOrEmpty(fileDialog.FileName) && File.Exists(fileDialog.FileName))
            {
                CruncherData cruncherData = ObjectSeralizeUtility.DataContract_DeserializeFromFile<CruncherData>(fileDialog.FileName);
                // The decoded parts are used by position: part 0 holds the PBA bytes and part 1
                // the serialized device info.
                var data = CombineTool.Decode(cruncherData.arvFile);
                var deviceInfo = (CommonUtil.DeviceInfo)CombineTool.ByteArrayToObject(data[1]);
                // The family comes from the device info stored in the file, not from any user
                // choice.
                preProdFam = ProductFamilyConverter.FromCCCProductFamily(deviceInfo.Family);
                PbaObject pbaObject = PbaObject.DeserializeFromBytes(data[0], false);
                IBLDocument doc = OpenPBA(pbaObject, preProdFam);
                PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(doc);
                MessageBox.Show("Open PBA done!");
            }
        }

        /// <summary>
        /// The family passed on to the loaded-PBA overload is taken from the device info returned
        /// by CmdOpenPBA.GetXpbaData, not from productFamily itself.
        /// </summary>
        static public IBLDocument OpenPBA(string filePath, ProductFamily productFamily)
        {
            var data = CmdOpenPBA.GetXpbaData(filePath, productFamily);
            var pbaObject = data.Value;
            var deviceInfo = data.Key;
            return OpenPBA(pbaObject, ProductFamilyConverter.FromCCCProductFamily(deviceInfo.Family));
        }

        static public IBLDocument OpenPBA(PbaObject pba, ProductFamily productFamily)
        {
            // The cast throws InvalidCastException if the factory singleton does not implement
            // ICompileForTest.
            return ((ICompileForTest)BLOperationsForTest_Factory.SingleInstance).OpenPBA(pba, productFamily);
        }

        /// <summary>
        /// Mocks an MVO entity from the document's product line and codeplug version. The same
        /// entity is used to append a default radio record and then to apply the MVO to the
        /// configuration. The document passed in is changed in place and returned.
        /// </summary>
        public static IBLDocument AttachTestRadio2Configuration(IBLDocument doc)
        {
            var mvoEntity = DataMocker.MockMVObyVersion(doc.ProductLine, new BLVersion(doc.CodeplugVersion));
            BLOperationsForTest_Factory.SingleInstance.AppendDefaultRadioRecord2Configuration(doc,
                new BL.RadioDataHandler.Interface.DataContract.MVOArgs { MvoEntry = mvoEntity });
            ((IConstructorTest)BLOperationsForTest_Factory.SingleInstance).ApplyMVO2Configuration(doc, mvoEntity);

            return doc;
        }

        #region IExecuteCommand

        public bool CanAction()
        {
            return true;
        }
        #endregion

        public static KeyValuePair<CommonUtil.DeviceInfo, PbaObject> GetXpbaData(string fileName, ProductFamily productF)
        {
            // Extensions are compared case-insensitively, so ".PBA" matches. A plain .pba file has
            // no device info of its own, so test device info is made for productF.
            if (Path.GetExtension(fileName).Equals(".pba", StringComparison.OrdinalIgnoreCase))
            {
                return new KeyValuePair<CommonUtil.DeviceInfo, PbaObject>(CreateTestDeviceInfo(productF), PbaObject.DeserializeFrom(fileName));
            }
            if (Path.GetExtension(fileName).Equals(".xpba", StringComparison.OrdinalIgnoreCase))
            {
                byte[] fileBytes = File.ReadAllBytes(fileName);
                // An .xpba file that fails this check throws below, and any other extension throws
                // at the end.
                if (CombineTool.IsPbaPlus_enhanced(fileBytes))
                {
                    var data = CombineTool.Decode(fileBytes);
                    var deviceInfo = (CommonUtil.DeviceInfo)CombineTool.ByteArrayToObject(data[1]);
                    return new KeyValuePair<CommonUtil.DeviceInfo, PbaObject>(deviceInfo, PbaObject.DeserializeFromBytes(data[0], false));
                }
                throw new Exception("invalid xpba Data");
            }
            throw new Exception("invalid file name");
        }

        /// <summary>
        /// ASTRO gets an AstroDeviceInfo, and every other family gets a PCRDeviceInfo with
        /// Is32MPlatform set.
        /// </summary>
        private static CommonUtil.DeviceInfo CreateTestDeviceInfo(ProductFamily productFamily)
        {
            CommonUtil.DeviceInfo deviceInfo = null;
            if (productFamily == ProductFamily.ASTRO)
            {
                deviceInfo = new CommonUtil.AstroDeviceInfo();
            }
            else
            {
                deviceInfo = new CommonUtil.PCRDeviceInfo { Is32MPlatform = true };
            }
            // Family is set from the converted input so that callers reading deviceInfo.Family get
            // it in the device-info form.
            deviceInfo.Family = ProductFamilyConverter.ToCCCProduectFamily(productFamily);
            return deviceInfo;
        }
    }
}
