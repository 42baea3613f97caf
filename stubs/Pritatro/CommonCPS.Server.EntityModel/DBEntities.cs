// Stand-in for the outside library Pritatro.CommonCPS.Server.EntityModel: the entities that the database service
// contract (DB.Interface.IDataProvider) hands back and forth. The contract reads none of their members. DBNode
// (DBNode.cs) and the save objects DBUpdate, RecordSummary and RelationshipMap (DBSave.cs) stand beside them.
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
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
    /// A record that refers to another one.
    /// </summary>
    [DataContract]
    public class ReferenceMap
    {
    }
}
