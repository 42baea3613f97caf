using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CustomException;

namespace BL.Core.Interface
{
    /// <summary>
    /// Represent a data model node in codeplug
    /// </summary>
    [ServiceContract]
    public interface INode : INodeConstraint, INodePath, INodeInteraction, IDisposable
    {
        #region node attribute

        bool IsDisposed { get; }
        /// <summary>
        ///  the node's name itself, unique under one set
        /// </summary>
        string Name { get;set; }
        
        /// <summary>
        /// full name of one node, including all its ancesters and period separator per each ancester, unique from top 
        /// </summary>
        string FullName { get; }

        string FullRelPath { get; }

        bool IsVirtual { get; set; }

        bool IsRadioSpecific { get; set; }

        bool IsVirtualOrRadioSpecific { get; }

        /// <summary>
        /// root refer to the BL model document
        /// </summary>
        IBLDocument Document { get; }
        IBLDocumentInternal DocumentInternal { get; }

        void Accept(Visitor v);

        void AcceptStructureOnly(Visitor v);

        void AcceptFromLeaf2Top(Visitor v);

        #endregion

        #region node constraint

        bool Valid { get; }
        bool UIValid { get; }
        
        /// <summary>
        /// Control Node visibility
        /// </summary>
        bool UIVisible { get; }

        bool Visible { get; set; }
        
        /// <summary>
        /// Specify whether the node is applicable to current Radio or not
        /// </summary>
        bool Applicable { get; set; }
        
        ProductFamily ResideProductFamily { get; set;}

        #endregion 
       
        #region node structure

        /// <summary>
        /// parent node of this node
        /// </summary>
        INode Parent { get; set; }
        
        /// <summary>
        /// children node of this node
        /// </summary>
        INode[] Children { get; }

        /// <summary>
        /// according to the child node's name, get the child node its self
        /// </summary>
        INode GetChild(string name);
        INode GetSibling(string name);

        T GetSibling<T>(string name) where T : class, INode;

        bool IsExistingChild(string name);

       
        /// <summary>
        /// register change notify based on meta
        /// </summary>
        void RegisterChangeNotifier();
        
        string UIName { get; set; }

        IRecSet RecSet
        {
            get;
        }

        //PCI tierOut is assigned to topRecSet
        bool TieredOut { get;set; }
        bool IsTieredOutFromTopSet { get; }

        string OriginalVersion { get; set; }

        bool IsTheRootNode();

        
        
        bool IsPotentialMVOConsInapplicable { get; }

        bool IsPotentialMVOInapplicable { get; }

        bool GetStaticTieredOutPropetyOfNode(string setName, string nodeName);

        bool Exists(string setName, string nodeName);
        #endregion
    }

    /// <summary>
    /// Represent a data model node in codeplug
    /// </summary>
    public interface INodeInternal : INode, INodeConstraint, INodePath, INodeInteraction, IDisposable
    {
        IRecSet TopRecSet { get;}
        IRecord TopRecord { get;}
        bool PossibleFamilyTieredOut { get; set; }
        bool IsPotentialMVOStaticTieredOut { get; set; }

        bool PossibleMVOTieredOutOnlyByOptions { get; set; }


        bool IsCurDocumentUsed { get; }
        bool IsInheritedPBAUsed { get; }

        void ValidateAllCons_Initialize();

        bool IsPackPBAUsed { get; }

        bool OperationalAction_Start();
        void OperationalAction_End(bool actionStatus);

        bool TriggerSensitive { get; }
    }

    [DataContractAttribute]
    public enum ConstraintLevel
    {
        [EnumMemberAttribute]
        None = 0,
        [EnumMemberAttribute]
        Set, //basic constraint such as range, regExp etc 
        [EnumMemberAttribute]
        IntraTopSet, //dependents within the records in same TopSet
        [EnumMemberAttribute]
        CrossSet, //dependents cross sets outside
        [EnumMemberAttribute]
        CrossMVOSet,
        [EnumMemberAttribute]
        Full,

        // the names the levels are read under
        CONSTRAINTNONE = None,
        // a node's properties (validity, visibility, editability, value setters, reference checks) call at root, critical
        // and field-type level:
        // a constraint of any level runs there, as far as the document's own level allows
        Root = Full,
        Critical = Full,
        FieldType = Full,
        Value = Set,
        Record = IntraTopSet,
        InternalSet = IntraTopSet,
        NotInternalSetAndDependSimpleTopRecSet = CrossSet,
        MVORecord = CrossMVOSet,
        BasedOnSelfDepFieldValue = CrossMVOSet,
        Document = Full,
        MIN_MAX = Full,
        FixConstraintNewRelease = Full,

