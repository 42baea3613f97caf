namespace BL.Core.Definition.EnumDataType
{
    /// <summary>
    /// BL.Compile's unpacker imports this namespace and uses none of its members: it holds this empty marker type only.
    /// </summary>
    internal static class EnumDataTypeNamespace
    {
    }
}
