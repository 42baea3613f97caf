// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: what a read or write job brings back from
// a radio; only the members that the parts use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [KnownType("RowTypes")]
    public class CruncherData
    {
        /// <summary>The PBA file that a restore job writes; null for other jobs.</summary>
        public string RestoreTargetPbaFile { get; set; }

        /// <summary>The radio row and its codeplug row that the job fills.</summary>
        public Radio Radio { get; set; }

        public Codeplug Codeplug { get; set; }

        /// <summary>The codeplug row as it was at the radio's last write.</summary>
        public Codeplug LastCodeplug { get; set; }

        /// <summary>The configuration the job writes, and the template it was made from.</summary>
        public Configuration Configuration { get; set; }

        public Configuration Template { get; set; }

        /// <summary>The job's tasks, by name.</summary>
        public List<string> Tasks { get; set; }

        /// <summary>The voice announcement packages that go with the job.</summary>
        public List<Package> VAPackages { get; set; }

        /// <summary>The combined PBA file (CombineTool) of the job, and the archived one that the test tool opens.</summary>
        public byte[] pbaFile { get; set; }

        public byte[] arvFile { get; set; }

        /// <summary>
        /// The rows' own types (a TELTERA radio and codeplug, an ASTRO configuration), which the cruncher file names
        /// as they are.
        /// </summary>
        private static IEnumerable<Type> RowTypes()
        {
            Type[] rows = { typeof(Radio), typeof(Codeplug), typeof(Configuration) };
            return typeof(CruncherData).Assembly.GetTypes().Where(type => rows.Any(row => row != type && row.IsAssignableFrom(type)));
        }
    }
}
