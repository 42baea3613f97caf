namespace BL.Operations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Pritatro.Common.CustomException;
    using Pritatro.Common.Communication.CommonUtil;
    using Pritatro.CommonCPS.Server.EntityModel;
    using Pritatro.CommonCPS.Server.CommonDBConstants;

    using BL.Core.Interface;
    using BL.Constructor.Interface;
    using BL.Constructor.Service;
    using BL.RFHooks;
    using BL.RadioDataHandler.Interface;
    using BL.RadioDataHandler.Interface.DataContract;
    using BL.Operations.Utility;
    using BL.Core.Service;
    using BL.Operations.PacSpecialLogic.Service;
    using BL.Utility;

    public class MVOProvider : IMVOProvider
    {
        private MVOProvider()
        {
        }
        private static IMVOProvider _SingleInstance = new MVOProvider();
        public static IMVOProvider SingleInstance
        {
            get
            {
                return _SingleInstance;
            }
        }
        public Dictionary<ProductFamily, IList<Version>> GetProductFamilyVersionsMap()
        {
            try
            {
                Dictionary<ProductFamily, IList<Version>> ret = new Dictionary<ProductFamily, IList<Version>>();
                foreach (ProductFamily product in Enum.GetValues(typeof(ProductFamily)))
                {
                    IList<Version> productSupportedVersion = new List<Version>();
                    if (product != ProductFamily.ALL && product != ProductFamily.NONE && product != ProductFamily.REFLEX)
                    {
                        foreach (BLVersion v in GetSupportedVersions(product))
                            productSupportedVersion.Add(v.version);

                        if (productSupportedVersion.Count > 0)
                            ret.Add(product, productSupportedVersion);
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetPrdductfamilyAndVerisionsMapFailure, ex);
            }

        }
        /// <summary>
        /// Provide all supported version accordingt to BL match rule. only Version which meet following conditions, can be return:
        /// Version.Major = MajorVersion in BL match rule, Version.Minor = MinorVersion in BL match rule, 
        /// Version.Maintenance <= MainVersion within MainVersion in BL match rule, 
        /// While there's no two results like: 0.0.0.3 and 0.0.0.1, only first one will be conatined in result list.
        /// 
        /// (Version is what DB passback after query OperatorSoftWareVersion of product/model)
        /// 
        /// E.g. For following match-rule and version combination, result will be (3.1.3.0, 4.1.1.8 , 4.1.1.9)
        ///   Match-rule:  Major: 3, Minor: 1, MainVersion to be any version from 3 to 4
        ///   Versions:    1.9.8.2, 2.1.1.7, 3.1.3.0, 3.1.3.1, 4.1.1.8 4.1.1.9, 4.1.2.3, 5.1.1.3 
        ///   
        /// E.g. For following match-rule and version combination, result will be (2.1.1.7 , 3.1.3.0, 4.1.1.8 , 4.1.1.9)
        ///    Match-rule:  Major: 3, Minor: 1, MainVersion to be any version from 2 to 4
        ///    Versions:    1.9.8.2, 2.1.1.7, 2.1.1.8, 3.1.3.0, 3.1.3.1, 4.1.1.8 4.1.1.9, 4.1.2.3, 5.1.1.3 
        /// </summary>
        public IList<BLVersion> GetSupportedVersions(ProductFamily productFamily)
        {
            try
            {
                return BLOperationInternalUtilitiy.GetSupportedVersions(productFamily);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetSupportedVersionFailure, ex);
            }
        }

        /// <summary>
        /// Check whether a record of model is freon
        /// </summary>
        /// <param name="productFamily">product name with compared product family.</param>
        /// <param name="modelNumber">model number</param>
        public bool IsFreon(ProductFamily productFamily, string modelNumber)
        {
            try
            {
                return BLOperationInternalUtilitiy.IsFreon(productFamily, modelNumber);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetIsNormalException, ex);
            }
        }

        /// <summary>
        /// Check MVO according to selected Product Family and Version;
        /// Return valid product id number list got from rule, 
        /// e.g. ProductFamily is ASTRO25Desktop then result will be as follows:
        /// (273-0103901 , 273-0103901_002),  
        /// the 273-0103901_002 is the result of RF-ESN converting(RF-ESN convert to Product ID Number there are useing a converting tool eg.SPR)
        /// </summary>
        public IList<string> GetProductIdentifierList(ProductFamily productFamily, BLVersion version, RegionName region)
        {
            try
            {
                return BLOperationInternalUtilitiy.GetProductIdentifierList(productFamily, version, region);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetProductIdNumbersFailure, ex);
            }
        }

        /// <summary>
        /// Check MVO according to select product family, version and product identity;
        /// Return Model number list, 
        /// Product identity is convert from RF-ESN之后得到的ProductIdentifier;
        /// e.g. ProductFamily is ASTRO25Desktop then result will be as follows:
        /// (273-0103901 , 273-0103901_002)
        /// NOTE: The function return the model number list from model/productID combination that is existed in Options MVO.
        /// </summary>
        public IList<string> GetModelNumberList(ProductFamily productFamily, BLVersion version, string productIdentifier, RegionName region)
        {
            try
            {
                return BLOperationInternalUtilitiy.GetModelNumberList(productFamily, version, productIdentifier, region);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetModelNumbersFailure, ex);
            }
        }

        /// <summary>
        /// Display option list for customer choice. e.g. P25, Non P25
        /// </summary>
        public OptionsCollection GetAvailableOptionsCollection(MVOEntry mvoEntry)
        {
            try
            {
                List<HOption> optionList = BLOperationInternalUtilitiy.GetAvailableFeatureList(mvoEntry);
                OptionsCollection oc = null;

                if (optionList != null)
                {
                    oc = PacSpecialLogicFactory.GetPacSpecialLogic(mvoEntry.Productfamily.Convert()).GenerateOptionsCollection(optionList, mvoEntry.Productfamily);
                }

                return oc;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetAvailableOptionsFailure, ex);
            }
        }

        public OptionsCollection GetAvailableOptionsCollection(ProductFamily productFamily, BLVersion version, string modelNumber, RegionName region, DeviceInfo devInfo)
        {
            try
            {
                List<HOption> optionList = BLOperationInternalUtilitiy.GetAvailableFeatureList(productFamily, version, modelNumber, region, devInfo);
                OptionsCollection oc = null;

                if (optionList != null)
                {
                    oc = PacSpecialLogicFactory.GetPacSpecialLogic(productFamily.Convert()).GenerateOptionsCollection(optionList, productFamily);
                }

                return oc;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetAvailableOptionsFailure, ex);
            }
        }

        public OptionsCollection GetOptionsCollection(ProductFamily productFamily, string serializedOptions)
        {
            return MVOHandlerFactory.Instance(productFamily.Convert()).GetOptionsCollection(productFamily, serializedOptions);
        }

        public Dictionary<string, string> GetOptionsFieldName(string modelNumber, string flashCode)
        {
            try
            {
                if (string.IsNullOrEmpty(modelNumber) || string.IsNullOrEmpty(flashCode))
                    throw new ArgumentNullException();

                return BLOperationInternalUtilitiy.GetOptionsFieldName(modelNumber, flashCode);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetOptionsFieldNameFailure, ex);
            }
        }

        public void SetApplicationLicenses(IList<string> appLicensesID)
        {
            try
            {
                BLOperationInternalUtilitiy.SetApplicationLicenses(appLicensesID);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.SetApplicatnLicensesFailure, ex);
            }
        }

        /// <summary>
        /// According to owner top records, calculate optinos needed per record.
        /// 
        /// The returned dictionary can be list of [virtual master, OptionCollection]
        /// Key can be virtual master record or the normal virtual record which has no 'abstract' option.
        /// Usefull:  for Pdesktop, integrate site doc usually want api return all records including virtual master.
        /// 
        /// This function should only be called under following situation:
        /// The previous ancestor added/removed must be confiuratoin child node directly, such as channel, group, site, subsite... 
        /// (if the ancestor is a leaf node like 'Receiver Alarm'.'Receiver Alarm(s).1'. then testing will fail)
        /// </summary>
        public Dictionary<Core.Interface.IRecord, OptionsCollection> EvalutationMinimumOptionPerRecord(PACType pacType, DocChangedLog changedLog)
        {
            try
            {
                if (!changedLog.IsChanged)
                {
                    return new Dictionary<Core.Interface.IRecord, OptionsCollection>();
                }

                List<IRecord> topRecords = OptionListCaculateUtility.GetTopRecordFromChangeLog(changedLog);

                return BLOperationInternalUtilitiy.EvalutationMinimumOptionPerRecord(pacType, topRecords);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.EvalutationMinimumOptionPerRecordFailure, ex);
            }
        }

        /// <summary>
        /// According to specified doc and records, calculate optinos needed per record.
        /// 
        /// This function should only be called under following situation:
        /// The previous documetn add/remove record are no need to calculate again in bottom level.
        /// e.g.  add subsite 1, add subsite 2, doc save.   for 'After subsite 1' Doc, need to calculate both subsite's option requirement.
        /// other wise call above version.
        /// </summary>
        public Dictionary<Core.Interface.IRecord, OptionsCollection> EvalutationMinimumOptionPerRecord(PACType curPac, IList<IRecord> topRecords)
        {
            try
            {
                return BLOperationInternalUtilitiy.EvalutationMinimumOptionPerRecord(curPac, topRecords);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.EvalutationMinimumOptionPerRecordFailure, ex);
            }
        }

        public List<string> GetMessageForMismatchedOptions(IBLDocument doc, List<ASTRO_OptionIDs> mismatchedOptionIds)
        {
            try
            {
                return BLOperationInternalUtilitiy.GetMessageForMismatchedOptions(doc, mismatchedOptionIds);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetMessageForMismatchedOptionsFailure, ex);
            }
        }

        public MVOEntry GetMVOEntryFromBLDocument(IBLDocument doc)
        {
            try
            {
                return BLOperationInternalUtilitiy.GetMVOEntryFromBLDocument(doc);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetMVOEntryFromDocumentFailure, ex);
            }
        }

        public List<string> GetFPSFieldsName(PACType pacType, MVOEntry mvoEntry, BLVersion Version)
        {
            try
            {
                return BLOperationInternalUtilitiy.GetFPSFieldsName(pacType, mvoEntry, Version);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetPCIFieldsForSpecifiedModelFailure, ex);
            }


        }

        public List<HOption> GetFPSEnabledOptions(PACType pacType, MVOEntry mvoEntry, Dictionary<string, string> fpsFieldsValue)
        {
            try
            {
                return BLOperationInternalUtilitiy.GetFPSEnabledOptions(pacType, mvoEntry, fpsFieldsValue);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.ConvertPCIFieldsToLicensesFailure, ex);
            }

        }

        public MVOEntry ConvertPCIFieldsToOptions(PACType pacType, MVOEntry MvoEntry, Dictionary<string, string> Fields_OfOptions)
        {
            try
            {
                MVOEntry mvoFinal = (MVOEntry)MvoEntry.Clone();

                if (Fields_OfOptions != null && Fields_OfOptions.Count > 0)
                {
                    List<HOption> lsOptionss = BLOperationInternalUtilitiy.GetFPSEnabledOptions(pacType, MvoEntry, Fields_OfOptions);

                    if (mvoFinal.Options == null)
                    {
                        mvoFinal.Options = new List<HOption>();
                    }
                    mvoFinal.Options.AddRange(lsOptionss);
                }

                return mvoFinal;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.ConvertPCIFieldsToLicensesFailure, ex);
            }

        }
        public IBLDocument ApplyMVO(IBLDocument doc, MVOArgs mvoArgs, ActionTypes actionType = ActionTypes.None)
        {
            try
            {
                IBLDocument ndoc = this.ApplyMVOWithoutInEditMode(doc, mvoArgs, actionType);

                if (!ndoc.IsEditMode)
                {
                    DocumentFactorySingleTon.Factory.BeginEditDocument(ndoc);
                }

                return ndoc;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.ApplyMVOFailure, ex);
            }

        }

        /// <summary>
        /// success : doc; throw exception: fail.
        /// used in 
        /// 1 muiltcompare
        /// 2 offline
        /// </summary>
        public IBLDocument ApplyMVOWithoutInEditMode(IBLDocument doc, MVOArgs mvoArgs, ActionTypes actionType = ActionTypes.None)
        {
            try
            {
                PACType pacType = doc.ProductLine.Convert();

                MVOEntry mvoFinal = SingleInstance.ConvertPCIFieldsToOptions(pacType, mvoArgs.MvoEntry, mvoArgs.Fields_OfOptions);

                IBLDocument DocResult = BLOperationInternalUtilitiy.ApplyMVO(doc, mvoFinal, actionType);

                SingleInstance.SetVirtualRadioOptionsFields_PCI(mvoArgs.Fields_OfOptions, DocResult);

                return DocResult;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.ApplyMVOFailure, ex);
            }
        }


        public void SetVirtualRadioOptionsFields_PCI(Dictionary<string, string> Fields_OfOptions, IBLDocument DocResult)
        {
            try
            {
                if (Fields_OfOptions == null || Fields_OfOptions.Count == 0)
                {
                    return;
                }

                IRecSet rS = DocResult.CurConfiguration.GetRecSetOfTopLevel("VirtualRadioOptions");
                // should have VirtualRadioOptions in doc if we set value successfully above, otherwise, throw exception 
                if (rS == null || rS.TotalNum == 0)
                {
                    throw new Exception("If has PCI fields to set, there shall be a virtualRadioOptionRecord.");
                }

                PACType pacType = DocResult.ProductLine.Convert();
                List<string> lsPCI = (RFHandlerFactory.Instance().Get_RadioDataOperation_SyncMapHandler(pacType) as ISyncMapHandler).GetPCIFieldList();

                IRecord VR_Record = DocResult.CurConfiguration.GetRecSetOfTopLevel("VirtualRadioOptions")[0];
                foreach (string strFieldName in Fields_OfOptions.Keys)
                {
                    IField field = VR_Record.GetField(strFieldName);
                    if (field != null && lsPCI.Contains(strFieldName) && !OperationFactory.Instance.TrySetFieldValueByStringValue(field, Fields_OfOptions[strFieldName]))
                    {
                        throw new Exception(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Failed to set PCI field's value: {0},{1} ", strFieldName, Fields_OfOptions[strFieldName]));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.SetVirtualRadioOptionsFieldsPCIFailure, ex);
            }
        }

        public List<KeyValuePair<string, bool>> GetPCIFieldsByFirmware(IBLDocument doc, MVOEntry mvo, string firmwareVersion)
        {
            try
            {
                return BLOperationInternalUtilitiy.GetPCIFieldsByFirmware(doc, mvo, firmwareVersion);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetPCIFieldsByFirmwareAndBaseStationFailure, ex);
            }

        }

        public Dictionary<String, MTFData> GetMTFData(Dictionary<string, string> fieldsName, MVOEntry mvoEntry)
        {
            try
            {
                return MVOHandlerFactory.Instance(mvoEntry.Productfamily.Convert()).GetMTFData(fieldsName, mvoEntry);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetMTFDataFailure, ex);
            }

        }

        public List<int> GetConfigurationOptions(IBLDocument doc)
        {
            try
            {
                List<IRecord> topRecords = null;
                using (ListTopRecordVisitor visitor = new ListTopRecordVisitor())
                {
                    doc.Root.Accept(visitor);
                    topRecords = visitor.TopRecords;
                }

                List<int> ret = new List<int>();
                foreach (IRecord r in topRecords)
                {
                    if (r.OrignalMinimumOption != null)
                    {
                        foreach (var v in r.OrignalMinimumOption.OptionsList)
                        {
                            if (!ret.Contains(v.OptionID.OptionInt) && ((doc.ProductLine & v.OptionProductFamily) != 0))
                                ret.Add(v.OptionID.OptionInt);
                        }
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetConfigurationOptionsFailure, ex);
            }
        }

        public List<int> CalculateConfigurationOptions(IBLDocument doc)
        {
            try
            {
                DocChangedLog changLog = doc.GetDocChangedLog();

                Dictionary<IRecord, OptionsCollection> olRet =
                    MVOProvider.SingleInstance.EvalutationMinimumOptionPerRecord(doc.ProductLine.Convert(), changLog);

                List<IRecord> topRecords = null;
                using (ListTopRecordVisitor visitor = new ListTopRecordVisitor())
                {
                    doc.Root.Accept(visitor);
                    topRecords = visitor.TopRecords;
                }

                List<int> ret = new List<int>();
                foreach (IRecord r in topRecords)
                {
                    if (olRet != null && olRet.ContainsKey(r))
                    {
                        foreach (var v in olRet[r].OptionsList)
                        {
                            if (!ret.Contains(v.OptionID.OptionInt) && ((doc.ProductLine & v.OptionProductFamily) != 0))
                                ret.Add(v.OptionID.OptionInt);
                        }
                        continue;
                    }

                    if (r.OrignalMinimumOption != null)
                    {
                        foreach (var v in r.OrignalMinimumOption.OptionsList)
                        {
                            if (!ret.Contains(v.OptionID.OptionInt) && ((doc.ProductLine & v.OptionProductFamily) != 0))
                                ret.Add(v.OptionID.OptionInt);
                        }
                    }
                }

                return ret;
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.GetConfigurationOptionsFailure, ex);
            }
        }

        public List<RadioFeatureSet> CaculateMismatch(OptionMismatchCheckArg arg, PACType pacType)
        {
            try
            {
                return MVOHandlerFactory.Instance(pacType).RadioOptionCheck(arg);
            }
            catch (Exception ex)
            {
                throw ExceptionHelper.ConvertToCommonException(CommonErrorCode.CaculateMismatchFailure, ex);
            }
        }

    }
}
