namespace BL.Compile.Definitions.CompileEnumDataType
{
    /// <summary>
    /// The unpacker import this namespace and use none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class CompileEnumDataTypeNamespace
    {
    }
}
