using System.Collections.Generic;
using System.Xml.Serialization;
using BL.Compile.Data.Serialization;

namespace BL.Compile.Data
{
    [System.Serializable]
    public class CPLBlock
    {
        private List<CPLBlockParameter> _listCPBlkParam = new List<CPLBlockParameter>();
        private List<CPLField> _lstCPHeaderFields = new List<CPLField>();
        private List<CPLField> _lstCPFields = new List<CPLField>();

        /// <summary>
        /// Access block name
        /// </summary>
        [XmlAttribute("Name")]
        public string Name {
			get;
			set;
		}

        /// <summary>
        /// The parameters required for block accessing
        /// </summary>
        public List<CPLBlockParameter> CPBlkParamList
        {
            get { return _listCPBlkParam; }
            set { _listCPBlkParam = value; }
        }

        /// <summary>
        /// Fields in the header of a composite block or a listlet
        /// </summary>
        public List<CPLField> CPLHeaderFieldList
        {
            get { return _lstCPHeaderFields; }
            set
            {
                _lstCPHeaderFields = value;
            }
        }

        public List<CPLField> CPLFieldList
        {
            get { return _lstCPFields; }
            set { _lstCPFields = value; }
        }           
    }
}
