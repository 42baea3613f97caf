/*
 * Holds the per-PAC recordset rules read from RecsetSetting.xml under the PAC's data-model
 * settings prefix. The rules cover mandatory sets, dependencies, mutual exclusions, weak-type pool
 * sharing, groups that share record numbers, and fixup entries. GetRecsetSettings loads the file
 * once per PAC under a static lock and caches the result for the life of the process; a null load
 * is replaced by an empty instance whose lists are null. Recordset names are XML attributes, and
 * lists without XmlAttribute are read as child elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.RFHooks;

namespace BL.Constructor.Attribute
{
    [Serializable()]
    [XmlInclude(typeof(MandatorySetDesc))]
    [XmlInclude(typeof(DependSetSetDesc))]
    [XmlInclude(typeof(WeakTypePoolShareSetDesc))]
    [XmlInclude(typeof(MutexSetSetDesc))]
    public class RecsetSetting
    {
        #region define of cache 
        private static object lockObj = new object();
        /// <summary>
        /// Entries are added once per PAC and never removed or refreshed.
        /// </summary>
        private static Dictionary<PACType, RecsetSetting> RecsetSettingsCache = new Dictionary<PACType, RecsetSetting>();

        #endregion

        #region MandatorySets
        private List<MandatorySetDesc> _mandatorySets;

        /// <summary>
        /// BLAttrService reduces these entries to a plain list of recordset names.
        /// </summary>
        public List<MandatorySetDesc> MandatorySets
        {
            get { return _mandatorySets; }
            set { _mandatorySets = value; }
        }
        #endregion

        #region DependSets

        private List<DependSetSetDesc> _dependSets;
        /// <summary>
        /// The same recordset may appear in several entries; GetDependSetMap merges their lists.
        /// </summary>
        public List<DependSetSetDesc> DependSets
        {
            get { return _dependSets; }
            set { _dependSets = value; }
        }
        #endregion

        #region MutexSets


        private List<MutexSetSetDesc> _mutexSets;
        public List<MutexSetSetDesc> MutexSets
        {
            get { return _mutexSets; }
            set { _mutexSets = value; }
        }



        #endregion

        #region WeakTypePoolShareSets

        private List<WeakTypePoolShareSetDesc> _weakTypePoolShareSets;
        /// <summary>
        /// BLAttrService checks membership in this list by exact recordset name.
        /// </summary>
        public List<WeakTypePoolShareSetDesc> WeakTypePoolShareSets
        {
            get { return _weakTypePoolShareSets; }
            set { _weakTypePoolShareSets = value; }
        }
        #endregion

        #region ShareRecNumSets

        private List<ShareRecNumSetDesc> _shareRecNumSets;
        /// <summary>
        /// BLAttrService returns this list directly, so it may be null.
        /// </summary>
        public List<ShareRecNumSetDesc> ShareRecNumSets
        {
            get { return _shareRecNumSets; }
            set { _shareRecNumSets = value; }
        }
        #endregion

        #region FixupMinNumInvalidSets

        private List<FixupSetDesc> _fixupMinNumInvalidSets;
        public List<FixupSetDesc> FixupMinNumInvalidSets
        {
            get { return _fixupMinNumInvalidSets; }
            set { _fixupMinNumInvalidSets = value; }
        }
        #endregion

        private RecsetSetting()
        {

        }

        /// <summary>
        /// Both the check and the insert run under lockObj, so a PAC's file is loaded once even
        /// when callers race.
        /// </summary>
        public static RecsetSetting GetRecsetSettings(PACType _curPac)
        {
            lock (lockObj)
            {
                if (!RecsetSettingsCache.ContainsKey(_curPac))
                {
                    Utility utility = new Utility(_curPac);
                    string RecSetSettingFileName = utility.DataModelSettingsResPrefix + "RecsetSetting.xml";
                    RecsetSetting recsetSetting = RFHandlerFactory.Instance().GetRepositoryManager(_curPac).GetResourceData<RecsetSetting>(RecSetSettingFileName);

                    // Caching the empty instance means a missing or unreadable file is not read
                    // again for this PAC.
                    if (recsetSetting == null)
                    {
                        RecsetSettingsCache.Add(_curPac, new RecsetSetting());
                    }
                    else
                    {
                        RecsetSettingsCache.Add(_curPac, recsetSetting);
                    }
                }
                return RecsetSettingsCache[_curPac];
            }
        }
    }

    [Serializable()]
    public class MandatorySetDesc
    {
        [XmlAttribute("RecsetName")]
        public string RecsetName { get; set; }
    }
    [Serializable()]
    public class DependSetSetDesc
    {
        [XmlAttribute("RecsetName")]
        public string RecsetName { get; set; }

        /// <summary>
        /// Names the recordsets this RecsetName depends on.
        /// </summary>
        public List<string> DependSetsList { get; set; }
    }
    [Serializable()]
    public class MutexSetSetDesc
    {
        [XmlAttribute("RecsetName")]
        public string RecsetName { get; set; }
        /// <summary>
        /// Names the recordsets that are mutually exclusive with this RecsetName.
        /// </summary>
        public List<string> MutexSetsList { get; set; }

    }
    [Serializable()]
    public class ShareRecNumSetDesc
    {
        /// <summary>
        /// A group of recordset names with no owning RecsetName attribute.
        /// </summary>
        public List<string> SetList { get; set; }

    }
    [Serializable()]
    public class WeakTypePoolShareSetDesc
    {
        [XmlAttribute("RecsetName")]
        public string RecsetName { get; set; }

    }
    [Serializable()]
    public class FixupSetDesc
    {
        [XmlAttribute("RecsetName")]
        public string RecsetName { get; set; }

    }
}
