/*
 * Opens PBA and xpba files as documents and offers static helpers that other commands use.
 * GetXpbaData is the shared loader. A .pba file is deserialized as is and paired with a test
 * DeviceInfo made for the given family. An .xpba file must pass CombineTool's enhanced check and
 * is decoded into a PBA part and a serialized DeviceInfo. OpenPBA takes the family from that
 * DeviceInfo and has the test operations factory build the document, which DoAction loads into the
 * UI. The other helpers build default full documents or attach a test radio and MVO from mocked
 * MVO data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Client.Controller;
using System.Windows.Forms;
using System.IO;
using Pritatro.Common.Communication.Pba;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Core.Interface;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.OperationsForTest;
using BL.OperationsForTest.Interfaces;
using BL.Operations;
using BL.RadioDataHandler.Interface.DataContract;
using BL.Constructor.Interface;
using BL.Operations.Interfaces;
using CommonUtility;
using Pritatro.Common.CommonLib;
using BL.Utility;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel;

namespace Client.Commands.AFile
{
    public class CmdOpenPBA:IMenuCommand
    {
        /// <summary>
        /// Open the Document
        /// </summary>
        /// <param name="arg"></param>
        public void DoAction(object arg)
        {
            
            // ASTRO is kept for .xpba files, for which OpenPBA takes the family from the file's
            // own DeviceInfo instead.
            ProductFamily productF = ProductFamily.ASTRO;
            OpenFileDialog fileDia = new OpenFileDialog();
            fileDia.InitialDirectory = ("..\\..\\Code\\Platform\\Compile\\BL.Compile.Data\\PBAFiles");
            fileDia.Filter = "PBA Files (*.pba)|*.pba|XPBA Files (*.xpba)|*.xpba";
            fileDia.Multiselect = false;
            fileDia.ShowDialog();
            if (!string.IsNullOrEmpty(fileDia.FileName) && File.Exists(fileDia.FileName))
            {
                // Only .pba files need the product line dialog, because GetXpbaData builds their
                // DeviceInfo from the chosen family; cancelling the dialog ends the command.
                if (Path.GetExtension(fileDia.FileName).Equals(".pba", System.StringComparison.OrdinalIgnoreCase))
                {
                    SelectProductLine selectProductLine = new SelectProductLine();
                    selectProductLine.ShowDialog();
                    if (selectProductLine.Result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return;
                    }
                    productF = selectProductLine.CurProductFamily;
                }

                IBLDocument doc = OpenPBA(fileDia.FileName, productF);
                PureUIControllerSingleTon.Instance.ReloadUIPerInputDoc(doc);
                System.Windows.Forms.MessageBox.Show("Open PBA done!");
            }
            
        }

        public static IBLDocument OpenPBA(string filePath, ProductFamily productFamily)
        {
            KeyValuePair<DeviceInfo, PbaObject> deviceInfoAndPba = GetXpbaData(filePath, productFamily);
            PbaObject pba = deviceInfoAndPba.Value;
            DeviceInfo deviceInfo = deviceInfoAndPba.Key;
            // For a .pba file, the chosen family is converted to CCC form in CreateTestDeviceInfo
            // and converted back here, so it reaches the factory unchanged.
            return OpenPBA(pba, ProductFamilyConverter.FromCCCProductFamily(deviceInfo.Family));
        }

        public static IBLDocument OpenPBA(PbaObject pba, ProductFamily productFamily)
        {
            return BLOperationsForTest_Factory.SingleInstance.OpenPBA(pba, productFamily) ;
        }

        public static IBLDocument CreateFullDocument(ProductFamily productFamily, BLVersion version)
        {
            MVOEntry mockMVO = DataMocker.MockMVObyVersion(productFamily, version);
            IBLDocument doc=null;
            // PCR families are built with ActionTypes.PCR_ImportPBAFile and all others with
            // ActionTypes.New; the mocked MVO matches the family and version.
            if (productFamily.Convert() == PACType.PCR)
            {
                doc = BLOperationsForTest_Factory.SingleInstance.CreateDefaultFullDocument(productFamily, mockMVO, ActionTypes.PCR_ImportPBAFile);
            }
            else
            {
                doc = BLOperationsForTest_Factory.SingleInstance.CreateDefaultFullDocument(productFamily, mockMVO, ActionTypes.New);
            }
         
            return doc;
        }

        public static IBLDocument CreateFullDocumentWithMVO(ProductFamily productFamily, MVOEntry mockMVO)
        {
            return BLOperationsForTest_Factory.SingleInstance.CreateDefaultFullDocument(productFamily, mockMVO, ActionTypes.New);
        }

        public static IBLDocument AttachTestRadio2Configuration(IBLDocument doc)
        {
            // The mocked MVO is picked from the document's own product line and codeplug version.
            MVOEntry mockMVO = DataMocker.MockMVObyVersion(doc.ProductLine, new BLVersion(doc.CodeplugVersion));

            MVOArgs args = new MVOArgs();
            args.MvoEntry = mockMVO;
            BLOperationsForTest_Factory.SingleInstance.AppendDefaultRadioRecord2Configuration(doc, args);
            //if the feature is MVO dynamic , there will be some issue with options in virtual configuration.
            BLOperationsForTest_Factory.SingleInstance.ApplyMVO2Configuration(doc, mockMVO);
            return doc;
        }

        public bool CanAction()
        {
            return true;
        }

        public static KeyValuePair<DeviceInfo, PbaObject> GetXpbaData(string fileName, ProductFamily productF)
        {
            // Extension tests ignore case, so '.PBA' and '.pba' are treated alike; any other
            // extension throws 'invalid file name'.
            if (Path.GetExtension(fileName).Equals(".pba", System.StringComparison.OrdinalIgnoreCase))
            {
               
                return new KeyValuePair<DeviceInfo, PbaObject>( CreateTestDeviceInfo(productF), PbaObject.DeserializeFrom(fileName));
                
            }

            if (Path.GetExtension(fileName).Equals(".xpba", System.StringComparison.OrdinalIgnoreCase))
            {
                byte[] xpbaData = File.ReadAllBytes(fileName);


                // Data that fails CombineTool.IsPbaPlus_enhanced throws 'invalid xpba Data'
                // instead of being read as plain PBA.
                if (CombineTool.IsPbaPlus_enhanced(xpbaData))
                {
                    List<byte[]> pbaAndCpsData = CombineTool.Decode(xpbaData);
                    // The decoded list holds the PBA bytes at index 0 and the serialized
                    // DeviceInfo at index 1; productF is not used on this path.
                    return new KeyValuePair<DeviceInfo, PbaObject>((DeviceInfo)CombineTool.ByteArrayToObject(pbaAndCpsData[1]), PbaObject.DeserializeFromBytes(pbaAndCpsData[0], false));
                }
                else
                {
                    throw new Exception("invalid xpba Data");
                }

            }
            throw new Exception("invalid file name");
        }

        private static DeviceInfo CreateTestDeviceInfo(ProductFamily productFamily)
        {
            DeviceInfo deviceInfo = null;
            // Any family other than ASTRO gets a PCRDeviceInfo with Is32MPlatform set; the family
            // is then stored in CCC form so that OpenPBA can convert it back.
            if (productFamily == ProductFamily.ASTRO)
            {
                deviceInfo = new AstroDeviceInfo();
            }
            else
            {
                deviceInfo = new PCRDeviceInfo() { Is32MPlatform = true };
            }
            deviceInfo.Family = CommonUtility.ProductFamilyConverter.ToCCCProduectFamily(productFamily);
            return deviceInfo;
        }

    }
}
