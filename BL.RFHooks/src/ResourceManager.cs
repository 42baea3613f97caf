/*
 * Declares lookup of general and application strings by resource ID, under the fixed handler name
 * ResourceManager.
 */
namespace BL.RFHooks
{
    public abstract class ResourceManager : IRFHandler
    {
        public string Name { get { return ResourceManagerName; } }
        public static string ResourceManagerName = "ResourceManager";

        public abstract string GetStrByResID(string resourceID);

        public abstract string GetAppStrByResID(string resourceID);
    }
}
