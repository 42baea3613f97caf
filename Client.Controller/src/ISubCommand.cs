namespace Client.Controller
{
    /// <summary>
    /// A command that a window or another command runs. It is an IMenuCommand too, so the menu
    /// (TestCommandUtility lists the types with IMenuCommand as their only interface) leaves it out.
    /// </summary>
    public interface ISubCommand : IMenuCommand
    {
    }
}
