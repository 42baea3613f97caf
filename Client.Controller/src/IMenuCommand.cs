/*
 * Menu command contract: an availability check plus an action taking one argument.
 */
namespace Client.Controller
{
    public interface IMenuCommand
    {
        bool CanAction();
        void DoAction(object arg);
    }
}
