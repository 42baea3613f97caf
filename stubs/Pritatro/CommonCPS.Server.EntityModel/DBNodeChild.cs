// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: finding a child of a DBNode by name.
using System.Linq;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    public partial class DBNode
    {
        /// <summary>
        /// The first child of that name; null when there is none.
        /// </summary>
        public DBNode GetChild(string name)
        {
            return ChildNodesList == null ? null : ChildNodesList.FirstOrDefault(child => child.Name == name);
        }
    }
}
