namespace BL.Compile.Interface
{
    public enum CPLayout_Standard
    {
        Undefined,
        ISH_Version_20,
        ISH_Version_30,
        SQL_LITE,
        XML,
        // the layout of raw partition files
        CPLayoutV1,

        // the names the compiler reads them under: no standard, and the ISH item standards 2.0 and 3.0 (the
        // packer's writer names them by data version, its reader by standard)
        NONE = Undefined,
        CPL_STD_V2 = ISH_Version_20,
        CPL_STD_V3 = ISH_Version_30,
        ISH_DV_V1_0 = ISH_Version_20,
        ISH_DV_V2_0 = ISH_Version_30
    }
}
