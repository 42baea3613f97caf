/*
 * Declares a host contract whose single method returns an IRMServer data access channel.
 */
using Pritatro.CommonCPS.Server.RMServerContract;

namespace DB.Interface
{
    public interface IDataAccessHost
    {
        IRMServer GetDataAccessChannel();
    }
}
