namespace BL.Utility
{
    /// <summary>
    /// The kinds of metadata resources that a repository lists.
    /// </summary>
    public enum MetaDataType
    {
        FixedSizeTable,
        VarSizedTable,
        FieldAttribute,
        CPLayout,
        CProofLayout,
        CProofSettings,
        ModelTieringFile,
        DBFeatureSet,
        DBFeatureSetOfRadio,
        DBFeatureSetConfig,
        DBFeatureSetRadio
    }
}
