/*
 * Resolves model-tiering settings for one recordset or field at a time by evaluating option
 * expressions against the configured option set. GetData resets every per-node result, finds the
 * named node and walks its setting lists. For most lists the first setting whose condition holds
 * supplies the value, while the FPS-default lists collect every matching FPS-flagged value.
 * Results stay in instance fields until the next GetData, and SetPropertyValue can overwrite them
 * in between. All evaluation shares one expression evaluator, and the condition-analysis methods
 * need the alias map, supported options and models set beforehand.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BL.Utility;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Constructor.ModelTiering.Engine
{
    /// <summary>
    /// Model tiering data class.
    /// </summary>
    public class CModelTieringData : IAcpModelTieringData
    {
        /// <summary>
        /// Reset to default types.
        /// </summary>
        public enum ResetToDefaultType
        {
            /// <summary>
            /// Member names are what ProcessResetToDefaultNodes compares against the operation
            /// text, and the values equal the ints it stores; any other text, "Unknown" included,
            /// gives 0.
            /// </summary>
            Unknown = 0,
            OpenOnly = 1,
            OpenAndUpgrade = 3,
        };

        #region Data members
        private Fields m_ModelTieringFields = new Fields();
        private Recordsets m_ModelTieringRecsets = new Recordsets();
        /// <summary>
        /// Also handed to the evaluator's parser, so this map and the parser's must be replaced
        /// together, as ResetAllOptionsForTest does.
        /// </summary>
        private Dictionary<string, bool> m_AllOptions;
        private string m_DefaultValue = null;
        /// <summary>
        /// The numeric results start at -1, meaning the node or a matching setting was absent;
        /// ResetData restores these starting values before each lookup.
        /// </summary>
        private int m_MinRecords = -1;
        private int m_MaxRecords = -1;
        private int m_DefaultRecords = -1;
        private int m_NewRecords = -1;
        /// <summary>
        /// Visibility defaults to true and HasVisiblity to false, so a node without visibility
        /// settings is visible and unconditioned.
        /// </summary>
        private bool m_IsVisible = true;
        private bool m_IsFamilyVisible = true;
        private bool m_hasVisiblity = false;
        private bool m_isVisiblityMatched = false;   // Simply indicate if expression in Visibility has matched.
        private bool m_tieredoutByOptions = false;
        private int m_MaxPoolRecords = -1;
        /// <summary>
        /// Holds 0, 1 or 3, the ResetToDefaultType values chosen by the operation text.
        /// </summary>
        private int m_ResetToDefault = 0;
        private string m_MinValue = null;
        private string m_MaxValue = null;
        private string m_StepValue = null;
        /// <summary>
        /// MaxLength defaults to -1 and, unlike the other results, has a public setter as well as a
        /// SetPropertyValue case.
        /// </summary>
        private int m_MaxLength = -1;
        /// <summary>
        /// Maps a record number to its default values: key 1 holds the record's own default and
        /// other keys are embedded-record numbers. For example, record 3 with default 5 and
        /// embedded record 2 with default 7 gives {3: {1: 5, 2: 7}}.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> m_DefaultValuesPerRecords = new Dictionary<int, Dictionary<int, string>>();
        /// <summary>
        /// Set when any default-value list of the field has entries, whether or not a condition
        /// matched.
        /// </summary>
        private bool m_IsPossbileMVODynamic = false;
        private MVODynamicType m_IsDefaultValueMVODynamic = MVODynamicType.NotSupport;
        private bool m_IsContainResetToDefaultNode = false;
        /// <summary>
        /// Holds the condition type of each matched setting, keyed by "Visibility",
        /// "RecordsetVisibility" or a value-list value. It is filled with Add, so a second match
        /// under one key within a lookup throws.
        /// </summary>
        private Dictionary<string, ConditionType> m_conditionTypes = new Dictionary<string, ConditionType>();
        /// <summary>
        /// Maps a record count to the new-record count of the first matching setting for that
        /// count; only non-negative results are kept.
        /// </summary>
        private Dictionary<int, int> m_NewRecordPerRecord = new Dictionary<int, int>();
        /// <summary>
        /// Null until some FPS-flagged default matches; key -1 holds field-level candidates and
        /// other keys are record numbers.
        /// </summary>
        private Dictionary<int, List<string>> m_PossibleFPSDefaultValue;
        /// <summary>
        /// m_ValueList maps each value-list value to its visibility: the parsed bool of the first
        /// matching setting, or true when none matched. m_IsValueListMatched holds only the matched
        /// values, and m_ValueListCPValue the parsed int of the first matching CP-value setting.
        /// </summary>
        private Dictionary<string, bool> m_ValueList = new Dictionary<string, bool>();
        private Dictionary<string, bool> m_IsValueListMatched = new Dictionary<string, bool>();
        private Dictionary<string, int> m_ValueListCPValue = new Dictionary<string, int>();
        /// <summary>
        /// Holds minimum to maximum for each sub-range of the first matching range section, and the
        /// minimums of sub-ranges flagged for removal; both dictionaries are replaced, not
        /// refilled, when a section matches.
        /// </summary>
        private Dictionary<double, double> m_rangeSections = new Dictionary<double, double>();
        private Dictionary<double, bool> m_removeRangeSections = new Dictionary<double, bool>();

        private Field m_FieldDefinition = null;

        /// <summary>
        /// Starts empty, so IsFPSControl returns false until SetFPSOptions supplies names.
        /// </summary>
        private HashSet<string> _fpsOptions = new HashSet<string>();
        /// <summary>
        /// One parser and evaluator serve every condition; SetExpression and Evaluate share the
        /// evaluator's current expression, so each evaluation must set its own expression first.
        /// </summary>
        private IParser m_OptionExpParser;
        private ExpEvaluator m_OptionExpEvaluator;

        private string m_CurrentRecordsetOrFieldName;

        public Field FieldDefinition { get { return m_FieldDefinition; } }

        public Dictionary<string, ConditionType> ConditionTypes { get { return m_conditionTypes; } }

        public int MaxLength
        {
            get { return m_MaxLength; }
            set { m_MaxLength = value; }
        }
        public string CurrentRecordsetOrFieldName { get { return m_CurrentRecordsetOrFieldName; } }

        /// <summary>
        /// Upper-cased ProductFamily names, shared by all instances and filled once by the static
        /// constructor.
        /// </summary>
        private static HashSet<string> ProductFamilies = new HashSet<string>();
        /// <summary>
        /// These stay null until SetExpandAliasMap, SetSupportedOptions and SetSupportedModels run.
        /// ExpandCondition reads the alias map for any token starting with "a_" or "ae_", and
        /// CalulateConditionTypes reads both sets for every non-empty token, so using them earlier
        /// throws NullReferenceException.
        /// </summary>
        private Dictionary<string, string> _expandAliasMaps;
        private HashSet<string> _allSupportedOptions;
        private HashSet<string> _allModels = null;

        public Dictionary<int, Dictionary<int, string>> DefaultValuesPerRecords { get { return m_DefaultValuesPerRecords; } }

        public string MaxValue { get { return m_MaxValue; } }
        public string StepValue { get { return m_StepValue; } }
        public Dictionary<double, double> RangeSections { get { return m_rangeSections; } }
        public Dictionary<double, bool> RemovedRangeSections { get { return m_removeRangeSections; } }
        public string MinValue { get { return m_MinValue; } }
        public bool IsPossbileMVODynamic { get { return m_IsPossbileMVODynamic; } }
        public MVODynamicType IsDefaultValueMVODynamic { get { return m_IsDefaultValueMVODynamic; } }
        public bool IsContainResetToDefaultNode { get { return m_IsContainResetToDefaultNode; } }
        public Dictionary<string, bool> ValueList { get { return m_ValueList; } }
        public Dictionary<string, bool> IsValueListMatched { get { return m_IsValueListMatched; } }
        public Dictionary<string, int> ValueListCPValue { get { return m_ValueListCPValue; } }

        public int ResetToDefault { get { return m_ResetToDefault; } }
        public string DefaultValue { get { return m_DefaultValue; } }
        public Dictionary<int, List<string>> PossibleFPSDefaultValue { get { return m_PossibleFPSDefaultValue; } }

        public int MaxPoolRecords { get { return m_MaxPoolRecords; } }
        public bool IsVisible { get { return m_IsVisible; } }
        public bool IsFamilyVisible { get { return m_IsFamilyVisible; } }
        public bool HasVisiblity { get { return m_hasVisiblity; } }
        /// <summary>
        /// IsVisiblityMatched is also settable from outside, unlike IsVisible, which only
        /// processing and SetPropertyValue change.
        /// </summary>
        public bool IsVisiblityMatched { get { return m_isVisiblityMatched; } set { m_isVisiblityMatched = value; } }
        public bool IsTieredByOptions { get { return m_tieredoutByOptions; } }

        public int DefaultRecords { get { return m_DefaultRecords; } }
        public int NewRecords { get { return m_NewRecords; } }
        public Dictionary<int, int> NewRecordPerRecord { get { return m_NewRecordPerRecord; } }
        public int MaxRecords { get { return m_MaxRecords; } }
        public int MinRecords { get { return m_MinRecords; } }
        #endregion

        #region Static class constructor

        static CModelTieringData()
        {
            // Names are upper-cased here while IsProductFamily compares exactly, so only
            // upper-case condition tokens are recognised as families.
            foreach (object f in Enum.GetValues(typeof(ProductFamily)))
                ProductFamilies.Add(f.ToString().ToUpperInvariant());
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="AllOptions"></param>
        /// <param name="modelTieringFields"></param>
        /// <param name="modelTieringRecsets"></param>
        public CModelTieringData(string version, Dictionary<string, bool> AllOptions, Fields modelTieringFields, Recordsets modelTieringRecsets)
        {
            // Only the option map is checked; the field and recordset collections may still be
            // null and fail only when GetData searches them.
            if (AllOptions == null)
            {
                throw new Exception("AllOptions is null, a null AllOptions is not allowed.");
            }
            m_AllOptions = AllOptions;
            m_ModelTieringFields = modelTieringFields;
            m_ModelTieringRecsets = modelTieringRecsets;

            // ProcessFieldNodes computes visibility through this settable delegate; it starts as
            // ProcessMTFNodeForVisibilityInner, and replacing it changes how IsVisible is computed
            // for every later field.
            this.ProcessMTFNodeForVisibility = ProcessMTFNodeForVisibilityInner;

            // The evaluator gets the version string and this parser; the next statement gives the
            // option map to the parser, reached through the evaluator.
            m_OptionExpParser = new ExpParser();
            m_OptionExpEvaluator = new ExpEvaluator(m_OptionExpParser, version);

            ((ExpParser)m_OptionExpEvaluator._exp_parser).AllOptions = m_AllOptions;
        }

        /// <summary>
        /// Swaps the option map in both places; results already computed keep their values until
        /// the next lookup.
        /// </summary>
        public void ResetAllOptionsForTest(Dictionary<string, bool> options)
        {
            m_AllOptions = options;
            ((ExpParser)m_OptionExpEvaluator._exp_parser).AllOptions = options;
        }

        /// <summary>
        /// Only the field collection changes; recordsets and the current results stay, and the new
        /// fields are searched at the next GetData.
        /// </summary>
        public void ResetFields(Fields modelTieringFields)
        {
            m_ModelTieringFields = modelTieringFields;
        }

        /// <summary>
        /// The map is kept by reference, so later changes to the caller's dictionary affect
        /// expansion.
        /// </summary>
        public void SetExpandAliasMap(Dictionary<string, string> val)
        {
            _expandAliasMaps = val;
        }

        /// <summary>
        /// Each call replaces the previous set rather than adding to it; a null list throws in the
        /// foreach.
        /// </summary>
        public void SetSupportedOptions(List<string> allOptions)
        {
            _allSupportedOptions = new HashSet<string>();
            foreach (string str in allOptions)
                _allSupportedOptions.Add(str);
        }

        /// <summary>
        /// Replaces the model set used by CalulateConditionTypes; PORTABLE and MOBILE count as
        /// models without being listed.
        /// </summary>
        public void SetSupportedModels(List<string> allModels)
        {
            _allModels = new HashSet<string>();
            foreach (string str in allModels)
                _allModels.Add(str);
        }
        /// <summary>
        /// Set FPS mapped options.
        /// </summary>
        /// <param name="fpsOptions">FPS mapped options</param>
        public void SetFPSOptions(List<string> fpsOptions)
        {
            // Null keeps the current set, so a null call neither clears nor replaces the FPS
            // options.
            if (fpsOptions == null)
                return;
            _fpsOptions = new HashSet<string>();
            foreach (string op in fpsOptions)
            {
                _fpsOptions.Add(op);
            }
        }

        /// <summary>
        /// Get data for the specified Recordset or Field node.
        /// </summary>
        /// <param name="recordsetOrFieldName">Recordset or Field name</param>
        /// <param name="isRecset">True for Recordset node, False for Field node</param>
        public void GetData(string recordsetOrFieldName, bool isRecset)
        {
            // An empty or null name throws before any state changes, so the previous results
            // survive.
            if (String.IsNullOrEmpty(recordsetOrFieldName))
            {
                throw new Exception("Recordset or Field name is empty, no empty recordset or field names are allowed.");
            }

            // Reset runs before the lookup, so a missing name still leaves every result at its
            // default and the name recorded as current.
            ResetData();
            m_CurrentRecordsetOrFieldName = recordsetOrFieldName;

            if (isRecset)
            {
                // Recordset names match with case-sensitive string equality through
                // RecordsetComparer; only the first match is processed.
                Recordset recordsetNodes = m_ModelTieringRecsets.Recordset.FirstOrDefault(RecordsetComparer(recordsetOrFieldName));
                if (recordsetNodes == null)
                {
                    throw new Exception("No Recordset nodes with name: " + recordsetOrFieldName);
                }
                ProcessRecordsetNodes(recordsetNodes);
            }
            else
            {
                // The hash is taken once and handed with the name to each field's EqualsName
                // through FieldComparer.
                int hashCode = recordsetOrFieldName.GetHashCode();
                Field fieldNodes = m_ModelTieringFields.Field.FirstOrDefault(FieldComparer(recordsetOrFieldName, hashCode));
                if (fieldNodes == null)
                {
                    throw new Exception("No Field nodes with name: " + recordsetOrFieldName);
                }
                // Stored only by field lookups; a recordset lookup leaves the last field
                // definition in place.
                m_FieldDefinition = fieldNodes;
                ProcessFieldNodes(fieldNodes);
            }
        }

        /// <summary>
        /// Process recordset nodes.
        /// </summary>
        /// <param name="RecordsetNodes">Recordset which match specified name</param>
        private void ProcessRecordsetNodes(Recordset RecordsetNodes)
        {
            // Process MaxRecords nodes
            if (RecordsetNodes.MaxRecords != null)
            {
                // MaxRecords, like MaxpoolRecords below, stays -1 when no setting matches, whereas
                // MinRecords, DefaultRecords and NewRecords fall back to 0.
                if (RecordsetNodes.MaxRecords.MaxRecord != null)
                {
                    // Each Process call evaluates its settings in order through EvaluateOptions,
                    // so results depend on the option map set at construction or by
                    // ResetAllOptionsForTest.
                    string ProcessMaxRecordsResult = ProcessMTFNode(RecordsetNodes.MaxRecords.MaxRecord, "MaxRecords");
                    if (!String.IsNullOrEmpty(ProcessMaxRecordsResult))
                    {
                        m_MaxRecords = ProcessMaxRecordsResult.TryParseEx<int>();
                    }
                }
            }

            // Process MinRecords nodes
            if (RecordsetNodes.MinRecords != null)
            {
                if (RecordsetNodes.MinRecords.MinRecord != null)
                {
                    string ProcessMinRecordsResult = ProcessMTFNode(RecordsetNodes.MinRecords.MinRecord, "MinRecords");
                    if (!String.IsNullOrEmpty(ProcessMinRecordsResult))
                    {
                        m_MinRecords = ProcessMinRecordsResult.TryParseEx<int>();
                    }
                    else
                    {
                        // Reached when no setting matched or the matching value trimmed to empty:
                        // ProcessMTFNode rejects only null or empty values before trimming, so a
                        // value of spaces yields 0.
                        m_MinRecords = 0;
                    }
                }
            }

            // Process DefaultRecords nodes
            if (RecordsetNodes.DefaultRecords != null)
            {
                if (RecordsetNodes.DefaultRecords.DefaultRecord != null)
                {
                    string ProcessDefalutRecordsResult = ProcessMTFNode(RecordsetNodes.DefaultRecords.DefaultRecord, "DefaultRecords");
                    if (!String.IsNullOrEmpty(ProcessDefalutRecordsResult))
                    {
                        m_DefaultRecords = ProcessDefalutRecordsResult.TryParseEx<int>();
                    }
                    else
                    {
                        m_DefaultRecords = 0;
                    }
                }
            }

            // Process NewRecords nodes
            if (RecordsetNodes.NewRecords != null)
            {
                if (RecordsetNodes.NewRecords.NewRecordsNewRecord != null)
                {
                    string ProcessNewRecordsResult = ProcessMTFNode(RecordsetNodes.NewRecords.NewRecordsNewRecord, "NewRecords");
                    if (!String.IsNullOrEmpty(ProcessNewRecordsResult))
                    {
                        m_NewRecords = ProcessNewRecordsResult.TryParseEx<int>();
                    }
                    else
                    {
                        m_NewRecords = 0;
                    }
                }
            }
            // Process Records per Record.
            if (RecordsetNodes.NewRecordPerRecords != null)
            {
                if (RecordsetNodes.NewRecordPerRecords.NewRecordPerRecord != null)
                {
                    ProcessRecordsetNewRecordPerRecordsNodes(RecordsetNodes.NewRecordPerRecords.NewRecordPerRecord);
                }
            }
            // Process MaxpoolRecords nodes
            if (RecordsetNodes.MaxpoolRecords != null)
            {
                if (RecordsetNodes.MaxpoolRecords.MaxpoolRecord != null)
                {
                    string ProcessMaxpoolRecordsResult = ProcessMTFNode(RecordsetNodes.MaxpoolRecords.MaxpoolRecord, "MaxpoolRecords");
                    if (!String.IsNullOrEmpty(ProcessMaxpoolRecordsResult))
                    {
                        m_MaxPoolRecords = ProcessMaxpoolRecordsResult.TryParseEx<int>();
                    }
                }
            }

            // Process RecordsetIsVisible nodes
            if (RecordsetNodes.RecordsetVisibility != null)
            {
                // Without the node or its list, both flags keep ResetData's value of true.
                if (RecordsetNodes.RecordsetVisibility.RecordsetIsVisible != null)
                {
                    // Two passes run over the same list: IsVisible comes from full conditions,
                    // which also record the condition type, and IsFamilyVisible from family
                    // conditions alone.
                    m_IsVisible = ProcessMTRecsetNodeForRecordsetVisibility(RecordsetNodes.RecordsetVisibility, false);
                    m_IsFamilyVisible = ProcessMTRecsetNodeForRecordsetVisibility(RecordsetNodes.RecordsetVisibility, true);
                }
            }
            // Process RecsetResetToDefaultRecord nodes..
            if (RecordsetNodes.RecsetResetToDefaultRecords != null)
            {
                if (RecordsetNodes.RecsetResetToDefaultRecords.RecsetResetToDefaultRecord != null)
                {
                    // Recordsets and fields share one reset-to-default rule; only a field also
                    // sets IsContainResetToDefaultNode.
                    ProcessResetToDefaultNodes(RecordsetNodes.RecsetResetToDefaultRecords.RecsetResetToDefaultRecord);
                }
            }
        }

        /// <summary>
        /// For each NewRecordPerRecord entry, the first setting whose condition holds supplies an
        /// int. For example, an entry numbered 4 whose second setting matches with value 2 maps 4
        /// to 2. Entries with no match or a negative value add nothing, and a repeated number with
        /// a kept value makes the Add throw.
        /// </summary>
        private void ProcessRecordsetNewRecordPerRecordsNodes(List<NewRecordPerRecord> NewRecordPerRecordsNodes)
        {
            foreach (NewRecordPerRecord newRecordPerRecord in NewRecordPerRecordsNodes)
            {
                if (string.IsNullOrEmpty(newRecordPerRecord.number.ToString(CultureInfo.InvariantCulture)))
                {
                    throw new Exception("NewRecordPerRecord value attribute empty.");
                }
                int records = newRecordPerRecord.number;
                int matched_value = -1;
                foreach (MTFSetting newRecordPerNewRecord in newRecordPerRecord.NewRecordPerRecordNewRecord)
                {
                    try
                    {
                        if (EvaluateOptions(newRecordPerNewRecord.FullCondition))
                        {
                            if (String.IsNullOrEmpty(newRecordPerNewRecord.Value))
                            {
                                throw new Exception("NewRecords value attribute empty.");
                            }
                            matched_value = newRecordPerNewRecord.Value.TryParseEx<int>();
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure whose message is the runtime's standard null-reference text is
                        // taken as a missing tag or attribute and given a clearer message. Any
                        // other failure is rethrown as a plain Exception carrying only its
                        // message, the pattern every processing loop here follows.
                        if (ex.Message.Equals("Object reference not set to an instance of an object."))
                        {
                            throw new Exception("NewRecords tag, option or value attribute not found.");
                        }
                        else
                        {
                            throw new Exception(ex.Message);
                        }
                    }
                }
                if (matched_value >= 0)
                {
                    // The Add sits outside the try, so a duplicate-key error here is not
                    // rewrapped.
                    m_NewRecordPerRecord.Add(records, matched_value);
                }
            }
        }
        /// <summary>
        /// Process nodes.
        /// </summary>
        /// <param name="Nodes">MTFSettings</param>
        /// <param name="nodeName">Node name</param>
        /// <returns>Process result value</returns>
        private string ProcessMTFNode(List<MTFSetting> Nodes, string nodeName)
        {
            // Returns the trimmed value of the first setting whose condition holds, or null when
            // none does; later settings are not evaluated once one matches.
            foreach (MTFSetting mtfSetting in Nodes)
            {
                try
                {
                    if (EvaluateOptions(mtfSetting.FullCondition))
                    {
                        // DefaultValues is exempt, so an empty default comes back as an empty
                        // string; a null default value then fails in Trim and surfaces as the
                        // tag-not-found message.
                        if (String.IsNullOrEmpty(mtfSetting.Value) && nodeName != "DefaultValues")
                        {
                            throw new Exception(String.Format(CultureInfo.InvariantCulture, "{0} value attribute empty.", nodeName));
                        }
                        if (nodeName == "RecordsetVisibility")
                        {
                            m_conditionTypes.Add("RecordsetVisibility", mtfSetting.ExpressType);
                        }
                        return mtfSetting.Value.Trim();
                    }
                }
                catch (Exception ex)
                {
                    if (ex.Message.Equals("Object reference not set to an instance of an object."))
                    {
                        throw new Exception(String.Format(CultureInfo.InvariantCulture, "{0} tag, option or value attribute not found.", nodeName));
                    }
                    else
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike ProcessMTFNode, gathers every matching setting flagged IsFPSOptionControl, in
        /// list order, and never returns null; an empty list means no FPS-controlled match.
        /// </summary>
        private List<string> ProcessPossibleFPSDefaultValue(List<MTFSetting> Nodes, string nodeName)
        {
            List<string> result_nodes = new List<string>();
            foreach (MTFSetting mtfSetting in Nodes)
            {
                try
                {
                    // The flag is checked first, so conditions of settings not flagged for FPS are
                    // never evaluated.
                    if (mtfSetting.IsFPSOptionControl && EvaluateOptions(mtfSetting.FullCondition))
                    {
                        if (String.IsNullOrEmpty(mtfSetting.Value) && nodeName != "DefaultValues")
                        {
                            throw new Exception(String.Format(CultureInfo.InvariantCulture, "{0} value attribute empty.", nodeName));
                        }
                        result_nodes.Add(mtfSetting.Value.Trim());
                    }
                }
                catch (Exception ex)
                {
                    if (ex.Message.Equals("Object reference not set to an instance of an object."))
                    {
                        throw new Exception(String.Format(CultureInfo.InvariantCulture, "{0} tag, option or value attribute not found.", nodeName));
                    }
                    else
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }
            return result_nodes;
        }

        /// <summary>
        /// Assigned in the constructor; setting it to null makes the next field with a visibility
        /// list throw NullReferenceException.
        /// </summary>
        public Func<Visibility, bool> ProcessMTFNodeForVisibility { get; set; }

        /// <summary>
        /// A matching setting inverts the node's Default and marks visibility as matched; with no
        /// match the Default itself is returned, so Default false plus one matching condition gives
        /// visible true.
        /// </summary>
        private bool ProcessMTFNodeForVisibilityInner(Visibility node)
        {
            foreach (MTFSetting visibility in node.IsVisible)
            {
                try
                {
                    if (EvaluateOptions(visibility.FullCondition))
                    {
                        // Add on the condition-type map, so a second matching call within one
                        // lookup would throw; ResetData's new map allows the next lookup.
                        m_conditionTypes.Add("Visibility", visibility.ExpressType);
                        m_isVisiblityMatched = true;
                        return !node.Default;
                    }
                }
                catch (Exception ex)
                {
                    if (ex.Message.Equals("Object reference not set to an instance of an object."))
                    {
                        throw new Exception("Visibility tag, default or option attribute not found.");
                    }
                    else
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }

            return node.Default;
        }

        /// <summary>
        /// With onlyFamilyCondition, only non-empty family conditions are evaluated and no
        /// condition type is recorded; otherwise full conditions are used and the first match
        /// records RecordsetVisibility. Either way, a match returns the inverse of Default.
        /// </summary>
        private bool ProcessMTRecsetNodeForRecordsetVisibility(RecordsetVisibility node, bool onlyFamilyCondition)
        {
            foreach (MTFSetting visibility in node.RecordsetIsVisible)
            {
                try
                {
                    if (onlyFamilyCondition)
                    {
                        if (!string.IsNullOrEmpty(visibility.familycondition))
                        {
                            if (EvaluateOptions(visibility.familycondition))
                            {
                                // Family matches return without recording a condition type, so
                                // only the full-condition pass fills RecordsetVisibility in
                                // ConditionTypes.
                                return !node.Default;
                            }
                        }
                    }
                    else if (EvaluateOptions(visibility.FullCondition))
                    {
                        m_conditionTypes.Add("RecordsetVisibility", visibility.ExpressType);
                        return !node.Default;
                    }
                }
                catch (Exception ex)
                {
                    if (ex.Message.Equals("Object reference not set to an instance of an object."))
                    {
                        throw new Exception("RecordsetVisibility tag, default or option attribute not found.");
                    }
                    else
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }

            return node.Default;
        }

        /// <summary>
        /// Sets IsTieredByOptions to true only when every considered setting's condition type is an
        /// option alone or an option combined with Other or ProductFamily. One setting of any other
        /// type, such as option with model, makes it false. Settings with the skipped family
        /// condition do not count, and an empty or fully skipped list gives true.
        /// </summary>
        private void SetIsOnlyControlByOption(List<MTFSetting> Nodes)
        {
            bool tieredByOption = true;
            foreach (MTFSetting mtfSetting in Nodes)
            {
                try
                {
                    // The family condition is compared upper-cased, so the skip is
                    // case-insensitive.
                    if (mtfSetting.familycondition != null && mtfSetting.familycondition.ToUpperInvariant() == "DENALI")
                    {
                        continue;
                    }

                    if (mtfSetting.ExpressType != ConditionType.ControlByOption &&
                        mtfSetting.ExpressType != (ConditionType.ControlByOption | ConditionType.ControlByOther) &&
                        mtfSetting.ExpressType != (ConditionType.ControlByOption | ConditionType.ControlByProductFamily) &&
                        mtfSetting.ExpressType != (ConditionType.ControlByOption | ConditionType.ControlByOther))
                    {
                        tieredByOption = false;
                    }
                }
                catch (Exception)
                {
                }
            }
            m_tieredoutByOptions = tieredByOption;
        }

        /// <summary>
        /// Replaces grouping and operator markers with spaces so a condition splits into bare
        /// tokens: "(A||NOT!B)$$C" becomes " A  B  C", which Split(' ') turns into A, B and C among
        /// empty strings.
        /// </summary>
        private string FormatCondition(string condition)
        {
            return new StringBuilder(condition).Replace("(", " ").Replace(")", " ").Replace("||", " ").Replace("$$", " ").Replace("NOT!", " ").ToString();
        }

        /// <summary>
        /// Determine is FPS control
        /// </summary>
        /// <param name="condition">condition</param>
        /// <returns>true if is an FPS control else false.</returns>
        public bool IsFPSControl(string condition)
        {
            // Expanded elements may hold several tokens, so each is formatted and split again; the
            // first token found in the FPS option set decides true.
            foreach (string opt in ExpandCondition(condition))
            {
                foreach (string str in FormatCondition(opt).Split(' '))
                {
                    if (_fpsOptions.Contains(str.Trim()))
                        return true;
                }
            }
            // An empty condition still yields one empty token, which matches only if the set holds
            // an empty string.
            return false;
        }
        /// <summary>
        /// Determine is Ignored option control. Is is ignored, the check of condition just return true.
        /// </summary>
        /// <param name="condition">Condition to be checked</param>
        /// <param name="_ignoredOptions">Ignored options</param>
        /// <returns>True if the condition contains ingnored option, otherwise false.</returns>
        public bool IsIgnoredOptionControl(string condition, HashSet<string> _ignoredOptions)
        {
            // Runs the same scan as IsFPSControl against the caller's set instead of the stored
            // FPS options.
            foreach (string opt in ExpandCondition(condition))
            {
                foreach (string str in FormatCondition(opt).Split(' '))
                {
                    if (_ignoredOptions.Contains(str.Trim()))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ORs one flag per non-empty token, tested in a fixed order: supported option, then a
        /// model or the PORTABLE and MOBILE words, then version tokens beginning with "a_ver", "G"
        /// or "E", then product family, then anything but DEFAULT as Other. With OPT1 a supported
        /// option, no aliases and G5 in neither set, "(OPT1||PORTABLE)$$G5" gives ControlByOption,
        /// ControlByModel and ControlByVersion.
        /// </summary>
        public ConditionType CalulateConditionTypes(string condition)
        {
            ConditionType ct = ConditionType.None;
            foreach (string opt in ExpandCondition(condition))
            {
                foreach (string str in FormatCondition(opt).Split(' '))
                {
                    // Split leaves empty strings between adjacent spaces; they are skipped so they
                    // add no flag.
                    if (string.IsNullOrEmpty(str))
                        continue;
                    if (_allSupportedOptions.Contains(str))
                        ct |= ConditionType.ControlByOption;
                    else if (_allModels.Contains(str) || str == "PORTABLE" || str == "MOBILE")
                        ct |= ConditionType.ControlByModel;
                    else if (str.StartsWith("a_ver", StringComparison.Ordinal) 
                        || str.StartsWith("G", StringComparison.Ordinal)
                        || str.StartsWith("E", StringComparison.Ordinal) 
                        || str.StartsWith("GE", StringComparison.Ordinal))
                        ct |= ConditionType.ControlByVersion;
                    else if (IsProductFamily(str))
                        ct |= ConditionType.ControlByProductFamily;
                    else if (str != "DEFAULT")
                        ct |= ConditionType.ControlByOther;
                }
            }
            // Returns None when every token is empty or DEFAULT.
            return ct;
        }

        /// <summary>
        /// Performs an exact, case-sensitive lookup in the upper-cased family names.
        /// </summary>
        private bool IsProductFamily(string str)
        {
            return ProductFamilies.Contains(str);
        }

        /// <summary>
        /// Returns one element per formatted token, with aliases expanded in place, so an element
        /// may hold several space-separated tokens. An "a_" key is replaced by its mapped text, and
        /// an element that is an "ae_" key is rebuilt from its mapped text's tokens, expanding any
        /// "a_" key among them. With ae_X mapped to "a_Y||B" and a_Y to "C", the token ae_X becomes
        /// " C B".
        /// </summary>
        private string[] ExpandCondition(string condition)
        {
            string[] strArray = FormatCondition(condition).Split(' ');
            for (int index = 0; index < strArray.Length; ++index)
            {
                // The a_ replacement is unformatted and comes before the ae_ test, so an a_ alias
                // whose whole text is an ae_ key is expanded again.
                if (strArray[index].StartsWith("a_", StringComparison.OrdinalIgnoreCase) && _expandAliasMaps.ContainsKey(strArray[index]))
                    strArray[index] = _expandAliasMaps[strArray[index]];
                if (strArray[index].StartsWith("ae_", StringComparison.OrdinalIgnoreCase) && _expandAliasMaps.ContainsKey(strArray[index]))
                {
                    string[] strArray3 = FormatCondition(_expandAliasMaps[strArray[index]]).Split(' ');
                    // The element is cleared first, then rebuilt by appending a space and each
                    // non-empty piece.
                    strArray[index] = string.Empty;
                    for (int index2 = 0; index2 < strArray3.Length; ++index2)
                    {
                        if (!string.IsNullOrEmpty(strArray3[index2]))
                        {
                            // Expansion goes only one level deep here: an a_ key inside the mapped
                            // text that replaces a piece stays as written.
                            if (FormatCondition(strArray3[index2]).StartsWith("a_", StringComparison.OrdinalIgnoreCase) && _expandAliasMaps.ContainsKey(strArray3[index2]))
                                strArray[index] = strArray[index] + " " + FormatCondition(_expandAliasMaps[strArray3[index2]]);
                            else
                                strArray[index] = strArray[index] + " " + strArray3[index2];
                        }
                    }
                }
            }
            return strArray;
        }

        #region processing field nodes..

        /// <summary>
        /// Process Field nodes.
        /// </summary>
        /// <param name="fieldNode">one is field node,the other two and more are Embedded Field nodes</param>
        private void ProcessFieldNodes(Field fieldNode)
        {
            // Each block below runs only when its node and list are present, so absent parts keep
            // ResetData's values.
            if (fieldNode.DefaultValues != null)
            {
                if (fieldNode.DefaultValues.DefaultValue != null)
                {
                    // Any default-value entry marks the field as possibly MVO dynamic, even if
                    // none matches.
                    if (fieldNode.DefaultValues.DefaultValue.Count > 0)
                        m_IsPossbileMVODynamic = true;
                    m_IsDefaultValueMVODynamic = fieldNode.DefaultValues.IsDefaultValueMVODynamic;
                    string ProcessDefaultValuesResult = ProcessMTFNode(fieldNode.DefaultValues.DefaultValue, "DefaultValues");
                    // Null means no matching setting; an empty string from an empty or blank
                    // matching value is kept as the default.
                    if (ProcessDefaultValuesResult != null)
                    {
                        m_DefaultValue = ProcessDefaultValuesResult;
                    }
                    var ProcessPossibleFPSDefaultValueResult = ProcessPossibleFPSDefaultValue(fieldNode.DefaultValues.DefaultValue, "DefaultValues");
                    if (ProcessPossibleFPSDefaultValueResult != null && ProcessPossibleFPSDefaultValueResult.Count > 0)
                    {
                        m_PossibleFPSDefaultValue = new Dictionary<int, List<string>>();
                        // Field-level FPS candidates go under key -1, apart from the record
                        // numbers that per-record candidates use.
                        m_PossibleFPSDefaultValue.Add(-1, ProcessPossibleFPSDefaultValueResult);
                    }
                }
            }
            if (fieldNode.Visibility != null)
            {
                if (fieldNode.Visibility.IsVisible != null)
                {
                    if (fieldNode.Visibility.IsVisible.Count > 0)
                    {
                        // HasVisiblity and the tiering check apply only when at least one setting
                        // has a condition other than DEFAULT, compared trimmed and upper-cased;
                        // IsVisible is computed through the delegate either way.
                        if (fieldNode.Visibility.IsVisible.Where(t => t.FullCondition.ToUpperInvariant().Trim() == "DEFAULT").Count() != fieldNode.Visibility.IsVisible.Count)
                        {
                            SetIsOnlyControlByOption(fieldNode.Visibility.IsVisible);
                            m_hasVisiblity = true;
                        }
                    }
                    m_IsVisible = this.ProcessMTFNodeForVisibility(fieldNode.Visibility);
                }
            }
            if (fieldNode.ResetToDefaultValues != null)
            {
                if (fieldNode.ResetToDefaultValues.ResetToDefaultValue != null)
                {
                    // The flag reflects only whether entries exist; the chosen operation ends up
                    // in ResetToDefault.
                    m_IsContainResetToDefaultNode = fieldNode.ResetToDefaultValues.ResetToDefaultValue.Count > 0 ? true : false;
                    ProcessResetToDefaultNodes(fieldNode.ResetToDefaultValues.ResetToDefaultValue);
                }
            }
            if (fieldNode.DefaultValuePerRecords != null)
            {
                if (fieldNode.DefaultValuePerRecords.DefaultValuePerRecord != null)
                {
                    if (fieldNode.DefaultValuePerRecords.DefaultValuePerRecord.Record != null)
                    {
                        // The per-record node's MVO dynamic type overwrites the one taken from
                        // DefaultValues.
                        m_IsDefaultValueMVODynamic = fieldNode.DefaultValuePerRecords.IsDefaultValueMVODynamic;
                        ProcessFieldDefaultValuePerRecordsNodes(fieldNode.DefaultValuePerRecords.DefaultValuePerRecord.Record);
                        // Any record or embedded-record default list with entries marks the field
                        // as possibly MVO dynamic, regardless of matching.
                        foreach (var record in fieldNode.DefaultValuePerRecords.DefaultValuePerRecord.Record)
                        {
                            if (record.EmbeddedRecord != null)
                            {
                                foreach (var embeddedrecord in record.EmbeddedRecord)
                                {
                                    if (embeddedrecord.DefaultValueEmbeddedRecord != null)
                                    {
                                        if (embeddedrecord.DefaultValueEmbeddedRecord.Count > 0)
                                            m_IsPossbileMVODynamic = true;
                                    }
                                }
                            }
                            if (record.DefaultValueRecord != null)
                            {
                                if (record.DefaultValueRecord.Count > 0)
                                    m_IsPossbileMVODynamic = true;
                            }
                        }
                        // FPS candidates are gathered separately from the matched defaults, so
                        // they may include values whose settings were not the first match.
                        var nodes = GetFieldFPSDefaultValuePerRecordsNodes(fieldNode.DefaultValuePerRecords.DefaultValuePerRecord.Record);
                        if (nodes != null && nodes.Count > 0)
                        {
                            if (m_PossibleFPSDefaultValue == null)
                                m_PossibleFPSDefaultValue = new Dictionary<int, List<string>>();
                            foreach (int key in nodes.Keys)
                            {
                                // Record-number keys join any field-level -1 entry; Add throws on
                                // a key already present.
                                m_PossibleFPSDefaultValue.Add(key, nodes[key]);
                            }
                        }
                    }
                }
            }

            if (fieldNode.MinValues != null)
            {
                if (fieldNode.MinValues.MinValue != null)
                {
                    // Min, Max, Step and MaxLength each keep their reset value when nothing
                    // matches or the match trims to empty.
                    string ProcessMinValues = ProcessMTFNode(fieldNode.MinValues.MinValue, "MinValues");
                    if (!String.IsNullOrEmpty(ProcessMinValues))
                    {
                        m_MinValue = ProcessMinValues;
                    }
                }
            }

            if (fieldNode.MaxValues != null)
            {
                if (fieldNode.MaxValues.MaxValue != null)
                {
                    string ProcessMaxValues = ProcessMTFNode(fieldNode.MaxValues.MaxValue, "MaxValues");
                    if (!String.IsNullOrEmpty(ProcessMaxValues))
                    {
                        m_MaxValue = ProcessMaxValues;
                    }
                }
            }

            if (fieldNode.ValueLists != null)
            {
                if (fieldNode.ValueLists.ValueList != null)
                {
                    ProcessFieldValueListsNodes(fieldNode.ValueLists.ValueList);
                }
            }

            if (fieldNode.StepValues != null)
            {
                if (fieldNode.StepValues.StepValue != null)
                {
                    string ProcessStepValues = ProcessMTFNode(fieldNode.StepValues.StepValue, "StepValues");
                    if (!String.IsNullOrEmpty(ProcessStepValues))
                    {
                        m_StepValue = ProcessStepValues;
                    }
                }
            }

            if (fieldNode.RangeSectionLists != null)
            {
                if (fieldNode.RangeSectionLists.RangeSection != null)
                {
                    ProcessFieldRangeExcludeListsNodes(fieldNode.RangeSectionLists.RangeSection);
                }
            }
            if (fieldNode.MaxLengthValues != null)
            {
                if (fieldNode.MaxLengthValues.MaxLengthValue != null)
                {
                    string MaxLengthValue = ProcessMTFNode(fieldNode.MaxLengthValues.MaxLengthValue, "MaxLengthValues");
                    if (!string.IsNullOrEmpty(MaxLengthValue))
                    {
                        // MaxLength is parsed as an int and stays -1 when no setting matches.
                        m_MaxLength = MaxLengthValue.TryParseEx<int>();
                    }
                }
            }
        }

        /// <summary>
        /// For each value-list entry, visibility and CP value are resolved independently, each from
        /// its first matching setting; an entry with no matching visibility setting is still listed
        /// as visible, but not as matched.
        /// </summary>
        private void ProcessFieldValueListsNodes(List<ValueList> ValueListsNodes)
        {
            foreach (ValueList valueList in ValueListsNodes)
            {
                bool match = false;
                foreach (MTFSetting valueListIsVisible in valueList.ValueListIsVisible)
                {
                    try
                    {
                        if (EvaluateOptions(valueListIsVisible.FullCondition))
                        {
                            if (string.IsNullOrEmpty(valueListIsVisible.Value))
                            {
                                throw new Exception("Field ValueList Value value attribute empty.");
                            }
                            if (string.IsNullOrEmpty(valueList.value))
                            {
                                throw new Exception("Field ValueList value attribute empty.");
                            }

                            // A repeated value-list value makes the second m_ValueList.Add throw,
                            // whichever path adds it.
                            m_conditionTypes.Add(valueList.value, valueListIsVisible.ExpressType);
                            m_ValueList.Add(valueList.value, valueListIsVisible.Value.TryParseEx<bool>());
                            m_IsValueListMatched.Add(valueList.value, true);
                            match = true;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ex.Message.Equals("Object reference not set to an instance of an object."))
                        {
                            throw new Exception("Field ValueLists tag, option or value attribute not found.");
                        }
                        else
                        {
                            throw new Exception(ex.Message);
                        }
                    }
                }
                if (!match)
                {
                    m_ValueList.Add(valueList.value, true);
                }
                // CP values are resolved even for entries whose visibility did not match; an entry
                // with no matching CP setting gets no CP value.
                foreach (MTFSetting valueListCPValue in valueList.ValueListCPValue)
                {
                    try
                    {
                        if (EvaluateOptions(valueListCPValue.FullCondition))
                        {
                            if (string.IsNullOrEmpty(valueListCPValue.Value))
                            {
                                throw new Exception("Field ValueList CP Value value attribute empty.");
                            }
                            // Both key and CP value pass through invariant ToString before
                            // parsing, and a repeated value-list value whose CP setting matches
                            // makes this Add throw.
                            m_ValueListCPValue.Add(valueList.value.ToString(CultureInfo.InvariantCulture), valueListCPValue.Value.ToString(CultureInfo.InvariantCulture).TryParseEx<int>());

                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ex.Message.Equals("Object reference not set to an instance of an object."))
                        {
                            throw new Exception("Field ValueLists tag, option or value attribute not found.");
                        }
                        else
                        {
                            throw new Exception(ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first range section whose condition holds is used, and its sub-ranges fill new
        /// dictionaries. References taken earlier from RangeSections or RemovedRangeSections keep
        /// their old contents, and with no match the dictionaries cleared by ResetData stay.
        /// </summary>
        private void ProcessFieldRangeExcludeListsNodes(List<RangeSection> excludeListsValueNode)
        {
            foreach (var valueNode in excludeListsValueNode)
            {
                try
                {
                    if (EvaluateOptions(valueNode.FullCondition))
                    {
                        m_rangeSections = new Dictionary<double, double>();
                        m_removeRangeSections = new Dictionary<double, bool>();
                        foreach (SubRange exclude in valueNode.SubRange)
                        {
                            if (string.IsNullOrEmpty(exclude.Min.Value.ToString(CultureInfo.InvariantCulture)) || string.IsNullOrEmpty(exclude.Max.Value.ToString(CultureInfo.InvariantCulture)))
                            {
                                throw new Exception("Exclude min or max value is empty.");
                            }
                            var min = exclude.Min.Value;
                            var max = exclude.Max.Value;
                            // A sub-range with min above max throws, as does a repeated min
                            // through Add; equal bounds are accepted.
                            if (min > max)
                            {
                                throw new Exception("Min value is great than max value.");
                            }
                            m_rangeSections.Add(min, max);
                            if (exclude.Remove)
                                m_removeRangeSections.Add(min, true);
                        }
                        // The break leaves later sections unevaluated even if their conditions
                        // hold.
                        break;
                    }
                }
                catch (Exception ex)
                {
                    if (ex.Message.Equals("Object reference not set to an instance of an object."))
                    {
                        throw new Exception("StepValues tag, option or value attribute not found.");
                    }
                    else
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }

        }

        /// <summary>
        /// Builds DefaultValuesPerRecords. For each record, the first matching record-level setting
        /// goes under key 1, and for each embedded record the first matching setting goes under the
        /// embedded number, creating the record's map when no record-level default matched. Record
        /// numbers must not repeat among records whose record-level defaults match, since Add is
        /// used.
        /// </summary>
        private void ProcessFieldDefaultValuePerRecordsNodes(List<Record> DefaultValuePerRecordsNodes)
        {
            int RecordNumber = 0;
            int EmbeddedRecordNumber = 0;
            foreach (Record defaultValuePerRecord in DefaultValuePerRecordsNodes)
            {
                try
                {
                    object tempNumber = defaultValuePerRecord.number;

                    if (String.IsNullOrEmpty(tempNumber.ToString()))
                    {
                        throw new Exception("DefaultValuePerRecord number attribute empty.");
                    }
                    RecordNumber = defaultValuePerRecord.number;
                }
                catch (Exception ex)
                {
                    if (ex.Message.Equals("Object reference not set to an instance of an object."))
                    {
                        throw new Exception("DefaultPerRecord tag, number attribute not found.");
                    }
                    else
                    {
                        throw new Exception(ex.Message);
                    }
                }
                foreach (MTFSetting defaultValueRecord in defaultValuePerRecord.DefaultValueRecord)
                {
                    try
                    {
                        if (EvaluateOptions(defaultValueRecord.FullCondition))
                        {
                            if (String.IsNullOrEmpty(defaultValueRecord.Value))
                            {
                                throw new Exception("DefaultValueRecord value attribute empty.");
                            }
                            // The record-level default always goes under key 1 of a fresh map.
                            m_DefaultValuesPerRecords.Add(RecordNumber, new Dictionary<int, string>());
                            m_DefaultValuesPerRecords[RecordNumber].Add(1, defaultValueRecord.Value);
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ex.Message.Equals("Object reference not set to an instance of an object."))
                        {
                            throw new Exception("DefaultValueRecord tag, option or value attribute not found.");
                        }
                        else
                        {
                            throw new Exception(ex.Message);
                        }
                    }
                }
                foreach (EmbeddedRecord embeddedRecord in defaultValuePerRecord.EmbeddedRecord)
                {
                    try
                    {
                        object tempNumber = embeddedRecord.number;
                        if (String.IsNullOrEmpty(tempNumber.ToString()))
                        {
                            throw new Exception("Embedded Record tag number attribute empty.");
                        }
                        EmbeddedRecordNumber = embeddedRecord.number;
                    }
                    catch (Exception ex)
                    {
                        if (ex.Message.Equals("Object reference not set to an instance of an object."))
                        {
                            throw new Exception("Embedded Record tag, number attribute not found.");
                        }
                        else
                        {
                            throw new Exception(ex.Message);
                        }
                    }
                    foreach (MTFSetting defaultValueEmbeddedrecord in embeddedRecord.DefaultValueEmbeddedRecord)
                    {
                        try
                        {
                            if (EvaluateOptions(defaultValueEmbeddedrecord.FullCondition))
                            {
                                if (String.IsNullOrEmpty(defaultValueEmbeddedrecord.Value))
                                {
                                    throw new Exception("DefaultValuePerEmbeddedRecord value attribute empty.");
                                }
                                if (!m_DefaultValuesPerRecords.ContainsKey(RecordNumber))
                                {
                                    m_DefaultValuesPerRecords.Add(RecordNumber, new Dictionary<int, string>());
                                }
                                // Embedded defaults go under their own number; a record map
                                // created here has no key 1 when the record-level settings did not
                                // match.
                                m_DefaultValuesPerRecords[RecordNumber].Add(EmbeddedRecordNumber, defaultValueEmbeddedrecord.Value);
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message.Equals("Object reference not set to an instance of an object."))
                            {
                                throw new Exception("DefaultValuePerEmbeddedRecord tag, option or value attribute not found.");
                            }
                            else
                            {
                                throw new Exception(ex.Message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects, per record number, every FPS-flagged setting whose condition holds, appending
        /// embedded-record matches to their record's list without keeping the embedded number.
        /// Record 2 with FPS value A and embedded record 1 with FPS value B gives {2: [A, B]}.
        /// Records without such a match get no key, and failures pass through unchanged rather than
        /// rewrapped.
        /// </summary>
        private Dictionary<int, List<string>> GetFieldFPSDefaultValuePerRecordsNodes(List<Record> DefaultValuePerRecordsNodes)
        {
            int RecordNumber = 0;
            int EmbeddedRecordNumber = 0;
            Dictionary<int, List<string>> ret = new Dictionary<int, List<string>>();
            foreach (Record defaultValuePerRecord in DefaultValuePerRecordsNodes)
            {
                try
                {
                    object tempNumber = defaultValuePerRecord.number;

                    if (String.IsNullOrEmpty(tempNumber.ToString()))
                    {
                        throw new Exception("DefaultValuePerRecord number attribute empty.");
                    }
                    RecordNumber = defaultValuePerRecord.number;
                }
                catch (Exception)
                {
                    throw;
                }
                List<string> vals = new List<string>();
                foreach (MTFSetting defaultValueRecord in defaultValuePerRecord.DefaultValueRecord)
                {
                    try
                    {
                        if (defaultValueRecord.IsFPSOptionControl && EvaluateOptions(defaultValueRecord.FullCondition))
                        {
                            if (String.IsNullOrEmpty(defaultValueRecord.Value))
                            {
                                throw new Exception("DefaultValueRecord value attribute empty.");
                            }
                            vals.Add(defaultValueRecord.Value);
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                if (vals.Count > 0)
                {
                    ret.Add(RecordNumber, vals);
                }
                foreach (EmbeddedRecord embeddedRecord in defaultValuePerRecord.EmbeddedRecord)
                {
                    try
                    {
                        object tempNumber = embeddedRecord.number;
                        if (String.IsNullOrEmpty(tempNumber.ToString()))
                        {
                            throw new Exception("Embedded Record tag number attribute empty.");
                        }
                        EmbeddedRecordNumber = embeddedRecord.number;
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    vals = new List<string>();
                    foreach (MTFSetting defaultValueEmbeddedrecord in embeddedRecord.DefaultValueEmbeddedRecord)
                    {
                        try
                        {
                            if (defaultValueEmbeddedrecord.IsFPSOptionControl && EvaluateOptions(defaultValueEmbeddedrecord.FullCondition))
                            {
                                if (String.IsNullOrEmpty(defaultValueEmbeddedrecord.Value))
                                {
                                    throw new Exception("DefaultValuePerEmbeddedRecord value attribute empty.");
                                }
                                vals.Add(defaultValueEmbeddedrecord.Value);
                            }
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                    if (vals.Count > 0)
                    {
                        if (!ret.ContainsKey(RecordNumber))
                        {
                            ret.Add(RecordNumber, new List<string>());
                        }
                        ret[RecordNumber].AddRange(vals);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// These entries use their option attribute as the condition. The first entry whose
        /// condition holds decides: "OpenOnly" gives 1, "OpenAndUpgrade" gives 3 and any other text
        /// gives 0, compared case-sensitively; without a match the value stays 0 from ResetData.
        /// </summary>
        private void ProcessResetToDefaultNodes(List<RecsetResetToDefaultRecord> ResetToDefaultNodes)
        {
            foreach (RecsetResetToDefaultRecord resetToDefaultValue in ResetToDefaultNodes)
            {
                try
                {
                    if (EvaluateOptions(resetToDefaultValue.option))
                    {
                        if (string.IsNullOrEmpty(resetToDefaultValue.operation))
                        {
                            throw new Exception("ResetToDefault operation attribute empty.");
                        }
                        if (resetToDefaultValue.operation.Equals(ResetToDefaultType.OpenOnly.ToString()))
                        {
                            m_ResetToDefault = 1;
                        }
                        else if (resetToDefaultValue.operation.Equals(ResetToDefaultType.OpenAndUpgrade.ToString()))
                        {
                            m_ResetToDefault = 3;
                        }
                        else
                        {
                            m_ResetToDefault = 0;
                        }
                        break;
                    }
                }
                catch (Exception ex)
                {
                    if (ex.Message.Equals("Object reference not set to an instance of an object."))
                    {
                        throw new Exception("ResetToDefault tag, option or operation attribute not found.");
                    }
                    else
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }
        }
        #endregion processing field nodes..

        /// <summary>
        /// Returns every per-lookup result to its starting value; the range and value-list
        /// dictionaries are cleared in place, while ConditionTypes gets a new dictionary.
        /// FieldDefinition, the option map, the alias map, the supported sets and the FPS options
        /// are untouched and carry over between lookups.
        /// </summary>
        private void ResetData()
        {
            m_MinRecords = -1;
            m_MaxRecords = -1;
            m_MaxPoolRecords = -1;
            m_DefaultRecords = -1;
            m_NewRecords = -1;
            m_MaxLength = -1;
            m_StepValue = null;
            m_rangeSections.Clear();
            
            m_DefaultValue = null;
            m_ResetToDefault = 0;
            m_IsVisible = true;
            m_IsFamilyVisible = true;
            m_hasVisiblity = false;
            m_isVisiblityMatched = false;
            m_tieredoutByOptions = false;
            m_IsValueListMatched.Clear();
            m_NewRecordPerRecord.Clear();
            m_ValueList.Clear();
            m_ValueListCPValue.Clear();
            m_MinValue = null;
            m_MaxValue = null;
            m_DefaultValuesPerRecords.Clear();
            m_IsPossbileMVODynamic = false;
            m_IsDefaultValueMVODynamic = MVODynamicType.NotSupport;
            m_IsContainResetToDefaultNode = false;
            // A new dictionary rather than Clear, so a ConditionTypes reference taken before the
            // lookup keeps the previous results.
            m_conditionTypes = new Dictionary<string, ConditionType>();
            m_PossibleFPSDefaultValue = null;
            m_removeRangeSections.Clear();
        }

        /// <summary>
        /// This method is used to evaluate a expression string which will be case sensitive.
        /// </summary>
        /// <param name="strOptions">Expression string.</param>
        /// <returns>(True/False) if for configuration is true or false.</returns>
        public bool EvaluateOptions(string strOptions)
        {
            // Sets the expression, then evaluates it on the shared evaluator against the option
            // map given to its parser.
            m_OptionExpEvaluator.SetExpression(strOptions);
            return m_OptionExpEvaluator.Evaluate();
        }

        /// <summary>
        /// This method is to get versions.
        /// </summary>
        /// <param name="verCondition">Version expression string.</param>
        /// <returns>The versions available for the expression.</returns>
        public List<string> EvaluteAvailableVerRange(string verCondition, List<string> supportedVers, Dictionary<string, string> expandAlias)
        {
            // Leaves the version condition set on the shared evaluator; the next EvaluateOptions
            // replaces it.
            m_OptionExpEvaluator.SetExpression(verCondition);
            // The supported versions and alias map are passed per call instead of coming from
            // SetExpandAliasMap's map.
            return m_OptionExpEvaluator.EvaluteAvailableVerRange(supportedVers, expandAlias);
        }

        /// <summary>
        /// Update property value.
        /// </summary>
        /// <param name="propertyName">property name.</param>
        /// <param name="value">new value.</param>
        /// <param name="key">optional key.</param>
        public void SetPropertyValue(PropertyName propertyName, object value, object key = null)
        {
            // Overwrites one result of the last lookup until the next GetData resets it. The value
            // is unboxed to the exact property type, so a boxed long for MaxLength throws
            // InvalidCastException. Keyed properties use the indexer and so add or replace an
            // entry, and RangeSections writes into the current dictionary without touching
            // RemovedRangeSections.
            switch (propertyName)
            {
                case PropertyName.IsVisible:
                    m_IsVisible = (bool)value;
                    break;
                case PropertyName.HasVisiblity:
                    m_hasVisiblity = (bool)value;
                    break;
                    
                case PropertyName.DefaultValue:
                    m_DefaultValue = (string)value;
                    break;
                case PropertyName.DefaultValuesPerRecords:
                case PropertyName.RemovedRangeSections:
                case PropertyName.PossibleFPSDefaultValue:
                    // These dictionary-valued results cannot be set this way.
                    throw new NotSupportedException(propertyName + " not support!");
                case PropertyName.MaxLength:
                    m_MaxLength = (int)value;
                    break;
                case PropertyName.MaxValue:
                    m_MaxValue = (string)value;
                    break;
                case PropertyName.MinValue:
                    m_MinValue = (string)value;
                    break;
                case PropertyName.ResetToDefault:
                    m_ResetToDefault = (int)value;
                    break;
                case PropertyName.StepValue:
                    m_StepValue = (string)value;
                    break;
                case PropertyName.ValueList:
                    m_ValueList[(string)key] = (bool)value;
                    break;
                case PropertyName.ValueListCPValue:
                    m_ValueListCPValue[(string)key] = (int)value;
                    break;
                case PropertyName.RangeSections:
                    m_rangeSections[(double)key] = (double)value;
                    break;
                case PropertyName.IsPossbileMVODynamic:
                    m_IsPossbileMVODynamic = (bool)value;
                    break;
                case PropertyName.IsDefaultValueMVODynamic:
                    m_IsDefaultValueMVODynamic = (MVODynamicType)value;
                    break;
                case PropertyName.IsContainResetToDefaultNode:
                    m_IsContainResetToDefaultNode = (bool)value;
                    break;
                case PropertyName.TieredoutByOptions:
                    m_tieredoutByOptions = (bool)value;
                    break;
                case PropertyName.ConditionTypes:
                    m_conditionTypes[(string)key] = (ConditionType)value;
                    break;
        
                default:
                    throw new ArgumentOutOfRangeException("propertyName");
            }
        }

        /// <summary>
        /// Uses case-sensitive string equality on the recordset's name attribute.
        /// </summary>
        private static Func<string, Func<Recordset, bool>> RecordsetComparer = name => (record => record.name.Equals(name));

        /// <summary>
        /// Public and writable, unlike RecordsetComparer, so replacing it changes field matching
        /// for every instance; the precomputed hash is passed along with the name to each field's
        /// EqualsName.
        /// </summary>
        public static Func<string, int, Func<Field, bool>> FieldComparer = (name, hashcode) => (field => field.EqualsName(name, hashcode));
        
    }
}
