// Stand-in for the outside library Pritatro.CommonCPS.Server.CommonDBConstants: the enums that the parts name.
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// Radio families, one bit each; a set of families is their sum.
    /// </summary>
    [System.Flags]
    public enum ProductFamily
    {
        Unknown = 0,
        PROD_UNKNOWN = 0,
        XTS = 0x1,
        APX_HIGH = 0x2,
        APX_LOW = 0x4,
        APX_320_MESH_INFRASTRUCTURE = 0x8,
        Converged = 0x10,
        TELTERA = 0x20,
        BlueCopper = 0x40,
        Phoenix = 0x80,
        DENALI = 0x100,
        MOTO_DIGITAL = 0x200,
        XPR_7550E = 0x400,
        MTP = 0x800,
        MOTORELAY = 0x1000,
        XIR_M = 0x2000,
        XIR_PMXN = 0x4000,
        CDM = 0x8000,
        VL = 0x10000,
        PROD_ALLFAMILY = 0x1FFFF
    }

    public enum NatureType
    {
        Normal,
        Virtual,
        RadioSpecific,
        Global,
        LowestGlobal,
        Implicit,
        INNER,
        REFERENCED,
        StrictReferenceSetForImport,
        OutOfBoxConfiguration,
        ForTieredOut
    }

    public enum PACType
    {
        ASTRO,
        LTR,
        TELTERA,
        Converged,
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
        PCRPAC
    }

    public enum RegionName
    {
    }

    public enum RadioFeatureStatus
    {
    }
}
