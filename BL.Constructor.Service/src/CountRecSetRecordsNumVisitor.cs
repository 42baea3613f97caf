using BL.Core.Interface;

namespace BL.Constructor.Service
{
    /// <summary>
    /// This class is used to count the records in the particular set
    /// </summary>
    public class CountRecSetRecordsNumVisitor : Visitor
    {
        /// <summary>
        /// The count
        /// </summary>
        private int count = 0;
        /// <summary>
        /// The set name
        /// </summary>
        private string setName;
        /// <summary>
        /// Gets the count.
        /// </summary>
        public int Count
        {
            get { return count;}
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CountRecSetRecordsNumVisitor"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public CountRecSetRecordsNumVisitor(string name)
        {
            setName = name;
        }

        /// <summary>
        /// Visits the record.
        /// </summary>
        /// <param name="set">The set.</param>
        public override void VisitRecord(IRecord set)
        {
            if (set.Parent.Name == setName)
            {
                count++;
            }
            base.VisitRecord(set);
        }
    }
}
