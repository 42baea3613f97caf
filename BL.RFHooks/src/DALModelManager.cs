/*
 * Declares what a product must supply about its data-access model: the model types, the assembly
 * and namespace holding them, and the names of its configuration and radio types.
 */
using System.Collections.Generic;
using System.Reflection;

namespace BL.RFHooks
{
    public abstract class DALModelManager : IRFHandler
    {
        public static string DALModelManagerName = "DALModelManager";

        public string Name
        {
            get { return DALModelManagerName; }
        }

        public abstract List<System.Type> GetDALModelTypes();

        public abstract Assembly GetDALModelAssembly();

        public abstract string GetDALModelNamespace();

        public abstract string GetConfigurationTypeName();

        public abstract string GetRadioTypeName();
    }
}
