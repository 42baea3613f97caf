// Stand-in for the outside resource repository (RFResourceRepository): the error texts by CPSErrorCodes name. It holds
// none: the repository's texts are not had.
namespace RFResourceRepository
{
    public static class RFErrorResources
    {
        public static PropertyResourceManager ResourceManager
        {
            get { return new PropertyResourceManager(typeof(RFErrorResources)); }
        }
    }
}
