/*
 * Loads, builds and patches BL documents for one PAC type. It opens stored configurations, creates
 * default configurations and per-set default structures, fills records that an MVO entry requires,
 * and appends radio and virtual radio option/model sets as fail-safe paths. Most public methods
 * time themselves with a PerformanceTracer, rethrow CommonException unchanged, and wrap any other
 * exception in a CommonException that carries a ConstructorErrorCode. Structure data comes from
 * StructureCache, set rules from BLAttrService, and MVO-driven values from the MVO handler, all
 * bound to the PAC type given to the constructor. Several methods chain: the configuration
 * overload of FillMissedConfigurationRecords opens, applies the MVO and then calls the document
 * overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BL.Constructor.Interface;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.CommonContract;
using BL.Constructor.Attribute;
using BL.Core.Service;
using BL.Constructor.Interface.Exception;
using BL.Constructor.Interface.Object;
using BL.Core.Interface;
using BL.Utility;
using BL.Constructor.ModelTiering;

namespace BL.Constructor.Service
{
    class BLLoader : IBLLoader
    {
        /// <summary>
        /// Product-family value that CreateDefStructureOfSet compares against after masking; when
        /// the masked family equals exactly this value, no MVO is applied to the new default
        /// record.
        /// </summary>
        private const int NoDefStructureMvoProductFamily = 256;

        /// <summary>
        /// PAC type that every helper below was created for; methods also use it for cache lookups
        /// and to mask product families.
        /// </summary>
        private PACType curPac;
        private BLLoaderUtility blLoadUtility;
        private IMVOHanlder mvoHandlerInstance;
        BLAttrService attrService;
        /// <summary>
        /// All four helpers are obtained for the same PAC type here, so one loader never mixes
        /// structure, MVO handling and attribute rules of different PAC types.
        /// </summary>
        public BLLoader(PACType pacType)
        {
            curPac = pacType;
            blLoadUtility = new BLLoaderUtility(pacType);
            mvoHandlerInstance = MVOHandlerFactory.Instance(pacType);
            attrService = BLAttrService.Instance(pacType);
        }

        #region IBLLoader Members
        /// <summary>
        /// Initialize: creating default set structure
        /// </summary>
        public void Init()
        {

            // Builds the default configuration structure of each product family the PAC reports,
            // with no MVO entry and not for compile; the returned documents are not kept here.
            foreach (ProductFamily productFamily in curPac.GetProductFamilies())
            {
                GenerateDefaultConfigurationStructure(productFamily, null, false);
            }
        }



        /// <summary>
        /// Open configuration and return the doucument
        /// </summary>
        /// <param name="config">specify one configuration</param>
        /// <param name="productFamily"></param>
        /// <param name="docMode"></param>
        /// <param name="mvo"></param>
        /// <returns></returns>
        public IBLDocument OpenBLDocument(Configuration config, ProductFamily productFamily, DocMode docMode, MVOEntry mvo)
        {
            var watch = new PerformanceTracer("OpenBLDocument");
            watch.StartWatch();
            try
            {
                // In Local mode the requested family is a bit set intersected with the families
                // this PAC supports, so bits the PAC lacks are dropped; for example, a request
                // with bits 1 and 2 against a PAC supporting 2 and 4 becomes 2. View mode keeps
                // the family as passed.
                if (docMode == DocMode.Local)
                {
                    productFamily = productFamily & curPac.GetProductFamiliesEnum();
                }

                DBNode configNode = config.DBNode;
                IBLDocument doc = blLoadUtility.CreateDocument(configNode, docMode, productFamily, mvo);
                // The version from the database node must be set before
                // SetDocumentOriginalOptionsAndModel runs, because that method reads
                // doc.OriginalConfigurationVersion to build its BLVersion.
                doc.OriginalConfigurationVersion = configNode.OriginalVersion;

                SetDocumentOriginalOptionsAndModel(doc,config);        

                // With an MVO entry, the original version is set from the PAC and FPS default
                // values are applied from the MVO, both before the minimum options are evaluated
                // below.
                if (mvo != null)
                {
                    doc.SetOriginalVersion(curPac);
                    mvoHandlerInstance.SetPossibleFPSDefaultValue(doc, mvo);
                }

                // Collects the top-level records by walking the document root with a visitor,
                // which is disposed once its list has been taken.
                List<IRecord> topRecord = null; //top level record
                using (FindAllTopRecordsVisitor topVi = new FindAllTopRecordsVisitor())
                {
                    ((INode)doc.Root).Accept(topVi);
                    topRecord = topVi.AllTopRecords; //top level records
                }
                // The handler returns a minimum option set per top-level record, and each is
                // stored on its record as OrignalMinimumOption. A null result leaves all records
                // unchanged, and records missing from the map keep whatever value they had.
                Dictionary<IRecord, OptionsCollection> minimumOptionOfRecord = mvoHandlerInstance.EvalutationMinimumOptionPerRecord(topRecord);
                if (minimumOptionOfRecord != null)
                {
                    foreach (IRecord rd in minimumOptionOfRecord.Keys)
                    {
                        rd.OrignalMinimumOption = minimumOptionOfRecord[rd];
                    }
                }

                // Only View-mode documents opened without an MVO get the configuration's own
                // stored MVO, converted by ToMVOEntry, applied to special sets; with an MVO entry
                // this step is skipped.
                if (docMode == DocMode.View && mvo == null)
                {
                    MVOEntry configMVOEntry = config.ToMVOEntry();
                    mvoHandlerInstance.ApplyOriginalMVOForSepcialSet(doc, configMVOEntry);
                }
                watch.StopWatch();
                return doc;
            }
            catch (CommonException)
            {
                // Already-typed errors pass through untouched so their own error code survives;
                // only other exceptions are wrapped with OPENBLDOCUMENTFAILURE.
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.OPENBLDOCUMENTFAILURE, ex);
            }
        }

        /// <summary>
        /// Initialize BLDocuemnt original version, options and model
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="config"></param>
        /// 
        private void SetDocumentOriginalOptionsAndModel(IBLDocument doc, Configuration config)
        {
            // Builds an MVO entry describing the configuration as originally saved. In View mode
            // it takes the options deserialized from the zipped XML in Original_OptionsWithPCI
            // and, for an APXConfiguration, the original model number; in every mode its version
            // comes from the document's OriginalConfigurationVersion.
            MVOEntry docOriginalMVO = new MVOEntry();
            if (doc.DocMode == DocMode.View)
            {
                // An empty or null options string skips deserialization and leaves Options at the
                // value a new MVOEntry has.
                if (!String.IsNullOrEmpty(config.Original_OptionsWithPCI))
                {
                    // The as cast yields null when the deserialized object is not a List<HOption>,
                    // and Options then becomes null.
                    List<HOption> originalOptions = Serializer.Deserialize_FromXMLZipString(config.Original_OptionsWithPCI, typeof(List<HOption>)) as List<HOption>;
                    docOriginalMVO.Options = originalOptions;
                }
                if (config is APXConfiguration)
                {
                    docOriginalMVO.ModelNumber = (config as APXConfiguration).OriginalModelNumber;
                }
            }
            // Both callers assign doc.OriginalConfigurationVersion from the database node just
            // before calling, so the version is already present here.
            docOriginalMVO.Version = new BLVersion(doc.OriginalConfigurationVersion);
        }

        /// <summary>
        /// local mode fill missing configurtion records
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="mvo"></param>
        /// <param name="actionType"></param>
        /// <returns>missed uuids</returns>
        public UpdatedData FillMissedConfigurationRecords(IBLDocument doc, MVOEntry mvo, ActionTypes actionType)
        {
            var watch = new PerformanceTracer("FillMissedConfigurationRecords(IBLDocument doc, ActionTypes actionType)");
            watch.StartWatch();
            try
            {
                #region Get the loaded recordset
                // The record UUIDs present before filling are captured first so that they can be
                // subtracted from the UUIDs found after filling.
                List<string> originalRecordUids = new List<string>();
                using (GetDocuemntRecordUuidsVisitor topVi = new GetDocuemntRecordUuidsVisitor())
                {
                    ((INode)doc.Root).Accept(topVi);
                    originalRecordUids = topVi.RecordsUuids;
                }
                #endregion

                #region Fill missed records
                // The handler returns the document to continue with; everything after this works
                // on newDoc, not on doc.
                IBLDocument newDoc = mvoHandlerInstance.FillMissedRecordsByMVO(doc, mvo, actionType);

                #region Create global default record with MVO
                // The global set's default record is created from the MVO only after the missing
                // records are filled.
                GlobalSetUtility globalSetBL = new GlobalSetUtility(curPac);
                globalSetBL.CreateGlobalSetDefaultRecord(newDoc, mvo);
                #endregion

                #region Apply recordref value

                // Reference-field values are applied over the whole of newDoc only after both the
                // filled records and the global default record exist.
                using (ApplyRefFieldValueVisitor refTopVi = new ApplyRefFieldValueVisitor())
                {
                    ((INode)newDoc.Root).Accept(refTopVi);
                }
                #endregion
                #endregion

                #region Find all new add uuids
                List<string> newRecordUids = new List<string>();
                // A second walk over the filled document collects its UUIDs for comparison with
                // the first snapshot.
                using (GetDocuemntRecordUuidsVisitor topVi = new GetDocuemntRecordUuidsVisitor())
                {
                    ((INode)newDoc.Root).Accept(topVi);
                    newRecordUids = topVi.RecordsUuids;
                }
                #endregion

                UpdatedData updatedData = new UpdatedData();
                updatedData.UpdatedDoc = newDoc;
                // Except yields the UUIDs present after filling but not before, with duplicates
                // removed; for example, before {a, b} and after {a, b, c, c} gives [c]. Records
                // removed during filling do not appear in the list.
                updatedData.MissedRecordUuids = newRecordUids.Except(originalRecordUids).ToList();
                watch.StopWatch();
                return updatedData;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.FILLMISSEDEDCONFIGURATIONRECORDSFAILURE, ex);
            }
        }

        /// <summary>
        /// load configuration + missing records 
        /// </summary>
        /// <param name="config">the configuration, from customer selection in application</param>
        /// <param name="productFamily">configuration</param>
        /// <param name="mvo"></param>
        /// <param name="actionType"></param>
        /// <returns></returns>
        public UpdatedData FillMissedConfigurationRecords(Configuration config, ProductFamily productFamily, MVOEntry mvo, ActionTypes actionType)
        {
            var watch = new PerformanceTracer("FillMissedConfigurationRecords(DBNode node, ProductFamily productFamily, MVOEntry mvo)");
            watch.StartWatch();
            try
            {

                // The configuration is always opened in View mode here, and the MVO is applied
                // with ResetAll before filling. Because the document overload takes its UUID
                // snapshot after ResetAll, records that ApplyMVO adds count as already present and
                // are not reported as missed.
                IBLDocument doc = OpenBLDocument(config, productFamily, DocMode.View, mvo);
                doc = mvoHandlerInstance.ApplyMVO(doc, mvo, ActionTypes.ResetAll);
                UpdatedData updatedData = FillMissedConfigurationRecords(doc, mvo, actionType);
                watch.StopWatch();
                return updatedData;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.FILLMISSEDEDCONFIGURATIONRECORDSFAILURE, ex);
            }
        }

        /// <summary>
        /// udpate document with one recordset
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="dbNode"></param>
        /// <returns></returns>
        public IBLDocument UpdateBLDocument(IBLDocument doc, DBNode dbNode)
        {
            var watch = new PerformanceTracer("UpdateBLDocument");
            watch.StartWatch();
            try
            {
                // The incoming node's set name selects the set's full path from StructureCache.
                // View-mode documents get that path prefixed with "/Configs[0]/" and Local-mode
                // documents use it unchanged; for a cached path P, View mode passes
                // "/Configs[0]/P".
                string setName = dbNode.Name;
                string fullPathName = (doc.DocMode == DocMode.View ? "/Configs[0]/" : String.Empty) 
                                        + StructureCache.GetSetFullPath(curPac)[setName];
                // Callers should continue with the returned document rather than with the one
                // passed in.
                IBLDocument newDoc = blLoadUtility.UpdateDocument(doc, dbNode, fullPathName);
                watch.StopWatch();
                return newDoc;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.UPDATEBLODCUMENTFAILURE, ex);
            }
        }


        /// <summary>
        /// Retruns default configration BLDocument
        /// </summary>
        /// <param name="productFamily"></param>
        /// <param name="isAddToMax"></param>
        /// <returns></returns>
        public IBLDocument GenerateDefaultConfiguration(ProductFamily productFamily, MVOEntry mvoEntry, bool isAddToMax)
        {
            var watch = new PerformanceTracer("GenerateDefaultConfiguration");
            watch.StartWatch();
            try
            {
                // Delegates entirely to BLLoaderUtility.CreateConfiguration; only timing and
                // exception wrapping are added here.
                var doc = blLoadUtility.CreateConfiguration(productFamily, mvoEntry, isAddToMax);
                watch.StopWatch();
                return doc;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.GENERATEDEFAULTCONFIGURATIONFAILURE, ex);
            }
        }

        /// <summary>
        /// Create default strcuture for one recordset(with predefined array radios)
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public IBLDocument CreateDefStructureOfSet(string setName, MVOEntry mvoEntry = null)
        {
            var watch = new PerformanceTracer("CreateDefStructureOfSet");
            watch.StartWatch();
            try
            {
                // The product family is the set's own family masked by the PAC's families, so a
                // set declared for several families yields only those this PAC supports.
                DBNode dbNode = StructureCache.GetStructureWithChildNode(setName, curPac);
                ProductFamily productFamily = (ProductFamily)dbNode.ProductFamily & curPac.GetProductFamiliesEnum();
                // A new Local-mode document is created, and the visitor builds the set's default
                // structure under its root.
                IBLDocument doc = DocumentFactorySingleTon.Factory.CreateBLDocument(DocMode.Local, productFamily);
                using (CreateBLDefStructVisitor visitor = new CreateBLDefStructVisitor(curPac))
                {
                    Interface.Extension.Accept(dbNode, visitor, doc.Root);
                }
                // Without an MVO entry, a minimal one carrying only the masked product family is
                // used, so the dependent-set and MVO steps below always receive an entry.
                if (mvoEntry == null)
                {
                    mvoEntry = new MVOEntry {Productfamily = productFamily };
                }
                // Dependent sets are appended as an AddOne action and the global set's default
                // structure is added before any MVO is applied, so the document already holds the
                // full structure at that point.
                new BLLoaderUtility(curPac).AppendDependSets(setName, doc, mvoEntry, ActionTypes.AddOne);
                new GlobalSetUtility(curPac).AppendGlobalSetDefStructure(doc);

                if ((int)productFamily != NoDefStructureMvoProductFamily)
                {
                    // The MVO is applied only to the default record of the requested top-level
                    // set, not to dependent or global sets; the cast to IRecSetInternal exposes
                    // that DefRecord.
                    mvoHandlerInstance.ApplyDefStructureMVO(((doc.Root.GetRecSetOfTopLevel(setName) as IRecSetInternal).DefRecord), mvoEntry, ActionTypes.AddOne);
                }
                watch.StopWatch();
                return doc;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.CREATEDEFSTRUCTUREOFSETFAILURE, ex);
            }

        }

        /// <summary>
        /// Append virtual radio info structure to configuration
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="mvoEntry">empty for 4H</param>
        public void AppendVirtualRadionInfoStructure(IBLDocument doc, MVOEntry mvoEntry)
        {
            var watch = new PerformanceTracer("AppendVirtualRadionInfoStructure");
            watch.StartWatch();
            try
            {
                // Virtual records are cleared on every call, even when mvoEntry is null and
                // nothing is added back.
                RemoveVirtualModelOptionSet(doc);     //After creating new record, the virtual set should be removed firstly
                if (mvoEntry == null)
                    return;
                // The options set is appended when the entry has an options list, even an empty
                // one, or is an ASTROMVOEntry with a non-empty FlashCode. The model set is
                // appended independently when ModelNumber is non-empty, so an entry can produce
                // both sets, one or neither.
                if (mvoEntry.Options != null || (mvoEntry is ASTROMVOEntry && !string.IsNullOrEmpty((mvoEntry as ASTROMVOEntry).FlashCode)))
                {
                    blLoadUtility.AppendVirtualSetStructureWithMVO(doc, "VirtualRadioOptions", mvoEntry);
                }
                if (!String.IsNullOrEmpty(mvoEntry.ModelNumber))
                {
                    blLoadUtility.AppendVirtualSetStructureWithMVO(doc, "VirtualRadioModel", mvoEntry);
                }
                watch.StopWatch();
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.APPENDVIRTUALRADIONINFOSTRUCTUREFAILURE, ex);
            }
        }

        //Remove all records of virtualsets
        private static void RemoveVirtualModelOptionSet(IBLDocument doc)
        {
            // A document in edit mode is passed to BeginConstructDocument before its records are
            // deleted; other documents are changed directly. A missing set is skipped, so a
            // document without either virtual set is left as it is.
            if (doc.IsEditMode)
            {
                DocumentFactorySingleTon.Factory.BeginConstructDocument(doc);
            }
            IRecSet recordSet = doc.Root.GetRecSetOfTopLevel("VirtualRadioOptions");
            //Delete all Records of virtualradiooptions set
            if (recordSet != null)
            {
                recordSet.DelAllRecords();
            }
            recordSet = doc.Root.GetRecSetOfTopLevel("VirtualRadioModel");
            //Delete all Records of virtualradioModel set
            if (recordSet != null)
            {
                recordSet.DelAllRecords();
            }
        }
        #region Fail Safe
        /// <summary>
        /// fail safe to create default doc with MVO
        /// </summary>
        /// <param name="mvoEntry">empty for 4H</param>
        /// <returns></returns>
        public IBLDocument GenerateRadioSetAndVirtualOptionModel(MVOEntry mvoEntry)
        {
            var watch = new PerformanceTracer("GenerateRadioSetAndVirtualOptionModel");
            watch.StartWatch();
            try
            {
                // Creates a View-mode document for the entry's product family and starts
                // construction on it. The creator then builds the radio set and the virtual
                // option/model sets from the MVO, and is disposed after Create.
                IBLDocument doc = DocumentFactorySingleTon.Factory.CreateBLDocument(DocMode.View, mvoEntry.Productfamily);
                DocumentFactorySingleTon.Factory.BeginConstructDocument(doc);
                using (RadioSetAndVirtualRadioOptionSetCreator creator = new RadioSetAndVirtualRadioOptionSetCreator())
                {
                    creator.Init(curPac, doc, mvoEntry);
                    creator.Create();
                }
                watch.StopWatch();
                return doc;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.GENERATERADIOSETANDVIRTUALOPTIONMODELFAILURE, ex);
            }
        }


        /// <summary>
        /// open configuration info 
        /// </summary>
        /// <param name="config"></param>
        /// <param name="mvoEntry"></param>
        /// <returns></returns>
        public IBLDocument OpenConfiguraitonFromRadio(Configuration config, MVOEntry mvoEntry)
        {
            var watch = new PerformanceTracer("OpenConfiguraitonFromRadio");
            watch.StartWatch();
            try
            {
                // Follows the same steps as OpenBLDocument but builds a full document from the
                // node and the MVO entry. Unlike OpenBLDocument, it always sets the original
                // version and FPS defaults, applies no product-family mask and skips the
                // special-set MVO step.
                DBNode configNode = config.DBNode;
                IBLDocument doc = blLoadUtility.CreateFullDocument(configNode, mvoEntry);
                doc.OriginalConfigurationVersion = configNode.OriginalVersion;

                SetDocumentOriginalOptionsAndModel(doc, config);          

                doc.SetOriginalVersion(curPac);

                mvoHandlerInstance.SetPossibleFPSDefaultValue(doc, mvoEntry);

                List<IRecord> topRecord = null; //top level record
                using (FindAllTopRecordsVisitor topVi = new FindAllTopRecordsVisitor())
                {
                    ((INode)doc.Root).Accept(topVi);
                    topRecord = topVi.AllTopRecords; //top level records
                }
                Dictionary<IRecord, OptionsCollection> minimumOptionOfRecord = mvoHandlerInstance.EvalutationMinimumOptionPerRecord(topRecord);
                if (minimumOptionOfRecord != null)
                {
                    foreach (IRecord rd in minimumOptionOfRecord.Keys)
                    {
                        rd.OrignalMinimumOption = minimumOptionOfRecord[rd];
                    }
                }
               
                watch.StopWatch();
                return doc;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.OPENBLDOCUMENTFAILURE, ex);
            }
        }

        /// <summary>
        /// Fail safe, for configureation, the radioset is empty
        /// </summary>
        /// <param name="configDoc"></param>
        /// <param name="mvoEntry"></param>
        /// <returns></returns>
        public IBLDocument AppendDefaultRadioStructure2Configuration(IBLDocument configDoc, MVOEntry mvoEntry)
        {
            var watch = new PerformanceTracer("AppendDefaultRadioStructure2Configuration(IBLDocument configDoc, MVOEntry mvoEntry)");
            watch.StartWatch();
            try
            {
                // A document that already has a radio set is returned untouched, so repeated calls
                // add the Radios structure only once.
                if (configDoc.RadioSet != null)
                {
                    return configDoc;
                }
                DocumentFactorySingleTon.Factory.BeginConstructDocument(configDoc);
                // The Radios structure is built under the document root by the same visitor that
                // CreateDefStructureOfSet uses, and then the original version is set.
                DBNode radiosSet = StructureCache.GetStructureWithChildNode("Radios",curPac);
                using (CreateBLDefStructVisitor visitor = new CreateBLDefStructVisitor(curPac))
                {
                    Interface.Extension.Accept(radiosSet, visitor, configDoc.Root);
                }
                configDoc.SetOriginalVersion(curPac);
                // When no entry is given, a minimal one holding the document's ProductLine is
                // used, so the default radio record always gets MVO applied with AddOne.
                MVOEntry newMVOEntry = (mvoEntry != null) ? mvoEntry : new MVOEntry() { Productfamily = configDoc.ProductLine };
                mvoHandlerInstance.ApplyDefStructureMVO(((configDoc.RadioSet as IRecSetInternal).DefRecord), newMVOEntry, ActionTypes.AddOne);
                watch.StopWatch();
                return configDoc;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {

                throw new CommonException((CommonErrorCode)ConstructorErrorCode.APPENDDEFAULTRADIOSTRUCTURE2CONFIGURATIONFAILURE, ex);
            }
        }

        /// <summary>
        /// Fail safe, create records of virtual sets and radios
        /// </summary>
        /// <param name="configDoc"></param>
        /// <param name="mvoEntry">empty for 4H</param>
        /// <returns></returns>
        public IBLDocument AppendDefaultRadioRecord2Configuration(IBLDocument configDoc, MVOEntry mvoEntry)
        {
            var watch = new PerformanceTracer("AppendDefaultRadioRecord2Configuration(IBLDocument configDoc, MVOEntry mvoEntry, out MVOEntry newMVOEntry)");
            watch.StartWatch();
            try
            {
                // AppendDefaultRadioStructure2Configuration returns configDoc itself on both
                // paths, so doc and configDoc below name the same document.
                IBLDocument doc = AppendDefaultRadioStructure2Configuration(configDoc, mvoEntry);
                doc.SetOriginalVersion(curPac);
                // Virtual records are cleared and the virtual set structures re-added from the
                // entry. Then one record is added for the virtual option/model sets, and finally
                // one radio record with its child sets is appended and receives MVO values with
                // AddOne.
                AppendVirtualRadionInfoStructure(configDoc, mvoEntry);
                VirtualSetUtility.AddOneRecordForVirtualOptionModel(configDoc, mvoEntry);
                IRecord newRecord = doc.RadioSet.AppendRecordWiChildSet();
                #region Apply MVO update for new added record
                mvoHandlerInstance.ApplyMVOForNewRecord(newRecord, mvoEntry, ActionTypes.AddOne);
                #endregion               
                watch.StopWatch();
                return doc;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.APPENDDEFAULTRADIORECORD2CONFIGURATIONFAILURE, ex);
            }
        }

        #endregion

        /// <summary>
        /// Get structure header
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public DBNode GetStructureHeader(string setName)
        {

            var watch = new PerformanceTracer("GetStructureHeader");
            watch.StartWatch();
            try
            {
                // Looks up the set in the structure cache without child nodes and copies only
                // type, nature, visibility, product family and shareability into a fresh node
                // named after the set, so the header carries no children.
                DBNode node = StructureCache.GetSetsStructureWithoutChildNode(curPac)[setName,curPac];
                DBNode header = new DBNode(setName);
                header.Type = node.Type;
                header.Nature = node.Nature;
                header.IsVisible = node.IsVisible;
                header.ProductFamily = node.ProductFamily;
                header.Shareable = node.Shareable;

                watch.StopWatch();
                return header;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.GETSTRUCTUREHEADERFAILURE, ex);
            }

        }

        /// <summary>
        /// Retrieve all shared set's name list
        /// </summary>
        /// <param name="pacType"></param>
        /// <returns></returns>
        public List<string> RetrieveSharedSetList(PACType pacType)
        {
            var watch = new PerformanceTracer("RetrieveSharedSetList");
            watch.StartWatch();
            try
            {
                // Uses the pacType argument, not the PAC type this loader was built for.
                var setList = StructureCache.GetSharedSets(pacType);
                watch.StopWatch();
                return setList;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.GETSTRUCTUREHEADERFAILURE, ex);
            }
        }


        public IBLDocument GenerateDefaultConfigurationStructure(ProductFamily productFamily, MVOEntry mvoEntry, bool isForCompile)
        {
            var watch = new PerformanceTracer("GenerateDefaultConfigurationStructure");
            watch.StartWatch();
            try
            {
                IBLDocument doc = blLoadUtility.CreateConfigurationStructure(productFamily, mvoEntry, isForCompile);
                watch.StopWatch();
                return doc;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.GENERATEDEFAULTCONFIGURATIONFAILURE, ex);
            }
        }

        /// <summary>
        /// Get set's full path(eg. for LOWEST only)
        /// </summary>
        /// <returns>name-to-full path</returns>
        public IDictionary<string, string> GetSetFullPath()
        {
            try
            {
                return StructureCache.GetSetFullPath(curPac);
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.GETSTRUCTUREHEADERFAILURE, ex);
            }
        }

        /// <summary>
        /// Get mandatory set list
        /// </summary>
        /// <returns></returns>
        public List<String> RetrieveMandantorySets()
        {
            try
            {
                return attrService.GetMandatoryRecsets();
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.GETSTRUCTUREHEADERFAILURE, ex);
            }
        }

        /// <summary>
        /// Retrieve the mandatory field list
        /// </summary>
        /// <param name="records"></param>
        /// <returns></returns>
        public List<IField> RetrieveMandantoryFields(List<IRecord> records)
        {
            try
            {
                // For each record, the mandatory field names of its record set are looked up by
                // set name. Sets with no entry, a null list or an empty list are skipped;
                // otherwise a visitor collects that record's matching fields. Fields come back in
                // record order, and an empty input gives an empty result.
                Dictionary<string, List<string>> fieldMap = attrService.GetMandatoryFields();
                List<IField> mandatoryFields = new List<IField>();
                foreach (IRecord record in records)
                {
                    if (fieldMap.ContainsKey(record.RecSet.Name) && fieldMap[record.RecSet.Name] != null &&
                        fieldMap[record.RecSet.Name].Count > 0)
                    {
                        using (FindSpecifiedFieldsVisitor visitor = new FindSpecifiedFieldsVisitor(fieldMap[record.RecSet.Name]))
                        {
                            record.Accept(visitor);
                            mandatoryFields.AddRange(visitor.BLFields);
                        }

                    }
                }
                return mandatoryFields;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.GETSTRUCTUREHEADERFAILURE, ex);
            }

        }

        /// <summary>
        /// Retrieve the depend set
        /// </summary>
        /// <param name="setNameLst"></param>
        /// <returns></returns>
        public Dictionary<string, List<string>> RetrieveDependSets(List<string> setNameLst)
        {
            try
            {
                // Only requested names present in the depend map are copied, and others are left
                // out rather than mapped to empty lists. A name repeated in setNameLst makes
                // Dictionary.Add throw ArgumentException, which is then wrapped as a
                // CommonException.
                var dependSetMap = attrService.GetDependSetMap();
                Dictionary<string, List<string>> map = new Dictionary<string, List<string>>();
                foreach (var setName in setNameLst)
                {
                    if (dependSetMap.ContainsKey(setName))
                    {
                        map.Add(setName, dependSetMap[setName]);
                    }
                }
                return map;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.GETSTRUCTUREHEADERFAILURE, ex);
            }
        }

        /// <summary>
        /// Retrieve the mutex sets
        /// </summary>
        /// <param name="setNameLst"></param>
        /// <returns></returns>
        public Dictionary<string, List<string>> RetrieveMutexSets(List<string> setNameLst)
        {

            try
            {
                // Applies the same filtering as RetrieveDependSets over the mutex map, and a
                // repeated name likewise fails on Dictionary.Add.
                var mutexSetMap = attrService.GetMutexSetMap();
                Dictionary<string, List<string>> map = new Dictionary<string, List<string>>();
                foreach (var setName in setNameLst)
                {
                    if (mutexSetMap.ContainsKey(setName))
                    {
                        map.Add(setName, mutexSetMap[setName]);
                    }
                }
                return map;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.GETSTRUCTUREHEADERFAILURE, ex);
            }

        }

        /// <summary>
        /// Retrieve set type field
        /// </summary>
        /// <param name="setName"></param>
        /// <returns></returns>
        public String RetrieveTypeField(string setName)
        {
            try
            {
                var typeFieldMap = attrService.GetSetTypeFieldMap();
                string field = null;
                // A set with no type-field entry yields String.Empty rather than null.
                if (typeFieldMap.ContainsKey(setName))
                {
                    field = typeFieldMap[setName];
                }
                else
                {
                    field = String.Empty;
                }

                return field;
            }
            catch (CommonException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new CommonException((CommonErrorCode)ConstructorErrorCode.GETSTRUCTUREHEADERFAILURE, ex);
            }

        }

        /// <summary>
        /// GetOriginalRefset
        /// </summary>
        /// <param name="recsetName"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public List<string> GetOriginalRefset(string recsetName, string fieldName)
        {
            // Finds the named field in the set's structure; only a DBRefField yields results. Its
            // ReferSetName is split on ';', and each referred set is kept only when
            // PhoenixTempRemove reports its top set as UI-visible. For example, "A;B" with only B
            // visible returns [B]. This method has no exception wrapping.
            DBNode setNode = StructureCache.GetStructureWithChildNode(recsetName,curPac);
            using (FindFieldInDBNodeVisitor visitor = new FindFieldInDBNodeVisitor(fieldName))
            {
                setNode.AcceptInternal(visitor);
                if (visitor.Res != null && visitor.Res is DBRefField)
                {
                    List<string> setNames = new List<string>();
                    foreach (string setname in ((DBRefField)visitor.Res).ReferSetName.Split(new char[] { ';' }).ToList<string>())
                    {
                        //Get the refset node
                        var tempNode = StructureCache.GetStructureWithChildNode(setname, curPac);
                        if (PhoenixTempRemove.IsTopSetUIVisbile(curPac, tempNode))
                        {
                            setNames.Add(setname);
                        }
                    }
                    return setNames;
                }
                // A missing field, or one that is not a reference field, gives an empty list.
                return new List<string>();
            }

        }

        public List<string> GetShareableTopSet(ProductFamily productFamily)
        {
            // Walks the Configs structure with a visitor for the given product family and returns
            // the visitor's NonShareableTopSet list.
            DBNode configsNode = StructureCache.GetStructureWithChildNode("Configs", curPac);
            using (GetShareableTopsetVisitor visitor = new GetShareableTopsetVisitor(productFamily))
            {
                configsNode.AcceptInternal(visitor);
                return visitor.NonShareableTopSet;
            }
        }
    }

    #endregion
}
