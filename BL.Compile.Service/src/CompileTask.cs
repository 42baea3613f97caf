/*
 * Wraps a compile action together with the context it receives; Run invokes the action on that
 * context on every call and does nothing when the action is null.
 */
using BL.Compile.Api;
using BL.Compile.Service.Callback;

namespace BL.Compile.Service
{
    internal class CompileTask
    {
        private CompileContext _context;

        private CompileAction _action;

        internal CompileTask(CompileContext context, CompileAction action)
        {
            _context = context;
            _action = action;
        }

        public void Run()
        {
            if (_action != null)
            {
                _action(_context);
            }
        }
    }
}
