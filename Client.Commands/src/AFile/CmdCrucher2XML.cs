/*
 * Converts a binary CruncherData file picked by the user into readable XML. DoAction deserializes
 * the file and hands it to cruncherData__Serialize2. That method turns each populated part into a
 * child element of one XML document with a List root, and clears each part on the CruncherData as
 * it goes. The parts are the decoded PBA device info and PBA object, the radio, the codeplug and
 * its embedded XML strings, the template, the last codeplug, the configuration, the tasks and the
 * VA packages. The stripped object is saved beside the source as .empty.cruncher and the combined
 * document as .xml. cruncherData__Serialize writes each part to its own file instead, and
 * cruncherData__Serialize3 builds the combined document without pulling out the embedded strings.
 */
using Client.Controller;
using Microsoft.Win32;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CommonLib;
using Pritatro.CommonCPS.Common.CommonUtility;
using Pritatro.CommonCPS.Server.EntityModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace Client.Commands.AFile {
    public class CmdCrucher2XML : IMenuCommand {
        /// <summary>
        /// Returns true unconditionally, so the menu command is always enabled.
        /// </summary>
        public bool CanAction() {
            return true;
        }

        public void DoAction(object arg) {
            // Both filter patterns match files ending in .cruncher, because a .template.cruncher
            // name also ends in .cruncher.
            OpenFileDialog ofd = new OpenFileDialog {
                Filter = "cruncher Files (*.cruncher)|*.cruncher|template.cruncher Files (*.template.cruncher)|*.template.cruncher",
                Multiselect = false
            };
            // The dialog result is not read; a cancelled dialog leaves FileName empty, which the
            // check below treats the same as a missing file.
            ofd.ShowDialog();
            if (!string.IsNullOrEmpty(ofd.FileName) && File.Exists(ofd.FileName)) {
                // If deserialization returns null, no conversion runs, but the completion message
                // below is still shown.
                CruncherData cruncherData = ObjectSeralizeUtility.DeserializeFromFile<CruncherData>(ofd.FileName);
                if (cruncherData != null) {
                    // The suffix decides template mode: "a.template.cruncher" gives isTemplate
                    // true, while "a.cruncher" gives false. In template mode the codeplug strings
                    // stay inside the serialized codeplugs instead of becoming separate elements.
                    if (ofd.FileName.EndsWith(".template.cruncher")) {
                        cruncherData__Serialize2(cruncherData, ofd.FileName, true);
                    } else {
                        cruncherData__Serialize2(cruncherData, ofd.FileName, false);
                    }
                }
                MessageBox.Show("Crucher2XML done");
            }
            else {
                // Reached when no file was chosen or the chosen path does not exist.
                MessageBox.Show("cruncherData == null");
            }
        }

        /// <summary>
        /// Writes each part to its own file named from filePath plus a suffix, so "a.cruncher"
        /// yields "a.cruncher.Radio.xml", "a.cruncher.Codeplug.xml" and so on. Each part is nulled
        /// after writing, so the final .empty.cruncher keeps only what was not exported; VAPackages
        /// is not handled here and stays in it.
        /// </summary>
        private void cruncherData__Serialize(CruncherData cruncherData, string filePath) {
            if (cruncherData.pbaFile != null && cruncherData.pbaFile.Length > 0) {
                // Only a PBA-plus-enhanced blob is decoded. Decode's list holds the PBA bytes at
                // index 0 and the serialized DeviceInfo at index 1. Any other blob produces no
                // output, yet it is still cleared below.
                if (CombineTool.IsPbaPlus_enhanced(cruncherData.pbaFile)) {
                    List<byte[]> list = CombineTool.Decode(cruncherData.pbaFile);
                    DeviceInfo obj = (DeviceInfo)CombineTool.ByteArrayToObject(list[1]);
                    ObjectSeralizeUtility.XmlSerializeToFile(filePath + ".DevInfo.xml", obj);
                    PbaObject pbaObject = PbaObject.DeserializeFromBytes(list[0], false);
                    ObjectSeralizeUtility.XmlSerializeToFile(filePath + ".PBA.xml", pbaObject);
                }

                cruncherData.pbaFile = null;
            }

            if (cruncherData.Radio != null) {
                File.WriteAllText(filePath + ".Radio.xml", DataContract_Serialize(cruncherData.Radio));
                cruncherData.Radio = null;
            }

            if (cruncherData.Codeplug != null) {
                // CFS holds an XML string. It is reparsed so it can be written indented to its own
                // file, then blanked so the codeplug serialization further down does not repeat
                // it.
                if (cruncherData.Codeplug.CFS != string.Empty) {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(cruncherData.Codeplug.CFS);
                    File.WriteAllText(filePath + ".Codeplug.CFS.xml", XmlDocumentToString(xmlDoc));
                    cruncherData.Codeplug.CFS = "";
                }
                // Only APX and Matrix codeplugs carry ExtendedFields; any other codeplug type
                // skips straight to the whole-codeplug write.
                if (cruncherData.Codeplug is APXCodeplug && (cruncherData.Codeplug as APXCodeplug).ExtendedFields != null) {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml((cruncherData.Codeplug as APXCodeplug).ExtendedFields);
                    File.WriteAllText(filePath + ".Codeplug.SecurityFields.xml", XmlDocumentToString(xmlDoc));
                    (cruncherData.Codeplug as APXCodeplug).ExtendedFields = "";
                }
                else if (cruncherData.Codeplug is MatrixCodeplug && (cruncherData.Codeplug as MatrixCodeplug).ExtendedFields != null) {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml((cruncherData.Codeplug as MatrixCodeplug).ExtendedFields);
                    File.WriteAllText(filePath + ".Codeplug.SecurityFields.xml", XmlDocumentToString(xmlDoc));
                    (cruncherData.Codeplug as MatrixCodeplug).ExtendedFields = "";
                }
                // Runs after the embedded strings are blanked, so this file holds the codeplug
                // without them.
                File.WriteAllText(filePath + ".Codeplug.xml", DataContract_Serialize(cruncherData.Codeplug));
                cruncherData.Codeplug = null;
            }

            if (cruncherData.Template != null) {
                File.WriteAllText(filePath + ".Template.xml", DataContract_Serialize(cruncherData.Template));
                cruncherData.Template = null;
            }

            // Same extraction as for Codeplug, with LastCodeplug in every file name.
            if (cruncherData.LastCodeplug != null) {
                if (cruncherData.LastCodeplug.CFS != string.Empty) {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(cruncherData.LastCodeplug.CFS);
                    File.WriteAllText(filePath + ".LastCodeplug.CFS.xml", XmlDocumentToString(xmlDoc));
                    cruncherData.LastCodeplug.CFS = "";
                }
                if (cruncherData.LastCodeplug is APXCodeplug && (cruncherData.LastCodeplug as APXCodeplug).ExtendedFields != null) {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml((cruncherData.LastCodeplug as APXCodeplug).ExtendedFields);
                    File.WriteAllText(filePath + ".LastCodeplug.SecurityFields.xml", XmlDocumentToString(xmlDoc));
                    (cruncherData.LastCodeplug as APXCodeplug).ExtendedFields = "";
                }
                else if (cruncherData.LastCodeplug is MatrixCodeplug && (cruncherData.LastCodeplug as MatrixCodeplug).ExtendedFields != null) {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml((cruncherData.LastCodeplug as MatrixCodeplug).ExtendedFields);
                    File.WriteAllText(filePath + ".LastCodeplug.SecurityFields.xml", XmlDocumentToString(xmlDoc));
                    (cruncherData.LastCodeplug as MatrixCodeplug).ExtendedFields = "";
                }
                File.WriteAllText(filePath + ".LastCodeplug.xml", DataContract_Serialize(cruncherData.LastCodeplug));
                cruncherData.LastCodeplug = null;
            }

            if (cruncherData.Configuration != null) {
                File.WriteAllText(filePath + ".Configuration.xml", DataContract_Serialize(cruncherData.Configuration));
                cruncherData.Configuration = null;
            }

            if (cruncherData.Tasks != null) {
                File.WriteAllText(filePath + ".Tasks.xml", DataContract_Serialize(cruncherData.Tasks));
                cruncherData.Tasks = null;
            }

            // Saves what remains of the object, with every exported part already set to null.
            ObjectSeralizeUtility.SerializeToFile(filePath + ".empty.cruncher", cruncherData);
        }

        /// <summary>
        /// Builds a single document whose List root gets one child per part, in the order of the
        /// checks below. Each part is nulled after it is appended. AppendChildtoXMLDoc adds an
        /// attribute set to "true" on some children so they can be told apart, such as
        /// DeviceInfoFields or isLastCodeplug.
        /// </summary>
        void cruncherData__Serialize2(CruncherData cruncherData, string filePath, bool isTemplate = false) {
            XmlDocument tempDoc = new XmlDocument();
            XmlElement root = tempDoc.CreateElement("List");
            tempDoc.AppendChild(root);
            string pbafilePath = string.Empty;

            // A null or empty pbaFile adds no elements; a non-enhanced blob is dropped without
            // output.
            if (cruncherData.pbaFile != null && cruncherData.pbaFile.Length > 0)
            {
                if (CombineTool.IsPbaPlus_enhanced(cruncherData.pbaFile))
                {
                    List<byte[]> list = CombineTool.Decode(cruncherData.pbaFile);
                    DeviceInfo obj = (DeviceInfo)CombineTool.ByteArrayToObject(list[1]);

                    // The DeviceInfo and the PbaObject are each serialized to bytes and decoded as
                    // UTF-8 text. The text must parse as a single-root XML document, because
                    // AppendChildtoXMLDoc loads it with LoadXml.
                    AppendChildtoXMLDoc(tempDoc, Encoding.UTF8.GetString(Pritatro.CommonCPS.Common.CommonUtility.ObjectSeralizeUtility.XmlSerialize(obj)));
                    PbaObject pbaObject = PbaObject.DeserializeFromBytes(list[0], false);
                    AppendChildtoXMLDoc(tempDoc, Encoding.UTF8.GetString(pbaObject.SerializeToBytes()));
                }

                cruncherData.pbaFile = null;
            }

            if (cruncherData.Radio != null)
            {
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.Radio));
                cruncherData.Radio = null;
            }

            if (cruncherData.Codeplug != null)
            {
                // In template mode CFS, ExtendedFields and DeviceInfoFields are not split out;
                // they remain inside the codeplug serialized at the end of this block.
                if (!isTemplate)
                {
                    if (cruncherData.Codeplug.CFS != string.Empty)
                    {
                        // CFS is appended with no marking attribute, then blanked so it is not
                        // duplicated inside the serialized codeplug.
                        AppendChildtoXMLDoc(tempDoc, cruncherData.Codeplug.CFS);
                        cruncherData.Codeplug.CFS = "";
                    }

                    if (cruncherData.Codeplug is APXCodeplug)
                    {
                        if ((cruncherData.Codeplug as APXCodeplug).ExtendedFields != null)
                        {
                            // ExtendedFields is likewise appended unmarked; only the APX and
                            // Matrix types have this property.
                            AppendChildtoXMLDoc(tempDoc, (cruncherData.Codeplug as APXCodeplug).ExtendedFields);
                            (cruncherData.Codeplug as APXCodeplug).ExtendedFields = "";
                        }
                    }
                    else if (cruncherData.Codeplug is MatrixCodeplug)
                    {
                        if ((cruncherData.Codeplug as MatrixCodeplug).ExtendedFields != null)
                        {
                            AppendChildtoXMLDoc(tempDoc, (cruncherData.Codeplug as MatrixCodeplug).ExtendedFields);
                            (cruncherData.Codeplug as MatrixCodeplug).ExtendedFields = "";
                        }
                    }

                    if (cruncherData.Codeplug is APXCodeplug)
                    {
                        if ((cruncherData.Codeplug as APXCodeplug).DeviceInfoFields != null)
                        {
                            // This element gets DeviceInfoFields="true" on its root, so the output
                            // can separate it from the other codeplug elements.
                            AppendChildtoXMLDoc(tempDoc, (cruncherData.Codeplug as APXCodeplug).DeviceInfoFields,"DeviceInfoFields");
                            (cruncherData.Codeplug as APXCodeplug).DeviceInfoFields = "";
                        }
                    }
                    else if (cruncherData.Codeplug is MatrixCodeplug)
                    {
                        if ((cruncherData.Codeplug as MatrixCodeplug).DeviceInfoFields != null)
                        {
                            AppendChildtoXMLDoc(tempDoc, (cruncherData.Codeplug as MatrixCodeplug).DeviceInfoFields, "DeviceInfoFields");
                            (cruncherData.Codeplug as MatrixCodeplug).DeviceInfoFields = "";
                        }
                    }
                }
                // Serialized after the string fields are blanked, so in non-template mode the
                // codeplug element holds them as empty strings.
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.Codeplug));
                cruncherData.Codeplug = null;
            }

            if (cruncherData.Template != null)
            {
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.Template));
                cruncherData.Template = null;
            }

            if (cruncherData.LastCodeplug != null)
            {
                // Attribute name placed on the LastCodeplug elements. CFS and ExtendedFields get
                // isLastCodeplug="true", and its value may change below before the final codeplug
                // element is written.
                string isLastCodeplug = "isLastCodeplug";
                if (!isTemplate)
                {
                    if (cruncherData.LastCodeplug.CFS != string.Empty)
                    {
                        AppendChildtoXMLDoc(tempDoc, cruncherData.LastCodeplug.CFS, isLastCodeplug);
                        cruncherData.LastCodeplug.CFS = "";
                    }

                    if (cruncherData.LastCodeplug is APXCodeplug)
                    {
                        if ((cruncherData.LastCodeplug as APXCodeplug).ExtendedFields != null)
                        {
                            AppendChildtoXMLDoc(tempDoc, (cruncherData.LastCodeplug as APXCodeplug).ExtendedFields, isLastCodeplug);
                            (cruncherData.LastCodeplug as APXCodeplug).ExtendedFields = "";
                        }
                    }
                    else if (cruncherData.LastCodeplug is MatrixCodeplug)
                    {
                        if ((cruncherData.LastCodeplug as MatrixCodeplug).ExtendedFields != null)
                        {
                            AppendChildtoXMLDoc(tempDoc, (cruncherData.LastCodeplug as MatrixCodeplug).ExtendedFields, isLastCodeplug);
                            (cruncherData.LastCodeplug as MatrixCodeplug).ExtendedFields = "";
                        }
                    }

                    if (cruncherData.LastCodeplug is APXCodeplug)
                    {
                        if ((cruncherData.LastCodeplug as APXCodeplug).DeviceInfoFields != null)
                        {
                            // Here the DeviceInfoFields element itself is appended with no
                            // attribute. Because the variable changed, the LastCodeplug element at
                            // the end carries isLastCodeplug_DeviceInfoFields="true" instead of
                            // isLastCodeplug="true".
                            isLastCodeplug = "isLastCodeplug_DeviceInfoFields";
                            AppendChildtoXMLDoc(tempDoc, (cruncherData.LastCodeplug as APXCodeplug).DeviceInfoFields);
                            (cruncherData.LastCodeplug as APXCodeplug).DeviceInfoFields = "";
                        }
                    }
                    else if (cruncherData.LastCodeplug is MatrixCodeplug)
                    {
                        if ((cruncherData.LastCodeplug as MatrixCodeplug).DeviceInfoFields != null)
                        {
                            isLastCodeplug = "isLastCodeplug_DeviceInfoFields";
                            AppendChildtoXMLDoc(tempDoc, (cruncherData.LastCodeplug as MatrixCodeplug).DeviceInfoFields);
                            (cruncherData.LastCodeplug as MatrixCodeplug).DeviceInfoFields = "";
                        }
                    }
                }
                // In template mode, or when no DeviceInfoFields was present, the attribute is
                // isLastCodeplug.
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.LastCodeplug), isLastCodeplug);
                cruncherData.LastCodeplug = null;
            }

            if (cruncherData.Configuration != null)
            {
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.Configuration));
                cruncherData.Configuration = null;
            }

            if (cruncherData.Tasks != null)
            {
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.Tasks));
                cruncherData.Tasks = null;
            }

            if (cruncherData.VAPackages != null)
            {
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.VAPackages));
                cruncherData.VAPackages = null;
            }

            // Both outputs are named from the source path: "x.cruncher" gives
            // "x.cruncher.empty.cruncher" here and "x.cruncher.xml" on the next save.
            ObjectSeralizeUtility.SerializeToFile(filePath + ".empty.cruncher", cruncherData);

            tempDoc.Save(filePath + ".xml");
        }

        /// <summary>
        /// Produces the same List document as cruncherData__Serialize2 but serializes both
        /// codeplugs whole, with no extraction of CFS, ExtendedFields or DeviceInfoFields. Only the
        /// last codeplug element is marked, with isLastCodeplug="true".
        /// </summary>
        void cruncherData__Serialize3(CruncherData cruncherData, string filePath){
            XmlDocument tempDoc = new XmlDocument();
            XmlElement root = tempDoc.CreateElement("List");
            tempDoc.AppendChild(root);
            string pbafilePath = string.Empty;
            if (cruncherData.pbaFile != null && cruncherData.pbaFile.Length > 0) {
                if (CombineTool.IsPbaPlus_enhanced(cruncherData.pbaFile)) {
                    List<byte[]> list = CombineTool.Decode(cruncherData.pbaFile);
                    DeviceInfo obj = (DeviceInfo)CombineTool.ByteArrayToObject(list[1]);
                    AppendChildtoXMLDoc(tempDoc, Encoding.UTF8.GetString(Pritatro.CommonCPS.Common.CommonUtility.ObjectSeralizeUtility.XmlSerialize(obj)));
                    PbaObject pbaObject = PbaObject.DeserializeFromBytes(list[0], false);
                    AppendChildtoXMLDoc(tempDoc, Encoding.UTF8.GetString(pbaObject.SerializeToBytes()));
                }
                cruncherData.pbaFile = null;
            }

            if (cruncherData.Radio != null) {
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.Radio));
                cruncherData.Radio = null;
            }

            if (cruncherData.Codeplug != null) {
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.Codeplug));
                cruncherData.Codeplug = null;
            }

            if (cruncherData.Template != null) {
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.Template));
                cruncherData.Template = null;
            }

            if (cruncherData.LastCodeplug != null) {
                string isLastCodeplug = "isLastCodeplug";
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.LastCodeplug), isLastCodeplug);
                cruncherData.LastCodeplug = null;
            }

            if (cruncherData.Configuration != null) {
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.Configuration));
                cruncherData.Configuration = null;
            }

            if (cruncherData.Tasks != null) {
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.Tasks));
                cruncherData.Tasks = null;
            }

            if (cruncherData.VAPackages != null) {
                AppendChildtoXMLDoc(tempDoc, DataContract_Serialize(cruncherData.VAPackages));
                cruncherData.VAPackages = null;
            }

            ObjectSeralizeUtility.SerializeToFile(filePath + ".empty.cruncher", cruncherData);

            tempDoc.Save(filePath + ".xml");
        }

        /// <summary>
        /// Uses the runtime type, so a derived codeplug held through a base-typed property is
        /// serialized with its own members. A null instance throws at GetType, which is why callers
        /// check for null first. The serializer output is decoded as UTF-8, reparsed, and
        /// reformatted with indentation by XmlDocumentToString.
        /// </summary>
        public static string DataContract_Serialize(object instance) {
            var type = instance.GetType();
            var serializer = new DataContractSerializer(type);

            string outXML;
            using (var memoryStream = new MemoryStream()) {
                serializer.WriteObject(memoryStream, instance);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(new UTF8Encoding().GetString(memoryStream.ToArray()));
                outXML = XmlDocumentToString(xmldoc);
            }
            return outXML;
        }

        /// <summary>
        /// T must match the root element and namespace that DataContractSerializer wrote for that
        /// type, or ReadObject throws.
        /// </summary>
        public static T DataContract_DeSerialize<T>(string filePath) {
            var serializer = new DataContractSerializer(typeof(T));
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
                using (XmlReader reader = new XmlTextReader(fs)) {
                    return (T)serializer.ReadObject(reader);
                }
            }
        }

        /// <summary>
        /// Serializes the PBA with XmlSerializer to a temp file, reloads it as an XDocument, and
        /// rewrites each packet value from base64 to hex before saving to filePath.
        /// </summary>
        public static void ConvertPBA(PbaObject pba, string filePath) {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(PbaObject));
            string tempFile = Path.GetTempFileName();
            using (Stream writer = new FileStream(tempFile, FileMode.Create)) {
                xmlSerializer.Serialize(writer, pba);
            }
            XDocument doc = XDocument.Load(tempFile);
            // The path is relative to the document node, so it only matches when the root element
            // is PbaObject. As an example, the text "AQL/" decodes to bytes 01 02 FF and is
            // replaced with "01-02-FF".
            doc.XPathSelectElements(@"PbaObject/Codeplug/Partition/Block/PacketValue").ToList().ForEach(s => s.Value = FromBase64Str(s.Value));
            File.WriteAllText(filePath, doc.ToString());
        }

        private static string FromBase64Str(string base64Str) {
            // BitConverter.ToString gives uppercase hex pairs joined by hyphens. Text that is not
            // valid base64 throws FormatException.
            return BitConverter.ToString(Convert.FromBase64String(base64Str));
        }

        /// <summary>
        /// Writes the document through an indented XmlTextWriter into memory and reads it back as
        /// UTF-8. A null encoding makes XmlTextWriter write UTF-8, which matches the reader.
        /// </summary>
        private static string XmlDocumentToString(XmlDocument doc) {
            var mStream = new MemoryStream();
            var writer = new XmlTextWriter(mStream, null) {
                Formatting = Formatting.Indented
            };
            doc.Save(writer);
            // Rewinds the stream so the reader starts from the first byte the writer produced.
            mStream.Position = 0;

            var sReader = new StreamReader(mStream, Encoding.UTF8);
            string formattedXml = sReader.ReadToEnd();
            sReader.Close();
            mStream.Close();
            mStream.Dispose();

            return formattedXml;
        }

        /// <summary>
        /// Appends child as a new element under XMLDoc's root element, so XMLDoc must already have
        /// a document element. Null or empty text is ignored. Any other text must be well-formed
        /// XML with one root, or LoadXml throws. ElementName is used as an attribute name with the
        /// value "true", not as an element name.
        /// </summary>
        private static void AppendChildtoXMLDoc(XmlDocument XMLDoc, string child,string ElementName=null) {
            if (child == null || child == "") {
                return;
            }
            XmlDocument childDoc = new XmlDocument();
            childDoc.LoadXml(child);
            if (ElementName != null) {
                XmlAttribute newattribute = childDoc.CreateAttribute(ElementName);
                if (newattribute != null) {
                    newattribute.Value = "true";
                    childDoc.DocumentElement.SetAttributeNode(newattribute);
                }
            }
            
            // A node from another document cannot be appended directly; ImportNode with deep set
            // to true copies the whole subtree into XMLDoc's ownership.
            XmlNode docNode = XMLDoc.ImportNode(childDoc.DocumentElement, true);
            XMLDoc.DocumentElement.AppendChild(docNode);
        }

        /// <summary>
        /// Round-trips the in-memory document through its OuterXml, encoded as UTF-8, so the same
        /// reader path as the file overload can be used.
        /// </summary>
        public static T DataContract_DeSerialize<T>(XmlDocument doc) {
            var serializer = new DataContractSerializer(typeof(T));
            using (MemoryStream strm = new MemoryStream(Encoding.UTF8.GetBytes(doc.OuterXml))) {
                using (XmlReader reader = new XmlTextReader(strm)) {
                    return (T)serializer.ReadObject(reader);
                }
            }
        }
        public Stream StringToStream(string str)
        {
            return null;
        }
    }

    /// <summary>
    /// Has no members; it is only marked for binary serialization and for DataContract
    /// serialization with object references preserved.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    public class CruncherXMLData {
        public CruncherXMLData() {
        }
    }
}
