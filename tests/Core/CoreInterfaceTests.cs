/*
 * Checks SerializerUtility's round trips: a dictionary through its string form, and a sample
 * object through XML files, both inside a folder that does not exist yet and under a bare file
 * name. It also checks how BinaryData prints and compares.
 */
using System.Collections.Generic;
using System.IO;
using BL.Core.Interface;
using Xunit;

namespace Security.Tests.Core
{
    public class CoreInterfaceTests
    {
        /// <summary>
        /// Public nested type with settable public properties, so it can be written and read back
        /// by type.
        /// </summary>
        public class Sample
        {
            public string Name { get; set; }
            public List<int> Values { get; set; }
        }

        [Fact]
        public void ObjectRoundTripsThroughSerializerString()
        {
            var map = new Dictionary<string, int> { { "Zone", 3 } };

            var copy = (Dictionary<string, int>)SerializerUtility.Deserialize(SerializerUtility.Serialize(map));

            Assert.Equal(3, copy["Zone"]);
        }

        [Fact]
        public void ObjectRoundTripsThroughXmlFileInNewFolder()
        {
            // The random folder part is never created here, so the save itself has to create it.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "sample.xml");
            SerializerUtility.SerializeToXmlFile(path, typeof(Sample), new Sample { Name = "Long name", Values = new List<int> { 1, 2 } });
            // The second, shorter object overwrites the first; reading back gives only "B" and
            // [7], with nothing left over from "Long name".
            SerializerUtility.SerializeToXmlFile(path, typeof(Sample), new Sample { Name = "B", Values = new List<int> { 7 } });

            var copy = (Sample)SerializerUtility.DeserializeFromXmlFile(path, typeof(Sample));

            Assert.Equal("B", copy.Name);
            Assert.Equal(new List<int> { 7 }, copy.Values);
        }

        [Fact]
        public void BinaryDataPrintsAsHex()
        {
            // The byte array converts implicitly to BinaryData.
            BinaryData data = new byte[] { 0x0A, 0xFF, 0x00 };

            // Each byte prints as two uppercase hex digits, with zero shown as "00".
            Assert.Equal("0AFF00", data.ToString());
            Assert.Equal(0, data.CompareTo(new byte[] { 0x0A, 0xFF, 0x00 }));
        }

        [Fact]
        public void ObjectIsSavedToABareFileName()
        {
            // With no folder part the file lands in the current directory, and the finally block
            // removes it.
            string name = Path.GetRandomFileName() + ".xml";
            try
            {
                SerializerUtility.SerializeToXmlFile(name, typeof(Sample), new Sample { Name = "A" });

                Assert.Equal("A", ((Sample)SerializerUtility.DeserializeFromXmlFile(name, typeof(Sample))).Name);
            }
            finally
            {
                File.Delete(name);
            }
        }
    }
}
