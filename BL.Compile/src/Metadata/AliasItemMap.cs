/*
 * Holds the names that tie an alias item to a container item and an embedded set, together with
 * the kind of relationship between them.
 */
using System.Xml.Serialization;

namespace BL.Compile.Metadata
{
      public class AliasItemMap
     {
        public string AliasItemName { get; set; }

        public string ContainerItemName { get; set; }

        public string EmbeddedSetName { get; set; }

        public AliasMapRelationship Relationship { get; set; }
    }
}
