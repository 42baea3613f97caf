// Stand-in for the outside library Pritatro.CommonCPS.Server.RMServerContract: the channel to the RM server that
// DB.Interface.IDataAccessHost hands out. No part calls a member of it.
using System.ServiceModel;

namespace Pritatro.CommonCPS.Server.RMServerContract
{
    [ServiceContract]
    public interface IRMServer
    {
    }
}
