namespace BL.Compile.Core.Ish.Collections
{
    using System.Collections.ObjectModel;
    using BL.Compile.Core.Ish.Fields;

    /// <summary>
    /// The fields unpacked from a data area, in the order they were read.
    /// </summary>
    public class FieldCollection : Collection<Field>
    {
    }
}
