namespace BL.Core
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using Pritatro.Common.CustomException;
    using BL.Core.Interface;
    using BL.Utility;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Text.RegularExpressions;


    /// <summary>
    /// ReferField 
    /// </summary>
    [DataContract(IsReference = true)]
    [Serializable]
    public class BLRefField :
        BLField<string>,
        IRefField
    {
        #region constructors and destructor

        #region data members


        private static readonly string[] EmptyChoices = new string[0];
        internal IRecord selRecord;
        [DataMember]
        private string _curRefSetType = string.Empty;

        [DataMember]
        private BLRecSet _internalCurRefSet;
        [DataMember]
        protected BLReferFieldConstData BLReferFieldInternal = new BLReferFieldConstData();

        private static Regex regex = new Regex("^[0-9]\\d*$");
        #endregion data members

        public BLRefField()
        {
        }
        #endregion constructors and destructor

        #region Public method
        /// <summary>
        /// Indicate if Refer Pool mechanism can be activated for Refer Field
        /// </summary>
        public bool IsRerferPool
        {
            get
            {
                if (GlobalRefer)
                {
                    return true;
                }

                if (Document.DocMode == DocMode.PolicyManager)
                {
                    //only single table - resolution fix.
                    if ((AvaiRefSetTypeLst != null)
                        && (AvaiRefSetTypeLst.Count == 1)
                        && (TopRecSet as IRecSetInternal).IsContainsRecset(AvaiRefSetTypeLst[0]))
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Get and Set cur refer RecSet type
        /// </summary>
        public string CurReferSetType
        {
            get
            {
                if (!InternalValue.IsUnqiueRecordIdentifier())
                {
                    return string.Empty;
                }

                CheckPropertyOfCurReferSetTypeUponSelRecordReady(this, _curRefSetType);
                if (AvaiRefSetTypeLstOriginal.Count == 1)
                {
                    return AvaiRefSetTypeLstOriginal[0];
                }

                return _curRefSetType;
            }

            set
            {
                _curRefSetType = value;
            }
        }

        private static void CheckPropertyOfCurReferSetTypeUponSelRecordReady(IRefField refField, string curRefSetType)
        {
            if (string.IsNullOrEmpty(curRefSetType))
            {
                throw new CommonException(
                                CommonErrorCode.Globle_BC3005,
                                string.Format(CultureInfo.InvariantCulture, " [ConsChecking - BC3005]  {0} Cur refer set type is null", (refField as INode).FullRelPath));
            }
        }

        /// <summary>
        /// Gets the rec set path.
        /// </summary>
        /// <value>
        /// The rec set path.
        /// </value>
        public string RecSetPath
        {
            get
            {
                if (this.RelationshipType == ReferRelationshipType.Fixed)
                {
                    string tReferSetName = string.Empty;
                    return GetFixedReferRecSetPath(out tReferSetName);
                }

                if (this.RelationshipType == ReferRelationshipType.Master)
                {
                    return MasterReferRecSetPath;
                }

                if (this.RelationshipType == ReferRelationshipType.MultipleTable)
                {
                    IList<string> setTypes = AvaiRefSetTypeLstOriginal;
                    foreach (string tt in setTypes)
                    {
                        string r = GetReferSetPath(tt);
                        if (!string.IsNullOrEmpty(r))
                        {
                            return r;
                        }
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the master refer rec set path.
        /// </summary>
        /// <value>
        /// The master refer rec set path.
        /// </value>
        public string MasterReferRecSetPath
        {
            get
            {
                string refSetName = string.Empty;
                string path = GetFixedReferRecSetPath(out refSetName);
                if (!string.IsNullOrEmpty(path))
                {
                    if (this.MasterFieldPath != null)
                    {
                        IRecord selRecord = GetMasterFieldReferRecord();
                        if (selRecord == null)
                        {
                            return refSetName;
                        }

                        IRecSet tSet = selRecord.GetRecSetFromSelf(refSetName);
                        if (tSet != null)
                        {
                            return (tSet as BLNode).FullPath;
                        }

                        return refSetName;
                    }

                    CheckReferField_IfMasterFieldPath();
                }

                return string.Empty;
            }
        }

        private static void CheckReferField_IfMasterFieldPath()
        {
            throw new CommonException(
                            CommonErrorCode.Globle_BC3005,
                            string.Format(CultureInfo.InvariantCulture, "miss master field"));
        }

        /// <summary>
        /// get current ref set exist
        /// </summary>
        public bool RefSetAvailable
        {
            get
            {
                return CheckReferSetAvailable();
            }
        }

        /// <summary>
        /// reset refer to default value or none
        /// </summary>
        public void ResetReference(bool forceToDefault)
        {
            if (forceToDefault || this.ResetReferenceTo == "DEFAULT")
            {
                if (this.Default.ToString() != this.Value.ToString())
                {
                    if (CanReset())
                    {
                        this.Reset();
                    }
                    else
                    {
                        this.SetFieldValue(string.Empty);
                    }
                }
            }
            else if (this.ResetReferenceTo == "NULL")
            {
                this.SetFieldValue(string.Empty);
            }
        }

        private bool CheckReferSetAvailable()
        {
            if (RelationshipType == ReferRelationshipType.MultipleTable)
            {
                IList<string> setTypes = AvaiRefSetTypeLstOriginal;
                foreach (string t in setTypes)
                {
                    string referSetPath = GetReferSetPath(t);
                    INode node = GetNode(referSetPath);
                    if (node != null)
                    {
                        return true;
                    }
                }

                return false;
            }

            INode targetNode = GetNode(this.RecSetPath);
            if (targetNode == null)
            {
                return false;
            }

            if (targetNode is IRecSet)
            {
                if (((targetNode as BLRecSet).TotalNum == 0)
                    && ((targetNode as BLRecSet).RecSetType != SetType.ConstraintSet))
                {
                    return false;
                }

                if (this.internalCurRefSet != targetNode)
                {
                    this.internalCurRefSet = targetNode as BLRecSet;
                }

                return true;
            }

            // PC error,  xml is IsConstraintSet="false", but DBLoad will load it as constraint set
            LogManager.GetLogger("Core_Logger").Error(
             string.Format(CultureInfo.InvariantCulture, " [ElementChecking 3020]   field {0} refer incorrect refer path {1}", FullPath, (targetNode as BLNode).FullPath));

            return false;
        }

        /// <summary>
        /// Attaches to rec set.
        /// </summary>
        private void AttachToRecSet()
        {
            if (RelationshipType == ReferRelationshipType.Fixed)
            {
                string tReferSetName = null;
                BLRecSet tRecSet = GetNode(GetFixedReferRecSetPath(out tReferSetName)) as BLRecSet;
                this.internalCurRefSet = tRecSet;
            }
            else if (RelationshipType == ReferRelationshipType.Master)
            {
                BLRecSet tRecSet = GetNode(RecSetPath) as BLRecSet;
                if (tRecSet != this.internalCurRefSet || tRecSet == null)
                {
                    if (tRecSet == null)
                    {
                        selRecord = null;
                        IRefField tMasterField = MasterField;
                        if (tMasterField != null)
                        {
                            if (tMasterField.IsCurValuePrependValue
                                || ((AvaiRefSetTypeLstOriginal.Count > 1) && !AvaiRefSetTypeLst.Contains(_curRefSetType)))
                            {
                                DefaultValueSetterForSlaveField();
                            }
                        }
                    }

                    this.internalCurRefSet = tRecSet;
                }
            }
            else if (RelationshipType == ReferRelationshipType.MultipleTable)
            {
                // No need to absolutely attach to recset.
                BLRecSet recSetOfFind = null;
                if (selRecord == null)
                {
                    IRecord recOfOrignalRefInRecSet = FindReferRecordFromOrignalRecords(Value);
                    if (recOfOrignalRefInRecSet != null)
                    {
                        recSetOfFind = recOfOrignalRefInRecSet.RecSet as BLRecSet;
                    }
                }
                else
                {
                    recSetOfFind = selRecord.RecSet as BLRecSet;
                }

                this.internalCurRefSet = recSetOfFind;
            }
        }

        /// <summary>
        /// Sets the default value for referred record delete.
        /// </summary>
        /// <param name="recordUUID">The record UUID.</param>
        public void DefaultValueSetterForReferRecordDelete(string recordUUID)
        {
            if (this.InternalValue.IsUnqiueRecordIdentifier() && this.InternalValue == recordUUID)
            {
                this.Reset();
                if (this.InternalValue == recordUUID)
                {
                    this.Value = BLElementsConst.NoValidSelection.Key;
                }
            }
        }

        private void DefaultValueSetterForSlaveField()
        {
            if (!IsCurValuePrependValue && prependKeyValueList.Count > 0)
            {
                // default value to be validated
                if (PrependKeys.Contains(this._blFieldInternal.DefaultValue))
                {
                    Value = this._blFieldInternal.DefaultValue;
                    return;
                }

                LogManager.GetLogger("Core_Logger")
                .Error(
                       string.Format(CultureInfo.InvariantCulture, "[Element Checking - BC3010] {0}: Default value setting error", this.FullPath));
            }
        }

        private bool IfNeedToUpdateRecSet()
        {
            // RecSet: recset confirm for Resfix & masterfix & multitabel, recset might not confirm for masterfix
            //         because of the master field.
            // SelRecord: selRecord confirm for Resfix, selRecord might not confirm for masterfix & multitable
            //            because of the master field. Because selRecord might from different set.
            if (this.RelationshipType == ReferRelationshipType.Fixed)
            {
                if (internalCurRefSet == null)
                {
                    return true;
                }
            }
            else if (RelationshipType == ReferRelationshipType.Master)
            {
                return true;
            }
            else if (RelationshipType == ReferRelationshipType.MultipleTable)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is correct rec set accordingto cur state] [the specified dl rec set].
        /// </summary>
        /// <param name="dlRecSet">The dl rec set.</param>
        /// <returns>
        ///   <c>true</c> if [is correct rec set accordingto cur state] [the specified dl rec set]; otherwise, <c>false</c>.
        /// </returns>
        public bool CheckIfAccessRecSetCorrect(IRecSet dlRecSet)
        {
            if ((this.RelationshipType == ReferRelationshipType.Fixed) ||
                    this.RelationshipType == ReferRelationshipType.Master)
            {
                if (this.internalCurRefSet == dlRecSet)
                {
                    return true;
                }
            }
            else if (RelationshipType == ReferRelationshipType.MultipleTable)
            {
                return true;
            }

            return false;
        }

        private ReferRelationshipType RelationshipType
        {
            get
            {
                if (MasterFieldPath != null)
                {
                    return ReferRelationshipType.Master;
                }
                else if (AvaiRefSetTypeLstOriginal != null && AvaiRefSetTypeLstOriginal.Count > 1)
                {
                    return ReferRelationshipType.MultipleTable;
                }
                else
                {
                    return ReferRelationshipType.Fixed;
                }
            }
        }

        private IList<IRecord> GetAllAvaiRecords()
        {
            List<IRecord> reocrds = new List<IRecord>();
            if (!CheckReferSetAvailable())
            {
                return reocrds;
            }

            if (this.RelationshipType != ReferRelationshipType.MultipleTable)
            {
                if (this.internalCurRefSet == null)
                {
                    return reocrds;
                }
                return this.internalCurRefSet.Records;
            }
            else
            {
                foreach (string setType in AvaiRefSetTypeLst)
                {
                    string path = GetReferSetPath(setType);
                    BLRecSet recSet = GetNode(path) as BLRecSet;
                    if (recSet != null)
                    {
                        reocrds.AddRange(recSet.Records);
                    }
                }

                return reocrds;
            }
        }

        private IRecord FindReferRecordFromOrignalRecords(string uuid)
        {
            if (!CheckReferSetAvailable())
            {
                return null;
            }

            if (this.RelationshipType != ReferRelationshipType.MultipleTable)
            {
                if (this.internalCurRefSet == null)
                {
                    return null;
                }

                return this.internalCurRefSet.FindRecordByUuid(uuid);
            }
            else
            {
                foreach (string setType in AvaiRefSetTypeLstOriginal)
                {
                    string path = GetReferSetPath(setType);
                    BLRecSet recSet = GetNode(path) as BLRecSet;
                    if (recSet != null)
                    {
                        IRecord rec = recSet.FindRecordByUuid(uuid);
                        if (rec != null)
                        {
                            return rec;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// available refer RecSet Type List
        /// </summary>
        public IList<string> AvaiRefSetTypeLst
        {
            get
            {
                IList<string> myList = this.BLReferFieldInternal._AvaiRefSetTypeList;
                if (this.ConReferSetTypeList != null)
                {
                    this.CallConstraint(this.ConReferSetTypeList, "RefeSetTypeList", ref myList, ConstraintLevel.Critical);
                    if (myList == null)
                    {
                        return new List<string>();
                    }
                }
                return myList;
            }
        }

        /// <summary>
        /// Gets or sets the available referring set type list original.
        /// </summary>
        /// <value>
        /// The available referring set type list original.
        /// </value>
        public IList<string> AvaiRefSetTypeLstOriginal
        {
            get
            {
                return this.BLReferFieldInternal._AvaiRefSetTypeList;
            }

            set
            {
                this.BLReferFieldInternal._AvaiRefSetTypeList = value;
            }
        }

        /// <summary>
        /// Gets or sets GlobalRefer
        /// </summary>
        public bool GlobalRefer
        {
            get { return BLReferFieldInternal._GlobalRefer; }
            set { BLReferFieldInternal._GlobalRefer = value; }
        }

        /// <summary>
        /// Gets the coordinate  valid sel record constraint.
        /// </summary>
        [Constraint("Valid_Record")]
        public IList<ConsMethodInfo> ConValidSelRecord
        {
            get
            {
                return this.RetrieveMulitpleConsMethodInfo("Valid_Record");
            }
        }

        /// <summary>
        /// Gets the coordinate valid prepend value constraint.
        /// </summary>
        [Constraint("Valid_PrependValue")]
        public IList<ConsMethodInfo> ConValidPrependValue
        {
            get
            {
                return RetrieveMulitpleConsMethodInfo("Valid_PrependValue");
            }
        }

        /// <summary>
        /// Gets or sets the master field path.
        /// </summary>
        /// <value>
        /// The master field path.
        /// </value>
        public IList<string> MasterFieldPath
        {
            get
            {
                return this.BLReferFieldInternal._masterFieldPath;
            }

            set
            {
                this.BLReferFieldInternal._masterFieldPath = value;
            }
        }

        /// <summary>
        /// Gets the reference set type list constraint.
        /// </summary>
        [Constraint("RefeSetTypeList")]
        public ConsMethodInfo ConReferSetTypeList
        {
            get
            {
                return RetrieveSingleConsMethodFromMultiplePerDataContext("RefeSetTypeList");
            }
        }

        /// <summary>
        /// Gets or sets the reset reference to. <see cref="Boolean"/>.
        /// </summary>
        /// <value>
        /// The reset reference to.
        /// </value>
        public string ResetReferenceTo
        {
            get
            {
                return this.BLReferFieldInternal._resetReferenceTo;
            }

            set
            {
                this.BLReferFieldInternal._resetReferenceTo = value;
            }
        }

        /// <summary>
        /// Check if Current Value is not out of range and is applicable(in this region).
        /// Used to check in UnitReference Rule.
        /// </summary>
        /// <returns>True if Current Value is In Range else False.</returns>
        public override bool CheckIfInFixedRangeForInvalidField()
        {
            if (this.IsCurValueIsInvalidIndex && this.Document.DocMode == DocMode.PolicyManager && !this.Applicable)
            {
                return true;
            }

            return this.ValidateInternal();
        }

        #region IBLRecordSetRecordBind Members

        /// <summary>
        /// Gets All selectable records.
        /// Includes all the records that satisfy the SelectableRecord constraint.
        /// </summary>
        /// <returns>A list of records.</returns>
        public IList<IRecord> AllUISelectableRecords
        {
            get
            {
                return this.GetAllUISelectableRecords();
            }
        }
        #endregion IBLRecordSetRecordBind Members

        #region IBLRecordBind
        /// <summary>
        /// Validates the pre-pend item.
        /// Note: Used only for UI
        /// </summary>
        /// <param name="prependValue">The pre-pend value.</param>
        /// <returns>
        /// True if its valid else false.
        /// </returns>
        public bool UIValidatePrependItem(string prependValue)
        {
            if (prependValue == this.InternalValue)
            {
                return this.UIValid;
            }

            return !this.Applicable || this.ValidatePrependItem(prependValue);
        }

        /// <summary>
        /// Validates the available record.
        /// Used only for UI
        /// Note: This function would recognize the constraint of UI readwrite,
        /// but also more important is we asume that the client would have checked
        /// if the given record is applicable and statisifies the availablerecords restrictions
        /// using Valid_Selection and Valid_PrependValue.
        /// </summary>
        /// <param name="record">The record.</param>
        /// <returns>
        /// True if it's a valid record else false.
        /// </returns>
        public bool UIValidateAvailableRecord(IRecord record)
        {
            if (record == null)
            {
                return false;
            }

            if (record.UUID == this.InternalValue)
            {
                return this.UIValid;
            }

            return !this.Applicable || this.ValidateAvailableRecord(record);
        }
        #endregion IBLRecordBind

        private string[] GenerateChoicesIfRefUnav()
        {
            List<string> allChoice = new List<string>();
            if (prependKeyValueList.Count > 0)
            {  
                allChoice.AddRange(PrependKeys);
                if (!isCurValueSelRecodUnAvailable)
                    allChoice.Add(Value);
            }
            else if (!string.IsNullOrEmpty(Value))
            {
                allChoice.Add(Value);
            }

            return allChoice.ToArray();
        }

        private IList<string> GenerateAllChoiceItemPlusValue()
        {
            IList<IRecord> allRecords = GetAllAvaiRecords();
            IList<string> prependKeys = this.PrependKeys;
            List<string> allChoice = new List<string>();
            if (isCurValueSelRecodUnAvailable || IsCurValueIsInvalidIndex)
            {
                allChoice.Add(Value);
            }

            if (prependKeys.Count > 0)
            {
                allChoice.AddRange(prependKeys);
            }

            allChoice.AddRange(allRecords.Select(T => T.UUID));

            return allChoice;
        }

        private string[] GenerateChoices4RecordsPerInput(IList<IRecord> selRecords, IList<string> selprependList)
        {
            int count = selRecords.Count + selprependList.Count;

            string[] choices = new string[count];

            int index = 0;

            if (selprependList.Count > 0)
            {
                selprependList.CopyTo(choices, index);
                index += selprependList.Count;
            }

            for (int i = 0; i < selRecords.Count; i++)
            {
                choices[i + index] = selRecords[i].UUID;
            }

            return choices;
        }

        /// <summary>
        /// Gets all the available choice.
        /// </summary>
        private string[] AllChoices
        {
            get
            {
                if (!CheckReferSetAvailable())
                {
                    return GenerateChoicesIfRefUnav();
                }

                return GenerateChoices4RecordsPerInput(this.AllAvailableRecords, this.PrependKeys);
            }
        }

        #region valid choice

        private IList<string> ValidPrependKeys
        {
            get
            {
                return prependKeyValueList.Where(item => IsValidPrependValue(item.Value.Name)).Select(item => item.Value.Name).ToList();
            }
        }

        private IList<IRecord> GetAllUISelectableRecords()
        {
            IList<IRecord> allAvailableRecords = GetAllAvaiRecords();

            return allAvailableRecords.Where(item => item.UIVisible).ToList();
        }

        #endregion valid choice

        /// <summary>
        /// Gets or sets the internal cur ref set.
        /// Detch it or attach
        /// </summary>
        /// <value>
        /// The internal cur ref set.
        /// </value>
        private BLRecSet internalCurRefSet
        {
            get
            {
                return this._internalCurRefSet;
            }

            set
            {
                BLRecSet newRecSet = value;
                BLRecSet oldRecSet = this._internalCurRefSet;

                if (newRecSet == oldRecSet)
                {
                    return;
                }

                if (oldRecSet != null)
                {
                    oldRecSet.DettachRefField(this);
                }

                if (newRecSet != null)
                {
                    newRecSet.AttachRefField(this);
                }

                this._internalCurRefSet = newRecSet;
            }
        }

        /// <summary>
        /// Gets the fixed refer rec set path base on refer set type.
        /// </summary>
        /// <param name="referSetName">Name of the refer set.</param>
        /// <returns>refer fixed rec set path</returns>
        public string GetFixedReferRecSetPath(out string referSetName)
        {
            referSetName = string.Empty;
            if (AvaiRefSetTypeLstOriginal != null && AvaiRefSetTypeLstOriginal.Count > 0)
            {
                if (AvaiRefSetTypeLstOriginal.Count == 1)
                { 
                    referSetName = AvaiRefSetTypeLstOriginal[0];
                }
                else if (this.RelationshipType == ReferRelationshipType.Master)
                {
                    string curSetType = this.MasterField.CurReferSetType;
                    if (!string.IsNullOrEmpty(curSetType))
                    {
                        foreach (string t in AvaiRefSetTypeLstOriginal)
                        {
                            if (this.DocumentInternal.IsEmSetUnderMasterSet(curSetType, t))
                            {
                                referSetName = t;
                                break;
                            }
                        }
                    }
                }
            }

            string path =
               DocumentHelper.GetReferFieldDefaultReferPath(this, referSetName);
            return path;
        }

        /// <summary>
        /// Gets the valid choices.
        /// For Field
        /// </summary>
        public string[] ValidChoices
        {
            get
            {
                if (!this.CheckReferSetAvailable())
                {
                    return GenerateChoicesIfRefUnav();
                }

                IList<IRecord> records = this.ValidRecords;
                return this.GenerateChoices4RecordsPerInput(records, this.ValidPrependKeys);
            }
        }

        // Only used for transer cons error message
        /// <summary>
        /// Gets the all choices plus value.
        /// </summary>
        /// <value>
        /// The all choices plus value.
        /// </value>
        public string[] AllChoicesPlusValue
        {
            get
            {
                if (!CheckReferSetAvailable())
                {
                    return GenerateChoicesIfRefUnav();
                }

                return GenerateAllChoiceItemPlusValue().ToArray();
            }
        }

        #region default value

        /// <summary>
        /// Gets or sets the default.
        /// </summary>
        /// <value> The default.</value>
        public override string Default
        {
            get
            {
                if (this._blFieldInternal.DefaultValue == null)
                {
                    return BLElementsConst.NoValidSelection.Key;
                }

                string tempDefaultValue = base.Default;
                this.HandleDefaultValueExtension(ref tempDefaultValue);
                return tempDefaultValue;
            }

            set
            {
                base.Default = value;
            }
        }

        /// <summary>
        /// Is Cur Default Value Prepend Value
        /// </summary>
        /// <returns></returns>
        public bool IsCurDefaultValuePrependValue()
        {
            if (((this.prependKeyValueList != null) == false) || (this.prependKeyValueList.Any() == false))
            {
                return false;
            }

            string defaultvalue = this.Default;

            if (defaultvalue.IsUnqiueRecordIdentifier())
            {
                return false;
            }

            if (prependKeyValueList.Any(T => T.Value.Name == defaultvalue) == true)
            {
                return true;
            }

            return false;
        }



        private void HandleDefaultValueExtension(ref string tempDefaultValue)
        {
            string value = BLElementsConst.NoValidSelection.Key;
            this.TryParseDefValueToValue(tempDefaultValue, out value);
            tempDefaultValue = value;
        }

        #endregion default value

        /// <summary>
        /// Gets the master field.
        /// </summary>
        /// <value>
        /// The master field.
        /// </value>
        public IRefField MasterField
        {
            get
            {
                return GetMasterField();
            }
        }

        /// <summary>
        /// Gets or sets the prepend key value list.
        /// </summary>
        /// <value>
        /// The prepend key value list.
        /// </value>
        public IList<KeyValuePair<int, ValueChoiceInfo>> PrependKeyValueList
        {
            get
            {
                return prependKeyValueList;
            }

            set
            {
                this.prependKeyValueList = value as List<KeyValuePair<int, ValueChoiceInfo>>;
            }
        }

        /// <summary>
        /// Gets the prepend keys.
        /// </summary>
        /// <value>
        /// The prepend keys.
        /// </value>
        public IList<string> PrependKeys
        {
            get
            {
                return prependKeyValueList.Select(t => t.Value.Name).ToList();
            }
        }
        #endregion Public method

        #region BLField
        /// <summary>
        /// Does the pre check by element.
        /// if it's Val or VA, and is not in choices list, then set the value as NVS.
        /// if the given value is null, set the value as NVS.
        /// </summary>
        /// <param name="setValue">The value which is to be set.</param>
        /// <returns></returns>
        /// <exception cref="CommonException">
        /// set refer field {0}   to unknown UUID, {1} value by  {2} - StackTrace {3}
        /// </exception>
        protected override bool DoPreCheckByElement(ref string setValue)
        {
            if (setValue == null)
            {
                StackTrace st = new StackTrace(true);
                LogManager.GetLogger("Core_Logger").Debug(
                    string.Format(CultureInfo.InvariantCulture, " [ElementChecking] set refer field {0} null value by  {1}", this.FullRelPath, st.ToString())
                        );
                setValue = BLElementsConst.NoValidSelection.Key;
            }

            string refValue = setValue;

            if (refValue.IsUnqiueRecordIdentifier()
                && this.Document.IsTestMode
                && (this.Document.DocMode == DocMode.Offsite)
                && this.ConManager.LastConsMethodInfo != null
                && this.ConManager.LastConsMethodInfoCheckProperty != "PassiveValueSetter"
                && this.ConManager.LastConsMethodInfoCheckProperty != "ActiveValueSetter")
            {
                if (FindReferRecordFromOrignalRecords(refValue) == null)
                {
                    StackTrace st = new StackTrace(true);
                    throw new CommonException(
                        CommonErrorCode.Globle_BC3007,
                        string.Format(CultureInfo.InvariantCulture, " [ElementChecking - BC3005 ] set refer field {0}   to unknown UUID, {1} value by  {2} - StackTrace {3}",
                            this.FullRelPath, refValue, this.Document.IsTestMode.ToString(), st.ToString())
                        );
                }
            }

            return true;
        }
        #endregion BLField

        /// <summary>
        /// Gets the selected target refer record from cur selected record set.
        /// </summary>
        /// <returns>A collection of resord of current record set.</returns>
        public IList<IRecord> AllAvailableRecords
        {
            get
            {
                return GetAllAvaiRecords();
            }
        }

        /// <summary>
        /// Gets the sel record.
        /// Use Value To referrence  TargetRecSet.
        /// </summary>
        public IRecord SelRecord
        {
            get
            {
                ConManager.ConsChecking.CheckIfAllowToAccessValue(this, ConManager.checkNode, ConManager.LastConsMethodInfo, ConManager.LastConsMethodInfoCheckProperty);
                return GetSelRecord();
            }
        }

        /// <summary>
        /// Gets the set of distinct values based on the slave refset and ReferMethodComment.
        /// </summary>
        /// <param name="selSetType">selSetType.</param>
        /// <returns>a collection of refer path(the format is record number/recseqpath/refsetpath) .</returns>
        public string GetReferSetPath(string selSetType)
        {
            string path =
              DocumentHelper.GetReferFieldDefaultReferPath(this, selSetType);
            return path;
        }

        /// <summary>
        /// Get current value item index.
        /// </summary>
        /// <returns>Index of the choice, 0 if choice not found.</returns>
        public int GetItemIndexOfField()
        {
            return AbsIndex;
        }

        /// <summary>
        /// Determines whether [is valid value to set to this] [the specified new value].
        /// Only used For UI
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <returns>
        ///   <c>true</c> if [is valid value to set to this] [the specified new value]; otherwise, <c>false</c>.
        /// </returns>
        public bool CanSetValueAccordingToCurContext(string newValue)
        {
            if (newValue.IsUnqiueRecordIdentifier())
            {
                IRecord ret = FindReferRecordFromOrignalRecords(newValue);
                if (ret == null)
                {
                    return false;
                }

                return true;
            }
            else
            {
                return IsCheckablePrependValue(newValue);
            }
        }

        /// <summary>
        /// Forces the set value.
        /// It means neednot recheck the input cur refsettype can be set to this
        /// for UI.
        /// </summary>
        /// <param name="newCurReferSetType">The new cur refer set type.</param>
        /// <param name="newValue">The new value.</param>
        public void ForceSetValue(string newCurReferSetType, string newValue)
        {
            if (string.IsNullOrEmpty(newCurReferSetType))
            {
                if (newValue.IsUnqiueRecordIdentifier())
                {
                    throw new System.ArgumentException("Miss Correct Set type, but value is UUID");
                }
                else
                {
                    this.ForceSetValueInternal(newCurReferSetType, newValue);
                }
            }
            else
            {
                if (!newValue.IsUnqiueRecordIdentifier())
                {
                    throw new System.ArgumentException("value is not UUID");
                }

                if (this.DocumentHelper.OperationMode == OperationMode.AdminMode)
                {
                    if (!AvaiRefSetTypeLstOriginal.Contains(newCurReferSetType))
                    {
                        throw new System.ArgumentException("refer set type error");
                    }
                }
                else
                {
                    if (!AvaiRefSetTypeLst.Contains(newCurReferSetType))
                    {
                        throw new System.ArgumentException("refer set type error");
                    }
                }

                this.ForceSetValueInternal(newCurReferSetType, newValue);
            }
        }
        /// <summary>
        /// Try to parse raw value.
        /// </summary>
        /// <param name="strValue">string value to be parsed.</param>
        /// <param name="tValue">After parsing, the result value will be returned by this parameter.</param>
        /// <returns>
        /// True if the parsed string value is valid in current context of this instance.
        /// </returns>
        public override bool TryParseStringValueToValue(string strValue, out string tValue)
        {
            tValue = string.Empty;
            string[] choices = this.AllChoices;
            if (choices == null)
            {
                return false;
            }

            string strFound = choices.FirstOrDefault(item => item == strValue);
            if (strFound != null)
            {
                tValue = strValue;
                return true;
            }
            else
            {
                return false;
            }
        }

        internal IRecord GetSelRecord()
        {
            this.CheckAndAddDependency();
            
            if (this.selRecord == null)
            {
                this.UpdateSelRecord();
            }

            if (selRecord != null)
            {
                if (IsNodesValidatingOngoing)
                {
                    this.ConManager.ConsChecking.CheckIfDependsSetCorrect(this.ConManager.checkNode, selRecord as BLNode, ConsCheckType.SelRecord, ConManager.LastConsMethodInfo, ConManager.LastConsMethodInfoCheckProperty);
                }
            }

            if (selRecord != null && IsDeletedRecord(selRecord))
            {
                return null;
            }

            return this.selRecord;
        }

        /// <summary>
        /// Validates the available record.
        /// Only used for the tool, either it's UI write or just bind value by code analysis.
        /// 1. it should in avairecord list
        /// 2. cons check return true
        /// </summary>
        /// <param name="record">The available record to be validate.</param>
        /// <returns>true if the given record is valid, else false.</returns>
        public bool ValidateAvailableRecord(IRecord record)
        {
            if (!IsCheckableRecord(record))
            {
                return false;
            }

            return IsValidRecord((record.RecSet as INode).Name, record);
        }

        /// <summary>
        /// Validates the pre-pend item.
        /// </summary>
        /// <param name="prependValue">The pre-pend value.</param>
        /// <returns>
        /// true if its a valid pre-pend item.
        /// </returns>
        public bool ValidatePrependItem(string prependValue)
        {
            if (!this.IsCheckablePrependValue(prependValue))
            {
                return false;
            }

            return IsValidPrependValue(prependValue);
        }

        #region Checking
        /// <summary>
        /// Return whether the current value is "Invalid Element".
        /// If true, means the value is Invalid Element. 
        /// Given the custom prepend value, other validation will as per that.
        /// </summary>
        public bool IsCurValueIsInvalidIndex
        {
            get
            {
                if (string.IsNullOrEmpty(this.Value))
                {
                    return false;
                }

                return Value.Equals(BLElementsConst.NoValidSelection.Key, StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Return whether the current value is custom prepend value.
        /// </summary>
        public bool IsCurValuePrependValue
        {
            get
            {
                return IsCheckablePrependValue(Value);
            }
        }

        /// <summary>
        /// Check whether the selected record is not a valid record.
        /// </summary>
        public bool IsCurValueSelRecordUnloadBefore
        {
            get
            {
                if (selRecord == null && this.InternalValue.IsUnqiueRecordIdentifier())
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Return whether the current value is available record.
        /// If refernece RecSet is not available, the currelt value would not available record.
        /// If len(NVS) == 0 or is a identifier not in available record, it's not available.
        /// </summary>
        public bool isCurValueSelRecodUnAvailable
        {
            get
            {
                if (string.IsNullOrEmpty(Value))
                {
                    return false;
                }

                if (!InternalValue.IsUnqiueRecordIdentifier())
                {
                    return false;
                }

                // Refer set is not ready, empty, the refer record is not existed.
                if (!CheckReferSetAvailable())
                {
                    return true;
                }

                IRecord validValue = FindReferRecordFromOrignalRecords(Value);
                if (validValue == null)
                {
                    return true;
                }

                return false;
            }
        }
        #endregion Checking

        #region Private Method
        private IList<IRecord> ValidRecords
        {
            get
            {
                IList<IRecord> allRecords = GetAllAvaiRecords();
                if (this.ConValidSelRecord != null)
                {
                    return allRecords.Where(rec => IsValidRecord((rec.RecSet as INode).Name, rec)).ToList();
                }

                return allRecords;
            }
        }

        /// <summary>
        /// Attempt to parse the string value of def value extesion to value,
        /// which could set to it. This would support for def extension like
        /// [0] valchoicemap
        /// [1] full avail choices
        /// otherwise should be error method to get the string value of def extension,
        /// and after parsed it could not set to refer field
        /// </summary>
        /// <param name="defValue"></param>
        /// <param name="sValue"></param>
        /// <returns></returns>
        internal bool TryParseDefValueToValue(string defValue, out string sValue)
        {
            // v valchoicemap
            if (this.PrependKeyValueList.Count > 0)
            {
                foreach (var pair in this.PrependKeyValueList)
                {
                    if (pair.Value.Name == defValue)
                    {
                        sValue = pair.Value.Name;
                        return true;
                    }
                }
            }

            if (this.CheckReferSetAvailable())
            {
                if (regex.IsMatch(defValue))
                {
                    int index = int.Parse(defValue, CultureInfo.InvariantCulture);
                    if (index < this.prependKeyValueList.Count)
                    {
                        sValue = prependKeyValueList[index].Value.Name;
                        return true;
                    }
                    // This part of code is missing which caused issues in PM and Transer cons
                    else
                    {
                        int recIndex = index - this.prependKeyValueList.Count;
                        if (recIndex >= 0)
                        {
                            var availableRecList = this.AllAvailableRecords;
                            if (recIndex < availableRecList.Count)
                            {
                                IRecord rec = availableRecList[recIndex];
                                sValue = rec.UUID;
                                return true;
                            }
                        }
                    }
                }
            }

            sValue = BLElementsConst.NoValidSelection.Key;
            return true;
        }

        /// <summary>
        /// cons checking without component validation
        /// </summary>
        /// <returns></returns>
        public override bool ValidateConsInternal(INode self)
        {
            BLRefField self2 = self as BLRefField;
            self2.UpdateRecSet();
            self2.UpdateSelRecord();

            bool ret = this.ValidateInternal();
            if (ret)
            {
                if (self2.selRecord != null)
                {
                    IRecord rec = self2.selRecord;
                    if (rec.TieredOut || PropertyUtility.GetTieredOutPropertyFromRecSet(rec))
                    {
                        this.SetInvalidErrorInternal(CPSErrorCodes.REFER_FIELD_CANNOT_BE_TIEREDOUT, null);
                        ret = false;
                    }
                }
            }

            if (ret)
            {
                ret = this.ValidateIfKeyField();
            }

            return ret;
        }

        /// <summary>
        /// Call back function for recset changes.
        /// This function would try to figure out if this field can keep it's relationship
        /// with it's selrecord and recset.
        /// </summary>
        internal void OnRecsetChanged()
        {
            if (IsDeleted)
            {
                return;
            }

            if (this.selRecord != null)
            {
                if ((selRecord as BLRecord).IsDeleted)
                {
                    this.selRecord = null;
                    if (this.internalCurRefSet.IsDeleted)
                    {
                        this.internalCurRefSet = null;
                    }

                    ConManager.WillValidCheck(this, this);
                    TriggerDependency();
                }
                else if (Value != selRecord.UUID)
                {
                    Value = selRecord.UUID;
                }
            }
            else if (this.InternalValue.IsUnqiueRecordIdentifier())
            {
                // Case selRecord change from NVS to value.
                UpdateSelRecord();
                if (selRecord != null)
                {
                    ConManager.WillValidCheck(this, this);
                    TriggerDependency();
                }
            }
        }

        private bool IsValidRecord(string recSetType, IRecord record)
        {
            bool ret = true;

            if (this.ConValidSelRecord != null && record != null)
            {
                this.CallConstraintSetPerAndRelationship(
                                                     this.ConValidSelRecord,
                                                     "Valid_Record",
                                                     ref ret,
                                                     record, ConstraintLevel.Critical);
            }

            return ret;
        }

        private bool IsValidPrependValue(string prependKey)
        {
            KeyValuePair<int, ValueChoiceInfo> valueItem = prependKeyValueList.FirstOrDefault(t => t.Value.Name == prependKey);
            if (valueItem.Value != null && this.ForceValueInRange && !valueItem.Value.Visibility)
            {
                this.SetInvalidErrorInternal(CPSErrorCodes.EXT_PREPEND_INVISIBLE, null);
                return false;
            }

            bool ret = true;

            if (this.ConValidPrependValue != null)
            {
                this.CallConstraintSetPerAndRelationship(
                                                         this.ConValidPrependValue,
                                                         "Valid_PrependValue",
                                                         ref ret,
                                                         prependKey, ConstraintLevel.Critical);
            }

            return ret;
        }

        private void UpdateRecSet()
        {
            if (this.Document == null)
            {
                return;
            }

            if (this.IfNeedToUpdateRecSet())
            {
                AttachToRecSet();
            }
        }

        /// <summary>
        /// Updates the cur sel record.
        /// </summary>
        /// <seealso cref="BL.Core.BLNode.Value "/>
        internal void UpdateSelRecord()
        {
            try
            {
                if (this.IsCurValuePrependValue)
                {
                    this.selRecord = null;
                    this._curRefSetType = string.Empty;
                    return;
                }

                if (string.IsNullOrEmpty(Value))
                {
                    // to make sure that element is forced to be non-empty
                    this.InternalValue = BLElementsConst.NoValidSelection.Key;
                    this._curRefSetType = string.Empty;
                    return;
                }

                if (this.Value == BLElementsConst.NoValidSelection.Key)
                {
                    // Keep internal status between InternalValue and _curRefSetType
                    this.selRecord = null;
                    this._curRefSetType = string.Empty;
                    return;
                }

                // Check whether the recordset_name ia available record of current value
                if (internalCurRefSet != null
                    && InternalValue.IsUnqiueRecordIdentifier())
                {
                    string checkValue = Value;
                    var curRec = internalCurRefSet.recArray.SingleOrDefault(record => record.UUID == checkValue);
                    if (curRec != null)
                    {
                        selRecord = curRec;
                        this._curRefSetType = curRec.RecSet.Name;
                        return;
                    }
                }

                // Priority: cur set , avar sets, avar sets delete => invalid
                // Case of Multiple refer case refer refer to same type record but different attribute value.
                if (RelationshipType == ReferRelationshipType.MultipleTable
                    && !string.IsNullOrEmpty(_curRefSetType))
                {
                    string path = GetReferSetPath(_curRefSetType);
                    BLRecSet recSet = GetNode(path) as BLRecSet;
                    if (recSet != null)
                    {
                        string checkValue = Value;
                        var validCurRec = recSet.recArray.SingleOrDefault(record => record.UUID == checkValue);
                        if (validCurRec != null)
                        {
                            selRecord = validCurRec;
                            return;
                        }
                    }
                }

                if (!CheckReferSetAvailable())
                {
                    return;
                }

                IRecord validReferRec = FindReferRecordFromOrignalRecords(Value);
                if (validReferRec == null)
                {
                    this.selRecord = null;
                }    
                else
                {
                    this.selRecord = validReferRec;
                    this.InternalValue = validReferRec.UUID;
                    this._curRefSetType = validReferRec.RecSet.Name;
                }
            }
            catch (Exception e)
            {
                if (ConManager.LastConsMethodInfo != null)
                {
                    LogManager.GetLogger("Core_Logger").Error(
                                           e,
                                           "BC2014 {0}:{1}, error",
                                           this.FullRelPath,
                                           this.ConManager.LastConsMethodInfo.ClassName);
                }

                if (Document.IsTestMode)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Constrain will not change the value, just report error.
        /// 
        /// </summary>
        /// <returns>not ready</returns>
        public override bool ValidateConsExternal(INode self)
        {
            return ValidateConsOnly();
        }

        private bool ValidateConsOnly()
        {
            if (IsCurValuePrependValue)
            {
                return IsValidPrependValue(Value);
            }

            if (InternalValue.IsUnqiueRecordIdentifier())
            {
                // Unknown type cause error.
                if (this.ConReferSetTypeList != null)
                {
                    IList<string> avalSetList = this.AvaiRefSetTypeLst;
                    if (!avalSetList.Contains(this.CurReferSetType))
                    {
                        this.SetInvalidErrorInternal(CPSErrorCodes.INCORRECT_CONTENT, null);
                        return false;
                    }
                }

                // Invalid Record check
                // Need to check refer method name before error occurs. Otherwise Ref method name
                // would be stale.
                if (selRecord != null && !IsValidRecord((selRecord.RecSet as INode).Name, selRecord))
                {
                    return false;
                }
            }

            return true;
        }

        private bool ValidateInternal()
        {
            /******** value is empty ********/
            if (this.IsCurValueIsInvalidIndex)
            {
                if (selRecord != null)
                {
                    throw new CommonException(
                                           CommonErrorCode.Globle_BC3006,
                                           "document error, reload document");
                }

                this.SetInvalidErrorInternal(CPSErrorCodes.UNINITIALIZED, null);
                return false;
            }

            /******** value is prepend ********/
            if (this.IsCurValuePrependValue)
            {
                if (selRecord != null)
                {
                    throw new CommonException(
                                           CommonErrorCode.Globle_BC3006,
                                           "documen error, reload document");
                }

                return true;
            }

            /******** value is uuid ********/
            if (InternalValue.IsUnqiueRecordIdentifier())
            {
                // Check avaiRefSetType
                if (!this.CheckIfCurReferSetCorrect())
                {
                    return false;
                }

                // Make sure refer set is ready.
                if (!this.CheckReferSetAvailable())
                {
                    if (this.Document.DocMode == DocMode.Offsite)
                    {
                        if (MasterFieldPath == null || MasterFieldPath.Count == 0)
                        {
                            this.SetInvalidErrorInternal(CPSErrorCodes.REFSET_NOT_AVAIL, null);
                        }
                        else
                        {
                            this.SetInvalidErrorInternal(CPSErrorCodes.MasterFieldRefSetNotAvailableRecordValue, null);
                        }
                        return false;
                    }
                    return true;
                }

                //*** at this point, refer set is available
                if (CheckReferSetAvailable() && isCurValueSelRecodUnAvailable)
                {
                    if (MasterFieldPath == null || MasterFieldPath.Count == 0)
                    {
                        this.SetInvalidErrorInternal(CPSErrorCodes.REFSET_NOT_AVAIL, null);
                    }
                    else
                    {
                        this.SetInvalidErrorInternal(CPSErrorCodes.MasterRefSetNotAvailableRecordValue, null);
                    }

                    return false;
                }

                if (selRecord == null)
                {
                    // Algo, this should be NOT hit.
                    throw new CommonException(
                                         CommonErrorCode.Globle_BC3006,
                                         "sel record is null");
                }

                // the record UUID of SelRecord  is not consistent with the incorrect record id .
                if (selRecord.UUID != InternalValue)
                {
                    throw new CommonException(
                                         CommonErrorCode.Globle_BC3006,
                                         "invalid sel record");
                 }
                return true;
            }

            return true;
        }

        private bool CheckIfCurReferSetCorrect()
        {
            // avair set type is null.
            if (AvaiRefSetTypeLstOriginal == null || AvaiRefSetTypeLstOriginal.Count == 0)
            {
                this.SetInvalidErrorInternal(CPSErrorCodes.REFER_SET_UNAVILABLE, null);
                return false;
            }
            
            //*** at this point, avaiRefSetType is ready
            if (InternalValue.IsUnqiueRecordIdentifier())
            {
                if (string.IsNullOrEmpty(_curRefSetType))
                {
                    StringBuilder message = new StringBuilder();
                    message.AppendLine(
                        string.Format(CultureInfo.InvariantCulture, " [Element Checking BC3005]  {0}:  _cur refer set type is null {1}",
                        this.FullRelPath, this.Document.DocMode.ToString()));
                    message.AppendLine(DiagnosticsHelper.OutputCallStack());
                    throw new CommonException(
                                         CommonErrorCode.Globle_BC3005,
                                         message.ToString());
                }

                if (string.IsNullOrEmpty(CurReferSetType))
                {
                    throw new CommonException(
                          CommonErrorCode.Globle_BC3005,
                         string.Format(CultureInfo.InvariantCulture, " [Element Checking - BC3005]  Constructor error, {0}: cur refer  set type is null", this.FullRelPath));
                }

                if (!AvaiRefSetTypeLstOriginal.Any(Item => Item == _curRefSetType))
                {
                    this.SetInvalidErrorInternal(CPSErrorCodes.INCORRECT_CONTENT, null);
                    return false;
                }
            }

            return true;
        }
        #endregion Private Method

        /// <summary>
        /// indicates if the value is prep-end.
        /// </summary>
        public bool IsValuePrepend
        {
            get
            {
                bool ret = IsCurValueIsInvalidIndex | IsCurValuePrependValue;
                return ret;
            }
        }

        #region Master Refer
        // Check masterRecordset + masterFieldPath have a record
        private bool MasterFieldAvaiable
        {
            get
            {
                IRecord record = Parent as IRecord;
                foreach (string path in MasterFieldPath)
                {
                    IRefField field = record.GetNode(path) as IRefField;
                    if (field == null)
                    {
                        return false;
                    }

                    record = (field as BLRefField).GetSelRecord();
                    if (record == null)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        // (parent record + masterFieldPath) comparing to construct,check if masterfield has a value
        // return the master field
        private IRefField GetMasterField()
        {
            IRecord record = Parent as IRecord;
            IRefField field = null;

            if (MasterFieldPath == null || MasterFieldPath.Count == 0)
            {
                return null;
            }

            string lastNode = MasterFieldPath[MasterFieldPath.Count - 1];

            foreach (string path in MasterFieldPath)
            {
                field = record.GetNode(path) as IRefField;
                if (field == null)
                {
                    return null;
                }

                record = (field as BLRefField).GetSelRecord();
                if (record == null)
                {
                    if (lastNode == path)
                    {
                        return field;
                    }

                    return null;
                }
            }

            return field;
        }

        private IRecord GetMasterFieldReferRecord()
        {
            if (!MasterFieldAvaiable)
            {
                return null;
            }

            IRecord record = Parent as IRecord;
            foreach (string path in MasterFieldPath)
            {
                IRefField field = record.GetNode(path) as IRefField;
                record = (field as BLRefField).GetSelRecord();
            }

            return record;
        }
        #endregion Master Refer

        /// <summary>
        /// comparablePropertyInfo.
        /// </summary>
        /// <returns>map</returns>
        public override IDictionary<string, object> ComparablePropertyInfo()
        {
            IDictionary<string, object> propertyInfo = base.ComparablePropertyInfo();
            propertyInfo.Add("Value", Value);
            propertyInfo.Add("AbsIndex", AbsIndex);
            propertyInfo.Add("CurReferSetType", CurReferSetType);
            return propertyInfo;
        }
        
        internal override System.Collections.ArrayList GetUndoAdditionalInfor()
        {
            System.Collections.ArrayList infos = new System.Collections.ArrayList();
            infos.Add(internalCurRefSet);
            infos.Add(selRecord);
            infos.Add(InternalValue);
            infos.Add(_curRefSetType);
            return infos;
        }

        internal ReferFieldValueData ParseUndoAddtionalInfo(System.Collections.ArrayList infos)
        {
            ReferFieldValueData data = new ReferFieldValueData();
            data.ReferRecordUUID = infos[2] as string;
            data.ReferSetType = infos[3] as string;
            return data;
        }

        internal override void RestoreUndoAdditionalInfor(System.Collections.ArrayList infors)
        {
            this.internalCurRefSet = infors[0] as BLRecSet;
            this.selRecord = infors[1] as IRecord;
            this.InternalValue = infors[2] as string;
            this._curRefSetType = infors[3] as string;
        }

        internal override void Reset2InitStatus()
        {
            base.Reset2InitStatus();

            this.selRecord = null;
            this.internalCurRefSet = null;
        }

        private static bool IsDeletedRecord(IRecord record)
        {
            return (record as BLNode).IsDeleted;
        }

        #region IField
        /// <summary>
        /// Indicate it just for some tool behavior
        /// </summary>
        public override IField Make()
        {
            BLRefField field = null;
            try
            {
                field = new BLRefField();
                return field;
            }
            catch
            {
                if(null != field)
                {
                    field.Dispose();
                }
                throw;
            }
        }
        #endregion IField

        private bool IsCheckableRecord(IRecord record)
        {
            string checkSetType = (record.RecSet as INode).Name;
            if (this.CurReferSetType == checkSetType)
            {
                return true;
            }

            IList<string> avalRelationTypes = this.AvaiRefSetTypeLst;
            if (avalRelationTypes != null)
            {
                if (avalRelationTypes.FirstOrDefault(t => t == checkSetType) != null)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsCheckablePrependValue(string prependValue)
        {
            if ((this.prependKeyValueList == null) || (this.prependKeyValueList.Count == 0))
            {
                return false;
            }

            return this.prependKeyValueList.FirstOrDefault(t => t.Value.Name == prependValue).Value != null;
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // Free other state (managed objects).
            base.Dispose(disposing);
        }
        #endregion Dispose
        private bool ValidateIfKeyField()
        {
            bool isValid = true;
            if (!IsKeyField)
            {
                return isValid;
            }

            // Check for duplicate value, if duplicate Set as Invalid with ConstraintSmallerCode
            IList<object> dups = (this.RecSet as BLRecSet).GetDupValueList(this.Name, this.RecSet);
            if (dups != null)
            {
                if (dups.Contains(this.Value)) // Key field value already exists
                {
                    this.SetInvalidErrorInternal(CPSErrorCodes.KEY_DUPLICATE_VALUES, null);
                    isValid = false;
                }
            }
            return isValid;
        }

        public override object Clone()
        {
            BLRefField filed = base.Clone() as BLRefField;
            filed._internalCurRefSet = null;
            if (this.IsDefaultNode)
            {
                filed.InternalValue = BLElementsConst.NoValidSelection.Key;
            }
            return filed;
        }

        private int AbsIndex
        {
            get
            {
                string[] choices = this.AllChoices;
                string strValue = this.Value;

                if (!CheckReferSetAvailable())
                {

                    if (this.IsCurValueIsInvalidIndex)
                    {
                        return BLElementsConst.NoValidSelection.Value;
                    }

                    if (this.IsCurValuePrependValue)
                    {
                        return 0;
                    }

                    return BLElementsConst.NoValidSelection.Value;
                }

                if (choices == null || choices.Length == 0)
                {
                    return BLElementsConst.NoValidSelection.Value;
                }
                
                int foundIndex = Array.FindIndex(choices, choice => choice.Trim() == strValue.Trim());

                if (foundIndex >= 0)
                {
                    return foundIndex;
                }

                return BLElementsConst.NoValidSelection.Value;
            }
        }

        private void ForceSetValueInternal(string newCurReferSetType, string newValue)
        {
            if (DocumentHelper.OperationMode == OperationMode.AdminMode)
            {
                _curRefSetType = newCurReferSetType;
                InternalValue = newValue;
                UpdateSelRecord();
            }
            else
            {
                _curRefSetType = newCurReferSetType;
                Value = newValue;     
            }
        }

        private IList<KeyValuePair<int, ValueChoiceInfo>> prependKeyValueList
        {
            get
            {
                if (_blFieldInternal._valueChoiceMap == null)
                {
                    return new List<KeyValuePair<int, ValueChoiceInfo>>();
                }
                return _blFieldInternal._valueChoiceMap;
            }

            set
            {
                this._blFieldInternal._valueChoiceMap = value;
            }
        }
    }
}
