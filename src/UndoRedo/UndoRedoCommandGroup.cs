/*
 * Bundles several commands into one undoable unit: commands are appended in order, run front to
 * back, and undone back to front unless Reverse is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalmenex.Common.Tools.UndoRedo
{
    public class UndoRedoCommandGroup : IUndoRedoCommandGroup
    {
        private readonly string _name;
        protected List<IUndoRedoCommand> _commands;

        public UndoRedoCommandGroup(string name, bool reverse = true)
        {
            Reverse = reverse;
            _name = name;
            _commands = new List<IUndoRedoCommand>();
        }

        public string Name { get { return _name; } }

        public bool Reverse { get; }
        public List<IUndoRedoCommand> Commands { get { return _commands; } }

        public override string ToString()
        {
            return Name;
        }

        public virtual bool Execute()
        {
            // All stops at the first command that returns false, so later commands are not run and
            // the group reports failure; ToArray takes a snapshot of the list first.
            return _commands.ToArray().All(command => command.Execute());
        }

        public virtual bool UnExecute()
        {
            IUndoRedoCommand[] undoCommands = _commands.ToArray();

            if (Reverse)
            {
                // With commands A, B, C added in that order, undo runs C, B, A, so each step is
                // reversed while the state it produced is still in place.
                Array.Reverse(undoCommands);
            }

            return undoCommands.All(command => command.UnExecute());
        }

        public int GetCommandCount()
        {
            return _commands.Count;
        }

        public void AddCommand(IUndoRedoCommand command)
        {
            _commands.Add(command);
        }
    }
}
