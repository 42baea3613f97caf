/*
 * Loads the model tiering definitions for a PAC type, caches them per PAC in TieringDataCache
 * under one static lock, and answers questions about models, options and field visibility. The
 * definitions are the alias map, the field and recordset files, the PCI fields XML, the H-options
 * and the supported versions. The public constructor first fills the cache through
 * InitTieringData. It then seeds the caller's option dictionary with every option and model name
 * as false and evaluates the alias conditions into that same dictionary. Only after that does it
 * build the CModelTieringData evaluator, which the rest of the class relies on. FPS options come
 * from a second, lighter engine built through the private constructor with only
 * SUPPORTEDFPSOPTIONS set. Field and recordset queries walk the cached definitions and write
 * computed condition types back onto their visibility settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Collections.Concurrent;
using Pritatro.CommonCPS.Server.CommonDBConstants;

using BL.RFHooks; 

namespace BL.Constructor.ModelTiering.Engine
{
    /// <summary>
    /// Per-instance state is the option dictionary, the name sets and the PCI dictionary built from
    /// the cached definitions, and the CModelTieringData evaluator. The definitions themselves are
    /// read from the per-PAC cache, so only the first engine for a PAC reads resources.
    /// </summary>
    public class CModelTieringEngine : IAcpModelTieringEngine
    {
        #region Private Attributes

        //Options Hashtable <OptionName, OptionValue>
        protected Dictionary<string, bool> m_AllOptions;

        /// <summary>
        /// Names of every tiering recordset. GetRecordsetsWithTieringData fills it only when the
        /// public constructor is asked to load tiering data; otherwise it stays empty.
        /// </summary>
        private HashSet<string> m_TieredRecordsets = new HashSet<string>();
        /// <summary>
        /// Trimmed names of every tiering field. It is filled by GetFieldsWithTieringData under the
        /// same condition as the recordset set.
        /// </summary>
        private HashSet<string> m_TieredFields = new HashSet<string>();
        //Idetifiers (RO, MV, UW, 4 ..)
        protected Fields m_ModelTieringFieldes = new Fields();
        protected Recordsets m_ModelTieringRecset = new Recordsets();
        /// <summary>
        /// Taken from the per-PAC cache entry by InitTieringData, like the other definition fields
        /// below.
        /// </summary>
        private SupportedHOptions m_ModelTieringHOption= new SupportedHOptions(); 

        //Alias Mappings Dictionary
        protected AliasMap m_ModelTieringAliasMap = new AliasMap();


        private SupportedVersions m_ModelTieringSupportedVersion = new SupportedVersions();
        /// <summary>
        /// Parsed PCI fields XML for this PAC. GetPciFieldsWithTieringData reads it into
        /// m_dictPCIFields.
        /// </summary>
        private XmlDocument m_ModelTieringPCI = new XmlDocument();
        /// <summary>
        /// Maps each PCI field name to its default-value rows, each a three-element array of
        /// option, parameter and value. The last row of every list is FIRMWARE_VERSION, the minimum
        /// host version and the firmware value.
        /// </summary>
        private Dictionary<string, List<string[]>> m_dictPCIFields = new Dictionary<string, List<string[]>>();

        //Model Tiering Data
        protected CModelTieringData m_modelTieringData;
       
        #endregion
        /// <summary>
        /// Holds the dictionary returned by BuildAliasEvaluations. That is the alias name to
        /// condition map with keys in their original case and multi-map conditions joined, but
        /// without other aliases substituted in.
        /// </summary>
        protected Dictionary<string, string> _expandedAliasMaps = new Dictionary<string, string>();
        public SupportedHOptions ModelTieringHOptions
        {
            get { return m_ModelTieringHOption; }
        }
        public SupportedVersions ModelTieringSupportedVersions
        {
            get { return m_ModelTieringSupportedVersion; }
        }

        public CModelTieringData ModelTieringData
        {
            get { return m_modelTieringData; }
        }

        public HashSet<string> TieredFields
        {
            get { return m_TieredFields; }
        }

        public Dictionary<string, List<string[]>> PCIFieldsAndUpdateCriteria
        {
            get { return m_dictPCIFields; }
        }

        public HashSet<string> TieredRecordsets
        {
            get { return m_TieredRecordsets; }
        }

        /// <summary>
        /// A null option dictionary is rejected before anything else. The dictionary is kept by
        /// reference, so the option and alias entries added here appear in the caller's dictionary
        /// too.
        /// </summary>
        public CModelTieringEngine(PACType curPac, bool bolLoadTieringData, Dictionary<string, bool> dctAllOptions, string version)
        {              
            try
            {
                if (dctAllOptions == null)
                {
                    throw new Exception("AllOptions is null, a null AllOptions is not allowed.");
                }

                // Runs first because every later step reads the definition fields that it sets
                // from the cache.
                InitTieringData(curPac);

                m_AllOptions = dctAllOptions;
                
                // When this is false, only the definitions and the option reference are set, and
                // m_modelTieringData stays null. Methods that evaluate conditions or fetch tiering
                // data then fail with a NullReferenceException.
                if (bolLoadTieringData)
                {
                    // Option and model names must be in m_AllOptions as false before the aliases
                    // are evaluated. The recordset, field and PCI readers throw on empty or
                    // malformed input, which aborts construction.
                    GetAllModelNumbersAndSupportedOptions();
                    GetRecordsetsWithTieringData();
                    GetFieldsWithTieringData();
                    GetPciFieldsWithTieringData();

                    // Writes each alias's evaluated truth value into m_AllOptions under its
                    // upper-case name. The evaluator built next therefore sees aliases as plain
                    // options.
                    _expandedAliasMaps = BuildAliasEvaluations(version, m_ModelTieringAliasMap, m_AllOptions);

                    // The evaluator receives the same option dictionary, now holding options,
                    // models and evaluated aliases.
                    m_modelTieringData = new CModelTieringData(version, m_AllOptions, m_ModelTieringFieldes, m_ModelTieringRecset);
                    m_modelTieringData.SetExpandAliasMap(_expandedAliasMaps);
                    m_modelTieringData.SetSupportedOptions(ModelTieringHOptions.HOptions.Select(t => t.name).ToList());
                    m_modelTieringData.SetSupportedModels(GetAllModelNumber());
                    
                    // Builds or reuses the per-PAC FPS option list. Building it constructs a
                    // nested engine, so it relies on the cache entry that InitTieringData has
                    // already made.
                    m_modelTieringData.SetFPSOptions(GetFPSOptions(curPac, version));

                    // Must come last because it needs m_modelTieringData to compute condition
                    // types.
                    this.CalculateExpressAdditionalProperty(curPac);
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                // Any failure, including the null-options check, is written to the console and
                // rethrown with a common prefix. The result is that no partly built engine is
                // returned.
                throw new Exception("Unable to create a CModelTieringEngine object: " + ex.Message);
            }
        }

        /// <summary>
        /// only loads the aliases, hoptions and sets the options
        /// no additional data required.
        /// </summary>
        /// <param name="curPac"></param>
        /// <param name="dctAllOptions"></param>
        /// <param name="version"></param>
        private CModelTieringEngine(PACType curPac, Dictionary<string, bool> dctAllOptions, string version)
        {
            try
            {
                InitTieringData(curPac);

                m_AllOptions = dctAllOptions;

                // Seeds option and model names as false so that alias evaluation has every name
                // defined; recordsets, fields and PCI data are not read.
                GetAllModelNumbersAndSupportedOptions();

                _expandedAliasMaps = BuildAliasEvaluations(version, m_ModelTieringAliasMap, m_AllOptions);

                // Fields and recordsets are passed as null because this engine is only used to
                // evaluate option conditions.
                m_modelTieringData = new CModelTieringData(version, m_AllOptions, null, null);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to create a CModelTieringEngine object: " + ex.Message);
            }
        }

        protected List<string> GetFPSOptions(PACType curPac, string version)
        {
            // lockObj is also taken inside InitTieringData by the nested constructor. This works
            // because C# lock is re-entrant for the thread that already holds it.
            lock(lockObj)
            {
            if (!TieringDataCache.FPSOptions.ContainsKey(curPac))
            {
                // Only SUPPORTEDFPSOPTIONS is true; every other option and model is set false by
                // the private constructor, and aliases are evaluated from that state.
                Dictionary<string, bool> dctAllOptions = new Dictionary<string, bool> { { "SupportedFPSOptions".ToUpperInvariant(), true } };
                CModelTieringEngine tmp = new CModelTieringEngine(curPac, dctAllOptions, version);
                // Returns the names of H-options whose conditions are true with only the FPS flag
                // on. That list is cached for the PAC and reused for every later version.
                var result = tmp.GetAvailableOptionForModel();

                TieringDataCache.FPSOptions.Add(curPac, result);
            }
            return TieringDataCache.FPSOptions[curPac];
            }
        }
        
        /// <summary>
        /// Returns true as soon as any visibility setting of a matching field refers to an option
        /// in ignoredOptions. It returns false when no field matches or no setting does.
        /// </summary>
        public bool FieldIsControlledByIgnoredOption(HashSet<string> ignoredOptions, string recsetName, string fieldName)
        {
            foreach (Field currField in m_ModelTieringFieldes.Field)
            {
                // A field entry matches either by the bare field name or by the qualified form.
                // For example, recordset "R" and field "F" match an entry named "F" or "R.F".
                if (currField.name == fieldName || currField.name == recsetName + "." + fieldName)
                {
					if(currField.Visibility != null && currField.Visibility.IsVisible != null)
					{
                        foreach (MTFSetting currSetting in currField.Visibility.IsVisible)
                        {
                            // Recomputes the condition type and stores it on the shared setting,
                            // so later readers of ExpressType see the current evaluator's result.
                            currSetting.ExpressType = m_modelTieringData.CalulateConditionTypes(currSetting.FullCondition);
                            if (m_modelTieringData.IsIgnoredOptionControl(currSetting.FullCondition, ignoredOptions))
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Combines with bitwise OR the condition types of every visibility setting of every
        /// matching field entry. It returns None when nothing matches.
        /// </summary>
        public ConditionType RetreiveFieldVisiblityConditionType(string recsetName, string fieldName)
        {
            ConditionType conditionType = ConditionType.None;
            foreach (Field currField in m_ModelTieringFieldes.Field)
            {
                if (currField.name == fieldName || currField.name == recsetName + "." + fieldName)
                {
					if(currField.Visibility != null && currField.Visibility.IsVisible != null)
					{
                        foreach (MTFSetting currSetting in currField.Visibility.IsVisible)
                        {
                            currSetting.ExpressType = m_modelTieringData.CalulateConditionTypes(currSetting.FullCondition);
                            conditionType |= currSetting.ExpressType;
                        }
                    }
                }
            }

            return conditionType;
        }

        /// <summary>
        /// Returns false at the first visibility setting whose type is anything other than exactly
        /// option plus version. When no field matches or a field has no settings, it returns true.
        /// </summary>
        public bool FieldIsControlledVerAndOption(string recsetName, string fieldName)
        {
            foreach (Field currField in m_ModelTieringFieldes.Field)
            {
                if (currField.name == fieldName || currField.name == recsetName + "." + fieldName)
                {
					if(currField.Visibility != null && currField.Visibility.IsVisible != null)
					{
                        foreach (MTFSetting currSetting in currField.Visibility.IsVisible)
                        {
                            currSetting.ExpressType = m_modelTieringData.CalulateConditionTypes(currSetting.FullCondition);
                            // The comparison is exact. A setting controlled by option alone, or by
                            // option, version and another flag, fails it.
                            if (currSetting.ExpressType != (ConditionType.ControlByOption | ConditionType.ControlByVersion))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Matching is a plain substring test on the condition text. An option name that appears
        /// inside a longer name also counts as found.
        /// </summary>
        public bool FieldVisibilityIsControlledByPCIOption(string recsetName, string fieldName, string option)
        {
            foreach (Field currField in m_ModelTieringFieldes.Field)
            {
                if (currField.name == fieldName || currField.name == recsetName + "." + fieldName)
                {
					if(currField.Visibility != null && currField.Visibility.IsVisible != null)
					{
                        foreach (MTFSetting currSetting in currField.Visibility.IsVisible)
                        {
                            if (currSetting.FullCondition.Contains(option))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Comments in the XML are skipped. CloseInput makes disposing the reader close the
        /// underlying stream as well.
        /// </summary>
        private XmlDocument LoadXMLFormStream(StreamReader stream)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.CloseInput = true;

            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(reader);
                return doc;
            }
        }

        /// <summary>
        /// Builds the per-PAC definitions once under lockObj and then points this engine's
        /// definition fields at the cache entry. The checks on the cache and the insert happen
        /// under the same lock, so two threads cannot both build data for one PAC.
        /// </summary>
        private void InitTieringData(PACType curPac)
        {
            lock (lockObj)
            {
            // The resource prefix selects this PAC's AliasMap, PCIFields, HOptions and RecordSets
            // resources.
            string mtfFilePrefix =  RFHandlerFactory.Instance().GetRepositoryManager(curPac).RetrieveModelTieringResPrefix();

            if (!TieringDataCache.MTFData.ContainsKey(curPac))
            {
                var mtfData = new TieringData();

                mtfData.ModelTieringAliasMap = RFHandlerFactory.Instance().GetRepositoryManager(curPac).GetResourceData<AliasMap>(mtfFilePrefix + "AliasMap.xml");

                var fieldFileNames = RFHandlerFactory.Instance().GetRepositoryManager(curPac).GetMTFFieldsResourceNames();
                // Field definitions may be split over several resource files; all of them are
                // concatenated into one list.
                mtfData.ModelTieringFieldes.Field = new List<Field>();
                foreach (string fieldFileName in fieldFileNames)
                {
                    mtfData.ModelTieringFieldes.Field.AddRange(RFHandlerFactory.Instance().GetRepositoryManager(curPac).GetResourceData<Fields>(fieldFileName).Field);
                }
                
                mtfData.ModelTieringPCI = LoadXMLFormStream(RFHandlerFactory.Instance().GetRepositoryManager(curPac).GetResourceStream(mtfFilePrefix + "PCIFields.xml"));
                mtfData.ModelTieringHOption = RFHandlerFactory.Instance().GetRepositoryManager(curPac).GetResourceData<SupportedHOptions>(mtfFilePrefix + "HOptions.xml");
                mtfData.ModelTieringRecset = RFHandlerFactory.Instance().GetRepositoryManager(curPac).GetResourceData<Recordsets>(mtfFilePrefix + "RecordSets.xml");
                mtfData.ModelTieringSupportedVersion = SupportedVersionAccessor.GetSupportedVersions(mtfFilePrefix, curPac);
                
                // Only these three PAC types also get the common repository's fields and
                // recordsets. This happens before filtering, so the common definitions are
                // filtered as well.
                if (curPac == PACType.CPS ||
                    curPac == PACType.RDx ||
                    curPac == PACType.CPGx)
                {
                    AppendCommonModelTieringData(mtfData);
                }

                // Filtering runs before the NoMVOCalculator step and before caching, so every
                // engine for the PAC sees only the filtered definitions.
                FilterNotSupportedMTFDefinition(curPac, mtfData, mtfData.ModelTieringSupportedVersion.RadioFamily);

                // PAC types not listed here skip this step.
                switch (curPac)
                {
                    case PACType.CPS:
                    case PACType.CPGx:
                    case PACType.CM500:
                        NoMVOCalculator calculator = new NoMVOCalculator();
                        calculator.CalcuateField(mtfData.ModelTieringFieldes);
                        calculator.CalcuateRecset(mtfData.ModelTieringRecset);
                        break;
                }

                // Added only after all loading and filtering succeeded. If loading throws, nothing
                // is cached and the next constructor tries again.
                TieringDataCache.MTFData.Add(curPac, mtfData);
            }

            m_ModelTieringFieldes = TieringDataCache.MTFData[curPac].ModelTieringFieldes;
            m_ModelTieringRecset = TieringDataCache.MTFData[curPac].ModelTieringRecset;
            m_ModelTieringHOption = TieringDataCache.MTFData[curPac].ModelTieringHOption;
            m_ModelTieringAliasMap = TieringDataCache.MTFData[curPac].ModelTieringAliasMap;
            m_ModelTieringSupportedVersion = TieringDataCache.MTFData[curPac].ModelTieringSupportedVersion;
            m_ModelTieringPCI = TieringDataCache.MTFData[curPac].ModelTieringPCI;
        }
        }

        /// <summary>
        /// Filters fields and recordsets against the supported versions of all three families CPS,
        /// CPGx and RDx together. It uses an alias map that joins this PAC's aliases with the other
        /// family's aliases.
        /// </summary>
        private static void FilterNotSupportedMTFDefinition(PACType curPac, TieringData tieringData, IList<RadioFamily> currentSupportedVersion)
        {
            string mtfFilePrefixForCivilian = RFHandlerFactory.Instance().GetRepositoryManager(PACType.CPS).RetrieveModelTieringResPrefix();
            string mtfFilePrefixforPublicSafety = RFHandlerFactory.Instance().GetRepositoryManager(PACType.RDx).RetrieveModelTieringResPrefix();
            string mtfFilePrefixforCPGx = RFHandlerFactory.Instance().GetRepositoryManager(PACType.CPGx).RetrieveModelTieringResPrefix();

            // A new list is used so that the cached alias map is not extended by the aliases from
            // the other family.
            AliasMap wholeAliasMap = new AliasMap() { Alias = new List<Alias>() };
            wholeAliasMap.Alias.AddRange(tieringData.ModelTieringAliasMap.Alias);

            // RDx also gets the CPS aliases, and CPS or CPGx also get the RDx aliases. Any other
            // PAC type uses only its own aliases.
            if (curPac == PACType.RDx)
            {
                wholeAliasMap.Alias.AddRange(RFHandlerFactory.Instance().GetRepositoryManager(PACType.CPS).GetResourceData<AliasMap>(mtfFilePrefixForCivilian + "AliasMap.xml").Alias);
            }
            else if (curPac == PACType.CPS || curPac == PACType.CPGx)
            {
                wholeAliasMap.Alias.AddRange(RFHandlerFactory.Instance().GetRepositoryManager(PACType.RDx).GetResourceData<AliasMap>(mtfFilePrefixforPublicSafety + "AliasMap.xml").Alias);
            }

            SupportedVersions wholeSupportedVersion = new SupportedVersions() { RadioFamily = new List<RadioFamily>() };
            SupportedVersions wholeSupportedVersionForCivilian = SupportedVersionAccessor.GetSupportedVersions(mtfFilePrefixForCivilian, PACType.CPS);
            wholeSupportedVersion.RadioFamily.AddRange(wholeSupportedVersionForCivilian.RadioFamily);
            wholeSupportedVersionForCivilian = SupportedVersionAccessor.GetSupportedVersions(mtfFilePrefixforCPGx, PACType.CPGx);
            wholeSupportedVersion.RadioFamily.AddRange(wholeSupportedVersionForCivilian.RadioFamily);
            SupportedVersions wholeSupportedVersionForPublicSafety = SupportedVersionAccessor.GetSupportedVersions(mtfFilePrefixforPublicSafety, PACType.RDx);
            wholeSupportedVersion.RadioFamily.AddRange(wholeSupportedVersionForPublicSafety.RadioFamily);
            
            // The helper edits the field and recordset collections of tieringData directly.
            FilterNotSupportedMTFDefinitionHelper helper = new FilterNotSupportedMTFDefinitionHelper(wholeSupportedVersion, wholeAliasMap);
            helper.FilterFields(tieringData.ModelTieringFieldes);
            helper.FilterRecset(tieringData.ModelTieringRecset);
        }

        /// <summary>
        /// Runs once per PAC. It stores visibility condition types and FPS-control flags on the
        /// cached settings, then marks the cache entry as processed. Later engines for the same
        /// PAC, whatever their version or options, keep the values computed by the first engine.
        /// </summary>
        protected void CalculateExpressAdditionalProperty(PACType curPac)
        {
            lock(lockObj)
            {
            if (!TieringDataCache.MTFData.ContainsKey(curPac) || !TieringDataCache.MTFData[curPac].IsExpressAdditinalPropertyProcessed)
            {
                // The flag is set before the loops under the same lock, so other engines skip this
                // work.
                TieringDataCache.MTFData[curPac].IsExpressAdditinalPropertyProcessed = true;

                foreach (Field eachField in m_ModelTieringFieldes.Field)
                {
                    if(eachField.Visibility != null && eachField.Visibility.IsVisible != null)
                    {
                        foreach (var eachSetting in eachField.Visibility.IsVisible)
                        {
                            eachSetting.ExpressType = m_modelTieringData.CalulateConditionTypes(eachSetting.FullCondition);
                        }
                    }
                    if (eachField.ValueLists != null && eachField.ValueLists.ValueList != null)
                    {
                        foreach (var valueList in eachField.ValueLists.ValueList)
                        {
                            foreach (var eachSetting in valueList.ValueListIsVisible)
                            {
                                eachSetting.ExpressType = m_modelTieringData.CalulateConditionTypes(eachSetting.FullCondition);
                            }
                        }
                    }
                    if (eachField.DefaultValues != null && eachField.DefaultValues.DefaultValue != null)
                    {
                        foreach (var eachSetting in eachField.DefaultValues.DefaultValue)
                        {
                            // Default values are only marked as FPS-controlled or not; no
                            // condition type is computed for them.
                            eachSetting.IsFPSOptionControl = m_modelTieringData.IsFPSControl(eachSetting.FullCondition);
                        }
                    }
                    if (eachField.DefaultValuePerRecords != null && eachField.DefaultValuePerRecords.DefaultValuePerRecord != null && eachField.DefaultValuePerRecords.DefaultValuePerRecord.Record != null)
                    {
                        foreach (var eachSettings in eachField.DefaultValuePerRecords.DefaultValuePerRecord.Record)
                        {
                            if (eachSettings.DefaultValueRecord != null)
                            {
                                foreach (var eachSetting in eachSettings.DefaultValueRecord)
                                {
                                    eachSetting.IsFPSOptionControl = m_modelTieringData.IsFPSControl(eachSetting.FullCondition);
                                }
                            }

                            if (eachSettings.EmbeddedRecord != null)
                            {
                                foreach (var embedded in eachSettings.EmbeddedRecord)
                                {
                                    foreach (var eachSetting in embedded.DefaultValueEmbeddedRecord)
                                    {
                                        eachSetting.IsFPSOptionControl = m_modelTieringData.IsFPSControl(eachSetting.FullCondition);
                                    }
                                }
                            }
                        }
                    }
                }

                // Recordset visibility settings get condition types the same way that field
                // visibility settings do.
                foreach (Recordset eachRecordset in m_ModelTieringRecset.Recordset)
                {
                    if (eachRecordset.RecordsetVisibility != null && eachRecordset.RecordsetVisibility.RecordsetIsVisible != null)
                    {
                        foreach (var eachSetting in eachRecordset.RecordsetVisibility.RecordsetIsVisible)
                        {
                            eachSetting.ExpressType = m_modelTieringData.CalulateConditionTypes(eachSetting.FullCondition);
                        }
                    }
                }
            }
            }
        }

        /// <summary>
        /// Adds the fields from every common field resource and the common RecordSets resource to
        /// the per-PAC data. It assumes the field and recordset lists already exist.
        /// </summary>
        private void AppendCommonModelTieringData(TieringData tieringData)
        {
            string cpsMTFFilePrefix = RFHandlerFactory.Instance().GetCommonRepositoryManager().RetrieveModelTieringResPrefix();

            var fieldFileNames = RFHandlerFactory.Instance().GetCommonRepositoryManager().GetMTFFieldsResourceNames();
            foreach (string fieldFileName in fieldFileNames)
            {
                tieringData.ModelTieringFieldes.Field.AddRange(RFHandlerFactory.Instance().GetCommonRepositoryManager().GetResourceData<Fields>(fieldFileName).Field);
            }

            Recordsets cpsRecordsets = RFHandlerFactory.Instance().GetCommonRepositoryManager().GetResourceData<Recordsets>(cpsMTFFilePrefix + "RecordSets.xml");
            tieringData.ModelTieringRecset.Recordset.AddRange(cpsRecordsets.Recordset);
        }

        /// <summary>
        /// Collects model names from every product identifier except those tagged with the name
        /// SupportedFPSOptions. A new list is built on each call.
        /// </summary>
        public List<string> GetAllModelNumber()
        {
            List<string> retModelNumbers = new List<string>();
            foreach (ProductIdentifier productIdentifier in m_ModelTieringHOption.ProductIdentifiers)
            {
                if (!productIdentifier.ProductIdentifierNames.Any(x => x.name == "SupportedFPSOptions"))
                {
                    foreach (Model currModelNo in productIdentifier.Models)
                    {
                        retModelNumbers.Add(currModelNo.name);
                    }
                }
            }

            return retModelNumbers;
        }

        /// <summary>
        /// Delegates to the evaluator with true for a recordset. Any failure is logged and rethrown
        /// with the recordset name in front of the message.
        /// </summary>
        public void GetRecsetTieringData(string recordsetName)
        {
            try
            {
                m_modelTieringData.GetData(recordsetName, true );
            }
            catch (Exception ex)
            {
                Console.Write(recordsetName + ": " + ex.Message);
                throw new Exception(recordsetName + ": " + ex.Message);
            }
        }

        /// <summary>
        /// The hash code is computed once and passed with the name to the shared FieldComparer,
        /// which builds the predicate used to search the field list.
        /// </summary>
        public bool IsFieldExist(string fieldName)
        {
            int fieldHashCode = fieldName.GetHashCode();
            var fields = m_ModelTieringFieldes.Field.FirstOrDefault(CModelTieringData.FieldComparer.Invoke(fieldName, fieldHashCode));
            return fields != null;
        }

        /// <summary>
        /// Same as GetRecsetTieringData, but passes false to mark a field.
        /// </summary>
        public virtual void GetFieldTieringData(string fieldName)
        {
            try
            {
                m_modelTieringData.GetData(fieldName, false );
            }
            catch (Exception ex)
            {
                Console.Write(fieldName + ": " + ex.Message);
                throw new Exception(fieldName + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Because GetFieldTieringData is virtual, an override is what runs here. Exceptions become
        /// false with the name-prefixed message; success leaves errorMsg empty.
        /// </summary>
        public virtual bool TryGetFieldTieringData(string fieldName, out string errorMsg)
        {
            try
            {
                errorMsg = string.Empty;
                GetFieldTieringData(fieldName);
            }
            catch (Exception ex)
            {
                errorMsg = fieldName + ": " + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// GetAllModelNumbersAndSupportedOptions - reads the options and model numbers.  
        /// Sets the values of the models and options to false in the Allallowed hash for calculations.
        /// </summary>
        private void GetAllModelNumbersAndSupportedOptions()
        {
            // Keys are upper-cased and existing keys are left alone. A caller value stored under
            // "ABC" keeps its value, but one stored as "abc" gets a separate "ABC" entry set to
            // false.
            foreach (Option currOption in m_ModelTieringHOption.HOptions)
            {
                if (!m_AllOptions.ContainsKey(currOption.name.ToUpperInvariant()))
                    m_AllOptions.Add(currOption.name.ToUpperInvariant(), false);
            }

            // Model numbers become option keys too, so conditions can test the model by name.
            foreach (string firmwareName in GetAllModelNumber())
            {
                if (!m_AllOptions.ContainsKey(firmwareName.ToUpperInvariant()))
                    m_AllOptions.Add(firmwareName.ToUpperInvariant(), false);
            }
        }

        /// <summary>
        /// GetRecordsetsWithTieringData - reads the recordsets.  
        /// </summary>
        private void GetRecordsetsWithTieringData()
        {
            // Throws when the list is empty. Duplicate names collapse into one entry in the set.
            List<Recordset> retRecordset = m_ModelTieringRecset.Recordset;

            if (retRecordset.Count == 0)
                throw new Exception("Recordsets node with no record tags.");

            foreach (Recordset currRecordSet in retRecordset)
            {
                try
                {
                    if (String.IsNullOrEmpty(currRecordSet.name))
                        throw new Exception("Recordset name attribute empty.");

                    m_TieredRecordsets.Add(currRecordSet.name);
                }
                catch (Exception ex)
                {
                    // A missing name that surfaces as the standard null-reference message is
                    // reported as a missing attribute. Any other message is rethrown as a new
                    // exception with the same text.
                    if (ex.Message.Equals("Object reference not set to an instance of an object."))
                        throw new Exception("Recordset tag, name attribute not found.");
                    else
                        throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// GetFieldsWithTieringData - reads the fields.  
        /// </summary>
        protected void GetFieldsWithTieringData()
        {
            List<Field> retFields = m_ModelTieringFieldes.Field;

            if (retFields.Count == 0)
                throw new Exception("Fields node with no field tags.");

            foreach (Field currField in retFields)
            {
                try
                {
                    if (String.IsNullOrEmpty(currField.name))
                        throw new Exception("Field name attribute empty.");

                    // Names are trimmed before being stored, while the emptiness check runs on the
                    // untrimmed name.
                    m_TieredFields.Add(currField.name.Trim());
                }
                catch (Exception ex)
                {
                    if (ex.Message.Equals("Object reference not set to an instance of an object."))
                        throw new Exception("Field tag, name attribute not found.");
                    else
                        throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// GetPciFieldsWithTieringData - reads the PCI fields.  
        /// </summary>
        private void GetPciFieldsWithTieringData()
        {
            // Only MinHostVersion elements under this exact path are read. The path must match at
            // least one element, or the method throws.
            XmlNodeList allMinHostVersions = m_ModelTieringPCI.SelectNodes("/root/ModelTieringFile/PCIFields/HostVersionPciFields/MinHostVersion");
            if (allMinHostVersions.Count == 0)
                throw new Exception("PCIFields node with no PCIField tags.");

            if (allMinHostVersions != null)
            {
                foreach (XmlNode minVersion in allMinHostVersions)
                {
                    // A MinHostVersion element with no children is skipped, so it needs no version
                    // attribute.
                    if (minVersion.ChildNodes.Count != 0)
                    {
                        try
                        {
                            //Get the min host versions
                            string minFirmwareVersion = string.Empty;
                            if (minVersion.Attributes["version"].Value == null || minVersion.Attributes["version"].Value.Trim().Length == 0)
                                throw new Exception("Min Host Version not found for pci");

                            minFirmwareVersion = minVersion.Attributes["version"].Value.Trim();

                            if (minVersion != null)
                            {
                                foreach (XmlNode pciField in minVersion)
                                {
                                    // Each child of MinHostVersion is a PCI field that needs
                                    // non-empty name and ui_name attributes and a DefaultValues
                                    // child. Each default value needs option, parameter and value
                                    // attributes.
                                    List<string[]> currPCIFields = new List<string[]>();

                                    if (pciField.Attributes["name"].Value == null || pciField.Attributes["name"].Value.Trim().Length == 0)
                                        throw new Exception("Alias name attribute empty.");

                                    if (pciField.Attributes["ui_name"].Value == null || pciField.Attributes["ui_name"].Value.Trim().Length == 0)
                                        throw new Exception("Alias map attribute empty.");

                                    XmlNode pciFieldDefaultValues = pciField.SelectSingleNode("DefaultValues");
                                    // Used when no FIRMWARE_VERSION default value is present.
                                    string FW_Version = "true";

                                    foreach (XmlNode pciFieldDefaultValue in pciFieldDefaultValues)
                                    {

                                        string[] currPciFieldDefaultValue = new string[3];
                                        
                                        if (pciFieldDefaultValue.Attributes["option"] == null)
                                            throw new Exception("DefaultValue attribute option does not exist.");

                                        currPciFieldDefaultValue[0] = pciFieldDefaultValue.Attributes["option"].Value.Trim();

                                        if (pciFieldDefaultValue.Attributes["parameter"].Value == null)
                                        
                                            throw new Exception("DefaultValue attribute parameter does not exist.");

                                        currPciFieldDefaultValue[1] = pciFieldDefaultValue.Attributes["parameter"].Value.Trim();

                                        if (pciFieldDefaultValue.Attributes["value"].Value == null || pciFieldDefaultValue.Attributes["value"].Value.Trim().Length == 0)
                                            throw new Exception("DefaultValue attribute value empty.");

                                        // The test is case-sensitive. Only an option written
                                        // exactly as FIRMWARE_VERSION is held back and then used
                                        // as the value of the final row.
                                        if (currPciFieldDefaultValue[0] != "FIRMWARE_VERSION")
                                        {
                                            currPciFieldDefaultValue[2] = pciFieldDefaultValue.Attributes["value"].Value.Trim();
                                        }
                                        else
                                        {
                                            FW_Version = pciFieldDefaultValue.Attributes["value"].Value.Trim();
                                        }

                                        if (currPciFieldDefaultValue[0] != "FIRMWARE_VERSION")
                                        {   //Adds all but the FIRMWARE_VERSION DefaultValue
                                            currPCIFields.Add(currPciFieldDefaultValue);
                                        }
                                        
                                    }//End of inner for
                                 
                                    //Adds the FIRMWARE_VERSION DefaultValue to end of currPciFields
                                    string[] minFWDefaultValue = new string[3] { "FIRMWARE_VERSION", minFirmwareVersion, FW_Version };
                                    // Example: version "2.0" and defaults (OPT1, P, 1) and
                                    // (FIRMWARE_VERSION, P, false) give the rows [OPT1, P, 1] and
                                    // [FIRMWARE_VERSION, 2.0, false].
                                    currPCIFields.Add(minFWDefaultValue);

                                    string pciFieldKeyName = pciField.Attributes["name"].Value.Trim();
                                    // Dictionary.Add throws if the same PCI field name appears
                                    // twice, even under different host versions.
                                    m_dictPCIFields.Add(pciFieldKeyName, currPCIFields);

                                }//End of pciField
                            }//End of minVersion != null

                        }
                        catch
                        {
                            throw;
                        }
                    }
                }//closes the for loop
            }
        }

        /// <summary>
        /// Gets and saves the alias mappings tag in the Model Tiering XMLs  
        /// </summary>
        private static void RefineAliasMap(AliasMap aliasMap, out Dictionary<string, string> aliasMaps, out Dictionary<string, string> expandedAliasMaps)
        {
            // Builds two maps from the alias definitions: name to condition in the original case,
            // and an upper-case name to condition with referenced aliases substituted in. Both
            // results are cached per AliasMap object.
            Tuple<Dictionary<string, string>, Dictionary<string, string>> refinedAliasMap;
            // Cached results are shared, so callers must not change the returned dictionaries.
            if (AliasCache.TryGetValue(aliasMap, out refinedAliasMap))
            {
                aliasMaps = refinedAliasMap.Item1;
                expandedAliasMaps = refinedAliasMap.Item2;
                return;
            }

            aliasMaps = new Dictionary<string, string>();
            expandedAliasMaps = new Dictionary<string, string>();

            List<Alias> retAliasMap = aliasMap.Alias;

            // An empty alias list is an error, and nothing is cached.
            if (retAliasMap.Count == 0)
                throw new Exception("No Alias nodes found.");

            foreach (Alias currAliasMap in retAliasMap)
            {
                try
                {
                    if (String.IsNullOrEmpty(currAliasMap.name))
                        throw new Exception("Alias name attribute empty.");

                    // Each alias needs exactly one of a single map condition or a non-empty list
                    // of maps. Having neither or both throws the same definition error.
                    if (String.IsNullOrEmpty(currAliasMap.map))
                    {
                        if (currAliasMap.maps == null || currAliasMap.maps.Count == 0)
                        {
                            throw new Exception("Alias map definition error.");
                        }
                    }

                    if (!String.IsNullOrEmpty(currAliasMap.map) && (currAliasMap.maps != null && currAliasMap.maps.Count > 0))
                    {
                        throw new Exception("Alias map definition error.");
                    }

                    StringBuilder condition = new StringBuilder();
                    if (currAliasMap.maps != null && currAliasMap.maps.Count > 0)
                    {
                        foreach (MapItem curMap in currAliasMap.maps)
                        {
                            // Each map condition is wrapped in parentheses and joined with OR. For
                            // example, maps "a" and "b && c" give "(a) || (b && c)" once the
                            // trailing " || " is removed.
                            condition.Append(string.Format(CultureInfo.InvariantCulture, "({0}) || ", curMap.FullCondition));
                        }
                        condition.Remove(condition.Length - 4, 4);
                    }
                    else
                    {
                        condition.Append(currAliasMap.map);
                    }

                    // Add throws on a duplicate alias name, and the catch below rethrows it with
                    // the same message.
                    aliasMaps.Add(currAliasMap.name, condition.ToString());
                }
                catch (Exception ex)
                {
                   if (ex.Message.Equals("Object reference not set to an instance of an object."))
						throw new Exception("Alias tag, name or map attribute not found.");
					else
						throw new Exception(ex.Message);
                }
            }

            // Starts with each alias's own condition under an upper-case key; the loop below
            // rewrites these values.
            foreach (var aliasMapEntry in aliasMaps)
            {
                expandedAliasMaps.Add(aliasMapEntry.Key.ToUpperInvariant(), aliasMapEntry.Value);
            }

            // The Contains test checks the original value, and the replacement uses the inner
            // alias's unexpanded condition. As a result, only aliases named directly in an alias
            // are substituted; names brought in by a substitution stay as they are.
            foreach (var expandEntry in aliasMaps)
            {
                foreach (var innerMap in aliasMaps)
                {
                    if (expandEntry.Value.Contains(innerMap.Key))
                    {
                        // Word boundaries stop partial matches that Contains would allow. For
                        // example, alias "B" is not replaced inside "AB".
                        string key = @"\b" + innerMap.Key + @"\b";
                        // Dollar signs are doubled so that Regex.Replace treats them as literal
                        // text. Parentheses keep operator precedence, so A = "X && B" with B = "Y
                        // || Z" becomes "X && (Y || Z)".
                        string replace = @"(" + innerMap.Value.Replace("$", "$$") + @")";
                        string mapKey = expandEntry.Key.ToUpperInvariant();
                        expandedAliasMaps[mapKey] = Regex.Replace(expandedAliasMaps[mapKey], key, replace, RegexOptions.ExplicitCapture);
                    }
                }
            }

            // TryAdd keeps the first result if two threads build the same map at once; the losing
            // thread still returns its own equal result.
            AliasCache.TryAdd(aliasMap, new Tuple<Dictionary<string, string>, Dictionary<string, string>>(aliasMaps, expandedAliasMaps));
        }

        /// <summary>
        /// One static lock guards all TieringDataCache access across every PAC type and instance.
        /// </summary>
        private static object lockObj = new object(); 

        /// <summary>
        /// Caches RefineAliasMap results keyed by the AliasMap object. The per-PAC cached alias map
        /// is reused by every engine for that PAC, so repeated lookups hit this cache.
        /// </summary>
        private static ConcurrentDictionary<AliasMap, Tuple<Dictionary<string, string>, Dictionary<string, string>>> AliasCache = new ConcurrentDictionary<AliasMap, Tuple<Dictionary<string, string>, Dictionary<string, string>>>();

/// <summary>
/// Evaluates every expanded alias against the given options and version, writes each result into
/// that dictionary, and returns the unexpanded name to condition map.
/// </summary>
public static Dictionary<string, string> BuildAliasEvaluations(string version, AliasMap aliasMap, Dictionary<string, bool> m_AllOptions)
{
    Dictionary<string, string> curAliasMap;
    Dictionary<string, string> expandedAliasMaps;

    CModelTieringEngine.RefineAliasMap(aliasMap, out curAliasMap, out expandedAliasMaps);

    //set up the evaluator engine to evaluate the alias using options
    ExpEvaluator expEval = new ExpEvaluator(new ExpParser(), version);
    ((ExpParser)expEval._exp_parser).AllOptions = m_AllOptions;

    // The parser is given the same dictionary that this loop updates. Each alias is written under
    // its upper-case key, so any value the caller supplied for that name is replaced.
    foreach (KeyValuePair<string, string> currFilter in expandedAliasMaps)
    {
        expEval.SetExpression(currFilter.Value);

        if (m_AllOptions.ContainsKey(currFilter.Key))
            m_AllOptions[currFilter.Key] = expEval.Evaluate();
        else
            m_AllOptions.Add(currFilter.Key, expEval.Evaluate());
    }
    return curAliasMap;
}
        #region IModelTieringEngine Members

        public bool IsModelNumberValid(string strModelNumber)
        {
            // The check is an exact, case-sensitive match against a freshly built model list; FPS
            // product identifiers are excluded.
            return (GetAllModelNumber().Contains(strModelNumber));
        }

        /// <summary>
        /// Returns the type of the first matching model outside FPS product identifiers, or an
        /// empty string when none matches.
        /// </summary>
        public string GetModelNumberType(string strModelNumber)
        {
            foreach (ProductIdentifier productIdentifier in m_ModelTieringHOption.ProductIdentifiers)
            {
                if (!productIdentifier.ProductIdentifierNames.Any(x => x.name == "SupportedFPSOptions"))
                {
                    foreach (Model currModelNo in productIdentifier.Models)
                    {
                        if (currModelNo.name == strModelNumber)
                            return currModelNo.type;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Rebuilds and evaluates the full available-option list on every call.
        /// </summary>
        public bool IsOptionAvailableForModel(string strOptionName)
        {
            return GetAvailableOptionForModel().Contains(strOptionName);
        }

        /// <summary>
        /// returns all the options whose condition evaluates to true
        /// </summary>
        /// <returns></returns>
        public List<string> GetAvailableOptionForModel()
        {
            // Options with an empty condition are never included. Options that appear more than
            // once by name are added once, the first time their condition is true.
            List<string> availableOptions = new List<string>();

            foreach (Option curOption in m_ModelTieringHOption.HOptions)
            {                
                if (!string.IsNullOrEmpty(curOption.FullCondition))
                {
                    if (!availableOptions.Contains(curOption.name) && m_modelTieringData.EvaluateOptions(curOption.FullCondition))
                    {
                        availableOptions.Add(curOption.name);
                    }
                }
            }
            return availableOptions;
        }

        /// <summary>
        /// returns all the options supported by the current version
        /// </summary>
        /// <returns></returns>
        public HashSet<string> GetAvailableOptionForSupportedVersion()
        {
            // An option with no version condition is always included. A name already added is
            // skipped without evaluation, but a later entry with the same name can still add it if
            // an earlier one failed.
            HashSet<string> availableOptions = new HashSet<string>();

            foreach (Option curOption in m_ModelTieringHOption.HOptions)
            {
                if (availableOptions.Contains(curOption.name))
                    continue;

                if (string.IsNullOrEmpty(curOption.vercondition))
                {
                    availableOptions.Add(curOption.name);
                }
                else if (m_modelTieringData.EvaluateOptions(curOption.vercondition))
                {
                    availableOptions.Add(curOption.name);
                }
            }
            return availableOptions;
        }
        #endregion
    }
}
