using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace TELTERA.ModelTiering.Special
{
    /// <summary>
    /// The TELTERA MVO catalogue, read from the TELTERA tiering files.
    /// </summary>
    public class SelectMVO : ASTRO.ModelTiering.Special.SelectMVO
    {
        protected override PACType Pac
        {
            get { return PACType.TELTERA; }
        }
    }
}
