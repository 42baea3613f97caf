// Stand-in for the outside resource repository (RFResourceRepository): the texts of its RFResources class that the
// TELTERA constraints format their messages with, in English only.
namespace RFResourceRepository
{
    public static class RFResources
    {
        public static PropertyResourceManager ResourceManager
        {
            get { return new PropertyResourceManager(typeof(RFResources)); }
        }

        /// <summary>
        /// {0} and {1}: the numbers of two white list entries.
        /// </summary>
        public static string WhiteList_Already_Exists_MSG
        {
            get { return "Record {0} and {1} have the same label, ID, version and hash defined."; }
        }
    }
}