        // the levels the constraint libraries declare their classes with: a class that reads its own top record only
        // (_Internal) runs at record level, one that reads other sets (_External) at cross-set level
        Internal = IntraTopSet,
        INTERNAL = IntraTopSet,
        LevelInternal = IntraTopSet,
        ConstraintLevelInternal = IntraTopSet,
        InternalCrossColumnBasedSharing = IntraTopSet,
        FIELD = IntraTopSet,
        Frontpanel = IntraTopSet,
        External = CrossSet,
        // the control channels' _External class, whose rules read the radio-wide set and its frequency splits
        RecordLevel = CrossSet,
        EXTERNAL = CrossSet,
        LevelExternal = CrossSet,
        ConstraintLevelExternal = CrossSet,
        // a class whose rules sit on a top set and read the radio's own sets (Radios) runs at document level: a CPS
        // configuration runs no constraint above record level but the document's, and a top set has no top record
        ExternalColumnBasedSharing = Document,
        GlobalTrunked = CrossSet,
        // the levels the test tool's commands count and set
        Intra_SET = Set,
        Intra_TopSet = IntraTopSet,
        Inter_TopSet = CrossSet,
        Inter_MVO = CrossMVOSet,
        Disable = None,
        Intra_Trunked = CrossSet,
        Microcosm = CrossSet,
        RF = CrossSet,
        Level0 = None,
        Level5 = Full,
        // the level the operations set while they fill a document with records
        Deep = Full
    }
    

    public interface INodeConstraint
    {
        /// <summary>
        /// get or set all the constraint data
        /// </summary>
        IList<KeyValuePair<string, ConsMethodInfo>> ConsData { get;set;}

        IList<ConsMethodInfo> ConValid { get;}
        IList<ConsMethodInfo> ConApplicable { get; }
        IList<ConsMethodInfo> ConVisible { get; }
        ConsMethodInfo ConPackPBAUsed { get; }


        void AddSensitiveSet(IList<string> depSet);

        List<INode> DependList { get; }
    }

    public interface INodePath
    {
               
        INode GetNode(string path);

        IRecSet GetRecSetFromSelf(string setName);

        /// <summary>
        /// path can be absolute path, or relative path from TopSet (except those embedded set if any in TopSet)
        /// </summary>
        IRecSet GetRecSetByAbsOrRelPath(string path);

        /// <summary>
        /// setName can be child or embedded set(must be using relative path) 
        /// </summary>
        IRecSet GetRecSetOfTopLevel(string setName);

        IRecord GetIntraTopSetRecord(string setName);

        IRecord GetRadioIdentityModelOptionRecord(string setName);

        IField GetField(string path);
        T GetField<T>(string path) where T : class,IField;

        IDictionary<string, object> ComparablePropertyInfo();
    }

    [DataContractAttribute]
    [FlagsAttribute]
    public enum DefaultDynProperty
    {
        [EnumMemberAttribute]
        None = 0x0,    
        //0x1
        [EnumMemberAttribute]
        DirectDefaultValue = 0x1,
        //0x2
        DefaultValuePerRecord = 0x2,
        //0x4
        DefaultValuePerEmRecord = 0x4
    };

    [DataContractAttribute]
    [FlagsAttribute]
    public enum ConsExceptionType
    {
        [EnumMemberAttribute]
        None                         = 0,
        [EnumMemberAttribute]
        LowPerformance_HostAndDependLargeSet               = 1,
        [EnumMemberAttribute]
        LowPerformance_AccessNotSetData               = 2,
        [EnumMemberAttribute]
        DependSetsAreSelfControlled                  = 4,
        [EnumMemberAttribute]
        AccessValueOfVirtualFieldWiValueSetter       = 8,
        [EnumMemberAttribute]
        FieldValueSetterTrySetOtherFieldsValue       = 16,
        [EnumMemberAttribute]
        WarningMessage_FromValidation = 32,
        [EnumMemberAttribute]
        CrossTopSet_ValueSetter                      = 64,
    }
    
    public interface INodeInteraction
    {
        void SendInvalidError(CPSErrorCodes errorCodeID);
        void SendInvalidError(CPSErrorCodes errorCodeID, params string[] parameters);

        CPSMessage InvalidError { get; }

        void PostVolatileMessage(MessageLevel msgLevel, CPSErrorCodes msgCode);

        void RegisterConcreteMessage(MessageLevel msgLevel, CPSErrorCodes msgCode);

        void UnRegisterConcreteMessage();
    }
}
