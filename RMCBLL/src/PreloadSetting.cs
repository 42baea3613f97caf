/*
 * Describes the preload settings loaded for a PAC type. The root PreloadSetting holds PreloadSet
 * entries, each naming a set and holding PreloadField entries. Each field carries flag attributes
 * and may contain further PreloadField children, so the fields form a tree.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.RFHooks;

namespace RMCBLL
{
    [Serializable, XmlInclude(typeof(RMCBLL.PreloadSet)), XmlInclude(typeof(RMCBLL.PreloadField))]
    public class PreloadSetting
    {
        private List<PreloadSet> _preloadSets = null;

        /// <summary>
        /// Builds the resource name from the repository manager's data-model settings prefix plus
        /// PreloadSetting.xml for the given PAC. It returns whatever typed data the manager yields
        /// for that name.
        /// </summary>
        public static PreloadSetting GetPreloadSetting(PACType pac)
        {
            RepositoryManager _respositoryManager = RFHandlerFactory.Instance().GetRepositoryManager(pac);
            string resource = _respositoryManager.RetrieveDataModelSettingsResPrefix() + "PreloadSetting.xml";
            return _respositoryManager.GetResourceData<PreloadSetting>(resource);
        }

        /// <summary>
        /// Each repeated PreloadSet element maps into this list. The backing field starts as null.
        /// </summary>
        [XmlElement(ElementName = "PreloadSet")]
        public List<PreloadSet> PreloadSets
        {
            get { return _preloadSets; }
            set { _preloadSets = value; }
        }
    }

    [Serializable, XmlInclude(typeof(PreloadField))]
    public class PreloadSet
    {
        /// <summary>
        /// The set's name is read from the SetName attribute, not from a Name attribute.
        /// </summary>
        [XmlAttribute("SetName")]
        public string Name { get; set; }

        private List<PreloadField> _fields = null;

        [XmlElement(ElementName = "PreloadField")]
        public List<PreloadField> PreloadFields
        {
            get { return _fields; }
            set { _fields = value; }
        }
    }

    [Serializable]
    public class PreloadField
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlAttribute("IsReferField")]
        public bool IsReferField { get; set; }
        [XmlAttribute("IsVisible")]
        public bool IsVisible { get; set; }
        [XmlAttribute("IsAlias")]
        public bool IsAlias { get; set; }
        [XmlAttribute("IsVirtual")]
        public bool IsVirtual { get; set; }
        [XmlAttribute("IsKey")]
        public bool IsKey { get; set; }
        [XmlAttribute("IsRecordNumber")]
        public bool IsRecordNumber { get; set; }

        private List<PreloadField> _fields = null;

        /// <summary>
        /// Nested children reuse the element name PreloadField, so a field inside a field maps into
        /// Next and the tree can be any depth.
        /// </summary>
        [XmlElement(ElementName = "PreloadField")]
        public List<PreloadField> Next
        {
            get { return _fields; }
            set { _fields = value; }
        }
    }
}
