namespace BL.Compile.Interface
{
    public enum ResolvedStatus
    {
        UnResolved,
        Resolved,
        Unexpected,         //不应该执行到这儿，设计有可能不合理
        // the names the compiler reads the statuses under
        Unresolved = UnResolved,
        ResolvedNormal = Resolved,
        BombedOut = Unexpected,
    }
}
