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
        Cfs,
        // partitions of their own
        Program,
        Boot,
        Factory,

        // the names the compiler reads the partitions under
        Normal = Application,
        Secure = Security,
        Tuning = HardwareAndTuning,
        Unknown = None,
        Invalid = None
    }

}
