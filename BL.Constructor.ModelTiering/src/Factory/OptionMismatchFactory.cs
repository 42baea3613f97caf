/*
 * Creates a new option-mismatch checker for a PAC type on every call. It gets that PAC's special
 * assembly through ModelTieringUtility, which caches the assembly, and instantiates the assembly's
 * OptionMismatchCheck type.
 */
using System;

namespace BL.Constructor.ModelTiering.Factory
{
    public class OptionMismatchFactory
    {
        public static IOptionMismatch CreateInstance(Pritatro.CommonCPS.Server.CommonDBConstants.PACType curPac)
        {
            try
            {
                return Activator.CreateInstance(ModelTieringUtility.GetModelTieringAssembly(curPac).GetType(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.ModelTiering.Special.OptionMismatchCheck", curPac.ToString()))) as IOptionMismatch;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
