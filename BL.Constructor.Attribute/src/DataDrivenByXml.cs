/*
 * Models the protected field map XML documents. A document holds a ProductLine and a list of sets.
 * Each set carries a name, a feature type, a key type field name and a list of FieldMap entries,
 * and each entry links an AccessElementIDType ID to a CPSFieldName. GetASKProectedFields loads
 * either the common document or the PAC-specific one through the matching repository manager. It
 * returns null when the path is empty or the load throws.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using ASK.Interface;
using BL.RFHooks;

namespace BL.Constructor.Attribute
{
    [Serializable()]
    [XmlInclude(typeof(ASTROASKProectedSet))]
    public class ASTROASKProectedFieldDoc
    {
        #region ProductLine
        [XmlAttribute("ProductLine")]
        public string ProductLine { get; set; }
        #endregion

        #region SetList

        private List<ASTROASKProectedSet> _setList;
        /// <summary>
        /// This property has no XmlAttribute, so the sets are read as child elements; it stays null
        /// when the XML has none.
        /// </summary>
        public List<ASTROASKProectedSet> SetList
        {
            get { return _setList; }
            set { _setList = value; }
        }
        #endregion

        private ASTROASKProectedFieldDoc()
        {

        }

        /// <summary>
        /// isCOMMON selects both the path (CommonASKFieldMapPath or ASKFieldMapPath) and the
        /// repository (common or per-PAC).
        /// </summary>
        public static ASTROASKProectedFieldDoc GetASKProectedFields(PACType pacType, bool isCOMMON = false)
        {
            Utility utility = new Utility(pacType);
            string DefinitionfileName = isCOMMON ? utility.CommonASKFieldMapPath : utility.ASKFieldMapPath;

            if (string.IsNullOrEmpty(DefinitionfileName))
            {
                return null;
            }

            RepositoryManager repoManager = isCOMMON ? RFHandlerFactory.Instance().GetCommonRepositoryManager() : RFHandlerFactory.Instance().GetRepositoryManager(pacType);

            ASTROASKProectedFieldDoc astroaskfield = null;

            try
            {
                astroaskfield = repoManager.GetResourceData<ASTROASKProectedFieldDoc>(DefinitionfileName);
            }
            catch (Exception ex)
            {
                // The exception is traced and swallowed, so callers see null, the same as for a
                // missing path.
                System.Diagnostics.Trace.TraceError("Failed to load field map definition '{0}': {1}", DefinitionfileName, ex);
            }

            return astroaskfield;
        }
          
        
    }
    [Serializable()]
    [XmlInclude(typeof(FieldMap))]
    public class ASTROASKProectedSet
    {
        private List<FieldMap> _fieldMapList;

        #region FeatureType

        [XmlAttribute("FeatureType")]
        public string FeatureType { get; set; }
        #endregion

        #region SetName

        [XmlAttribute("SetName")]
        public string SetName { get; set; }

        #endregion

        #region KeyTypeFieldName

        [XmlAttribute("KeyTypeFieldName")]
        public string KeyTypeFieldName { get; set; }
        #endregion

        #region FieldMapList

        /// <summary>
        /// The mappings are read as child elements rather than attributes.
        /// </summary>
        public List<FieldMap> FieldMapList
        {
            get { return _fieldMapList; }
            set { _fieldMapList = value; }
        }
        #endregion
    }
    [Serializable()]
    public class FieldMap
    {
        private AccessElementIDType askID;

        public FieldMap()
        {
            // ID stays UNDEFINED when the XML omits the ID attribute.
            askID = AccessElementIDType.UNDEFINED;
        }
        #region ID

        [XmlAttribute("ID")]
        public AccessElementIDType ID
        {
            get { return askID; }
            set
            {
                askID = value;
            }
        }
        #endregion

        #region CPSFieldName
        [XmlAttribute("CPSFieldName")]
        public string CPSFieldName { get; set; }
        #endregion

        #region FieldMapType
        [XmlAttribute("FieldMapType")]
        public string FieldMapType { get; set; }
        #endregion



        [XmlAttribute("ProtectedOriginalVersion")]
        public string ProtectedOriginalVersion { get; set; }
    }
}
