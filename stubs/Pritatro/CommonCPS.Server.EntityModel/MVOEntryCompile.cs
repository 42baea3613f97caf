// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: what the compiler reads of an MVO entry
// and of a version.
namespace Pritatro.CommonCPS.Server.EntityModel
{
    public partial class MVOEntry
    {
        /// <summary>
        /// The identifier the CP layouts select models by: the model number.
        /// </summary>
        public string IDString
        {
            get { return this.ModelNumber; }
        }
    }

    public partial class BLVersion
    {
        /// <summary>
        /// Compares for a newest-first order: less than 0 when this version is newer than the other.
        /// </summary>
        public int CompareTo_Descending(BLVersion other)
        {
            return -this.CompareTo(other);
        }
    }
}
