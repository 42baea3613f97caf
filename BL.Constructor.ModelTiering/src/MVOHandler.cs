namespace BL.Constructor.ModelTiering
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using BL.Constructor.Interface;
    using BL.Constructor.ModelTiering.Factory;
    using BL.Core.Interface;
    using BL.Utility;
    using Pritatro.Common.Communication.CommonUtil;
    using Pritatro.Common.CustomException;
    using Pritatro.CommonCPS.Server.CommonDBConstants;
    using Pritatro.CommonCPS.Server.EntityModel;

    /// <summary>
    /// MVO Handler Class 
    /// </summary>
    public class MVOHandler : IMVOHanlder
    {
        /// <summary>
        /// Current PAC
        /// </summary>
        private PACType curPac;

        #region MVOV3 Decl
        private bool childNodeIsVisible;
        private ConcurrentDictionary<string, bool> recsetVisibilityState = new ConcurrentDictionary<string, bool>();
        private static Func<ConcurrentDictionary<string, bool>, Func<INode, bool>> VisibilityPredicate = dic => t =>
        {
            bool display = false;
            return dic.TryGetValue(t.Name, out display) && display;
        };
        #endregion [MVOV3 Decl]

        /// <summary>
        /// Initializes a new instance of the <see cref="MVOHandler"/> class.
        /// </summary>
        /// <param name="pacType">Pac type</param>
        public MVOHandler(PACType pacType)
        {
            this.curPac = pacType;
        }

        #region IMVOHanlder Implementation

        #region GetData Set/Record Structure Without MVO
        /// <summary>
        /// Apply a definination structure record by mvo entry
        /// </summary>
        /// <param name="defRecord">Definination record</param>
        /// <param name="mvoEntry">MVO which is used to check whether the given record/recordset needs to be tiered out</param>
        /// <param name="actionType">ActionType</param>
        public void ApplyDefStructureMVO(IRecord defRecord, MVOEntry mvoEntry, ActionTypes actionType)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("ApplyDefStructureMVO");
            traceInfo.StartWatch();

            try
            {
                IModelTiering mtf = ModelTieringUtility.CreateInstance(this.curPac, defRecord.Document, mvoEntry, actionType);
                this.ApplyDefStructure(defRecord, mtf);

                defRecord.Document.CodeplugVersion = null == mvoEntry || (null == mvoEntry.Version) || (null == mvoEntry.Version.version) ? string.Empty : mvoEntry.Version.ToString();
                traceInfo.StopWatch();
            }
            catch (CommonException)
            {
                // If the exception is CommonException, this type exception is supported by Commmon team
                throw;
            }
            catch(Exception ex)
            {
                throw new CommonException(CommonErrorCode.FailedToApplyMVO, ex);
            }
        }

        /// <summary>
        /// Apply a definination structure record by mvo entry
        /// </summary>
        /// <param name="defRecords">A list of Definination record</param>
        /// <param name="mvoEntry">MVO which is used to check whether the given record/recordset needs to be tiered out</param>
        /// <param name="actionType">ActionType</param>
        public void ApplyDefStructureMVO(List<IRecord> defRecords, MVOEntry mvoEntry, ActionTypes actionType)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("ApplyDefStructureMVO");
            traceInfo.StartWatch();
            try
            {
                IModelTiering mtf = ModelTieringUtility.CreateInstance(this.curPac, defRecords[0].Document, mvoEntry, actionType);
                foreach (var item in defRecords)
                {
                    this.ApplyDefStructure(item, mtf);
                }

                defRecords[0].Document.CodeplugVersion = null == mvoEntry || (null == mvoEntry.Version) || (null == mvoEntry.Version.version) ? string.Empty : mvoEntry.Version.ToString();

                traceInfo.StopWatch();
            }
            catch (CommonException)
            {
                // If the exception is CommonException, this type exception is supported by Commmon team
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.FailedToApplyMVO, ex);
            }
        }
        #endregion Apply No MVO For New Records

        #region Apply MVO
        /// <summary>
        /// Apply mvo for new record
        /// </summary>
        /// <param name="record">Record</param>
        /// <param name="mvoEntry">MVO which is used to check whether the given record&amp;recordset needs to be tiered out</param>
        /// <param name="actionType">ActionType</param>
        /// <returns>IRecord</returns>
        public IRecord ApplyMVOForNewRecord(IRecord record, MVOEntry mvoEntry, ActionTypes actionType)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("ApplyMVOForNewRecord");

            traceInfo.StartWatch();

            try
            {
                if (null == record)
                {
                    throw new ArgumentNullException();
                }

                using (ApplyMVOPropertyVisitor visitor = new ApplyMVOPropertyVisitor(ModelTieringUtility.CreateInstance(this.curPac, record.Document, mvoEntry, actionType)))
                {
                    record.Accept(visitor);                    
                }

                record.Document.CodeplugVersion = null == mvoEntry || (null == mvoEntry.Version) || (null == mvoEntry.Version.version) ? string.Empty : mvoEntry.Version.ToString();
                traceInfo.StopWatch();

                return record;
            }
            catch (CommonException)
            {
                // If the exception is CommonException, this type exception is supported by Commmon team
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.FailedToApplyMVO, ex);
            }
        }

        /// <summary>
        /// Apply mvo for a root 
        /// </summary>
        /// <param name="doc">document</param>
        /// <param name="mvo">MVO which is used to check whether the given record&amp;recordset needs to be tiered out</param>
        /// <param name="actionType">ActionType</param>
        /// <returns>IBLDocument</returns>
        public IBLDocument ApplyMVO(IBLDocument doc, MVOEntry mvo, ActionTypes actionType = ActionTypes.Other)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("ApplyMVO");
            traceInfo.StartWatch();

            try
            {
                if (null == mvo)
                {
                    mvo = new MVOEntry()
                    {
                        Productfamily = doc.ProductLine
                    };
                }
                else
                {
                    mvo.Productfamily = doc.ProductLine;
                }

                IModelTiering mtf = ModelTieringUtility.CreateInstance(this.curPac, doc, mvo, actionType);
                
                if(actionType != ActionTypes.Template)
                {
                    ApplyDefStructure((doc.ConfigurationSet as IRecSetInternal).DefRecord, mtf);
                    if(doc.IsTestMode && null != doc.RadioSet)
                    {
                        ApplyDefStructure((doc.RadioSet as IRecSetInternal).DefRecord, mtf);
                    }
                }

                using (ApplyMVOPropertyVisitor visitor = new ApplyMVOPropertyVisitor(mtf))
                {
                    doc.Root.Accept(visitor);                    
                }

                VirtualSetUtility.AddOneRecordForVirtualOptionModel(doc, mvo);

                //----Remove Invisible or tiered out records for pack cp-------
                if (actionType == ActionTypes.Pack_CP)
                {
                    using (FindNoNeed2PackRecordsVisitor noNeedToPackVisitor = new FindNoNeed2PackRecordsVisitor())
                    {
                        doc.Root.Accept(noNeedToPackVisitor);
                        foreach (IRecord item in noNeedToPackVisitor.Records)
                        {
                            ((IRecSetOperation)item.RecSet).DelRecord(item);
                        }
                    }
                }

                if(actionType == ActionTypes.Template)
                {
                    ExecFixups(doc);
                }

                Extension.SetOriginalVersion(doc, this.curPac);
                doc.CodeplugVersion = null == mvo || (null == mvo.Version) || (null == mvo.Version.version) ? string.Empty : mvo.Version.ToString();
                traceInfo.StopWatch();

                return doc;
            }
            catch (CommonException)
            {
                // If the exception is CommonException, this type exception is supported by Commmon team
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.FailedToApplyMVO, ex);
            }
        }

        /// <summary>
        /// Apply orignal MVO For Sepcial Set
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="originalMVO">The origianl MVO entry</param>
        public void ApplyOriginalMVOForSepcialSet(IBLDocument doc, MVOEntry originalMVO)
        {
            if (null == originalMVO)
            {
                return;
            }

            try
            {
                IModelTiering mtf = ModelTieringUtility.CreateInstance(this.curPac, doc, originalMVO, ActionTypes.None);

                using (ApplyOrignalMVOForSpecialSetVisitor visitor = new ApplyOrignalMVOForSpecialSetVisitor(mtf))
                {
                    doc.Root.Accept(visitor);
                }
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.FailedToApplyMVO, ex);
            }
        }

        /// <summary>
        /// Execute fixups
        /// </summary>
        /// <param name="doc">Document</param>
        private static void ExecFixups(IBLDocument doc)
        {
            using (ApplyNewTopRecordVisitor fixups = new ApplyNewTopRecordVisitor())
            {
                doc.Root.Accept(fixups);
            }
        }

        #endregion Apply MVO

        #region Others
        /// <summary>
        /// Get MTF PCI Firmware Fields
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="mvo">MVO which is used to check whether the given record&amp;recordset needs to be tiered out</param>
        /// <returns>A list of pci fields</returns>
        public List<string> GetPCIFields(IBLDocument doc, MVOEntry mvo)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("GetPCIFields");
            traceInfo.StartWatch();
            try
            {
                List<string> ret = ModelTieringUtility.CreateInstance(this.curPac, doc, mvo, ActionTypes.PCI).GetPCIFields();
                traceInfo.StopWatch();

                return ret;                
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Get PCI fields name by firmware version
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="mvo">MVO which is used to check whether the given record&amp;recordset needs to be tiered out</param>
        /// <param name="firmwareVersion">Firmware Version</param>
        /// <returns>A list of (pci fieldname, true add bit, false remove bit)</returns>
        public List<KeyValuePair<string, bool>> GetPCIFieldsByFirmware(IBLDocument doc, MVOEntry mvo, string firmwareVersion)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("GetPCIFieldsByFirmware");
            traceInfo.StartWatch();
            try
            {
                mvo.Productfamily = doc.ProductLine;

                List<KeyValuePair<string, bool>> ret = ModelTieringUtility.CreateInstance(this.curPac, doc, mvo, ActionTypes.PCI).GetPCIBitsToBeSet(firmwareVersion);
                traceInfo.StopWatch();

                return ret;                
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Get PCI fields name by firmware version, for depot CP creation purpose.
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="mvo">MVO which is used to check whether the given record&amp;recordset needs to be tiered out</param>
        /// <param name="firmwareVersion">Firmware Version</param>
        /// <returns>A list of (pci fieldname, true add bit, false remove bit)</returns>
        public List<KeyValuePair<string, bool>> GetPCIBitsForDepotCPCreation(IBLDocument doc, MVOEntry mvo, string firmwareVersion)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("GetPCIFieldsByFirmware");
            traceInfo.StartWatch();
            try
            {
                if(null != mvo)
                {
                    mvo.Productfamily = doc.ProductLine;
                }

                List<KeyValuePair<string, bool>> ret = ModelTieringUtility.CreateInstance(this.curPac, doc, mvo, ActionTypes.PCI).GetPCIBitsForDepotCPCreation(firmwareVersion);
                traceInfo.StopWatch();

                return ret;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Get PCI firmware version list
        /// </summary>
        /// <returns>A list of firmware version</returns>
        public List<string> GetPCIFirmwareVersionList()
        {
            PerformanceTracer traceInfo = new PerformanceTracer("Get the PCI firmware version list");
            traceInfo.StartWatch();
            try
            {
                List<string> ret = new List<string>();
                ret = ModelTieringUtility.CreateInstance(this.curPac, null, null, ActionTypes.PCI).GetPCIFirewareVersions();
                traceInfo.StopWatch();

                return ret;                
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Fills the missed records by MVO.
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="mvo">MVO which is used to check whether the given record&amp;recordset needs to be tiered out</param>
        /// <param name="actionType">ActionType</param>
        /// <returns>IBLDocument</returns>
        public IBLDocument FillMissedRecordsByMVO(IBLDocument doc, MVOEntry mvo, ActionTypes actionType)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("FillMissedRecordsByMVO");
            traceInfo.StartWatch();
            try
            {
                if(null == mvo) {
                    throw new ArgumentNullException();
                }

                mvo.Productfamily = doc.ProductLine;
                IModelTiering mtf = ModelTieringUtility.CreateInstance(this.curPac, doc, mvo, actionType);

                //First apply def structure
                ApplyDefStructure((doc.ConfigurationSet as IRecSetInternal).DefRecord, mtf);

                using (FillMissedRecordsByMVOVisitor visitor = new FillMissedRecordsByMVOVisitor(mtf, actionType))
                {
                    doc.Root.Accept(visitor);
                    mtf.RemoveNodeFromStructureForPacking(doc);
                }

                using (FindNoNeed2PackRecordsVisitor noNeedToPackVisitor = new FindNoNeed2PackRecordsVisitor())
                {
                    doc.Root.Accept(noNeedToPackVisitor);
                    foreach (IRecord item in noNeedToPackVisitor.Records)
                    {
                        ((IRecSetOperation)item.RecSet).DelRecord(item);
                    }
                }

                ExecFixups(doc);

                VirtualSetUtility.AddOneRecordForVirtualOptionModel(doc, mvo);

                doc.CodeplugVersion = null == mvo || (null == mvo.Version) || (null == mvo.Version.version) ? string.Empty : mvo.Version.ToString();
                traceInfo.StopWatch();

                return doc;
            }
            catch (CommonException)
            {
                // If the exception is CommnException, this type exception is supported by Commmon team
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.FailtoFillMissedRecords, ex);
            }
        }
        #endregion

        #region Apply MVO on RecSet
        /// <summary>
        /// Applies the MVO record set.
        /// </summary>
        /// <param name="recSet">The record set.</param>
        /// <param name="mvo">The mvo.</param>
        /// <param name="actionType">ActionType</param>
        /// <returns>Applied record set</returns>
        public IRecSet ApplyMVORecSet(IRecSet recSet, MVOEntry mvo, ActionTypes actionType = ActionTypes.Other)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("ApplyMVORecSet");
            traceInfo.StartWatch();
            try
            {
                using (ApplyMVOPropertyVisitor visitor = new ApplyMVOPropertyVisitor(ModelTieringUtility.CreateInstance(this.curPac, recSet.Document, mvo, actionType)))
                {                    
                    recSet.Accept(visitor);                    
                }

                recSet.Document.CodeplugVersion = null == mvo || (null == mvo.Version) || (null == mvo.Version.version) ? string.Empty : mvo.Version.ToString();
                traceInfo.StopWatch();

                return recSet;
            }
            catch (CommonException)
            {
                // If the exception is CommnException, this type exception is supported by Commmon team
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.FailedToApplyMVO, ex);
            }
        }
        #endregion

        //-------------ApplyMVO method implemenation--------------
        #region ApplyMVO method implemenation
        /// <summary>
        /// Build def structure for document
        /// </summary>
        /// <param name="defRecord">The definition record</param>
        /// <param name="mtf">MTF instance</param>
        private void ApplyDefStructure(IRecord defRecord, IModelTiering mtf)
        {
            if(null == defRecord || null == mtf)
            {
                throw new Exception("Apply MVO for default structure failed. ");
            }

            if (((INode)defRecord.RecSet).Name == "VirtualRadioModel" 
                || ((INode)defRecord.RecSet).Name == "VirtualRadioOptions")
            { 
                return;
            }

            mtf.RemoveNodeFromStructureForPacking(defRecord.Document);
            using (ApplyMVOPropertyVisitor visitor = new ApplyMVOPropertyVisitor(mtf))
            {                
                defRecord.AcceptStructureOnly(visitor);                
            }

            List<IRecSet> recsetList = null;
            using (ListAllRecsetsVisitor listAllRecsetsVisitor = new ListAllRecsetsVisitor())
            {
                defRecord.AcceptStructureOnly(listAllRecsetsVisitor);
                recsetList = listAllRecsetsVisitor.Res;
            }

            foreach (IRecSet recset in recsetList)
            {
                this.recsetVisibilityState = new ConcurrentDictionary<string, bool>();
                this.childNodeIsVisible = false;
                this.ResetRecsetVisibility(recset);
            }
        }
        #endregion ApplyMVO method implemenation

        /// <summary>
        /// Builde def structure for recordset
        /// </summary>
        /// <param name="node">The Node, record or recordset</param>  
        private void ResetRecsetVisibility(INode node)
        {
            if(node is IRecSet)
            {
                var recset = node as IRecSet;
                foreach (var item in (recset as IRecSetInternal).DefRecord.Children)
                {
                    this.ResetRecsetVisibility(item);
                }

                var recsetChild = (recset as IRecSetInternal).DefRecord.Children.Where(t => t is IRecSet).ToList();
                if(null != recsetChild && recsetChild.Count > 0)
                {
                    bool isVisible = null != recsetChild.FirstOrDefault(VisibilityPredicate(this.recsetVisibilityState)) || this.childNodeIsVisible;
                    recset.Visible = isVisible;
                    this.recsetVisibilityState.TryAdd(recset.Name, isVisible);
                }
                else
                {
                    recset.Visible = this.childNodeIsVisible;
                    this.recsetVisibilityState.TryAdd(recset.Name, this.childNodeIsVisible);
                }
            }
            else
            {
                if (!node.TieredOut && !node.Name.IsCommonField())
                {
                    this.childNodeIsVisible = true;
                }
            }
        }
                
        #region The Func for BLC.Tool
        /// <summary>
        /// Gets the available options.
        /// </summary>
        /// <param name="mvoEntry">The MVO entry.</param>
        /// <returns>A list of options</returns>
        public List<HOption> GetAvailableOptions(MVOEntry mvoEntry)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("GetAvailableOptions");
            traceInfo.StartWatch();

            try
            {
                List<HOption> ret = SelectMVOFactory.CreateInstance(this.curPac).GetAvailableOptionForModel(mvoEntry);
                traceInfo.StopWatch();

                return ret;                
            }
            catch (CommonException)
            {
                // If the exception is CommnException, this type exception is supported by Commmon team
               throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// The function for blc.tool test purpose
        /// </summary>
        /// <param name="productFamily">The product family</param>
        /// <param name="version">The version</param>
        /// <param name="modelNumber">The model number</param>
        /// <param name="region">The region</param>
        /// <returns>A list of option names</returns>
        public List<String> GetAvailableOptionForTest(ProductFamily productFamily, BLVersion version, String modelNumber, RegionName region)
        {
            return SelectMVOFactory.CreateInstance(this.curPac).GetAvailableOptionForTest(modelNumber);
        }
        #endregion The Func for BLC.Tool
        #region Astro Rich Client Custome Support

        /// <summary>
        /// Gets the ASTRO feature list.
        /// </summary>
        /// <param name="modelNumber">The model number.</param>
        /// <param name="flashCode">The flash code.</param>
        /// <returns>List of option</returns>
        public List<HOption> GetASTROFeatureList(string modelNumber, string flashCode)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("GetASTROFeatureList");
            traceInfo.StartWatch();
            try
            {
                List<HOption> retOption = new List<HOption>();
                foreach (OptionDesc option in SelectMVOFactory.CreateInstance(this.curPac).GetHOptions(modelNumber, flashCode))
                {
                    retOption.Add(new HOption() { OptionID = option.OptionID, OptionTag = option.OptionTag });
                }
                traceInfo.StopWatch();

                return retOption;                
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Gets the options field name.
        /// </summary>
        /// <param name="modelNumber">The model number.</param>
        /// <param name="flashCode">The flash code.</param>
        /// <returns>Option id and option field name dictionary</returns>
        public Dictionary<string, string> GetOptionsFieldName(string modelNumber, string flashCode)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("GetOptionsFieldName");
            traceInfo.StartWatch();
            try
            {
                Dictionary<string, string> retDic = new Dictionary<string, string>();
                foreach (OptionDesc option in SelectMVOFactory.CreateInstance(this.curPac).GetHOptions(modelNumber, flashCode))
                {
                    retDic.Add(option.OptionID, option.OptionFieldName);
                }
                traceInfo.StopWatch();

                return retDic;                
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }
        #endregion Astro Rich Client Custome Support

        #region MVOv2 Support
        /// <summary>
        /// Get supported versions
        /// </summary>
        /// <param name="productFamily">The product family</param>
        /// <returns>A list of BLVersion</returns>
        public IList<BLVersion> GetSupportedVersions(ProductFamily productFamily)
        {
            try
            {
                return SelectMVOFactory.CreateInstance(this.curPac).GetSupportedVersions(productFamily)
                    .Select(t => new BLVersion(t.value)).ToList();                
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Get max supported version about all product family
        /// </summary>
        /// <param name="productFamily">The product family</param>
        /// <returns>A BLVersion</returns>
        public BLVersion GetMaxSupportedVersion(ProductFamily productFamily)
        {
            try
            {
                IList<BLVersion> versions = this.GetSupportedVersions(productFamily);
                if (versions != null && versions.Count > 0)
                {
                    return new BLVersion(versions.Select(t => t.version).Max().ToString());
                }

                return new BLVersion();
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Gets the maximum supported release version.
        /// </summary>
        /// <returns>release version</returns>
        public string GetMaxSupportedReleaseVersion()
        {
            try
            {
                List<ProductFamily> productFamilyList = this.curPac.GetProductFamilies();
                string ret = string.Empty;
                foreach (var item in productFamilyList)
                {
                    string maxCurRelease = SelectMVOFactory.CreateInstance(this.curPac).GetSupportedVersions(item).Select(t => t.release).ToList().Max();
                    if (string.Compare(ret, maxCurRelease, System.StringComparison.Ordinal) < 0)
                    {
                        ret = maxCurRelease;
                    }
                }

                return ret;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Gets the product supported release version.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="version">The version.</param>
        /// <returns>release version</returns>
        public string GetMaxProductSupportedReleaseVersion(ProductFamily productFamily, BLVersion version = null)
        {
            try
            {
                List<ProductFamily> productFamilyList = productFamily.ConvertProductFamilyMassToList();
                string ret = string.Empty;
                foreach (var item in productFamilyList)
                {
                    if (null != version && version != BLVersion.DefaultBLVersion)
                    {
                        String subVersion = version.ToString().Substring(1, version.ToString().Length - 1);
                        foreach (var bb in SelectMVOFactory.CreateInstance(this.curPac).GetSupportedVersions(item))
                        {
                            if (version.EqualsMajMid(new BLVersion(bb.value)))
                            {
                                ret = bb.release;
                                break;
                            }
                        }
                    }
                    else
                    {
                        string maxCurRelease = SelectMVOFactory.CreateInstance(this.curPac).GetSupportedVersions(item).Select(t => t.release).ToList().Max();
                        if (string.Compare(ret, maxCurRelease, System.StringComparison.Ordinal) < 0)
                        {
                            ret = maxCurRelease;
                        }
                    }
                }

                return ret;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Get the product identifier list.
        /// </summary>
        /// <param name="productFamily">The product family</param>
        /// <param name="version">The version</param>
        /// <param name="region">The region</param>
        /// <returns>A list product identifier</returns>
        public IList<string> GetProductIdentifierList(ProductFamily productFamily, BLVersion version, RegionName region)
        {
            try
            {
                return SelectMVOFactory.CreateInstance(this.curPac).GetProductIdentifierList(productFamily, version, region);
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Get the model number list.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="version">The version.</param>
        /// <param name="productIdentifier">The product identifier.</param>
        /// <param name="region">The region name.</param>
        /// <returns>A list of model number</returns>
        public IList<string> GetModelNumberList(ProductFamily productFamily, BLVersion version, string productIdentifier, RegionName region)
        {
            try 
            {
                IList<string> ret = null;
                if (String.Equals(productIdentifier, "NOMVO", StringComparison.OrdinalIgnoreCase))
                {
                    ret = new List<string>();
                }
                else
                {
                    ret = SelectMVOFactory.CreateInstance(this.curPac).GetModelNumberList(productFamily, version, productIdentifier, region);
                }

                return ret;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Get available features AVALIABLE_FEATURE_LIST by given MVO entry.
        /// </summary>
        /// <param name="mvoEntry">MVO entry</param>
        /// <returns>A list of option descriptor</returns>
        public List<HOption> GetAvailableFeatureList(MVOEntry mvoEntry)
        {
            try
            {
                return SelectMVOFactory.CreateInstance(this.curPac).GetAvailableOptionForModel(mvoEntry);
            }
            catch (CommonException)
            {
                throw;
            }
            catch(Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Gets the available feature list.
        /// </summary>
        /// <param name="mvoEntry">The MVO entry.</param>
        /// <param name="devInfo">The dev info.</param>
        /// <returns>A list available featurelist.</returns>
        public List<HOption> GetAvailableFeatureList(MVOEntry mvoEntry, DeviceInfo devInfo)
        {
            try
            {
                return SelectMVOFactory.CreateInstance(this.curPac).GetAvailableOptionForModel(mvoEntry);
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Gets the MVO entry from BLDocument.
        /// </summary>
        /// <param name="doc">The BLDocument.</param>
        /// <returns>MVO entry</returns>
        public MVOEntry GetMVOEntryFromBLDocument(IBLDocument doc)
        {
            if(null == doc)
            {
                return null;
            }

            try
            {
                return SelectMVOFactory.CreateInstance(this.curPac).GetMVOEntryFromBLDocument(doc);
            }
            catch(CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.FailedToGetMVOEntry, ex);
            }
        }

        /// <summary>
        /// Check model name is in the alias model name map and their radiotype are same.
        /// </summary>
        /// <param name="productFamily">The product family</param>
        /// <param name="modelNumber">The model number</param>
        /// <param name="aliasName">The alias name</param>
        /// <returns>bool value if model is in alias or not</returns>
        public bool CheckModelNumberInModelGroup(ProductFamily productFamily, string modelNumber, string aliasName)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("CheckModelNumberInModelGroup");
            traceInfo.StartWatch();

            try
            {
                bool isIn = SelectMVOFactory.CreateInstance(this.curPac).CheckModelNumberInAliasMap(productFamily, modelNumber, aliasName);
                traceInfo.StopWatch();

                return isIn;             
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Check alias parameter is true in MVO.
        /// </summary>
        /// <param name="mvo">MVO</param>
        /// <param name="aliasName">Alias name</param>
        /// <returns>bool, if alias parameter is true then return true</returns>
        public bool CheckAliasIsTure(MVOEntry mvo, string aliasName)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("CheckAliasIsTure");
            traceInfo.StartWatch();
            try
            {
                bool aliasIsTure = SelectMVOFactory.CreateInstance(this.curPac).CheckAliasIsTure(mvo, aliasName);
                traceInfo.StopWatch();

                return aliasIsTure;                
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Get FPS fields and value by MVO.
        /// </summary>
        /// <param name="mvoEntry">MVO entry</param>
        /// <param name="fieldsName">Dictionary[section,field name]</param>
        /// <returns>Dictionry[field name, first possible defalt option] FirstPossibleValueData</returns>
        public Dictionary<string, MTFData> GetMTFData(Dictionary<string, string> fieldsName, MVOEntry mvoEntry)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("GetMTFData");
            traceInfo.StartWatch();
            try
            {
                Dictionary<string, MTFData> ret = ModelTieringUtility.CreateInstance(this.curPac,null, mvoEntry, ActionTypes.None).GetMTFData(fieldsName);
                traceInfo.StopWatch();

                return ret;                
            }
            catch (CommonException)
            {
                // If the exception is CommnException, this type exception is supported by Commmon team
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Gets the FPS fields name.
        /// </summary>
        /// <param name="mvoEntry">The MVO entry.</param>
        /// <param name="Version">Get FPS fields with Version</param>
        /// <returns>fps fields list</returns>
        public List<string> GetFPSFieldsName(MVOEntry mvoEntry, BLVersion Version)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("GetFPSFieldsName");
            traceInfo.StartWatch();
            try
            {
                List<string> ret = SelectMVOFactory.CreateInstance(this.curPac).GetFPSFieldsName(mvoEntry, Version);
                traceInfo.StopWatch();

                return ret;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Converts the FPS fields to GUI value.
        /// </summary>
        /// <param name="mvoEntry">The MVO entry.</param>
        /// <param name="fpsFieldsValue">The fps fields value.</param>
        /// <returns>GUI fields value dictionary</returns>
        public Dictionary<string, string> ConvertFPSFieldsToGUIValue(MVOEntry mvoEntry, Dictionary<string, string> fpsFieldsValue)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("ConvertFPSFieldsToGUIValue");
            traceInfo.StartWatch();
            try
            {
                Dictionary<string, string> ret = SelectMVOFactory.CreateInstance(this.curPac).ConvertFPSFieldsToGUIValue(mvoEntry, fpsFieldsValue);
                traceInfo.StopWatch();

                return ret;                
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception info)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, info);
            }
        }

        /// <summary>
        /// Gets the FPS enabled options.
        /// </summary>
        /// <param name="mvoEntry">The MVO entry.</param>
        /// <param name="fpsFieldsValue">The fps fields value.</param>
        /// <returns>fps enable options</returns>
        public List<HOption> GetFPSEnabledOptions(MVOEntry mvoEntry, Dictionary<string, string> fpsFieldsValue)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("GetFPSEnabledOptions");
            traceInfo.StartWatch();
            try
            {
                List<HOption> ret = SelectMVOFactory.CreateInstance(this.curPac).GetFPSEnabledOptions(mvoEntry, fpsFieldsValue);
                traceInfo.StopWatch();

                return ret;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.FailedToGetFPSEnabledOptions, ex);
            }
        }

        /// <summary>
        /// Validates the model number and flashcode.
        /// </summary>
        /// <param name="mvoEntry">The MVO entry.</param>
        /// <returns>bool value of true Or false</returns>
        public bool ValidateModelNumberAndFlashcode(MVOEntry mvoEntry)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("ValidateModelNumberAndFlashcode");
            traceInfo.StartWatch();
            try
            {
                bool ret = ModelTieringUtility.CreateInstance(this.curPac,null, mvoEntry, ActionTypes.None).ValidateModelNumberAndFlashcode();
                traceInfo.StopWatch();

                return ret;                
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.FailedToValidateModelnumber, ex);
            }
        }

        /// <summary>
        /// Validates the flashcode.
        /// </summary>
        /// <param name="mvoEntry">The MVO entry.</param>
        /// <param name="hOptions">The option list.</param>
        /// <returns>bool value of true Or false</returns>
        public bool ValidateFlashcode(MVOEntry mvoEntry, List<string> hOptions)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("ValidateModelNumber");
            traceInfo.StartWatch();
            try
            {
                bool ret = ModelTieringUtility.CreateInstance(this.curPac, null, mvoEntry, ActionTypes.None).ValidateFlashcode(hOptions);
                traceInfo.StopWatch();

                return ret;                
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.FailedToValidateModelnumber, ex);
            }
        }

        /// <summary>
        /// Sets the Field Possible FPS default value.
        /// </summary>
        /// <param name="doc">The Doc.</param>
        /// <param name="mvoEntry">The MVO entry.</param>
        public void SetPossibleFPSDefaultValue(IBLDocument doc, MVOEntry mvoEntry)
        {
            try
            {
                MVOEntry tmpMVO = new MVOEntry();
                tmpMVO.Productfamily = mvoEntry.Productfamily;
                tmpMVO.Version = mvoEntry.Version;
                tmpMVO.ModelNumber = mvoEntry.ModelNumber;
                tmpMVO.Region = mvoEntry.Region;
                tmpMVO.Options = new List<HOption>();
                if (null != mvoEntry.Options && mvoEntry.Options.Count > 0)
                {
                    tmpMVO.Options.AddRange(mvoEntry.Options);
                }
                List<HOption> fpsOptions = SelectMVOFactory.CreateInstance(this.curPac).GetFPSOptions();
                tmpMVO.Options.AddRange(fpsOptions);

                IModelTiering mtf = ModelTieringUtility.CreateInstance(this.curPac, null, tmpMVO, ActionTypes.None);
                using (SetFieldPossibleFPSDefaultValueVisitor visitor = new SetFieldPossibleFPSDefaultValueVisitor(mtf))
                {
                    doc.Root.AcceptStructureOnly(visitor);
                }
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        #endregion MVOv2 Support

        /// <summary>
        /// Gets the minmum minor version of each giving recordset.
        /// </summary>
        /// <param name="mvoEntry">The MVO entry.</param>
        /// <param name="recsetName">Name of the recordset.</param>
        /// <returns>A dictionary which contain the recordset name(key) and latest version number(value)</returns>
        public Dictionary<string, int> GetRecsetLatestVersionMinNumber(MVOEntry mvoEntry, List<string> recsetName)
        {
            try
            {
                if(null == mvoEntry)
                {
                    throw new ArgumentNullException();
                }

                mvoEntry.Version = this.GetMaxSupportedVersion(mvoEntry.Productfamily);
                return ModelTieringUtility.CreateInstance(this.curPac, null, mvoEntry, ActionTypes.None).GetRecsetNumber(recsetName.Distinct().ToList());
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Evaluate radio options, get the missing or redundant options for given product line
        /// </summary>
        /// <param name="arg">Arg type OptionMismatchCheckArg</param>        
        /// <returns>List of mismatched options for radio sets</returns>
        public List<RadioFeatureSet> RadioOptionCheck(OptionMismatchCheckArg arg)
        {
            try
            {
                return OptionMismatchFactory.CreateInstance(this.curPac).RadioOptionCheck(arg);
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.GetMethodFailed, ex);
            }
        }

        /// <summary>
        /// Gets the options collection.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="serializedOptions">The serialized options.</param>
        /// <returns>OptionsCollection</returns>
        public OptionsCollection GetOptionsCollection(ProductFamily productFamily, string serializedOptions)
        {
            return OptionMismatchFactory.CreateInstance(this.curPac).GetOptionsCollection(productFamily, serializedOptions);
        }

        /// <summary>
        /// Evalutation for minimum required options, then refine the Hoptions extracted from doc
        /// </summary>
        /// <param name="records">All or any records of doc</param>
        /// <returns>OptionsCollection of each record if it has option bits</returns>
        public Dictionary<IRecord, OptionsCollection> EvalutationMinimumOptionPerRecord(IList<IRecord> records)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("EvalutationMinimumOptionPerRecord");
            traceInfo.StartWatch();
            if(null == records || 0 == records.Count)
            {
                return null;
            }
            try
            {
                Dictionary<IRecord, OptionsCollection> ret = OptionMismatchFactory.CreateInstance(this.curPac).EvalutationMinimumOptionPerRecord(records);
                traceInfo.StopWatch();

                return ret;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException(CommonErrorCode.FailedToGetHoption, ex);
            }
        }

        /// <summary>
        /// Get Message For Mismatched Options
        /// </summary>
        /// <param name="doc">The Document</param>
        /// <param name="mismatchedOptionIds">The Mismatched Option Ids</param>
        /// <returns>List of string</returns>
        public List<string> GetMessageForMismatchedOptions(IBLDocument doc, List<ASTRO_OptionIDs> mismatchedOptionIds)
        {
            PerformanceTracer traceInfo = new PerformanceTracer("GetMessageForMismatchedOptions");
            traceInfo.StartWatch();
            if (null == mismatchedOptionIds || 0 == mismatchedOptionIds.Count)
            {
                return new List<string>();
            }
            List<string> ret = OptionMismatchFactory.CreateInstance(this.curPac).GetMessageForMismatchedOptions(doc, mismatchedOptionIds);
            traceInfo.StopWatch();

            return ret;
        }

        /// <summary>
        /// Gets the used PCIs.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <returns>HOption which presents a option code</returns>
        public HOption[] GetUsedPCIs(IBLDocument doc)
        {
            return OptionMismatchFactory.CreateInstance(this.curPac).GetUsedPCIs(doc);
        }

        /// <summary>
        /// Gets the visible PCIs.
        /// </summary>
        /// <param name="doc">The doc.</param>
        /// <returns>HOption that presents a visible option code</returns>
        public HOption[] GetVisiblePCIs(IBLDocument doc)
        {
            return OptionMismatchFactory.CreateInstance(this.curPac).GetVisiblePCIs(doc);
        }
        #endregion IMVOHanlder Implementation
    }
}
