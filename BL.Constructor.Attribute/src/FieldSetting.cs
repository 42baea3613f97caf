/*
 * Holds the per-PAC field settings read from FieldSetting.xml under the PAC's data-model settings
 * prefix: mandatory fields and recordset-to-type-field mappings. GetFieldSettings loads the file
 * once per PAC under a static lock and caches the result for the life of the process. When the
 * load returns null, an empty instance is cached, so its lists are null and the load is not
 * retried.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.RFHooks;

namespace BL.Constructor.Attribute
{
    [Serializable()]
    [XmlInclude(typeof(FieldDesc))]
    [XmlInclude(typeof(SetTypeFieldMap))]
    public class FieldSetting
    {
        #region define of cache 
        private static object lockObj = new object();
        /// <summary>
        /// Entries are added once per PAC and never removed or refreshed.
        /// </summary>
        private static Dictionary<PACType, FieldSetting> FieldSettingsCache = new Dictionary<PACType, FieldSetting>();

        #endregion

        #region MandatoryFields

        private List<FieldDesc> _mandatoryFields;
        
        /// <summary>
        /// mandatory fields loaded from FieldSetting.xml
        /// </summary>
        public List<FieldDesc> MandatoryFields
        {
            get { return _mandatoryFields; }
            set { _mandatoryFields = value; }
        }

        #endregion

        #region SetTypeFields
        private List<SetTypeFieldMap> setTypeFields;

        public List<SetTypeFieldMap> SetTypeFields
        {
            get
            {
                return setTypeFields;
            }
            set
            {
                setTypeFields = value;
            }
        }

        #endregion

        private FieldSetting()
        {

        }

        /// <summary>
        /// Both the check and the insert run under lockObj, so concurrent callers cannot add the
        /// same PAC twice, which would make Dictionary.Add throw.
        /// </summary>
        public static FieldSetting GetFieldSettings(PACType _curPac)
        {
            lock (lockObj)
            {
                if (!FieldSettingsCache.ContainsKey(_curPac))
                {
                    Utility utility = new Utility(_curPac);
                    string FieldSettingFileName = utility.DataModelSettingsResPrefix + "FieldSetting.xml";
                    FieldSetting fieldSetting = RFHandlerFactory.Instance().GetRepositoryManager(_curPac).GetResourceData<FieldSetting>(FieldSettingFileName);

                    // Callers never receive null, but the empty instance's lists are null, so
                    // consumers such as BLAttrService null-check them.
                    if (fieldSetting == null)
                    {
                        FieldSettingsCache.Add(_curPac, new FieldSetting());
                    }
                    else
                    {
                        FieldSettingsCache.Add(_curPac, fieldSetting);
                    }
                }

                return FieldSettingsCache[_curPac];
            }
        }

    }

    [Serializable()]
    public class FieldDesc
    {
        /// <summary>
        /// Each entry names one mandatory field and its recordset; BLAttrService groups these
        /// entries by RecsetName.
        /// </summary>
        [XmlAttribute("FieldName")]
        public string FieldName { get; set; }

        [XmlAttribute("RecsetName")]
        public string RecsetName { get; set; }

    }
    [Serializable()]
    public class SetTypeFieldMap
    {
        /// <summary>
        /// Maps a recordset to its type field. A RecsetName must appear only once, because
        /// BLAttrService adds these entries to a dictionary.
        /// </summary>
        [XmlAttribute("RecsetName")]
        public string RecsetName { get; set; }

        [XmlAttribute("TypeFieldName")]
        public string TypeFieldName { get; set; }
    }

}
