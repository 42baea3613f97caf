/*
 * Visitor that counts fields, records and record sets as a traversal reports them, and keeps
 * per-set tables keyed by each record's parent URI name. DetailResult formats the totals and one
 * row per set. Counters only grow, so running a second traversal through the same instance adds to
 * the earlier figures.
 */
namespace BL.Core
{
    using System;
    using System.Text;
    using BL.Core.Interface;
    using System.Linq;
    using System.Collections.Generic;
    using System.Globalization;

    public class ExportSummaryData2StrVisitor : Visitor
    {
        int numFields;
        public int NumFields { get { return numFields; } }
        int numRecords = 0;
        public int NumRecords { get { return numRecords; } }
        int numRecSet = 0;
        public int NumRecSet { get { return numRecSet; } }

        /// <summary>
        /// Rows follow the record-table keys sorted by the default string comparer. VisitRecord
        /// adds a key to all three tables at once, so the lookups for each row always find their
        /// entries.
        /// </summary>
        public string DetailResult
        {
            get
            {
                var result = new StringBuilder();
                result.AppendLine(string.Format(CultureInfo.InvariantCulture,
                    "\r\n Num of Fields = {0},  Number of Records= {1}, Number of RecSet = {2} \r\n", numFields, numRecords, numRecSet));
                var keys = this.setSummaryOfRecords.Keys.ToList();
                keys.Sort();
                result.AppendLine(string.Format(CultureInfo.InvariantCulture, " {0}\t  {1}\t   {2}\t  {3}\t", 
                    "setName", " No.Fields", "No.Records", "Max(Pool) No."));
                foreach (string k in keys)
                {
                    result.AppendLine(string.Format(CultureInfo.InvariantCulture, " {0} \t  {1} \t   {2}\t  {3} \t  ",
                        k, setSummaryOfFields[k], setSummaryOfRecords[k], setMaxPool[k]));
                }
                return result.ToString();
            }
        }

        IDictionary<string, int> setSummaryOfRecords = new Dictionary<string, int>();
        IDictionary<string, int> setSummaryOfFields = new Dictionary<string, int>();
        IDictionary<string, int> setMaxPool = new Dictionary<string, int>();

        public ExportSummaryData2StrVisitor()
        { }

        public override void VisitField(IField field)
        {
            this.numFields++;
        }

        /// <summary>
        /// The max pool and the child count come from the first record seen for a set, and later
        /// records never change them; the child count includes every direct child, not only fields.
        /// The per-set record count stops at MaxPoolNum: with a maximum of 3 and 5 records visited,
        /// the row shows 3 while NumRecords grows by 5.
        /// </summary>
        public override void VisitRecord(IRecord set)
        {
            int maxPool = set.RecSet.MaxPoolNum;
            string recSetName = set.Parent.URIName();
            if (!this.setMaxPool.Keys.Contains(recSetName))
            {
                this.setMaxPool.Add(new KeyValuePair<string, int>(recSetName, maxPool));
            }
            this.numRecords++;
            if (!this.setSummaryOfRecords.Keys.Contains(recSetName))
            {
                this.setSummaryOfRecords.Add(new KeyValuePair<string, int>(recSetName, 0));
            }
            if (this.setSummaryOfRecords[recSetName] < maxPool)
            {
                this.setSummaryOfRecords[recSetName]++;
            }
            if (!this.setSummaryOfFields.Keys.Contains(recSetName))
            {
                this.setSummaryOfFields.Add(new KeyValuePair<string, int>(recSetName, set.Children.Length));
            }
        }

        public override void VisitRecSet(IRecSet set)
        {
            this.numRecSet++;
        }
    }
}
