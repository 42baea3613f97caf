namespace BL.Compile.Service
{
    /// <summary>
    /// The document operations around fixups that the compile service times.
    /// </summary>
    internal enum FixupOperationType
    {
        SwitchDocToEditModeWithFullConstraints
    }
}
