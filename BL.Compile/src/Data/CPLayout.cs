/*
 * Collects partitions into one list, merging any that share a name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using BL.Compile.Data.Serialization;
using BL.Compile.Definitions;

namespace BL.Compile.Data
{
    public class CPLayout
    {
        /// <summary>
        /// A combined value of partition name and storage area name under the partition
        /// </summary>
        public List<CPLPartition> PartitionList = new List<CPLPartition>();
        public void AddPartition(CPLPartition partition)
        {
            bool found = false;
            foreach (var item in PartitionList)
            {
                // On a name match, only the incoming blocks are appended to the existing
                // partition. Its other attributes are kept, the incoming object itself is dropped,
                // and duplicate blocks are not filtered.
                if (item.Name == partition.Name)
                {
                    item.CPLBlockList.AddRange(partition.CPLBlockList);
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                PartitionList.Add(partition);
            }
        }
    }
}
