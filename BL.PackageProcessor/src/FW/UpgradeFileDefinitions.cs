/*
 * String identifiers are gathered in one static class so other code can refer to them by name
 * instead of by literal. All but the last two are four-character tags, several in lettered sets
 * that share a prefix, such as the host firmware IDs ending in A, B, C and S; the last two are
 * eight-character names. Each value is const, so it is copied into calling code at compile time,
 * and changing one means rebuilding those callers.
 */
namespace BL.PackageProcessor.FW
{
    public static class UpgradeFileDefinitions
    {
        public const string PSDT_PSDT_A_ID = "PDTA";
        public const string PSDT_PSDT_B_ID = "PDTB";
        public const string PSDT_SECURITY_A_ID = "SECA";
        public const string PSDT_SECURITY_B_ID = "SECB";
        public const string PSDT_HOST_FIRMWARE_A_ID = "HFWA";
        public const string PSDT_HOST_FIRMWARE_B_ID = "HFWB";
        public const string PSDT_HOST_FIRMWARE_C_ID = "HFWC";
        public const string PSDT_HOST_FIRMWARE_S_ID = "HFWS";
        public const string PSDT_DSP_FIRMWARE_A_ID = "DFWA";
        public const string PSDT_DSP_FIRMWARE_B_ID = "DFWB";
        public const string PSDT_DSP_FIRMWARE_C_ID = "DFWC";
        public const string PSDT_DSP_FIRMWARE_D_ID = "DFWD";
        public const string PSDT_MACE_FIRMWARE_ID = "CFWI";
        public const string PSDT_CODEPLUG_A_ID = "CPGA";
        public const string PSDT_CODEPLUG_B_ID = "CPGB";
        public const string PSDT_CPS_SUPP_A_ID = "CPSA";
        public const string PSDT_CPS_SUPP_B_ID = "CPSB";
        public const string PSDT_UCL_A_ID = "UCLA";
        public const string PSDT_UCL_B_ID = "UCLB";
        public const string OPTN_BRD = "OPTB";
        public const string ACCY_BRD = "CONG";
        public const string CON1_BRD = "CON1";
        public const string OB01_BRD = "OB01";
        public const string OB02_BRD = "OB02";
        public const string SEC_HW_BRD_TYPE = "SHBRDTYP";
        public const string SEC_HW_BRD_VER = "SHBRDVER";
    }
}
