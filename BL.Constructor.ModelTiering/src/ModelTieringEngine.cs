/*
 * Holds the model-tiering data types and two passes that edit loaded tiering definitions in place.
 * NoMVOCalculator adds a NOMVO entry to default-value and recordset setting lists, taking it from
 * the DEFAULT, MOBILE or PORTABLE entry or from the largest or smallest numeric value.
 * FilterNotSupportedMTFDefinitionHelper removes settings whose version condition, evaluated for
 * their radio family, matches none of that family's supported versions. TieringDataCache keeps
 * loaded TieringData per feature test mode and PAC type in static dictionaries. The remaining
 * types describe the H-option XML, tiering property names, condition flags, and the stack and
 * tokens used when parsing condition expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using System.Globalization;
using BL.Utility;
using BL.RFHooks;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Diagnostics.Contracts;

namespace BL.Constructor.ModelTiering
{
    [Serializable]
    public enum MVODynamicType
    {
        Support,
        NotSupport,
        Force
    }
}

namespace BL.Constructor.ModelTiering.Engine
{
    /// <summary>
    /// Computes a NOMVO setting for default-value lists of fields and recordsets; both public entry
    /// points change the passed-in definitions in place and return nothing.
    /// </summary>
    public class NoMVOCalculator
    {
        /// <summary>
        /// A field list with no DEFAULT, MOBILE or PORTABLE entry, or one that already has NOMVO,
        /// gets nothing added.
        /// </summary>
        public void CalcuateField(Fields modelTieringFields)
        {
            foreach (var modelTieringField in modelTieringFields.Field)
            {
                HandleField(modelTieringField);
            }
        }

        private void HandleField(Field node)
        {
            // Only per-record defaults are handled here; a field's other default lists get no
            // NOMVO entry from this method.
            if (node.DefaultValuePerRecords != null &&
                node.DefaultValuePerRecords.DefaultValuePerRecord != null &&
                node.DefaultValuePerRecords.DefaultValuePerRecord.Record != null)
            {
                foreach (Record record in node.DefaultValuePerRecords.DefaultValuePerRecord.Record)
                {
                    if (record.EmbeddedRecord != null)
                    {
                        foreach (var embeddedRecord in record.EmbeddedRecord)
                        {
                            // Embedded records are handled before their parent record's own list,
                            // and in both cases the NOMVO entry is appended at the end, unlike the
                            // recordset lists where it is inserted first.
                            string noMvoValue = CalculateNoMVOValue(embeddedRecord.DefaultValueEmbeddedRecord);
                            if (!string.IsNullOrEmpty(noMvoValue))
                            {
                                embeddedRecord.DefaultValueEmbeddedRecord.Add(new MTFSetting { option = "NOMVO", Value = noMvoValue });
                            }
                        }
                    }
                    var noMvoForRecord = CalculateNoMVOValue(record.DefaultValueRecord);
                    if (!string.IsNullOrEmpty(noMvoForRecord))
                    {
                        record.DefaultValueRecord.Add(new MTFSetting { option = "NOMVO", Value = noMvoForRecord });
                    }
                }
            }
        }


        public void CalcuateRecset(Recordsets modelTieringRecset)
        {
            foreach (var modelTieringRecord in modelTieringRecset.Recordset)
            {
                HandleRecSet(modelTieringRecord);
            }
        }

        private void HandleRecSet(Recordset recSet)
        {
            // MaxRecords gets the largest parsed value as NOMVO at index 0, e.g. values 5, 10, 8
            // give NOMVO 10 ahead of them.
            if (recSet.MaxRecords != null && recSet.MaxRecords.MaxRecord != null && recSet.MaxRecords.MaxRecord.Count > 0)
            {
                // Starting at int.MinValue lets the first parsed entry win the comparison; the
                // list is known to be non-empty here.
                int maxFinalValue = int.MinValue;
                foreach (var maxRecord in recSet.MaxRecords.MaxRecord)
                {
                    if (maxFinalValue < maxRecord.Value.TryParseEx<int>())
                    {
                        maxFinalValue = maxRecord.Value.TryParseEx<int>();
                    }
                }
                recSet.MaxRecords.MaxRecord.Insert(0, new MTFSetting { option = "NOMVO", Value = maxFinalValue.ToString(CultureInfo.InvariantCulture) });
            }
            if (recSet.MinRecords != null && recSet.MinRecords.MinRecord != null && recSet.MinRecords.MinRecord.Count > 0)
            {
                // MinRecords and DefaultRecords must come together, and the same check is repeated
                // in the DefaultRecords block, so either one alone throws. A throw here leaves any
                // NOMVO entry already added to MaxRecords in place.
                if (recSet.DefaultRecords == null || recSet.DefaultRecords.DefaultRecord == null || recSet.DefaultRecords.DefaultRecord.Count == 0)
                {
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "{0} node MinRecords and DefaultRecords node must be exist simultaneous.", recSet.name));
                }
                // The smallest parsed value becomes NOMVO, e.g. 2, 0, 4 give 0.
                int minFinalValue = int.MaxValue;
                foreach (var minRecord in recSet.MinRecords.MinRecord)
                {

                    if (minFinalValue > minRecord.Value.TryParseEx<int>())
                    {
                        minFinalValue = minRecord.Value.TryParseEx<int>();
                    }
                }
                recSet.MinRecords.MinRecord.Insert(0, new MTFSetting { option = "NOMVO", Value = minFinalValue.ToString(CultureInfo.InvariantCulture) });
            }
            // MaxpoolRecords follows the same largest-value rule as MaxRecords.
            if (recSet.MaxpoolRecords != null && recSet.MaxpoolRecords.MaxpoolRecord != null && recSet.MaxpoolRecords.MaxpoolRecord.Count > 0)
            {
                int maxFinalValue = int.MinValue;
                foreach (var maxRecord in recSet.MaxpoolRecords.MaxpoolRecord)
                {
                    if (maxFinalValue < maxRecord.Value.TryParseEx<int>())
                    {
                        maxFinalValue = maxRecord.Value.TryParseEx<int>();
                    }
                }
                recSet.MaxpoolRecords.MaxpoolRecord.Insert(0, new MTFSetting { option = "NOMVO", Value = maxFinalValue.ToString(CultureInfo.InvariantCulture) });
            }
            if (recSet.DefaultRecords != null && recSet.DefaultRecords.DefaultRecord != null && recSet.DefaultRecords.DefaultRecord.Count > 0)
            {
                if (recSet.MinRecords == null || recSet.MinRecords.MinRecord == null || recSet.MinRecords.MinRecord.Count == 0)
                {
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "{0} node MinRecords and DefaultRecords node must be exist simultaneous.", recSet.name));
                }
                // An entry whose condition is exactly NOMVO, compared case-sensitively, leaves
                // DefaultRecords unchanged; this is the last block, so nothing else is skipped by
                // returning.
                if (recSet.DefaultRecords.DefaultRecord.Exists(t => t.FullCondition == "NOMVO"))
                {
                    return;
                }

                // If no preferred entry exists, or a differently cased nomvo entry made
                // CalculateNoMVOValue return empty, the smallest parsed default is used instead.
                string noMvoValue = CalculateNoMVOValue(recSet.DefaultRecords.DefaultRecord);
                if (!string.IsNullOrEmpty(noMvoValue))
                {
                    recSet.DefaultRecords.DefaultRecord.Insert(0, new MTFSetting { option = "NOMVO", Value = noMvoValue });
                }
                else
                {
                    int minFinalValue = int.MaxValue;
                    foreach (var minRecord in recSet.DefaultRecords.DefaultRecord)
                    {

                        if (minFinalValue > minRecord.Value.TryParseEx<int>())
                        {
                            minFinalValue = minRecord.Value.TryParseEx<int>();
                        }
                    }
                    // E.g. defaults 3 and 1 with no DEFAULT, MOBILE or PORTABLE condition give
                    // NOMVO 1 at index 0.
                    recSet.DefaultRecords.DefaultRecord.Insert(0, new MTFSetting { option = "NOMVO", Value = minFinalValue.ToString(CultureInfo.InvariantCulture) });
                }
            }

        }

        /// <summary>
        /// Returns the value to use as NOMVO, or an empty string meaning add nothing. Conditions
        /// are compared upper-cased and trimmed, so 'default' and ' Default ' both count as
        /// DEFAULT, and an existing NOMVO entry yields empty. Priority is DEFAULT, then MOBILE,
        /// then PORTABLE, regardless of list order, e.g. entries MOBILE=3 and DEFAULT=1 give 1.
        /// </summary>
        private string CalculateNoMVOValue(List<MTFSetting> nodeList)
        {
            if (nodeList.Count < 1)
            {
                return string.Empty;
            }
            Dictionary<string, string> nodeValues = new Dictionary<string, string>();
            foreach (var node in nodeList)
            {
                // Dictionary.Add throws ArgumentException when two entries reduce to the same key
                // after upper-casing and trimming.
                nodeValues.Add(node.FullCondition.ToUpperInvariant().Trim(), node.Value);
            }
            if (nodeValues.ContainsKey("NOMVO"))
            {
                return string.Empty;
            }
            else if (nodeValues.ContainsKey("DEFAULT"))
            {
                return nodeValues["DEFAULT"];
            }
            else if (nodeValues.ContainsKey("MOBILE"))
            {
                return nodeValues["MOBILE"] ;
            }
            else if (nodeValues.ContainsKey("PORTABLE"))
            {
                return nodeValues["PORTABLE"];
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Names of the setting sections in tiering definitions, the first group for fields and the
    /// second for recordsets.
    /// </summary>
    public class MTFNodeNameConsts
    {
        public const string DefaultValues = "DefaultValues";
        public const string Visibility = "Visibility";
        public const string MinValues = "MinValues";
        public const string MaxValues = "MaxValues";
        public const string StepValues = "StepValues";
        public const string MaxLengthValues = "MaxLengthValues";
        public const string ValueLists = "ValueLists";

        public const string RecordsetVisibility = "RecordsetVisibility";
        public const string MaxRecords = "MaxRecords";
        public const string MinRecords = "MinRecords";
        public const string DefaultRecords = "DefaultRecords";
        public const string NewRecords = "NewRecords";
        public const string MaxpoolRecords = "MaxpoolRecords";
    }

    /// <summary>
    /// Root of the H-option XML: product identifiers with their names and models, plus the options.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ProductIdentifier))]
    [XmlInclude(typeof(Option))]
    public class SupportedHOptions
    {
        public List<ProductIdentifier> ProductIdentifiers { get; set; }

        /// <summary>
        /// hostion for selcet later.
        /// </summary>
        public List<Option> HOptions { get; set; }

        /// <summary>
        /// Reads the whole file with XmlSerializer; file-open and XML errors propagate to the
        /// caller, and the using block closes the stream on every path.
        /// </summary>
        public static SupportedHOptions DeserializeFrom(string HoptionFilePath)
        {
            XmlSerializer deserializeFields = new XmlSerializer(typeof(SupportedHOptions));
            using (Stream reader = new FileStream(HoptionFilePath, FileMode.Open, FileAccess.Read))
            {
                return (SupportedHOptions)deserializeFields.Deserialize(reader);
            }
        }
    }

    /// <summary>
    /// Version bounds shared by product identifiers, their names and models; as plain properties
    /// they map to XML child elements rather than attributes.
    /// </summary>
    [Serializable]
    public class Version
    {
        public string startVersion { get; set; }

        public string endVersion { get; set; }
    }

    [Serializable]
    [XmlInclude(typeof(Model))]
    [XmlInclude(typeof(ProductIdentifierName))]
    public class ProductIdentifier : Version
    {
        public List<ProductIdentifierName> ProductIdentifierNames { get; set; }

        public List<Model> Models { get; set; }
    }

    [Serializable]
    public class ProductIdentifierName : Version
    {
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string option { get; set; }
    }

    [Serializable]
    public class Model : Version
    {
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string option { get; set; }

        [XmlAttribute]
        public string type { get; set; }

        [XmlAttribute]
        public string description { get; set; }

        [XmlAttribute]
        public string band { get; set; }
    }

    [Serializable]
    public class Option
    {
        /// <summary>
        /// Setting isForSelection here keeps it true when the XML omits the attribute, because
        /// XmlSerializer only assigns attributes that are present.
        /// </summary>
        public Option()
        {
            isForSelection = true;
        }

        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string vercondition { get; set; }

        [XmlAttribute]
        public string option { get; set; }

        [XmlAttribute]
        public string parentOptions { get; set; }

        [XmlAttribute]
        public string displayParentOption { get; set; }

        [XmlAttribute]
        public string hiddenOption { get; set; }

        /// <summary>
        /// a dependency Hoption node: hiddenOption, if (value of hiddenOption node == "true") , then  isForSelection == false
        /// if isForSelection == false, no special HOption matching with special condition. 
        /// </summary>
        [XmlAttribute]
        public bool isForSelection { get; set; }

        /// <summary>
        /// Joins vercondition and option with ' $$ ', wrapping option in parentheses only when a
        /// version condition precedes it. E.g. vercondition V and option O build 'V $$ (O) $$ ',
        /// which the trimming below turns into 'V $$ (O)'. V alone gives 'V', O alone returns O
        /// unwrapped, and both empty give an empty string.
        /// </summary>
        public string FullCondition
        {
            get
            {
                var buider = new StringBuilder();
                if (!string.IsNullOrEmpty(vercondition))
                {
                    buider.Append(vercondition);
                    buider.Append(" $$ ");
                }
                if (!string.IsNullOrEmpty(option))
                {
                    if (buider.Length > 0)
                    {
                        buider.AppendFormat(CultureInfo.InvariantCulture, "({0})", option);
                        buider.Append(" $$ ");
                    }
                    else
                    {
                        return option;
                    }
                }

               // Trim, then TrimEnd('$'), then Trim again removes the trailing separator and the
               // spaces around it.
               return buider.ToString().Trim().TrimEnd('$').Trim();
            }
        }
    }

    /// <summary>
    /// Per-family evaluation context: a CModelTieringData built at the family's highest version,
    /// plus alias expansions with upper-cased keys.
    /// </summary>
    class FilterObj
    {
        public CModelTieringData ModelTieringObj { get; set; }
        public Dictionary<string, string> ExpandAlias { get; set; }
    }

    /// <summary>
    /// Removes conditional settings that cannot apply to any supported version of their radio
    /// family. Both dictionaries are keyed by upper-cased family name and are filled only in the
    /// constructor.
    /// </summary>
    class FilterNotSupportedMTFDefinitionHelper
    {
        Dictionary<string, List<string>> _supportedVer = new Dictionary<string, List<string>>();
        Dictionary<string, FilterObj> modelTieringInstanceDic = new Dictionary<string, FilterObj>();

        internal FilterNotSupportedMTFDefinitionHelper(SupportedVersions supportedVer, AliasMap modelTieringAliasMap)
        {
            foreach (RadioFamily radioFamily in supportedVer.RadioFamily)
            {
                // A family name that repeats, in any casing, overwrites the earlier entry.
                _supportedVer[radioFamily.name.ToUpperInvariant()] = FormatSupportedVers(radioFamily.Version);

                // The map holds only this family's name, set to true, and is passed to both the
                // alias building and the CModelTieringData.
                Dictionary<string, bool> speciesMaps = new Dictionary<string, bool>() { { radioFamily.name, true } };
                // Versions are ordered by BLVersion so that the family's highest version is used;
                // Last throws InvalidOperationException when a family lists no versions.
                string maxVersion = radioFamily.Version.Select(t => t.value).OrderBy(v => new BLVersion(v)).Last();
                FilterObj modelTieringDef = new FilterObj();
                modelTieringDef.ExpandAlias = ConvertKeyToUpper(CModelTieringEngine.BuildAliasEvaluations(maxVersion, modelTieringAliasMap, speciesMaps));
                modelTieringDef.ModelTieringObj = new CModelTieringData(maxVersion, speciesMaps, null, null);
                modelTieringInstanceDic[radioFamily.name.ToUpperInvariant()] = modelTieringDef;
            }
        }

        internal Dictionary<string, string> ConvertKeyToUpper(Dictionary<string, string> aliasMaps)
        {
            Dictionary<string, string> retObj = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kv in aliasMaps)
            {
                // Add throws when two keys differ only in case.
                retObj.Add(kv.Key.ToUpperInvariant(), kv.Value);
            }
            return retObj;
        }

        /// <summary>
        /// Edits the definition lists in place, filtering each conditional list through
        /// ProcessNode, including value lists, per-record and embedded-record defaults, and range
        /// sections.
        /// </summary>
        internal void FilterFields(Fields mtfFieldDefinition)
        {
            foreach (Field field in mtfFieldDefinition.Field)
            {
                if (field.ValueLists != null && field.ValueLists.ValueList != null)
                {
                    foreach (ValueList valueList in field.ValueLists.ValueList)
                    {
                        ProcessNode(valueList.ValueListIsVisible);
                        ProcessNode(valueList.ValueListCPValue);
                    }
                }
                if (field.DefaultValues != null && field.DefaultValues.DefaultValue != null)
                {
                    ProcessNode(field.DefaultValues.DefaultValue);
                }
                if (field.Visibility != null && field.Visibility.IsVisible != null)
                {
                    ProcessNode(field.Visibility.IsVisible);
                }
                if (field.DefaultValuePerRecords != null &&
                    field.DefaultValuePerRecords.DefaultValuePerRecord != null &&
                    field.DefaultValuePerRecords.DefaultValuePerRecord.Record != null)
                {
                    foreach (Record record in field.DefaultValuePerRecords.DefaultValuePerRecord.Record)
                    {
                        ProcessNode(record.DefaultValueRecord);
                        if (record.EmbeddedRecord != null)
                        {
                            foreach (var embeddedRecord in record.EmbeddedRecord)
                            {
                                ProcessNode(embeddedRecord.DefaultValueEmbeddedRecord);
                            }
                        }
                    }
                }
                if (field.MinValues != null && field.MinValues.MinValue != null)
                {
                    ProcessNode(field.MinValues.MinValue);
                }

                if (field.MaxValues != null && field.MaxValues.MaxValue != null)
                {
                    ProcessNode(field.MaxValues.MaxValue);
                }

                if (field.StepValues != null && field.StepValues.StepValue != null)
                {
                    ProcessNode(field.StepValues.StepValue);
                }

                if (field.RangeSectionLists != null && field.RangeSectionLists.RangeSection != null)
                {
                    ProcessNode(field.RangeSectionLists.RangeSection);
                }

                if (field.MaxLengthValues != null && field.MaxLengthValues.MaxLengthValue != null)
                {
                    ProcessNode(field.MaxLengthValues.MaxLengthValue);
                }
                if (field.ResetToDefaultValues != null)
                {
                    //no condition: for ResetToDefaultValue;
                    var temp = field.ResetToDefaultValues.ResetToDefaultValue;
                }
            }
        }

        /// <summary>
        /// Applies the same in-place filtering to recordset sections, including each per-record
        /// new-record list.
        /// </summary>
        internal void FilterRecset(Recordsets mtfRecordSetDefinition)
        {
            foreach (Recordset recordset in mtfRecordSetDefinition.Recordset)
            {
                if (recordset.MaxRecords != null && recordset.MaxRecords.MaxRecord != null)
                {
                    ProcessNode(recordset.MaxRecords.MaxRecord);
                    // Only MaxRecords is dropped entirely when emptied; the other recordset
                    // sections keep an empty list.
                    if (recordset.MaxRecords.MaxRecord.Count() == 0)
                    {
                        recordset.MaxRecords = null;
                    }
                }

                if (recordset.MinRecords != null && recordset.MinRecords.MinRecord != null)
                {
                    ProcessNode(recordset.MinRecords.MinRecord);
                }

                if (recordset.DefaultRecords != null && recordset.DefaultRecords.DefaultRecord != null)
                {
                    ProcessNode(recordset.DefaultRecords.DefaultRecord);
                }

                if (recordset.NewRecords != null && recordset.NewRecords.NewRecordsNewRecord != null)
                {
                    ProcessNode(recordset.NewRecords.NewRecordsNewRecord);
                }
                if (recordset.NewRecordPerRecords != null && recordset.NewRecordPerRecords.NewRecordPerRecord != null)
                {
                    foreach (var newRecordPreRecord in recordset.NewRecordPerRecords.NewRecordPerRecord)
                    {
                        ProcessNode(newRecordPreRecord.NewRecordPerRecordNewRecord);
                    }
                }

                if (recordset.MaxpoolRecords != null && recordset.MaxpoolRecords.MaxpoolRecord != null)
                {
                    ProcessNode(recordset.MaxpoolRecords.MaxpoolRecord);
                }

                if (recordset.RecordsetVisibility != null && recordset.RecordsetVisibility.RecordsetIsVisible != null)
                {
                    ProcessNode(recordset.RecordsetVisibility.RecordsetIsVisible);
                }
                if (recordset.RecsetResetToDefaultRecords != null)
                {
                    //no condition: for ResetToDefaultValue;
                    var temp = recordset.RecsetResetToDefaultRecords.RecsetResetToDefaultRecord;
                }
            }
        }

        /// <summary>
        /// Range sections go through the same filter check as MTFSetting lists.
        /// </summary>
        private void ProcessNode(List<RangeSection> mtfDefinition)
        {
            List<RangeSection> removeNodes = new List<RangeSection>();
            for (int i = 0; i < mtfDefinition.Count; i++)
            {
                RangeSection Node = mtfDefinition[i];
                if (CheckIfNeedFilterOut(Node))
                {
                    removeNodes.Add(Node);
                }
            }

            foreach (RangeSection temp in removeNodes)
            {
                mtfDefinition.Remove(temp);
            }
        }

        private void ProcessNode(List<MTFSetting> mtfDefinition)
        {
            List<MTFSetting> removeNodes = new List<MTFSetting>();
            // Matches are collected first and removed afterwards, so removal never shifts the
            // indices this loop walks.
            for (int i = 0; i < mtfDefinition.Count; i++)
            {
                MTFSetting Node = mtfDefinition[i];
                if (CheckIfNeedFilterOut(Node))
                {
                    removeNodes.Add(Node);
                }
            }

            foreach (MTFSetting temp in removeNodes)
            {
                mtfDefinition.Remove(temp);
            }
        }

        private bool CheckIfNeedFilterOut(MTFSetting mtfDefinition)
        {
            // Only settings carrying both a version and a family condition can be filtered; every
            // other setting is kept.
            if (!string.IsNullOrEmpty(mtfDefinition.vercondition) && !string.IsNullOrEmpty(mtfDefinition.familycondition))
            {
                // Every 'a_' is removed before the lookup, e.g. a_fam becomes FAM, and a family
                // with no supported-version entry drops the setting.
                string familycondition = mtfDefinition.familycondition.Replace("a_", "").ToUpperInvariant();
                if (!_supportedVer.ContainsKey(familycondition) || !modelTieringInstanceDic.ContainsKey(familycondition))
                {
                    return true;
                }
                var supportedVersion = _supportedVer[familycondition];
                var expandAlias = modelTieringInstanceDic[familycondition].ExpandAlias;
                // The version condition is evaluated with that family's aliases against its
                // expanded supported-version list.
                var nodeCondtionVersions = modelTieringInstanceDic[familycondition].ModelTieringObj.EvaluteAvailableVerRange(mtfDefinition.vercondition, supportedVersion, expandAlias);
                // A result holding only the empty-string marker keeps the setting; any other
                // result keeps it only if it shares at least one version with the supported list.
                if (nodeCondtionVersions.Count == 1 && nodeCondtionVersions.Contains(string.Empty))
                {
                    return false;
                }
                else
                {
                    if (supportedVersion.Intersect(nodeCondtionVersions).Count() == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Turns each version into a four-digit MMmm string and fills the gaps between neighbours.
        /// E.g. major 1 minor 2 gives 0102, and sorted [0102, 0105] gains 0102, 0103 and 0104,
        /// ending as [0102, 0103, 0104, 0105]. The gaps are numeric, so 0109 to 0201 also adds 0110
        /// through 0200.
        /// </summary>
        private List<string> FormatSupportedVers(List<SupportVersion> supportedVers)
        {
            List<string> supportedVersions = new List<string>();
            foreach (SupportVersion version in supportedVers)
            {
                BLVersion supportedVersion = new BLVersion(version.value);
                supportedVersions.Add(supportedVersion.version.Major.ToString("D2", CultureInfo.InvariantCulture) + supportedVersion.version.Minor.ToString("D2", CultureInfo.InvariantCulture));
            }
            supportedVersions.Sort();
            int count = supportedVersions.Count;
            // count is fixed before the loop, so only the original sorted entries are paired;
            // appended entries lie past index count - 1.
            for (int i = 0; i < count && count > 1; ++i)
            {
                for (int j = int.Parse(supportedVersions[i], CultureInfo.InvariantCulture); count > i + 1 && j < int.Parse(supportedVersions[i + 1], CultureInfo.InvariantCulture); ++j)
                {
                    supportedVersions.Add(j.ToString("D4", CultureInfo.InvariantCulture));
                }
            }
            // Equal-width digit strings sort in numeric order, and Distinct removes each gap start
            // that was added a second time.
            supportedVersions.Sort();
            return supportedVersions.Distinct().ToList();
        }
    }

    /// <summary>
    /// Process-wide static store of loaded tiering data, shared by all callers.
    /// </summary>
    public class TieringDataCache
    {
        private static Dictionary<TestModeEnum, Dictionary<PACType, TieringData>> mtfData = new Dictionary<TestModeEnum, Dictionary<PACType, TieringData>>();
        public static Dictionary<PACType, TieringData> MTFData
        {
            // Each feature test mode gets its own PACType map, created empty on first read, so
            // changing GlobalUtility.FeatureTestMode changes which map is returned.
            get
            {
                if (mtfData.ContainsKey(GlobalUtility.FeatureTestMode) == false)
                {
                    mtfData[GlobalUtility.FeatureTestMode] = new Dictionary<PACType, TieringData>();
                }
                return mtfData[GlobalUtility.FeatureTestMode];
            }
        }
        #region FPS
        /// <summary>
        /// Unlike MTFData, FPS options are not split by test mode, and the setter replaces the
        /// whole dictionary.
        /// </summary>
        private static Dictionary<PACType, List<string>> fpsOptions = new Dictionary<PACType, List<string>>();
        public static Dictionary<PACType, List<string>> FPSOptions
        {
            get
            {
                return fpsOptions;
            }
            set
            {
                fpsOptions = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// One loaded set of tiering definitions: fields, recordsets, H options, alias map, supported
    /// versions and a PCI document. Every part starts as an empty instance, so it is null only if a
    /// caller assigns null.
    /// </summary>
    public class TieringData
    {
        private Fields m_ModelTieringFieldes = new Fields();
        public Fields ModelTieringFieldes
        {
            get
            {
                return m_ModelTieringFieldes;
            }

            set
            {
                m_ModelTieringFieldes = value;
            }
        }


        private Recordsets m_ModelTieringRecset = new Recordsets();
        public Recordsets ModelTieringRecset
        {
            get
            {
                return m_ModelTieringRecset;
            }

            set
            {
                m_ModelTieringRecset = value;
            }
        }

        private SupportedHOptions m_ModelTieringHOption = new SupportedHOptions();
        public SupportedHOptions ModelTieringHOption
        {
            get
            {
                return m_ModelTieringHOption;
            }

            set
            {
                m_ModelTieringHOption = value;
            }
        }

        private AliasMap m_ModelTieringAliasMap = new AliasMap();
        public AliasMap ModelTieringAliasMap
        {
            get
            {
                return m_ModelTieringAliasMap;
            }

            set
            {
                m_ModelTieringAliasMap = value;
            }
        }

        /// <summary>
        /// added version information for MTF support multi product
        /// </summary>
        private SupportedVersions m_ModelTieringSupportedVersion = new SupportedVersions();

        public SupportedVersions ModelTieringSupportedVersion
        {
            get
            {
                return m_ModelTieringSupportedVersion;
            }

            set
            {
                m_ModelTieringSupportedVersion = value;
            }
        }

        public XmlDocument ModelTieringPCI
        {
            get
            {
                return m_ModelTieringPCI;
            }

            set
            {
                m_ModelTieringPCI = value;
            }
        }
        private XmlDocument m_ModelTieringPCI = new XmlDocument();


        /// <summary>
        /// Defaults to false; nothing in this class sets it.
        /// </summary>
        public bool IsExpressAdditinalPropertyProcessed { get; set; }
    }

    public interface IAcpModelTieringData
    {
        void GetData(string recordsetOrFieldName, bool isRecset);
    }

    public interface IAcpModelTieringEngine
    {
        void GetRecsetTieringData(string recordsetName);
        void GetFieldTieringData(string fieldName);
        /// <summary>
        /// Get tiering data from MTF definition.
        /// </summary>
        /// <param name="fieldName">field name to get tiering data</param>
        /// <param name="errorMsg">error string when this method return false</param>
        /// <returns>return true when success, return false when failed</returns>
        bool TryGetFieldTieringData(string fieldName, out string errorMsg);
        HashSet<string> TieredRecordsets { get; }
        HashSet<string> TieredFields { get; }

        List<string> GetAllModelNumber();
    }

    public interface IParser
    {
        ExpTreeNode ParseExpression(string exp, string version);
        string ReMakeExpression(ExpTreeNode Tree);
        int Priority(string Operator);
        bool RegisterToken(string Token, Token tk_type);
        void Clear();
    }

    /// <summary>
    /// TreeStack class, a stack of expression tree nodes.
    /// </summary>
    public class TreeStack
    {
        /// <summary>
        /// Fixed-size backing array; top is both the number of pushed nodes and the index of the
        /// next free slot.
        /// </summary>
        private ExpTreeNode[] data;
        private int top;

        internal TreeStack(int size)
        {
            data = new ExpTreeNode[size];
            top = 0;
        }

        internal bool IsEmpty()
        {
            if (top == 0)
            {
                return true;
            }
            return false;
        }

        internal void Push(ExpTreeNode node)
        {
            // There is no capacity check, so pushing past the size given to the constructor throws
            // IndexOutOfRangeException.
            data[top++] = node;
        }

        /// <summary>
        /// Pop and Top return null on an empty stack instead of throwing.
        /// </summary>
        internal ExpTreeNode Pop()
        {
            if (top > 0)
            {
                top = top - 1;
                return data[top];
            }
            return null;
        }

        internal ExpTreeNode Top
        {
            get
            {
                if (top > 0)
                {
                    return data[top - 1];
                }
                return null;
            }
            set
            {
                // Replaces the top node in place; on an empty stack this indexes -1 and throws.
                data[top - 1] = value;
            }
        }

        internal void Clear()
        {
            // Only the count is reset; old nodes stay in the array and remain visible through
            // Data.
            top = 0;
        }

        internal ExpTreeNode[] Data
        {
            get
            {
                return data;
            }
            set
            {
                // Replacing the array leaves top unchanged.
                data = value;
            }
        }
    }

    /// <summary>
    /// Properties name need to be modified according to Tiering Options list.
    /// </summary>
    public enum PropertyName
    {
        //common
        IsVisible, HasVisiblity,

        // Field
        DefaultValue, DefaultValuesPerRecords, ResetToDefault, ValueList, ValueListCPValue, MinValue, MaxValue, StepValue, MaxLength,
        RangeSections, RemovedRangeSections,
        //for SPC update
        IsPossbileMVODynamic,
        IsDefaultValueMVODynamic,
        IsContainResetToDefaultNode,
        PossibleFPSDefaultValue,
        TieredoutByOptions,
        ConditionTypes
    }

    /// <summary>
    /// Values are powers of two so flags combine, e.g. ControlByOption | ControlByVersion is 3.
    /// </summary>
    [Flags]
    public enum ConditionType
    {
        None = 0,
        ControlByOption = 1,
        ControlByVersion = 2,
        ControlByModel = 4,
        ControlByOther = 8,
        ControlByProductFamily = 16,
        // shown as hidden or as a label only
        HIDDEN = 32,
        LABEL = 64
    }

    public enum Token
    {
        /// <summary>
        /// Literal mean Operand such as True or False
        /// </summary>
        Literal, 
        /// <summary>
        /// Symbol mean "(" or ")"
        /// </summary>
        Symbol, 
        /// <summary>
        /// Operator mean && or ||
        /// </summary>
        Operator, 
        InValid, 
        Eof
    }
}
