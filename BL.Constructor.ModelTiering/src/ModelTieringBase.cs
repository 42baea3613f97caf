/*
 * Applies model-tiering settings to a tree of record sets and fields: defaults, value-list
 * visibility, numeric ranges, record counts and tiered-out flags. Before reading the engine's
 * ModelTieringData, a caller must load the current node's settings through GetFieldMTFData or
 * GetRecsetTieringData. ProcessFieldInternal drives a field through ProcessStructureField and then
 * HandleNewAndResetFieldValueToDefault. ProcessRecset loads one record set's data, then sets its
 * counts, tiered-out state and default records. Derived classes supply the PAC type and per-record
 * defaults, and can override empty hooks that run at fixed points in these sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Core.Interface;
using BL.Constructor.Interface;
using BL.Constructor.Attribute;
using BL.Constructor.ModelTiering.Engine;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Utility;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonLib;
using System.Globalization;

namespace BL.Constructor.ModelTiering
{
    /// <summary>
    /// Its state is the action type, the no-MVO switch and the engine; every step reads the
    /// settings that the engine loaded most recently.
    /// </summary>
    public abstract class ModelTieringBase
    {
        /// <summary>
        /// When true, the MTF visibility flag does not tier out fields, and ProcessRecset adds no
        /// records to ForTieredOut record sets.
        /// </summary>
        protected bool isNoMVO;
        /// <summary>
        /// Selects the new, clone and reset paths in HandleNewAndResetFieldValueToDefault,
        /// ProcessFieldAttributes and AppendDefaultRecords.
        /// </summary>
        protected ActionTypes actionType;
        /// <summary>
        /// Its ModelTieringData is overwritten by each GetFieldTieringData or GetRecsetTieringData
        /// call, so every read belongs to the node loaded last.
        /// </summary>
        protected CModelTieringEngine mte;
        /// <summary>
        /// Picks the BLAttrService and MVOHandler instances, and gates PAC-specific rules such as
        /// the duplicate-name check in GetFieldMTFData.
        /// </summary>
        protected abstract PACType CurPac
        {
            get;
        }
        /// <summary>
        /// Called by HandleNewAndResetFieldValueToDefault for NewRadio, and for virtual fields on
        /// the CSA PAC during a reset or new-model action.
        /// </summary>
        protected abstract void ProcessDefaultValuesPerRecord(IField blField);

        /// <summary>
        /// Used as a bit mask: a node belongs to the current family when its ResideProductFamily
        /// shares a bit with this value.
        /// </summary>
        protected ProductFamily ProductFamily
        {
            get;
            set;
        }

        /// <summary>
        /// A node counts as a structure node when its full name contains the "%d" placeholder; all
        /// other nodes are treated as normal.
        /// </summary>
        protected bool IsStructureNode(INode blNode)
        {
            if (blNode.FullName.Contains("%d"))
                return true;
            else
                return false;
        }


        #region Sub Module
        /// <summary>
        /// DefaultVersion on either bound leaves that side open. With start at default and end 3,
        /// any version up to 3 passes. With both at default, every version passes. With both set,
        /// the version must lie inside the closed range.
        /// </summary>
        protected bool CheckVerionInRange(BLVersion version, BLVersion startVer, BLVersion endVer)
        {
            if (startVer.version == BLVersion.DefaultVersion && endVer.version != BLVersion.DefaultVersion && version <= endVer)
            {
                return true;
            }
            if (startVer.version != BLVersion.DefaultVersion && endVer.version == BLVersion.DefaultVersion && version >= startVer)
            {
                return true;
            }
            if (startVer.version == BLVersion.DefaultVersion && endVer.version == BLVersion.DefaultVersion)
            {
                return true;
            }
            if (startVer.version != BLVersion.DefaultVersion && endVer.version != BLVersion.DefaultVersion && version >= startVer && version <= endVer)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Field's Default Value Related Function


        /// <summary>
        /// Writes strValue to Value, Default or both, depending on the two flags. The first
        /// matching branch wins, so a field that is both a ref and a string field takes the ref
        /// path. Values are parsed with TryParseEx for the field's type.
        /// </summary>
        protected void SetFieldValue(IField blField, string strValue, bool bSetValue, bool bSetDefaultValue)
        {
            //For structure node, Value will be set from UI, so here we just skip value setting for them.
            //But Default is important for structure node, should set from MTF file.              
            bool isStructureItem = IsStructureNode(blField);
            // Setting Value is turned off here, before the key-field check, so a structure field
            // can only ever receive Default.
            if (isStructureItem)
            {
                bSetValue = false;
            }

            // For key fields, the field's own formatted key value replaces the incoming string, so
            // strValue is ignored for Value and the same text goes to Default.
            if (blField.IsKeyField && !isStructureItem)
            {
                if (bSetValue)
                {
                    if (blField is IStrField)
                    {
                        strValue = (blField as IStrField).GetFormattedKeyFieldValue();
                    }
                    else if (blField is IIntegerField)
                    {
                        // The integer key is turned into invariant-culture text so the parse below
                        // reads it back the same way.
                        strValue = (blField as IIntegerField).GetFormattedKeyFieldValue().ToString(CultureInfo.InvariantCulture);
                    }
                }
            }

            if (blField is IBoolField)
            {
                IBoolField boolField = blField as IBoolField;
                if (bSetValue)
                {
                    boolField.Value = strValue.TryParseEx<bool>();
                }
                if (bSetDefaultValue)
                {
                    boolField.Default = strValue.TryParseEx<bool>();
                }
            }
            else if (blField is IListField)
            {
                IListField listField = blField as IListField;
                if (bSetValue)
                {
                    listField.Value = strValue;
                }
                if (bSetDefaultValue)
                {
                    listField.Default = strValue;
                }
            }
            else if (blField is INumericField)
            {
                if (blField is IIntegerField)
                {
                    IIntegerField intField = blField as IIntegerField;
                    if (bSetValue)
                    {
                        intField.Value = strValue.TryParseEx<int>();
                    }
                    if (bSetDefaultValue)
                    {
                        intField.Default = strValue.TryParseEx<int>();
                    }
                }
                else if (blField is IDecimalField)
                {
                    IDecimalField decField = blField as IDecimalField;
                    if (bSetValue)
                    {
                        decField.Value = strValue.TryParseEx<decimal>();
                    }
                    if (bSetDefaultValue)
                    {
                        decField.Default = strValue.TryParseEx<decimal>();
                    }
                }
            }
            else if (blField is IRefField)
            {
                IRefField refField = blField as IRefField;
                // A global ref field is left alone: neither Value nor Default is written.
                if (refField.GlobalRefer)
                {
                    return;
                }
                if (bSetValue)
                {
                    refField.Value = strValue;
                }
                if (bSetDefaultValue)
                {
                    refField.Default = strValue;
                }
            }
            else if (blField is IStrField)
            {
                IStrField strField = blField as IStrField;
                if (bSetValue)
                {
                    strField.Value = strValue;
                }
                if (bSetDefaultValue)
                {
                    strField.Default = strValue;
                }
            }
        }

        protected virtual void SetFieldIsMVODynamic(IField blField)
        {
        }

        /// <summary>
        /// Only structure fields with a per-record map get this. Outer keys are record numbers and
        /// inner keys are positions, both 1-based in the map and shifted to 0-based here.
        /// </summary>
        protected void SetDefaultValuePerRecords(IField blField, Dictionary<int, Dictionary<int, string>> defaultValuesPerRecords)
        {
            if (defaultValuesPerRecords == null || !IsStructureNode(blField))
            {
                return;
            }

            // Offline group record sets get no per-record defaults.
            if (blField.Document.DocMode == DocMode.eOffline && blField.Parent.RecSet.RecSetType == SetType.eGroup)
            {
                return;
            }

            var docMode = blField.Document.DocMode;
            var parentRecordSetType = blField.Parent.RecSet.RecSetType;

            List<DefaultValuePerRecordObj> dvPerRecordlst = new List<DefaultValuePerRecordObj>();
            foreach (var perRecordDic in defaultValuesPerRecords)
            {
                DefaultValuePerRecordObj dvObj = new DefaultValuePerRecordObj();
                dvObj.DefaultValues = new Dictionary<int, string>();

                // Example for an online document whose parent set is not embedded: key 2 with
                // {1:"A",3:"B"} gives TopRecordNumber 1 and DefaultValues {0:"A",2:"B"}. In every
                // other case TopRecordNumber is -1.
                if (docMode == DocMode.eOnline && (parentRecordSetType != SetType.eEmbed))
                {
                    dvObj.TopRecordNumber = perRecordDic.Key - 1;
                }
                else
                {
                    dvObj.TopRecordNumber = -1;
                }

                foreach (var item in perRecordDic.Value)
                {
                    // Add throws if two inner keys map to the same position.
                    dvObj.DefaultValues.Add(item.Key - 1, item.Value.ToString());
                }
                dvPerRecordlst.Add(dvObj);
            }
            blField.DefaultValuePerRecords = dvPerRecordlst;
        }

        /// <summary>
        /// List fields use their choice map and ref fields use their prepend list. Any other field
        /// type, or an empty list, is left unchanged.
        /// </summary>
        protected virtual void ProcessFieldValueList(IField blField)
        {
            IList<KeyValuePair<int, ValueChoiceInfo>> lstFieldValue = null;
            //Need to build the visibility of value list first, if field is listField
            //For like refFiled, CPS does not have such control, skip it.
            if (blField is IListField)
            {
                lstFieldValue = (blField as IListField).ValueChoiceMap;
            }
            else if (blField is IRefField)
            {
                lstFieldValue = (blField as IRefField).PrependKeyValueList;
            }
            if (lstFieldValue != null
                && lstFieldValue.Count > 0)
            {
                // Every choice is made visible first, so entries the MTF does not mention stay
                // visible.
                foreach (var item in lstFieldValue)
                {
                    item.Value.Visibility = true;
                }

                // In offline documents every choice keeps the visibility set above.
                if (blField.Document.DocMode != DocMode.eOffline)
                {
                    if (mte.ModelTieringData.ValueList.Count > 0)
                    {
                        foreach (var item in lstFieldValue)
                        {
                            if (mte.ModelTieringData.ValueList.ContainsKey(item.Value.Name))
                            {
                                item.Value.Visibility = mte.ModelTieringData.ValueList[item.Value.Name];
                            }
                        }
                    }
                }

                // Each ValueListCPValue entry replaces the key of the choice with the same name
                // and keeps its info. For example, "X"→5 turns (2, X) into (5, X). Names with no
                // matching choice are skipped.
                foreach (var item in mte.ModelTieringData.ValueListCPValue)
                {
                    // The search runs on a copy made on each pass, but the write goes into the
                    // field's list itself.
                    int index = lstFieldValue.ToList().FindIndex(t => t.Value.Name == item.Key);
                    if (index < 0)
                    {
                        continue;
                    }
                    lstFieldValue[index] = new KeyValuePair<int, ValueChoiceInfo>(item.Value, lstFieldValue[index].Value);
                }

            }
        }
        #endregion 

        #region Field's Attribute Related Functions

        /// <summary>
        /// Sets Default (never Value), numeric ranges and string MaxLength from the loaded MTF
        /// data, falling back to the field attribute. Offline documents get none of this.
        /// </summary>
        protected void ProcessFieldAttributes(IField blField, bool processVirtual)
        {
            if (blField.Document.DocMode == DocMode.eOffline)
            {
                return;
            }
            //CPS 2.10 ft.67955.cloning radio MASTER influence d_ModelVirtualRadioModel's default value issues
            //Also we need skip the default value setting for virtual fields under virtual recordset "VirtualRadioModel" and "VirtualRadioOptions"
            //radios MANDATORY fields should have a default value be the same as the MODEL field default value   
            if (!processVirtual && !mte.ModelTieringData.IsContainResetToDefaultNode && actionType != ActionTypes.NewRadio)
            {
                if (blField.RecSet.Name == "VirtualRadioModel" || blField.RecSet.Name == "VirtualRadioOptions")
                {
                    return;
                }
            }

            // May return null. The default and MaxLength paths allow for that, but the range
            // helpers below need it whenever the MTF data has no range or step.
            CPField fieldAttribute = BLAttrService.Instance(CurPac).GetFieldAttribute(blField.RecSet.Name, blField.Name);

            // Get the default value.
            if (mte.ModelTieringData.DefaultValue != null)
            {
                SetFieldValue(blField, mte.ModelTieringData.DefaultValue, false, true);
            }
            else if (fieldAttribute != null)
            {
                //For some fields which have prepend items in the front of valuelist.
                //need to refer the first item in the field
                string strDefault = fieldAttribute.DefaultValue;
                // With ForceReferToFirst, the default is the number of prepend items for the
                // highest supported release, as invariant text. Two prepend items give "2"; no
                // prepend strings give "0".
                if(fieldAttribute.ForceReferToFirst)
                {
                    string maxSupportedFullVer = new MVOHandler(CurPac).GetMaxSupportedReleaseVersion();
                    if(string.IsNullOrEmpty(fieldAttribute.PrependStrings))
                    {
                        strDefault = "0";
                    }
                    else
                    {
                        strDefault = ChoiceMapHelper<int>.GetInstance(maxSupportedFullVer).GetPrependItems(CurPac,fieldAttribute.PrependStrings).Count.ToString(CultureInfo.InvariantCulture);
                    }
                }
                SetFieldValue(blField, strDefault, false, true);
            }
            // Set the range.
            if (blField is IIntegerField)
            {
                int[][] rangeSection = GetRangeFieldSection<int>(fieldAttribute);
                int step = GetRangeFieldStep<int>(fieldAttribute);
                (blField as IIntegerField).SetFieldRange(rangeSection, step);
            }
            else if (blField is IDecimalField)
            {
                decimal[][] rangeSection = GetRangeFieldSection<decimal>(fieldAttribute);
                decimal step = this.GetRangeFieldStep<decimal>(fieldAttribute);
                (blField as IDecimalField).SetFieldRange(rangeSection, step);
            }
            else if (blField is IStrField)
            {
                IStrField strField = blField as IStrField;
                // A negative MaxLength in the MTF data means it is not set, so the attribute's
                // MaxLength is used instead.
                if (mte.ModelTieringData.MaxLength >= 0)
                {
                    strField.MaxLength = mte.ModelTieringData.MaxLength;
                }
                else if (fieldAttribute != null)
                {
                    strField.MaxLength = fieldAttribute.MaxLength;
                }
            }
        }

        /// <summary>
        /// The MTF StepValue wins over the attribute's Step. When neither source exists, an
        /// exception is thrown and the field's processing fails.
        /// </summary>
        private T GetRangeFieldStep<T> (CPField fieldAttribute) where T : struct
        {
            T step;
            if (!string.IsNullOrEmpty(mte.ModelTieringData.StepValue))
            {
                step = mte.ModelTieringData.StepValue.TryParseEx<T>();
            }
            else if (fieldAttribute != null)
            {
                step = fieldAttribute.Step.TryParseEx<T>();
            }
            else
            {
                throw new Exception("Field attribute definition error.");
            }

            return step;
        }

        /// <summary>
        /// When the MTF data lists range pairs, each pair becomes one [min, max] section. Otherwise
        /// the attribute's sections are used, and MinValue and MaxValue override only the first
        /// section. For example, MinValue "10" sets section 0's lower bound to 10.
        /// </summary>
        private T[][] GetRangeFieldSection<T>(CPField fieldAttribute) where T : struct
        {
            T[][] rangeSection;
            if (mte.ModelTieringData.RangeSections.Count > 0)
            {
                rangeSection = new T[mte.ModelTieringData.RangeSections.Count][];
                var i = 0;
                foreach (KeyValuePair<double, double> pair in mte.ModelTieringData.RangeSections)
                {
                    // RangeSections is keyed by the lower bound, so each pair's Key is the min and
                    // its Value is the max.
                    rangeSection[i] = new[] {pair.Key.TryParseEx<T>(), pair.Value.TryParseEx<T>()};
                    i++;
                }
            }
            else
            {
                rangeSection = fieldAttribute.GetRangeSection<T>();
                if (!string.IsNullOrEmpty(mte.ModelTieringData.MinValue))
                {
                    rangeSection[0][0] = mte.ModelTieringData.MinValue.TryParseEx<T>();
                }
                if (!string.IsNullOrEmpty(mte.ModelTieringData.MaxValue))
                {
                    rangeSection[0][1] = mte.ModelTieringData.MaxValue.TryParseEx<T>();
                }
            }
            return rangeSection;
        }
        #endregion

        #region RecordSet's Related Function
        /// <summary>
        /// A negative MTF count means it is not set, and the record set keeps its current value.
        /// MaxNum is applied first because the pool fallbacks read it.
        /// </summary>
        private void ProcessRecsetNumber(IRecSet blRecset)
        {
            if (mte.ModelTieringData.MaxRecords >= 0)
            {
                blRecset.MaxNum = mte.ModelTieringData.MaxRecords;
            }
            if (mte.ModelTieringData.MaxPoolRecords >= 0)
            {
                blRecset.MaxPoolNum = mte.ModelTieringData.MaxPoolRecords;
            }
            else
            {
                // With no pool size given, a group set uses its own MaxNum, and any other set uses
                // the product of MaxNum values up its ancestor chain.
                if (blRecset.RecSetType == SetType.eGroup)
                {
                    blRecset.MaxPoolNum = blRecset.MaxNum;
                }
                else
                {
                    blRecset.MaxPoolNum = CalculateMaxPoolNumberByParents(blRecset);
                }
            }
            if (mte.ModelTieringData.MinRecords >= 0)
            {
                blRecset.MinNum = mte.ModelTieringData.MinRecords;
            }
            if (mte.ModelTieringData.DefaultRecords >= 0)
            {
                blRecset.DefaultNum = mte.ModelTieringData.DefaultRecords;
            }
        }

        /// <summary>
        /// Multiplies MaxNum from this record set upward, stopping before the set named "Configs"
        /// or at a null set. Example: MaxNum 4 under a parent with MaxNum 3 directly below Configs
        /// gives 12.
        /// </summary>
        private int CalculateMaxPoolNumberByParents(IRecSet blRecset)
        {
            int maxPoolNumber = 1;
            IRecSet tempRecSet = blRecset;
            while (tempRecSet != null && tempRecSet.Name != "Configs")
            {
                maxPoolNumber = maxPoolNumber * tempRecSet.MaxNum;
                tempRecSet = tempRecSet.Parent.RecSet;
            }
            return maxPoolNumber;
        }

        /// <summary>
        /// Loads a field's MTF data into the engine and returns true. It looks up the bare field
        /// name first and then "recset.field". When neither is tiered it returns false and loads
        /// nothing, so ModelTieringData still holds the previous node's data.
        /// </summary>
        protected bool GetFieldMTFData(string recsetName, string fieldName)
        {
            string fullFieldName = recsetName + "." + fieldName;
            if (!mte.TieredFields.Contains(fieldName) && !mte.TieredFields.Contains(fullFieldName))
            {
                return false;
            }
            // For the CPS PAC, a field listed under both forms is an error; on other PACs the bare
            // name wins.
            if (mte.TieredFields.Contains(fieldName) && mte.TieredFields.Contains(fullFieldName) && CurPac == PACType.CPS)
            {
                throw new Exception("MTF Definition Error.");
            }

            if (mte.TieredFields.Contains(fieldName))
            {
                mte.GetFieldTieringData(fieldName);
            }
            else
            {
                mte.GetFieldTieringData(fullFieldName);
            }
            return true;
        }
        #endregion

        #region StructurFieldEtcProcess
        /// <summary>
        /// Only structure fields are processed. A field with no MTF entry just inherits its record
        /// set's tiered-out flag. Otherwise the steps run in a fixed order, because later steps
        /// read flags set by earlier ones.
        /// </summary>
        protected void ProcessStructureField(IField blField, bool processVirtual)
        {
            if (!IsStructureNode(blField))
            {
                return;
            }
            (blField as INodeInternal).PossibleFamilyTieredOut = !(blField.ResideProductFamily == blField.Parent.Parent.ResideProductFamily);
             
            //For structure fields, need to process the recordset node itself, and corresponding fields node also.
            if (!GetFieldMTFData(blField.Parent.RecSet.Name, blField.Name))
            {
                //For InputCallAliasKey field, if parent is tiered out, then itself will be tired out
                blField.TieredOut = blField.TieredOut || blField.Parent.RecSet.TieredOut;
                //Need to skip processing for some normal fields if not found in MTF XML
                return;
            }
            //For structure field, need process resource based value like LCD string and ReferToName
            ProcessResourceStringField(blField);

            // In CPS mode no field is MVO-dynamic. Otherwise Force sets both flags, and Support
            // sets only IsMVODynamic.
            if(BLLContext.DefaultContext.IsCPSMode())
            {
                blField.IsForceMVODynamic = false;
                blField.IsMVODynamic = false;
            }
            else
            {
                blField.IsForceMVODynamic = mte.ModelTieringData.IsDefaultValueMVODynamic == MVODynamicType.Force;
                blField.IsMVODynamic = mte.ModelTieringData.IsDefaultValueMVODynamic == MVODynamicType.Support || mte.ModelTieringData.IsDefaultValueMVODynamic == MVODynamicType.Force;
            }

            (blField as INodeInternal).IsPotentialMVOStaticTieredOut = mte.ModelTieringData.HasVisiblity;
            (blField as INodeInternal).PossibleMVOTieredOutOnlyByOptions = mte.ModelTieringData.IsTieredByOptions;
            // This hook and the steps below run after the MVO flags are set, since
            // SetPossibleMVODefualtValueLst returns early unless IsMVODynamic is true.
            SetFieldIsMVODynamic(blField);
            SetDefaultValuePerRecords(blField, mte.ModelTieringData.DefaultValuesPerRecords);
            ProcessFieldTieredOut(blField);
            ProcessFieldValueList(blField);
            ProcessFieldAttributes(blField, processVirtual);
            SetPossibleMVODefualtValueLst(blField);
            StructureFieldFixup(blField);
        }

        private void CheckIsDefaultSensitiveIfTiredOut(IField blField)
        {
            if ((blField as INodeInternal).PossibleMVOTieredOutOnlyByOptions)
            {
                var dft = blField.IsDefaultSensitiveIfTieredOut;
            }
            if (!(blField as INodeInternal).PossibleMVOTieredOutOnlyByOptions && !blField.IsDefaultSensitiveIfTieredOut)
            {
                if (mte.ModelTieringData.FieldDefinition.Visibility != null)
                {
                    var cnt = mte.ModelTieringData.FieldDefinition.Visibility.IsVisible.Count;
                }
            }
        }

        /// <summary>
        /// Collects the distinct candidate defaults of an MVO-dynamic field: the MTF default values
        /// plus the attribute default, then every per-record and embedded-record value. First-seen
        /// order is kept.
        /// </summary>
        protected void SetPossibleMVODefualtValueLst(IField blField)
        {
            if (!blField.IsMVODynamic)
                return;
            Field fieldDefinition = mte.ModelTieringData.FieldDefinition;
            if (fieldDefinition == null)
                return;
            List<string> possibleMVODefaultValuesLst = new List<string>();
            // The attribute default is only added when the MTF lists plain default values;
            // per-record values alone do not bring it in.
            if (fieldDefinition.DefaultValues != null && fieldDefinition.DefaultValues.DefaultValue != null && fieldDefinition.DefaultValues.DefaultValue.Count > 0)
            {
                possibleMVODefaultValuesLst = fieldDefinition.DefaultValues.DefaultValue.Select(t => t.Value).Distinct().ToList();
                CPField cpField = BLAttrService.Instance(CurPac).GetFieldAttribute(blField.RecSet.Name, blField.Name);

                if (cpField != null)
                {
                    if (!possibleMVODefaultValuesLst.Contains(cpField.DefaultValue))
                        possibleMVODefaultValuesLst.Add(cpField.DefaultValue);
                }
            }

            if (fieldDefinition.DefaultValuePerRecords != null
                && fieldDefinition.DefaultValuePerRecords.DefaultValuePerRecord != null
                && fieldDefinition.DefaultValuePerRecords.DefaultValuePerRecord.Record != null
                && fieldDefinition.DefaultValuePerRecords.DefaultValuePerRecord.Record.Count > 0)
            {
                // Embedded-record values of a record are added before that record's own values.
                foreach (Record record in fieldDefinition.DefaultValuePerRecords.DefaultValuePerRecord.Record)
                {
                    foreach (EmbeddedRecord embeddedRecord in record.EmbeddedRecord)
                    {
                        foreach (MTFSetting setting in embeddedRecord.DefaultValueEmbeddedRecord)
                        {
                            if (!possibleMVODefaultValuesLst.Contains(setting.Value))
                                possibleMVODefaultValuesLst.Add(setting.Value);
                        }
                    }
                    foreach (MTFSetting setting in record.DefaultValueRecord)
                    {
                        if (!possibleMVODefaultValuesLst.Contains(setting.Value))
                            possibleMVODefaultValuesLst.Add(setting.Value);
                    }
                }
            }
            blField.PossibleMVODefaultValueList = possibleMVODefaultValuesLst;
        }
        /// <summary>
        /// Only acts on NewRadio, NewRecords and NewFile. For a real field under NewRecords or
        /// NewFile, nothing below applies, and the method returns without change.
        /// </summary>
        protected void HandleNewAndResetFieldValueToDefault(IField blField)
        {
            if (actionType != ActionTypes.NewRadio && actionType != ActionTypes.NewRecords && actionType != ActionTypes.NewFile)
            {
                return;
            }

            // The MTF data is loaded again here because ProcessStructureField may have loaded
            // another node's data, or none for non-structure fields.
            if (actionType == ActionTypes.NewRadio || (blField as INode).IsVirtual)
            {
                if (!GetFieldMTFData(blField.Parent.RecSet.Name, blField.Name))
                {
                    return;
                }
            }
            //IMPORTANT NOTES:1. This is for virtual fields only
            //                2. For real fields, CPS will handle by default filter without Resettodefault, E.g. SetDefalutValuePerRecord case for realfield E.g all the in CH DLES command default value setting
            if ((blField as INode).IsVirtual && CurPac == PACType.CSA)
            {
                //ResetToDefault == 1 means the action "reset to default click"
                //ResetToDefault == 3 means new file to create a new model by system
                if (mte.ModelTieringData.ResetToDefault == (int)ResetDefaultType.ResetToDefaultClicked
                    || mte.ModelTieringData.ResetToDefault == (int)ResetDefaultType.NewFileToCreateNewModel)
                {
                    // Sets both Value and Default. When DefaultValue is null,
                    // ProcessFieldAttributes has already set the attribute default.
                    if (mte.ModelTieringData.DefaultValue != null) //If it's null, use attribute in ProcessFieldAttribute...
                    {
                        SetFieldValue(blField, mte.ModelTieringData.DefaultValue, true, true);
                    }
                    ProcessDefaultValuesPerRecord(blField);
                }
            }

            // NewRadio always applies per-record defaults, whatever the PAC or whether the field
            // is virtual.
            if (actionType == ActionTypes.NewRadio)
            {
                ProcessDefaultValuesPerRecord(blField);
            }
        }
        /// <summary>
        /// Wraps any failure in a new exception that names the field and keeps the original as the
        /// inner exception.
        /// </summary>
        protected void ProcessFieldInternal(IField blField, bool processVirtual)
        {
            try
            {
                ProcessStructureField(blField, processVirtual);
                HandleNewAndResetFieldValueToDefault(blField);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "MTF field [{0}] process failed. {1}", blField.Name, ex.Message), ex);
            }
        }

        /// <summary>
        /// Empty hook. It runs last in ProcessStructureField, after the attributes and possible MVO
        /// defaults are set.
        /// </summary>
        protected virtual void StructureFieldFixup(IField blField)
        {
        }

        /// <summary>
        /// Empty hook, called after the field's MTF data has been loaded and before any MVO or
        /// tiering step.
        /// </summary>
        protected virtual void ProcessResourceStringField(IField blField)
        {
        }

        /// <summary>
        /// Resets TieredOut, then applies the first rule that matches: the parent record set is
        /// tiered out; no family bit is shared with ProductFamily; or, unless isNoMVO, the MTF
        /// marks the field not visible.
        /// </summary>
        private void ProcessFieldTieredOut(IField blField)
        {
            blField.TieredOut = false;
            //If parent node is tired out, child should be tired out also.
            if (blField.Parent.Parent != null && blField.Parent.Parent.TieredOut)
            {
                blField.TieredOut = true;
            }
            else if ((blField.ResideProductFamily & this.ProductFamily) == ProductFamily.Unknown)
            {
                //If field family does not include current pf, then it should be tired out.
                blField.TieredOut = true;
            }
            else if (!isNoMVO)
            {
                blField.TieredOut = !mte.ModelTieringData.IsVisible;
            }

            ProcessMasterFieldTieredOut(blField);
        }

        /// <summary>
        /// Empty hook that runs after the field's tiered-out rules, so an override sees the final
        /// flag.
        /// </summary>
        protected virtual void ProcessMasterFieldTieredOut(IField blField)
        {
        }

        #endregion

        /// <summary>
        /// Handles one record set: checks that it has MTF data, loads that data, then applies
        /// counts, tiered-out state and default records, in that order.
        /// </summary>
        protected void ProcessRecset(IRecSet blRecset)
        {
            try
            {
                //when the recordset exist in node tree, but has no component with the product family;
                //CPS could skip it, but cloneinner for familyrelated recordset and fileds should not
                bool bExistPF = (blRecset.ResideProductFamily & this.ProductFamily) != ProductFamily.Unknown;

                if (!mte.TieredRecordsets.Contains(blRecset.Name))
                {
                    // Record sets that are virtual, radio-specific or directly under the root may
                    // lack MTF data and are skipped. Any other record set without MTF data throws.
                    if (blRecset.IsVirtual || blRecset.Parent.IsTheRootNode() || blRecset.IsRadioSpecific)
                    {
                        return;
                    }
                    else
                    {
                        throw new Exception(string.Format(CultureInfo.InvariantCulture, "================Recset {0} MTF definition missing.", blRecset.Name));
                    }
                }

                // Every step below reads this record set's settings, so this load must come first.
                mte.GetRecsetTieringData(blRecset.Name); // Enclose the MTFSetting. Set the temporary value.

                // Get number value.
                ProcessRecsetNumber(blRecset);

                // A record set that shares no bit with the current family is forced tiered out,
                // and it gets no default records below.
                ProcessRecordsetTieredOut(blRecset, !bExistPF);

                if (bExistPF)
                {
                    AppendDefaultRecords(blRecset);
                }

                if (blRecset.RecSetNatureType == NatureType.ForTieredOut && !isNoMVO)//The 5th case
                {
                    // Appends records until TotalNum reaches DefaultRecords. If DefaultRecords is
                    // -1 or not above TotalNum, the loop does nothing.
                    for (int i = blRecset.TotalNum; i < mte.ModelTieringData.DefaultRecords; i++)
                    {
                        blRecset.AppendRecordWoChildSet().CreateRel = CreateRelationship.eCreateClass;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Tiered out by family or by MTF visibility; a visible embedded set is then checked
        /// against its parent. Overrides run in the same place in ProcessRecset.
        /// </summary>
        protected virtual void ProcessRecordsetTieredOut(IRecSet blRecset, bool familyTieredOut)
        {
            if (familyTieredOut)
            {
                blRecset.TieredOut = true;
                return;
            }
            blRecset.TieredOut = !mte.ModelTieringData.IsVisible;
            ProcessEmbeddedSetTieredOutbyParent(blRecset);
        }

        /// <summary>
        /// Can only turn TieredOut on: a visible embedded set follows its parent record set, and a
        /// set already tiered out is left as it is.
        /// </summary>
        protected void ProcessEmbeddedSetTieredOutbyParent(IRecSet blRecset)
        {
            if (!blRecset.TieredOut)
            {
                //For embedded set, if Parent is tiered out, I am tired out
                if (blRecset.RecSetType == SetType.eEmbed
                    && blRecset.Parent.Parent != null
                    && blRecset.Parent.Parent.TieredOut)
                {
                    blRecset.TieredOut = true;
                }
                return;
            }
            return;
        }

        /// <summary>
        /// Adds persistent records for new-radio, clone-radio, reset-to-default and new-model
        /// actions. Structure record sets, and sets with hidden or label visibility, are skipped.
        /// </summary>
        private void AppendDefaultRecords(IRecSet blRecset)
        {
            if (IsStructureNode(blRecset))
            {
                ///For structure node, AppendDeafultCount has been handled already in 1) default filter process set default value method 2) Filter Serivce..
                ///here only to fix the others behavior ...
                ///Pls note, the LoaderheightStructure tiering case does not have TTF.xml recordset part, need more consideration ...
                return;
            }
            //if "RecordsetVisibility" is Lable or Hidden, we should not create default records for the recordset
            if (mte.ModelTieringData.ConditionTypes.ContainsKey("RecordsetVisibility"))
            {
                if (mte.ModelTieringData.ConditionTypes["RecordsetVisibility"] == ConditionType.HIDDEN
                    || mte.ModelTieringData.ConditionTypes["RecordsetVisibility"] == ConditionType.LABEL)
                {
                    return;
                }
            }
            if (actionType == ActionTypes.NewRadio
                || actionType == ActionTypes.CloneRadio
                || mte.ModelTieringData.ResetToDefault == (int)ResetDefaultType.ResetToDefaultClicked
                || mte.ModelTieringData.ResetToDefault == (int)ResetDefaultType.NewFileToCreateNewModel)
            {
                int newRecNum = -1;
                if (mte.ModelTieringData.NewRecordPerRecord.Count > 0)
                {
                    //Handle the per record definition for the new record
                    IRecord tempParent = blRecset.Parent as IRecord;

                    // NewRecordPerRecord is keyed by the parent record's 1-based number, so a
                    // parent with RecNum 0 looks up key 1.
                    if (tempParent != null && mte.ModelTieringData.NewRecordPerRecord.ContainsKey(tempParent.RecNum + 1))
                    {
                        newRecNum = mte.ModelTieringData.NewRecordPerRecord[tempParent.RecNum + 1];
                    }

                }
                // Clone uses DefaultRecords. Other actions use NewRecords when it is not negative,
                // else DefaultRecords.
                if (newRecNum < 0)
                {
                    if (actionType == ActionTypes.CloneRadio)
                    {
                        newRecNum = mte.ModelTieringData.DefaultRecords;
                    }
                    else
                    {
                        newRecNum = mte.ModelTieringData.NewRecords >= 0
                            ? mte.ModelTieringData.NewRecords
                            : mte.ModelTieringData.DefaultRecords;
                    }
                }

                // With no count resolved (-1), one persistent record is appended. The diff below
                // is then negative and adds nothing more.
                if (newRecNum == -1)
                {
                    blRecset.AppendRecordWoChildSet().CreateRel = CreateRelationship.ePersistent;
                }


                //if in new file mode, newRecNum is less than the exist recordset recNum (6.3 in MCP have this issue)
                //we should also create the default record for the new file, otherwise the CPS screen is not fit

                int diff = newRecNum - blRecset.TotalNum;

                // Only tops up: with newRecNum 3 and TotalNum 1, two records are appended. A set
                // with at least newRecNum records is left unchanged.
                if (diff > 0)
                {
                    for (int i = 0; i < diff; i++)
                    {
                        blRecset.AppendRecordWoChildSet().CreateRel = CreateRelationship.ePersistent;
                    }
                }
            }
        }

        /// <summary>
        /// Maps three fixed alias keys to whether productFamily equals their family. Add throws if
        /// aliasDic already holds any of them.
        /// </summary>
        protected void BuildCommonAliasDic(Dictionary<string, bool> aliasDic, ProductFamily productFamily)
        {
            aliasDic.Add("APX", (productFamily == ProductFamily.BlueCopper));
            aliasDic.Add("a_Phoneix", (productFamily == ProductFamily.Phoenix));
            aliasDic.Add("DENALI", (productFamily == ProductFamily.DENALI));
        }

        /// <summary>
        /// Builds MTF data for each recset/field pair, keyed "recset.field". It uses the MTF
        /// default when one exists and is not empty, else the attribute default. Visibility comes
        /// from the family, then the MTF, then the attribute.
        /// </summary>
        protected Dictionary<string, MTFData> GetMTFDataInCurrentMVO(Dictionary<string, string> fieldsName)
        {
            Dictionary<string, MTFData> retMtfData = new Dictionary<string, MTFData>();
            foreach (var item in fieldsName)
            {
                MTFData mtfData = new MTFData();
                CPField fieldAttribute = BLAttrService.Instance(CurPac).GetFieldAttribute(item.Key, item.Value);
                // Each GetFieldMTFData call reloads the engine's data, so DefaultValue and
                // IsVisible are read right after a load for this pair.
                if (!GetFieldMTFData(item.Key,item.Value) || string.IsNullOrEmpty(mte.ModelTieringData.DefaultValue))
                {
                    mtfData.DefaultValue = fieldAttribute != null ? fieldAttribute.DefaultValue : null;
                }
                else
                {
                    mtfData.DefaultValue = mte.ModelTieringData.DefaultValue;
                }

                // An attribute family of 0 counts as fitting every family. A non-zero family
                // sharing no bit with ProductFamily is tiered out and hidden.
                if (fieldAttribute != null && fieldAttribute.ProductFamily != (int)ProductFamily.Unknown
                    && (fieldAttribute.ProductFamily & (int)ProductFamily) == (int)ProductFamily.Unknown)
                {
                    mtfData.TieredOut = true;
                    mtfData.Visibility = false;
                }
                else
                {
                    if (!GetFieldMTFData(item.Key,item.Value))
                    {
                        // Without MTF data, visibility comes from the attribute, and a missing
                        // attribute means not visible.
                        mtfData.Visibility = fieldAttribute != null && fieldAttribute.Visible;
                    }
                    else
                    {
                        mtfData.TieredOut = !mte.ModelTieringData.IsVisible;
                        mtfData.Visibility = mte.ModelTieringData.IsVisible;
                    }
                }
                retMtfData.Add(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", item.Key, item.Value), mtfData);
            }
            return retMtfData;
        }



        /// <summary>
        /// Returns each record set's MTF MinRecords, which is -1 when the MTF sets none. Each name
        /// is loaded into the engine in turn, replacing its current data, and a repeated name
        /// throws on Add.
        /// </summary>
        public Dictionary<string, int> GetRecsetNumber(List<string> recsetName)
        {
            Dictionary<string, int> retRecsetMinNum = new Dictionary<string, int>();
            foreach (var item in recsetName)
            {
                mte.GetRecsetTieringData(item);
                retRecsetMinNum.Add(item, mte.ModelTieringData.MinRecords);
            }
            return retRecsetMinNum;
        }
    }
}
