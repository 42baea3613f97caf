namespace BL.Compile.Interface {
    public enum AccessRights {
        ReadOnly = 0,
        ReadWrite = 1,
        ReadWriteLocked = 2,

        // the names the compiler reads them under
        RO_Public = ReadOnly,
        RW_Private = ReadWriteLocked
    }
}
