/*
 * Lists the stages at which operation logic runs, as fourteen distinct values from 0 to 13; the
 * last seven names are aliases of earlier members.
 */
namespace BL.Compile.Interface
{
    public enum OperationLogicType
    {
        BLOperationLogic_Packing,
        BLOperationLogic_AfterSpellCheck,
        BLOperationLogic_Unpacking,
        BLOperationLogic_BeforeUnpacking,
        CPOperationLogic_Packing,
        CPOperationLoigc_Unpacking,
        CompileValidator,
        // the binary sync steps that a fixup may report errors of
        InitXmlFromBin,
        SyncXmlFromBinToBin,
        InitBin2BinMaterial,
        Bin2Bin,
        SyncXml2bin,
        SyncXml2BinNoState,
        SyncBin2Bin,

        // the names the compile service runs them under
        PreExecutePackingFixup = BLOperationLogic_Packing,
        /// <summary>
        /// Aliases share numbers: PostExecutePackingFixup is 1, the same as
        /// BLOperationLogic_AfterSpellCheck, and FixupCodeplugOnUnpacking is 5. As a result, two
        /// aliased names can't both be case labels in one switch, and ToString on such a value may
        /// return either name.
        /// </summary>
        PostExecutePackingFixup = BLOperationLogic_AfterSpellCheck,
        PreExecuteUnpackingFixup = BLOperationLogic_Unpacking,
        PreExecutePreUnpackingFixup = BLOperationLogic_BeforeUnpacking,
        PreExecuteCompileValidator = CompileValidator,
        FixupCodeplugOnPacking = CPOperationLogic_Packing,
        FixupCodeplugOnUnpacking = CPOperationLoigc_Unpacking,
    }
}
