using BL.Constructor.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace BL.Constructor.Service
{
    /// <summary>
    /// Returns a BLLoader instance based on the Product Family
    /// </summary>
    public static class BLLoaderFactory
    {
        /// <summary>
        /// Instances the specified product family.
        /// </summary>
        /// <param name="curPac">The PAC type.</param>
        public static IBLLoader Instance(PACType curPac)
        {
            return new BLLoader(curPac);
        }
        /// <summary>
		/// The instance LoaderForTest.
		/// </summary>
		public static IBLLoaderForTest LoaderForTestInstance(PACType curPac)
		{
			return new BLLoaderForTest(curPac);
		}
	}
}
