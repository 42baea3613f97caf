/*
 * Describes one partition, its attributes and its block list, and round-trips it through an XML
 * file with XmlSerializer. Serialize writes the whole object graph to a file, including the blocks
 * and their field subclasses. DeserializeFrom reads such a file back, and returns null when no
 * path is given or the file is missing. ProductLine is parsed from the stored product-line string
 * each time it is read.
 */
using BL.Compile.Definitions;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Compile.Data.Serialization;
using BL.Compile.Interface;

namespace BL.Compile.Data
{
    [System.Serializable]
    [XmlInclude(typeof(CPLBlock))]
    public class CPLPartition
    {
        private List<CPLBlock> _lstCPBlocks = new List<CPLBlock>();

        [XmlAttribute("Name")]
        public string Name { set; get; }

        /// <summary>
        /// AB version is "0.1" ~ "0.9"
        /// RB version is "1" ~ "9"
        /// (DB will check the range)
        /// </summary>
        [XmlAttribute("Version")]
        public string Version { set; get; }

        [XmlAttribute("Type")]
        public PartitionType Type { set; get; }

        [XmlAttribute("AccessRight")]
        public AccessRights AccessRight { set; get; }

        [XmlAttribute("CPLayout_Standard")]
        public CPLayout_Standard CPLayout_Standard { set; get; }

        [XmlAttribute("ProductLine")]
        public string strProductLine { set; get; }

        /// <summary>
        /// This has no setter, so XmlSerializer skips it; only strProductLine is stored.
        /// </summary>
        public ProductFamily ProductLine { get { return CompileHelper.ParseProductFamily(strProductLine); } }

        /// <summary>
        /// All blocks defined in the partition
        /// </summary>
        public List<CPLBlock> CPLBlockList
        {
            get { return _lstCPBlocks; }
            set { _lstCPBlocks = value; }
        }

        #region Methods

        public void Serialize(string XmlFilePath)
        {
            var serializer = new XmlSerializer(GetType());
            using (Stream stream = new FileStream(XmlFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                // OpenOrCreate keeps old content, so the length is reset first. Otherwise a
                // shorter document would leave trailing bytes from the previous file.
                stream.SetLength(0);
                serializer.Serialize(stream, this);
                stream.Flush();
            }
        }


        public static CPLPartition DeserializeFrom(string filePath)
        {
            // Null means there is no file, so callers must check for it; a malformed file still
            // throws from Deserialize.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return null;
            }

            var serializer = new XmlSerializer(typeof(CPLPartition));

            using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return (CPLPartition)serializer.Deserialize(stream);
            }
        }

        #endregion Methods
        internal static readonly string AttrFolder = "CPFiles";
        /// <summary>
        /// Folder that holds the executing assembly, taken from its CodeBase URI.
        /// </summary>
        internal static readonly string AssPath = System.IO.Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
    }
}
