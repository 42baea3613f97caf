namespace BL.Compile.Interface
{
    public enum PartitionType
    {
        None,
        Application,
        ExtendedUcl,
        Security,
        HardwareAndTuning,
        internalData,
        Cfs
    }

}
