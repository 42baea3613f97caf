using System.Collections.Generic;
using BL.Compile.Definitions;
using BL.Compile.Interface;
using Pritatro.Common.Communication.Pba;
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using BL.Compile.Definitions.CPElement;
using BL.Compile.Engine.CPLayoutModifier.Base;
using Pritatro.CommonCPS.Server.Entity;
using BL.Compile.Service.Callback;
using BL.Compile.Core;
using BL.Compile.Core.Definitions;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.EntityModel;
using BL.Compile.Definitions.RFHandler;

namespace BL.Compile.Service
{
    ///<summary>
    /// Defines of global varibles
    ///</summary>
    public class CompileContext
    {
        #region fields

        /// <summary>
        /// Product type
        /// </summary>
        private ProductFamily productFamily;
        private IRFHandlerService rfHandlerService;
        #endregion

        #region properties

        /// <summary>
        /// Gets the RFHandlerService
        /// </summary>
        public IRFHandlerService RFHandlerService
        {
            get
            {
                return this.rfHandlerService;
            }
        }
        /// <summary>
        /// Gets the CallbackService
        /// </summary>
        public ICallbackService CallbackService { get; private set; }

        /// <summary>
        /// Represent current action to refinement BLDOC and PBA
        /// </summary>
        public CompileActivity CompileActivity { get; set; }
        

        /// <summary>
        /// CP layout version, from BL DOC.
        /// </summary>
        public string CPLayoutVersion { get; set; }
        /// <summary>
        /// Security partition version, from BL DOC.
        /// </summary>
        public string SecurityPartitionVersion { get; set; }



        /// <summary>
        /// product line id
        /// </summary>
        public ProductFamily ProductFamily 
        {
            get
            {
                return this.productFamily;
            }
            set
            {
                this.productFamily = value;
                this.rfHandlerService = RFHandlerServiceFactory.Instance.GetRFHandlerService(value);
                this.CallbackService = new CallbackService(ProductFamily); 

                ICallbackFactory callbackFac = CallbackFactorySingleton.Instance.GetCallbackFacotry(productFamily, CPLayoutVersion);
                DictCPRecordResolver = callbackFac.GetCPRecordResolverMap(CPLayoutVersion);
                DictCPListEntryResolver = callbackFac.GetCPListEntryResolverMap(CPLayoutVersion);
                DictCPStructureResolver = callbackFac.GetBLRecordResolverMap(CPLayoutVersion);
                DictCPStructureClassifier = callbackFac.GetBLRecordValueResolverMap(CPLayoutVersion);
                DictBLRelationshipFromCPRecordClassifier = callbackFac.GetCPRecordValueResolverMap(CPLayoutVersion);
                DictBLRelationshipFromCPListEntryClassifier = callbackFac.GetCPListEntryValueResolverMap(CPLayoutVersion);
                DictCPLayoutModifiers = callbackFac.GetCPLayoutModifierMap(CPLayoutVersion);
            }
        }

        /// <summary>
        /// A stack to hold all recordset those have been called by callback
        /// AESEncryption_TX_Key and AESEncryption_RX_Key can call TX_Cloning_Management callback at the same time, so add a stack object to manage the calling order
        /// </summary>
        public Stack<IField> ConverterCallStack { get; set; }

        /// <summary>
        /// Input blDoc
        /// </summary>
        public IBLDocument InputBLDOC { get; set; }

        /// <summary>
        /// Codeplug document
        /// </summary>
        public ICPDocument CPDOC { get; set; }

        /// <summary>
        /// Source PBA package object.
        /// </summary>
        public PbaObject SourcePBA { get; set; }

        /// <summary>
        /// Packed PBA package object.
        /// </summary>
        public PbaObject packedPBA { get; set; }

        /// <summary>
        /// Source BLDOC.
        /// </summary>
        public IBLDocument unpackedDOC { get; set; }

        /// <summary>
        /// MVO Entry
        /// </summary>
        public MVOEntry MVOEntry { get; set; }

        /// <summary>
        /// Generated Code Plug format
        /// </summary>
        public CompileFormat CompileFormat { get; set; }

        /// <summary>
        /// Key is xxx feature name, Value is a pathlist that contains all available xxx feature paths.
        /// </summary>
        public Dictionary<string, List< string>> FeaturePathMaps { get; set; }

        /// <summary>
        /// Key is field name, Value is a blkText and index tuple.
        /// </summary>
        public Dictionary<string, FieldHostParam> FieldBlkMap { get; set; }

