using Pritatro.CommonCPS.Server.EntityModel;

namespace BL.Operations.Utility
{
    /// <summary>
    /// The header of a set's structure in the data model: how the set hangs under its parent
    /// </summary>
    public class StructHeader
    {
        public string Type { get; set; }

        public static implicit operator StructHeader(DBNode structure)
        {
            return structure == null ? null : new StructHeader { Type = structure.Type };
        }
    }
}
