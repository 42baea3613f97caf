/*
 * Converts PBA files to XML in a batch after the user picks a product line. Each selected file
 * that exists is read: .xpba files are unpacked through CmdOpenPBA.GetXpbaData and other files are
 * deserialized directly. The resulting PbaObject is converted to XML by the test operations
 * factory and written next to the source file with its extension replaced by .xml. Files ending in
 * .x.pba go to CmdDecryptPBA.ConvertPBA instead, which asks for its own save location.
 */
using System;
using Client.Controller;
using System.Windows.Forms;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.OperationsForTest;
using Pritatro.Common.Communication.Pba;
using System.IO;
using BL.OperationsForTest.Interfaces;
using BL.Operations.Interfaces;

namespace Client.Commands.AFile
{
    public class CmdConvertPBA2XML : IMenuCommand
    {
        #region IMenuCommand Members

        public bool CanAction()
        {
            return true;
        }

        public void DoAction(object arg)
        {
            SelectProductLine selectProductLine = new SelectProductLine();
            selectProductLine.ShowDialog();
            // Cancelling the product line dialog ends the command before any file dialog opens;
            // the chosen family is used for every file in the batch.
            if (selectProductLine.Result == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
            OpenFileDialog fileDia = new OpenFileDialog();
            fileDia.InitialDirectory = ("..\\..\\Code\\Platform\\Compile\\BL.Compile.Data\\PBAFiles");
            fileDia.Filter = "PBA Files (*.pba;*.xpba)|*.pba;*.xpba";
            fileDia.Multiselect = true;
            fileDia.ShowDialog();
            string[] filenames = fileDia.FileNames;
            foreach (string fileName in filenames)
            {
                // Empty names and paths that no longer exist are skipped silently, without a
                // message for that file.
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    // This test ignores case using the current culture, so both .xpba and .XPBA
                    // are unpacked as xpba data.
                    if (fileName.EndsWith(".xpba", StringComparison.CurrentCultureIgnoreCase))
                    {
                        var deviceInfoAndPba = CmdOpenPBA.GetXpbaData(fileName, selectProductLine.CurProductFamily);
                        PbaObject pbaObject = deviceInfoAndPba.Value;
                        ConvertPBA(pbaObject, selectProductLine.CurProductFamily, fileName);
                    }
                    else
                    {
                        PbaObject pba = PbaObject.DeserializeFrom(fileName);
                        if (pba != null)
                        {
                            // This test is case-sensitive: for example 'a.x.pba' goes to the
                            // decrypt conversion, while 'a.X.PBA' goes through the normal XML
                            // conversion.
                            if (fileName.EndsWith(".x.pba"))
                            {
                                CmdDecryptPBA.ConvertPBA(pba);
                            }
                            else
                            {
                                ConvertPBA(pba, selectProductLine.CurProductFamily, fileName);
                            }

                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("Deserialize PBA failed.");
                        }
                    }
                  
                }
               
            }
            System.Windows.Forms.MessageBox.Show("Convert PBA done!");
        }

        private void ConvertPBA(PbaObject pba, ProductFamily productFamily, string filename)
        {
            string pbaxml = BLOperationsForTest_Factory.SingleInstance.ConvertPBA2XML(pba, productFamily);
            // Example: dir\radio.pba is written as dir\radio.xml; File.WriteAllText overwrites an
            // existing file of that name.
            SaveXML(Path.GetDirectoryName(filename) +"\\"+ Path.GetFileNameWithoutExtension(filename)+".xml", pbaxml);
            
        }
        public static void SaveXML(string filename,string fileContent)
        {
            File.WriteAllText(filename, fileContent); 
        }
        #endregion
    }
}
