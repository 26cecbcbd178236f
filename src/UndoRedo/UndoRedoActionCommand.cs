/*
 * Adapts a pair of delegates to IUndoRedoCommand, so a caller can register execute and undo steps
 * as lambdas without writing a class.
 */
using System;

namespace Jalmenex.Common.Tools.UndoRedo
{
    public sealed class UndoRedoActionCommand : IUndoRedoCommand
    {
        private readonly Func<bool> _execute;
        private readonly Func<bool> _unexecute;

        public UndoRedoActionCommand(Func<bool> execute, Func<bool> unexecute)
        {
            _execute = execute;
            _unexecute = unexecute;
        }

        public bool Execute()
        {
            // The delegate's result is passed through unchanged, and exceptions propagate to the
            // caller.
            return _execute();
        }

        public bool UnExecute()
        {
            return _unexecute();
        }
    }
}
