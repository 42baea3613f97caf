namespace BL.Compile.Interface {
    public enum AccessRights {
        ReadOnly = 0,
        ReadWrite = 1,
        ReadWriteLocked = 2
    }
}
