/*
 * Exposes a field's current and default contents as raw byte arrays.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.Common.CustomException;

namespace BL.Core.Interface
{
    public interface IBinaryField : IField
    {
        byte[] BinValue { get; set; }

        byte[] BinDefault { get; set; }
    }
}
