/*
 * Reads and writes an XML document of converters, each with a name, a parameter string and a list
 * of fields. Each field carries a name, set name, product family and version as attributes.
 * ConverterMap is the root: Serialize writes the whole object graph to a file and DeserializeFrom
 * rebuilds it. XmlSerializer maps Converter and Field elements and their attributes through the
 * attributes on each property. A Field's product family is stored as text and is parsed to the
 * enum only when read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Compile.Definitions;

namespace BL.Compile.Metadata
{
    [Serializable]
    [XmlInclude(typeof(Converter))]
    public class ConverterMap
    {
        private List<Converter> _converterList = new List<Converter>();

        [XmlElement("Converter")]
        public List<Converter> ConverterList
        {
            get { return _converterList; }
            set { _converterList = value; }
        }
        public void Serialize(string XmlFilePath)
        {
            // Create an XmlSerializer for this type
            XmlSerializer classTypeSerializer = new XmlSerializer(GetType());
            // Create a FileStream to write with.
            using (Stream fileStream = new FileStream(
                XmlFilePath,
                FileMode.OpenOrCreate,
                FileAccess.ReadWrite))
            {
                // OpenOrCreate keeps an existing file's bytes, so truncating first stops a shorter
                // new document from leaving old trailing content after the root element.
                fileStream.SetLength(0);
                classTypeSerializer.Serialize(fileStream, this);
                fileStream.Flush();
            }
        }

        public static ConverterMap DeserializeFrom(string filePath)
        {
            // A null or empty path, or a missing file, yields null instead of an exception, so
            // callers must check the result.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                return null;
            XmlSerializer tempSerializer = new XmlSerializer(typeof(ConverterMap));

            using (Stream fstStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            using (XmlReader xmlReader = XmlReader.Create(fstStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                return (ConverterMap)tempSerializer.Deserialize(xmlReader);
            }
        }
    }

    [Serializable]
    [XmlInclude(typeof(Field))]
    public class Converter
    {
        private List<Field> _fieldList = new List<Field>();

        [XmlAttribute("Name")]
        public string Name
        {
            get;
            set;
        }

        [XmlAttribute("Parameters")]
        public string Parameters
        {
            get;
            set;
        }

        [XmlElement("Field")]
        public List<Field> FieldList
        {
            get { return _fieldList; }
            set { _fieldList = value; }
        }
    }

    [Serializable]
    public class Field
    {
        public Field()
        {
            // XmlSerializer runs this constructor before applying attributes, so a Field element
            // without a ProductFamily attribute keeps the ALL value.
            strProductFamily = ProductFamily.ALL.ToString();
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get;
            set;
        }

        [XmlAttribute("SetName")]
        public string SetName
        {
            get;
            set;
        }

        [XmlAttribute("ProductFamily")]
        public string strProductFamily
        {
            get;
            set;
        }

        [XmlAttribute("Version")]
        public string Version
        {
            get;
            set;
        }

        /// <summary>
        /// This property has only a getter, so XmlSerializer leaves it out of the XML; each read
        /// parses strProductFamily again through CompileHelper.ParseProductFamily.
        /// </summary>
        public ProductFamily ProductFamily
        {
            get
            {
                return CompileHelper.ParseProductFamily(strProductFamily);
            }
        }
    }
}
