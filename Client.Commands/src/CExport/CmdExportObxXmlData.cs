/*
 * Exports the open document's data as XML files. CmdExportObxXmlData walks the document tree with
 * an ExportDatab2XmlFileVisitor, writes its reference summary and shows the visitor's text in a
 * result window. ObsXmLUtility supplies numbered table and field names and writes each set's XML
 * into a TTop folder under the current directory. Its two dictionaries are static, so the
 * numbering carries over between exports for the life of the process.
 */
using BL.Core.Interface;
using BL.Operations;
using Client.Controller;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Client.Commands.CExport
{
    public class CmdExportObxXmlData : IMenuCommand
    {

        #region IMenuCommand 成员

        public void DoAction(object arg)
        {
            if (PureUIControllerSingleTon.Instance.BLDocument == null)
            {
                return;
            }
            ExportDatab2XmlFileVisitor reportVisitor = new ExportDatab2XmlFileVisitor();
            PureUIControllerSingleTon.Instance.BLDocument.Root.Accept(reportVisitor);
            reportVisitor.WriteReferSummary();
            ResultWindow resultDialog = new ResultWindow(reportVisitor.Result);
            resultDialog.Owner = PureUIControllerSingleTon.Instance.MainWindow;
            resultDialog.DisplayString = reportVisitor.Result;
            resultDialog.Show();
        }

        public bool CanAction()
        {
            return true;
        }
        #endregion

    }

    public static class ObsXmLUtility
    {

        public static IDictionary<string, string> dicSet = new Dictionary<string, string>();
        public static IDictionary<string, string> dicField = new Dictionary<string, string>();
        /// <summary>
        /// Gives each new set name the next three-digit number in first-seen order, e.g. the first
        /// set becomes Table_001 and the second Table_002; a repeated name returns its existing
        /// number.
        /// </summary>
        public static string ConvertSetName(string setName)
        {
            if (!dicSet.Keys.Contains(setName))
            {
                dicSet.Add(setName, string.Format("{0:D3}", (dicSet.Count + 1)));
            }

            return "Table_" + dicSet[setName];
        }

        /// <summary>
        /// Builds names such as CC_001_0001 from the set's number plus a four-digit counter over
        /// all fields seen so far. The field's record set must already have been passed to
        /// ConvertSetName, or the dicSet lookup throws KeyNotFoundException.
        /// </summary>
        public static string ConvertFieldName(IField field)
        {
            string setShortName = field.RecSet.Name;
            string fieldShortName = field.Name;
            string fieldName = setShortName + "." + fieldShortName;
            if (!dicField.Keys.Contains(fieldName))
            {
                dicField.Add(fieldName, dicSet[setShortName] + "_" + string.Format("{0:D4}", (dicField.Count + 1)));
            }

            string result = "CC_";
            return result + dicField[fieldName];
        }

        public static void WriteToFile(string setName, string data)
        {
            // Data for VirtualRadioOptions is never written.
            if (setName == "VirtualRadioOptions")
            {
                return;
            }

            string FolderPath = Directory.CreateDirectory("TTop").FullName + Path.DirectorySeparatorChar;
            data = "<?xml version=\"1.0\"?>" + data;


            if (setName != "ReferRelationship")
            {
                FolderPath += ConvertSetName(setName);
            }
            else
            {
                FolderPath += setName;
            }

            // Create a file to write to.
            using (StreamWriter sw = new StreamWriter(FolderPath))
            {
                sw.WriteLine(data);
                sw.Close();
            }

            // Reloads and re-saves the file through XmlDocument; if the written text is not
            // well-formed XML, Load throws.
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(FolderPath);
            doc.Save(FolderPath);
        }

    }
}
