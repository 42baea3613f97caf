// Stand-in for the outside library Pritatro.CommonCPS.Server.CommonDBConstants: the enums that the parts name.
using System;

namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// Product families, one bit each; a set or field names the families it is in with their sum. Not [Flags]:
    /// several names stand for 0, and a flags enum names them all beside a family's own name in ToString.
    /// </summary>
    public enum ProductFamily : long
    {
        None = 0,
        XTSSeries = 0x01,
        P25Portable = 0x02,
        MTM5000 = 0x04,
        SF_AP = 0x08,
        All = ~0,
        Unknown = 0,
        PROD_UNKNOWN = 0,
        XTS = 0x10,
        APX_HIGH = 0x20,
        APX_LOW = 0x40,
        APX_320_MESH_INFRASTRUCTURE = 0x80,
        Converged = 0x100,
        [DefinedPACType(PACType.TELTERA)]
        TELTERA = 0x200,
        BlueCopper = 0x400,
        Phoenix = 0x800,
        DENALI = 0x1000,
        MOTO_DIGITAL = 0x2000,
        XPR_7550E = 0x4000,
        MTP = 0x8000,
        MOTORELAY = 0x10000,
        XIR_M = 0x20000,
        XIR_PMXN = 0x40000,
        CDM = 0x80000,
        VL = 0x100000,
        TypeII = 0x200000,
        ASTRO25 = 0x400000,
        ASTRO = 0x800000,
        VHT = 0x1000000,
        IMPRES = 0x2000000,
        PORTABLE_CP_RADIO = 0x4000000,
        PWS_SPS = 0x8000000,
        Hermes = 0x10000000,
        L_SERIES = 0x20000000,
        ASTRO25Plus = 0x40000000,
        Astro25 = ASTRO25,
        Astro = ASTRO,
        Common = ~0,
        PROD_ALLFAMILY = ~0,
        ALL = ~0,
        APX = 0x80000000L,
        CPG = 0x100000000L,
        CommonHash = ~0,
        IDEN = 0x200000000L,
        LearJet = 0x400000000L,
        Dragon = 0x800000000L,
        Connect = 0x1000000000L,
        _QUANTAR = 0x2000000000L,
        _MTORADIO = 0x4000000000L,
        _APXCP = 0x8000000000L,
        // the names the operations read: no family, a family read from a radio that is none, the all-family mark
        Null = 0,
        INVALID = 0,
        Max = ~0,
        REFLEX = 0x800000000000000L,
        // the families the test tool's commands name; Invalid, Default and NONE: none chosen yet
        Invalid = 0,
        Default = 0,
        NONE = 0,
        HP_APX = 0x10000000000L,
        // the test tool reads a CP200 field's family bits as an int: the portable CP radio's bit
        CP200 = PORTABLE_CP_RADIO,
        CP200D = 0x40000000000L,
        DP2000 = 0x80000000000L,
        DP3000 = 0x100000000000L,
        PM400 = 0x200000000000L,
        RDU = 0x400000000000L,
        WAVE_PTX = 0x800000000000L,
        TPG = 0x1000000000000L,
        SmartZone = 0x2000000000000L,
        Salto = 0x4000000000000L,
        ICAII = 0x8000000000000L,
        ICAIIOD = 0x10000000000000L,
        Switch = 0x20000000000000L,
        Repeater = 0x40000000000000L,
        ParadiseRepeater = 0x80000000000000L,
        DMR3Controller = 0x100000000000000L,
        MNIS = 0x200000000000000L,
        GPM_DMword = 0x400000000000000L
    }

    /// <summary>
    /// The nature of a record set, as the metadata names it (DBNode.Nature).
    /// </summary>
    public enum NatureType
    {
        None,
        Virtual,
        RadioSpecific,
        NATURE_TYPE_INNERLOAD,
        NATURE_TYPE_INNERSEED,
        Global,
        LowestGlobal,
        Implicit,
        INNER,
        REFERENCED,
        StrictReferenceSetForImport,
        OutOfBoxConfiguration,
        ForTieredOut,
        // the natures the operations read: a set whose records load with the records that refer to them, a set made
        // at run time, and one made at run time that a static set also refers to
        ForceLoad,
        Dynamic,
        DynamicAndIsStaticReferenced,
        // the natures the test tool's commands skip: flag sets, metadata sets
        FLAG_SET,
        MetaData
    }

    /// <summary>
    /// Product lines: each has its own metadata, attributes and constraint libraries.
    /// </summary>
    public enum PACType
    {
        Unknown,
        ASTRO,
        LTR,
        TELTERA,
        Converged,
        PAC,
        CPS,
        RDx,
        CPGx,
        CM500,
        CSA,
        ABCPlus,
        ASTRO25,
        AnalysisTool,
        APX_Minitor,
        APX_Select,
        XTSPAC,
        XTSPACType,
        VHF_UHFPACType,
        Mix_VHF_UHFPACType,
        PCPACType,
        PCRPAC,
        PCR,
        CPS7,
        // the product lines the operations name for their own rules
        STREAMLINE_II,
        PCR_BP,
        // the product lines the test tool's commands name
        Flash,
        Pritatro,
        PAC2020,
        DInternal,
        CPS1,
        XPA,
        PAC1000,
        DOS,
        ASTRO25_R2,
        ADP
    }

    /// <summary>
    /// The sales region of an MVO. No part reads a region's name; the test tool's host offers the regions and an
    /// MVO it builds carries the one chosen (serialized by name), so the stand-in has one: no particular region.
    /// </summary>
    public enum RegionName
    {
        Default
    }

    public enum RadioFeatureStatus
    {
    }
}
