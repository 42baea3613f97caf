/*
 * Pairs a display label with the command it runs.
 */
using Client.Lib;
using System.Windows.Input;

namespace Client.Controller
{
    public class TestCommand
    {
        public string CommandLabel { get; set; }
        public ICommand CommandAction { get; set; }
    }
}
