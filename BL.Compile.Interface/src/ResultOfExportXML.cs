using BL.Core.Interface;
using System.Xml;

namespace BL.Compile.Interface
{
    /// <summary>
    /// Export outcome: the XML, the invalid-field flag, and the associated BL document.
    /// </summary>
    public class ResultOfExportXML
    {
        //nodes || whole xmldocument. Maybe contains a full document
        //with Root node (version...) or just one element { radio }
        //It depends on the cpwriter
        public XmlDocument XmlObject { get; set; }

        //flag tag to indicate whether to delete original radio object
        public bool HasInvalidFields { get; set; }

        public IBLDocument BLDocument { get; set; }
    }
}
