using System.Collections.Generic;
using System.Collections;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CustomException;
using System.ServiceModel;
using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Core.Interface
{
    public delegate bool ConPreCheckValue<T>(INode self, T value);
    public delegate V ConProperty<V>(INode self);
    public delegate string ConSelRecordAlias<T>(INode self, T value);
    public delegate bool ConState(INode self);

    public delegate bool ConValidateItem<T>(INode self, T value);
    public delegate T ConValueConvertBack<T>(INode self, T inputValue);

    public enum MessageLevel
    {
        Information = 0,
        Warning,
        ErrorAsWarning,
        Error,
        Critical,

        // the names the BL nodes post their messages with
        CPSError = Error,
        WARN = Warning,
        Warn = Warning,
        Period1Warning = Warning,
        MVOInapplicable = ErrorAsWarning
    }

    public enum SetType
    {
        Structure,
        TopSet,
        EmbededSet,

        // the names the set types are read under: the fixed structure ("Configs"), a top set, a set embedded in a record
        Configuration = Structure,
        FIXED = Structure,
        DefinedTable = Structure,
        GENERIC = Structure,
        Set = TopSet,
        Constructor = TopSet,
        Normal = TopSet,
        Global = TopSet,
        Real = TopSet,
        Field = EmbededSet,
        EmbedwithRecord = EmbededSet,
        Embedded = EmbededSet,
        EMBEDDED = EmbededSet,
        History = EmbededSet,
        Local = EmbededSet,
        Value = EmbededSet,
        Sub = EmbededSet,
        Embedded_Set = EmbededSet,
        Top = TopSet,
        Top_Level = TopSet,
        // set types of their own
        Virtual = EmbededSet + 1,
        VIRTUAL = Virtual,
        Option,
        ConstraintSet,
        Complete,
        BypassIndexedSearch,
        BaseSet,
        // read by the model tiering: a group of sets
        eGroup,
        // the names the change log and the model tiering read: the fixed structure, a top set, an embedded set
        CONSTANT = Structure,
        DL = TopSet,
        TopLevel = TopSet,
        eEmbed = EmbededSet,
        // the names the radio data operation reads: a top set, an embedded set
        IRecSet = TopSet,
        EmbededRecSet = EmbededSet,
        // the names the operations read: a top set, an embedded set; and set types of their own, a set of copied records
        // and a set whose records repeat per record of its parent
        NormalSet = TopSet,
        SetTypeEmbededd = EmbededSet,
        CopySet,
        Repeated,
        // the names the test tool's commands read: a shared, own or table (top) set, a set referred from a record
        SHARED = TopSet,
        Own = TopSet,
        Table = TopSet,
        Ref = EmbededSet
    }

    public delegate void ConValidAllInOne(IRecSet set, IDictionary<INode, bool> result);

    public delegate void NodeEventDelegate(INode node);

    public enum DocMode
    {
        Configuration,
        set,

        // the names the document modes are read under: a whole configuration, or one set
        CPS = Configuration,
        ConfigMode = Configuration,
        Normal = Configuration,
        MVO = Configuration,
        RFDE = Configuration,
        Set = set,
        // document modes of their own
        Offsite,
        DOCUMENT_READONLY,
        // read by the model tiering: a document kept off line, one aligned with the DB
        eOffline,
        AlignDB,
        // modes that the code tests apart from a configuration or a set document: the black box document's edit
        // mode (the only one where records are selected from the pool), and those of the pack, single, data,
        // EmPro, DCM, template and policy manager documents
        EditDoc,
        PackMode,
        Single,
        Data,
        EmPro,
        DCMMode,
        Template,
        PolicyManager,
        // the names the constructor, the change log and the model tiering read for a whole configuration (the
        // document of a fleet's configuration, whose virtual model and option sets the constructor adds)
        Fleet = Configuration,
        CONFIG = Configuration,
        Default = Configuration,
        eOnline = Configuration,
        Full = Configuration,
        FullDocument = Configuration,
        View = Configuration,
        // the names the constructor reads for a set document, and for a read-only one
        Edit = set,
        Local = set,
        SET = set,
        ViewDocument = DOCUMENT_READONLY,
        // the names the operations read: a configuration as constructed, a set document, a read-only document
        DocMode_View = View,
        DocMode_Edit = Edit,
        SetOnly = set,
        DocModeReadonly = DOCUMENT_READONLY
    }

    public static class DefaultSets
    {
        public const string VirtualModelSet   = "VirtualRadioModel";
        public const string VirtualOptionsSet = "VirtualRadioOptions";
        public const string RadioIdentitySet  = "Radios";

        public const string ConfigurationsNode = "Configs";

        public const string DeviceInfo = "DeviceInfo";

        public const string ExtendedFields = "ExtendedFields";

        public const string SetNameField = "SetName";
    }

    public static class ElementBasicType
    {
        public const string BoolField    = "BoolField";
        public const string BinaryField  = "BinaryField";
        public const string ListField    = "ListField";
        public const string StringField  = "StringField";
        public const string RangeField   = "RangeField";
        public const string IntegerField = "IntegerField";
        public const string DecimalField = "DecimalField";
        public const string ReferField   = "ReferField";
    }

    public static class ElementAttri
    {
        public const string VALUE      = "Value";
        public const string STRVALUE   = "StrValue";
        public const string STRVALUEProperty   = "StrValueCultureInsensitive";
        public const string CPVALUE    = "CPValue";
        public const string NodeFullName = "FullName";
        public const string CHILDREN   = "Children";
        public const string CHOICES    = "ValidChoices";
        public const string VALUE_CHOICE_MAP = "ValueChoiceMap";
        public const string PREPENDLIST = "PrependList";
        public const string ABSINDEX    = "AbsIndex";
        public const string AllCHOICES = "AllChoices";
        public const string REGEXP     = "RegExp";

        public const string CurReferSetType = "CurReferSetType";

        public const string SELRECORD  = "SelRecord";
        public const string TOTALNUM   = "TotalNum";
    }
}
