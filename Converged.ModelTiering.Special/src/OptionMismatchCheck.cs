/*
 * Exposes the ASTRO option mismatch check unchanged under this namespace.
 */
using BL.Constructor.ModelTiering.Engine;

namespace Converged.ModelTiering.Special
{
    public class OptionMismatchCheck : ASTRO.ModelTiering.Special.OptionMismatchCheck
    {

    }
}
