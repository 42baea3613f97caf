// Stand-in for the outside library Pritatro.Common.Communication.Pba: the named sets of files (packages,
// certificates, applications) that a PBA job carries to a radio; only the members that the parts use.
using System.Collections.Generic;

namespace Pritatro.Common.Communication.Pba
{
    /// <summary>
    /// A named set of files of a PBA.
    /// </summary>
    public class FileSet
    {
        public FileSet()
        {
            FileItemsList = new List<FileItem>();
        }

        public FileSet(string name)
            : this()
        {
            Name = name;
        }

        public string Name { get; set; }

        public List<FileItem> FileItemsList { get; set; }
    }

    /// <summary>
    /// One file of a file set: where it is kept, its name and size.
    /// </summary>
    public class FileItem
    {
        public string Name { get; set; }

        public string URI { get; set; }

        public long FileSize { get; set; }

        /// <summary>The file's bytes, where the PBA carries the file itself rather than its URI.</summary>
        public byte[] FileContent { get; set; }
    }
}
