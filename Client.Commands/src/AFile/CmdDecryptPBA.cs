/*
 * Turns one PBA or xpba file into readable XML. DoAction lets the user pick the file. It asks for
 * a product line only for .pba files, loads the file through CmdOpenPBA.GetXpbaData, sorts
 * partitions and blocks, and passes the result to ConvertPBA. ConvertPBA serializes the object
 * with XmlSerializer through a temporary file and rewrites each PacketValue from Base64 to
 * hyphen-separated hex. SaveXML then asks where to write the result. ConvertPBA is static and
 * CmdConvertPBA2XML calls it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Controller;
using System.Windows.Forms;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using Pritatro.Common.Communication.Pba;
using System.Xml.Serialization;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.CommonLib;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using CommonUtility;

namespace Client.Commands.AFile
{
    public class CmdDecryptPBA : IMenuCommand
    {

        #region IMenuCommand Members
        
        public bool CanAction()
        {
          
            return  true;

        }

        public void DoAction(object arg)
        {
            // ASTRO stays the family for .xpba files, for which GetXpbaData takes the device info
            // from the file and does not use this value.
            ProductFamily productF = ProductFamily.ASTRO;
            OpenFileDialog fileDia = new OpenFileDialog();
            fileDia.InitialDirectory = ("..\\..\\Code\\Platform\\Compile\\BL.Compile.Data\\PBAFiles");
            fileDia.Filter = "PBA Files (*.pba)|*.pba|XPBA Files (*.xpba)|*.xpba";
            fileDia.Multiselect = false;
            fileDia.ShowDialog();
            if (!string.IsNullOrEmpty(fileDia.FileName) && File.Exists(fileDia.FileName))
            {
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
                KeyValuePair<DeviceInfo, PbaObject> deviceInfoAndPba = CmdOpenPBA.GetXpbaData(fileDia.FileName, productF);
                PbaObject pbaObject = deviceInfoAndPba.Value;
                DeviceInfo deviceInfo = deviceInfoAndPba.Key;
                if (pbaObject != null)
                {
                    // Sorting before serializing gives a fixed output order: partitions by number,
                    // blocks by type and then id.
                    SortIshItem(pbaObject);
                    ConvertPBA(pbaObject);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Deserialize PBA failed.");
                    return;
                }
                // This message follows SaveXML's own message, and it appears even if the save
                // dialog was cancelled.
                System.Windows.Forms.MessageBox.Show("Decrypt PBA done!");
            }
        }

        public static void ConvertPBA(PbaObject pba)
        {
            // serialize the bbject into xml file
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(PbaObject));
            // The serializer writes to a temporary file that is reloaded as an XDocument and
            // deleted before the XPath edit.
            string tempFileName = Path.GetTempFileName();
            using (Stream outFile = new FileStream(tempFileName, FileMode.Create))
            {
                xmlSerializer.Serialize(outFile, pba);
            }
            // convert the packct value to string value
            XDocument pbaXml = XDocument.Load(tempFileName);
            File.Delete(tempFileName);
            // Each matched element's Base64 text is replaced in place; for example 'AQI=' becomes
            // '01-02'. Text that is not valid Base64 makes Convert.FromBase64String throw
            // FormatException.
            pbaXml.XPathSelectElements("PbaObject/Codeplug/Partition/Block/PacketValue").ToList().ForEach(s => s.Value = FromBase64Str(s.Value));
            SaveXML(pbaXml.ToString());
            
        }
        public static void SaveXML(string fileContent)
        {
            SaveFileDialog fileDia = new SaveFileDialog();
            fileDia.Filter = ("XML Files (*.xml)|*.xml");
            fileDia.ShowDialog();
            // An empty FileName means the dialog was cancelled, in which case nothing is written
            // and no message is shown.
            if (!string.IsNullOrEmpty(fileDia.FileName))
            {
                File.WriteAllText(fileDia.FileName, fileContent);
                System.Windows.Forms.MessageBox.Show("Convert PBA done!");
            }
        }

        private static string FromBase64Str(string base64Str)
        {
            byte[] base64Data = Convert.FromBase64String(base64Str);
            // BitConverter.ToString gives uppercase hex pairs joined by hyphens, and an empty
            // string for an empty array.
            return BitConverter.ToString(base64Data);
        }

        /// <summary>
        /// Sorts in place with List.Sort, which is not stable, so blocks with equal type and id may
        /// end up in any relative order.
        /// </summary>
        private void SortIshItem(PbaObject pba)
        {
            //DataPartition and DataBlock
            pba.CodeplugData.DataPartitions.Sort((dp1, dp2) =>
                {
                    return dp1.PartitionNumber.CompareTo(dp2.PartitionNumber);
                });
            foreach (DataPartition dp in pba.CodeplugData.DataPartitions)
            { 
                dp.DataBlocks.Sort((db1, db2) =>
                    {
                        // Ties on BlockType are broken by BlockId; for example, type 1 id 5 comes
                        // before type 1 id 7, and both come before type 2 id 0.
                        int res = db1.BlockType.CompareTo(db2.BlockType);
                        if (res == 0)
                        {
                            return db1.BlockId.CompareTo(db2.BlockId);
                        }
                        return res;
                    });
            }
        }
        #endregion
    }
}
