/*
 * Compiles the document like its base PBA compile command but writes XML. The save dialog starts
 * in a relative PBAFiles folder with an XML filter, and Compile builds a PbaObject from the
 * document, converts it to XML text with the inherited productFamily and writes it to the chosen
 * path.
 */
using BL.Core.Interface;
using Pritatro.Common.Communication.Pba;
using Client.Controller;
using BL.Operations.Interfaces;
using BL.OperationsForTest.Interfaces;
using System.IO;
using BL.OperationsForTest;

namespace Client.Commands.AFile
{
    public class CmdCompile2XML : CmdCompile2PBA
    {
        protected override void InitSaveDialog(System.Windows.Forms.SaveFileDialog dialog)
        {
            dialog.InitialDirectory = ("..\\..\\Code\\Platform\\Compile\\BL.Compile.Data\\PBAFiles");
            dialog.Filter = "XML Files (*.xml)|*.xml";
        }

        public override void Compile(IBLDocument doc, string outputPath)
        {
            PbaObject pba = BLOperationsForTest_Factory.SingleInstance.Compile(doc, true);
            
            string pbaxml = BLOperationsForTest_Factory.SingleInstance.ConvertPBA2XML(pba, productFamily);
            File.WriteAllText(outputPath, pbaxml);
        }
        
       
    }
}
