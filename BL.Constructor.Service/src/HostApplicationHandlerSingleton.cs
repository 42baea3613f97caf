using System.Collections.Generic;
using NORTAVEL.Constructor.ModelTiering;

namespace BL.Constructor.Service
{
    /// <summary>
    /// This class is an singleton. It is used to receive the product feature set from the host application service. Since there are only org level LM, 
    /// the product feature set are org level customer solution area's feature set list.
    /// The product feature set consists of the feature list deployed for this org level customer solution area. All available feature of this org are in it.
    /// For example, one feature is named "CPS4XTS8000MI", then the featured tags would be "<CPS4X/>;<TS8000/>"
    /// </summary>
    public static class HostApplicationHandlerSingleton
    {
        /// <summary>
        /// Sets the application licenses.
        /// </summary>
        /// <param name="appLicensesID">The app licenses identifier.</param>
        public static void SetApplicationLicenses(IList<string> appLicensesID)
        {
            ModelTieringApp.CurAppLicenses = appLicensesID;
        }
    }
}
