namespace BL.Compile.Service
{
    /// <summary>
    /// Set Existance
    /// </summary>
    /// <history date="Aug-05-2013">
    /// 1.Definition enum for Top Level BL Set and Embeded Set.
    /// </history>
    internal enum SetExistanceType
    {
        NotExist,
        TopSet,
        EmbeddedSet,
        PerSet = EmbeddedSet
    }
}
