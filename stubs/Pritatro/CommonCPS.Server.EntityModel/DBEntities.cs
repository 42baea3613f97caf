// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the entities that the database service
// contract (DB.Interface.IDataProvider) hands back and forth. The contract reads none of their members.
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// A node of the stored record tree: a set, a record or a field.
    /// </summary>
    [DataContract]
    public class DBNode
    {
    }

    /// <summary>
    /// A stored configuration, as the configuration list shows it.
    /// </summary>
    [DataContract]
    public class ConfigurationSummary
    {
    }

    /// <summary>
    /// A record of a set pool, as a pool list shows it.
    /// </summary>
    [DataContract]
    public class SetSummary
    {
    }

    /// <summary>
    /// The stored identity of a record.
    /// </summary>
    [DataContract]
    public class RecordSummary
    {
    }

    /// <summary>
    /// The changed records of one set, to be saved.
    /// </summary>
    [DataContract]
    public class DBUpdate
    {
    }

    /// <summary>
    /// A change of the records that a record refers to.
    /// </summary>
    [DataContract]
    public class RelationshipMap
    {
    }

    /// <summary>
    /// A record that refers to another one.
    /// </summary>
    [DataContract]
    public class ReferenceMap
    {
    }
}
