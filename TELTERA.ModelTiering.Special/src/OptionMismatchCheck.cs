using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace TELTERA.ModelTiering.Special
{
    /// <summary>
    /// Compares the options a configuration uses with those a TELTERA radio has bought (TELTERA's HOptions).
    /// </summary>
    public class OptionMismatchCheck : ASTRO.ModelTiering.Special.OptionMismatchCheck
    {
        protected override PACType Pac
        {
            get { return PACType.TELTERA; }
        }
    }
}
