/*
 * Common contract for handler objects that the factory creates and caches, each exposing a name.
 */
namespace BL.RFHooks
{
    public interface IRFHandler
    {
        string Name { get;}
    }
}
