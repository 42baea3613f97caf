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
    }
}