        /// <summary>
        /// Key --> Field Name
        /// </summary>
        public Dictionary<string, FindMappedBLRecsetForCPRecord> DictCPRecordResolver { get; set; }
        /// <summary>
        /// Key --> BLPath of IList
        /// </summary>
        public Dictionary<string, FindMappedBLRecsetForCPListEntry> DictCPListEntryResolver { get; set; }
        /// <summary>
        /// Key --> BLPath of ITable
        /// </summary>
        public Dictionary<string, FindMappedCPStructureForBLRecord> DictCPStructureResolver { get; set; }
        /// <summary>
        /// Key --> BLPath of ITable
        /// </summary>
        public Dictionary<string, ClassifyCPStructureByIdentifiers> DictCPStructureClassifier { get; set; }
        /// <summary>
        /// Key is BLPath of ITable, which contains a CPRecord in  first level.
        /// </summary>
        public Dictionary<string, BLRelationshipSetupForCPRecord> DictBLRelationshipFromCPRecordClassifier { get; set; }
        /// <summary>
        /// Key is BLPath of IList which contains a CPList Entry in first level.
        /// </summary>
        public Dictionary<string, BLRelationshipSetupForCPListEntry> DictBLRelationshipFromCPListEntryClassifier { get; set; }
        /// <summary>
        /// Resolvers for finding CP Layout modifiers
        /// Key is BLPath of IList which contains a CPList Entry in first level.
        /// </summary>
        public Dictionary<string, GetCPLayoutModifier> DictCPLayoutModifiers { get; set; }
        /// <summary>
        /// Key --> Recset fullPath
        /// Store feature field status.
        /// </summary>
        public Dictionary<string, FieldStatus> DictFieldStatus { get; set; }

        /// <summary>
        /// Device info by set as optional
        /// </summary>
        public DeviceInfo DeviceInfo { get; private set; }

        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CompileContext"/> class
        /// </summary>
        internal CompileContext(IBLDocument inputBLDoc, PbaObject sourcePBA, CompileActivity compileActivity, MVOEntry mvoEntry)
            : this(inputBLDoc, sourcePBA, compileActivity, mvoEntry, null)
        {
            Init();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompileContext"/> class
        /// </summary>
        /// <param name="compileActivity">CompileActivity</param>
        /// <param name="devInfo">DeviceInfo</param>
        internal CompileContext(IBLDocument inputBLDoc, PbaObject sourcePBA, CompileActivity compileActivity, MVOEntry mvoEntry, ProductFamily? productFamily, DeviceInfo devInfo)
            : this(inputBLDoc, sourcePBA, compileActivity, mvoEntry, productFamily)
        {
            this.Init();
            this.DeviceInfo = devInfo;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompileContext"/> class
        /// </summary>
        internal CompileContext(ICPDocument cpDoc, CompileActivity compileActivity)
        {
            this.CPDOC = cpDoc;
            this.CompileFormat = CompileFormat.EEPROM;
            this.CompileActivity = compileActivity;

            this.CPLayoutVersion = cpDoc.CodeplugVersion;
            this.ProductFamily = cpDoc.ProductFamily;
            
            Init();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CompileContext"/> class
        /// </summary>
        internal CompileContext(ProductFamily productFamily, PbaObject pba, CompileActivity compileActivity, MVOEntry mvoEntry)
            : this(null, pba, compileActivity, mvoEntry, productFamily)
        {
            Init();
        }

        private void Init()
        {
            //Fix issue about too many method parameter
            ConverterCallStack = new Stack<IField>();
        }

        private CompileContext(IBLDocument inputBLDoc, PbaObject sourcePBA, CompileActivity compileActivity, MVOEntry mvoEntry, ProductFamily? productFamily)
        {
            this.CompileFormat = CompileFormat.EEPROM;
            this.SourcePBA = sourcePBA;
            this.CompileActivity = compileActivity;
            this.CPLayoutVersion = string.Empty;
            this.MVOEntry = mvoEntry;

            if (inputBLDoc != null)
            {
                this.CPLayoutVersion = inputBLDoc.CodeplugVersion;
                this.ProductFamily = inputBLDoc.ProductLine;
                this.InputBLDOC = inputBLDoc;
            }

            if (productFamily.HasValue)
            {
                this.ProductFamily = productFamily.Value; //Override, due to a fix of Seed Conversion
            }


            if (compileActivity == CompileActivity.Unpacking)
            {
                this.CPLayoutVersion = CompileUtility.GetPbaCPVersion(sourcePBA); //Cross-PL Refinement.
                if (inputBLDoc != null || productFamily.HasValue)
                {
                    this.ProductFamily = this.ProductFamily; //Rebuild resolver maps for the package layout version.
                }
            }

            this.CPDOC = new CPDocument(ProductFamily, CPLayoutVersion);
        }
        #endregion
    }
}
