/*
 * Tracks undo and redo history. New commands go on the undo stack and clear the redo stack, and
 * Undo and Redo move a command between the two stacks only when it reports success. A started
 * group collects commands until EndCommandGroup pushes it as one entry. Pause blocks recording,
 * undo and redo, while Rollback discards the open group instead. CanUndoChanged fires after
 * changes to either stack.
 */
using System;
using Jalmenex.Common.Tools.Extensions;

namespace Jalmenex.Common.Tools.UndoRedo
{
    public sealed class UndoRedoManager
    {
        public UndoRedoManager(int stackLength)
        {
            _undoStack = new StackLimit<IUndoRedoCommand>(stackLength);
            _redoStack = new StackLimit<IUndoRedoCommand>(stackLength + 1);
        }

        private readonly StackLimit<IUndoRedoCommand> _undoStack;
        private readonly StackLimit<IUndoRedoCommand> _redoStack;
        public bool CommandGroupStarted { get { return _commandGroup != null; } }

        private IUndoRedoCommandGroup _commandGroup;
        private bool _paused;
        private bool _rollback;

        public void AddCommand(IUndoRedoCommand command)
        {
            // While paused, or while a group is marked for rollback, commands are dropped rather
            // than recorded.
            if (_paused || _rollback)
                return;

            if (_commandGroup != null)
            {
                _commandGroup.AddCommand(command);
            }
            else
            {
                _undoStack.Push(command);
                // A new action invalidates redo history, so the redo stack is emptied.
                _redoStack.Clear();
            }

            RaiseCanUndoChanged();
        }

        public void Undo()
        {
            if (!CanUndo() || _paused)
                return;

            IUndoRedoCommand command = _undoStack.Pop();

            try
            {
                if (command.UnExecute())
                {
                    _redoStack.Push(command);
                }
                else
                {
                    // A command that fails to undo, by returning false or throwing, goes back on
                    // the undo stack, which leaves both stacks as they were before the call.
                    _undoStack.Push(command);
                }
            }
            catch (Exception)
            {
                _undoStack.Push(command);
            }

            RaiseCanUndoChanged();
        }

        public void Redo()
        {
            if (!CanRedo() || _paused)
                return;

            IUndoRedoCommand command = _redoStack.Pop();

            try
            {
                if (command.Execute())
                {
                    _undoStack.Push(command);
                }
                else
                {
                    _redoStack.Push(command);
                }
            }
            catch (Exception)
            {
                _redoStack.Push(command);
            }

            RaiseCanUndoChanged();
        }

        public bool CanUndo()
        {
            return _undoStack.Count > 0;
        }

        public bool CanRedo()
        {
            return _redoStack.Count > 0;
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Resume()
        {
            _paused = false;
        }

        public event EventHandler CanUndoChanged;

        private void RaiseCanUndoChanged()
        {
            if (CanUndoChanged != null)
            {
                // Event args are passed as null, and handlers also receive this event after
                // changes that affect only the redo stack.
                CanUndoChanged(this, null);
            }
        }

        public void StartCommandGroup(IUndoRedoCommandGroup command)
        {
            if (_paused)
                return;

            // A group that is already open is replaced, and its commands are not pushed.
            _commandGroup = command;
        }

        public void EndCommandGroup()
        {
            if (_commandGroup != null)
            {
                // Empty groups are dropped, so a group with no recorded commands leaves no undo
                // entry.
                if (!_rollback && _commandGroup.GetCommandCount() > 0)
                {
                    _undoStack.Push(_commandGroup);
                    _redoStack.Clear();
                }
                _commandGroup = null;
                _rollback = false;
            }

            RaiseCanUndoChanged();
        }

        public void Rollback()
        {
            if (CommandGroupStarted)
            {
                // Rollback only flags the group: commands it already holds are not unexecuted
                // here, and EndCommandGroup then discards the group.
                _rollback = true;
            }

            RaiseCanUndoChanged();
        }

        public void Clear()
        {
            _undoStack.Clear();
            _redoStack.Clear();
            RaiseCanUndoChanged();
        }

        public void CancelLastAction()
        {
            // Removes the newest undo entry without calling UnExecute, so its effect stays in
            // place.
            _undoStack.Pop();
            RaiseCanUndoChanged();
        }
    }
}
