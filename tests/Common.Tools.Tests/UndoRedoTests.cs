/*
 * Drives UndoRedoManager through its rules with small commands. It covers undo and redo order, a
 * new command clearing redo, a bounded history, pausing, cancelling the newest entry, failures
 * that leave a command in place, groups undone as one entry, and the property and flag-setting
 * commands. The class joins the NLog collection because failing commands write log entries.
 */
using System;
using System.Collections.Generic;
using Jalmenex.Common.Tools.UndoRedo;
using Xunit;

namespace Jalmenex.Common.Tools.Tests
{
    [Collection(LogCapture.Name)]
    public class UndoRedoTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so _value starts at 0 every time.
        /// </summary>
        private int _value;

        /// <summary>
        /// Applies the change at once and returns a command that replays it (sets to) or reverts it
        /// (restores the earlier value); each test registers the change after making it.
        /// </summary>
        private IUndoRedoCommand Change(int to)
        {
            int from = _value;
            _value = to;
            return new UndoRedoActionCommand(() => { _value = to; return true; }, () => { _value = from; return true; });
        }

        [Fact]
        public void ManagerUndoesAndRedoesCommands()
        {
            var manager = new UndoRedoManager(10);
            int raised = 0;
            manager.CanUndoChanged += (sender, args) => raised++;

            manager.AddCommand(Change(1));
            manager.AddCommand(Change(2));
            manager.Undo();
            Assert.Equal(1, _value);
            Assert.True(manager.CanRedo());

            manager.Redo();
            Assert.Equal(2, _value);
            manager.Undo();
            manager.Undo();
            Assert.Equal(0, _value);
            Assert.False(manager.CanUndo());
            // Six raises for the six AddCommand, Undo and Redo calls above.
            Assert.Equal(6, raised);
        }

        [Fact]
        public void NewCommandClearsRedoAndClearEmptiesHistory()
        {
            var manager = new UndoRedoManager(10);
            manager.AddCommand(Change(1));
            manager.Undo();
            manager.AddCommand(Change(2));
            // Adding a command after an undo discards what could have been redone.
            Assert.False(manager.CanRedo());

            manager.Clear();
            Assert.False(manager.CanUndo());
        }

        [Fact]
        public void HistoryDropsOldestCommandBeyondItsLength()
        {
            var manager = new UndoRedoManager(2);
            manager.AddCommand(Change(1));
            manager.AddCommand(Change(2));
            // With a length of 2 the 0→1 entry is dropped: undoing 3 then 2 leaves 1, and nothing
            // further can be undone.
            manager.AddCommand(Change(3));

            manager.Undo();
            manager.Undo();
            Assert.False(manager.CanUndo());
            Assert.Equal(1, _value);
        }

        [Fact]
        public void PausedManagerIgnoresCommandsAndUndo()
        {
            var manager = new UndoRedoManager(10);
            manager.AddCommand(Change(1));
            manager.Pause();
            manager.AddCommand(Change(2));
            // While paused, the manager neither records the 1→2 change, which still took effect,
            // nor undoes, so _value stays 2; after Resume the only entry restores 0.
            manager.Undo();
            Assert.Equal(2, _value);

            manager.Resume();
            manager.Undo();
            Assert.Equal(0, _value);
            Assert.False(manager.CanUndo());
        }

        [Fact]
        public void CancelLastActionDropsNewestCommandAndThrowsOnEmptyHistory()
        {
            var manager = new UndoRedoManager(10);
            manager.AddCommand(Change(1));
            manager.AddCommand(Change(2));
            // Removes the 1→2 entry without reverting it, so the following Undo runs the 0→1
            // command and restores 0; a second cancel finds history empty and throws.
            manager.CancelLastAction();
            manager.Undo();

            Assert.Equal(0, _value);
            Assert.Throws<InvalidOperationException>(() => manager.CancelLastAction());
        }

        [Fact]
        public void FailedUndoStaysUndoableAndIsNotRedoable()
        {
            var manager = new UndoRedoManager(10);
            manager.AddCommand(new UndoRedoActionCommand(() => true, () => false));
            manager.AddCommand(new UndoRedoActionCommand(() => true, () => throw new InvalidOperationException()));

            // A false result and a thrown exception both leave the command undoable and add
            // nothing to redo; Undo does not pass the exception on.
            manager.Undo();
            manager.Undo();
            Assert.True(manager.CanUndo());
            Assert.False(manager.CanRedo());
        }

        [Fact]
        public void GroupIsUndoneAsOneEntryInReverseOrder()
        {
            var undone = new List<string>();
            var manager = new UndoRedoManager(10);

            manager.StartCommandGroup(new UndoRedoCommandGroup("group"));
            manager.AddCommand(new UndoRedoActionCommand(() => true, () => { undone.Add("a"); return true; }));
            manager.AddCommand(new UndoRedoActionCommand(() => true, () => { undone.Add("b"); return true; }));
            // While the group is open, added commands go into it, not into history.
            Assert.False(manager.CanUndo());
            manager.EndCommandGroup();

            manager.Undo();
            // One Undo reverts both commands, newest first.
            Assert.Equal(new[] { "b", "a" }, undone);
            Assert.False(manager.CanUndo());
        }

        [Fact]
        public void RolledBackOrEmptyGroupLeavesNoEntry()
        {
            var manager = new UndoRedoManager(10);
            manager.StartCommandGroup(new UndoRedoCommandGroup("rolled back"));
            manager.AddCommand(Change(1));
            // After Rollback, neither the later command nor the empty second group leaves an
            // entry, and no group remains open.
            manager.Rollback();
            manager.AddCommand(Change(2));
            manager.EndCommandGroup();
            manager.StartCommandGroup(new UndoRedoCommandGroup("empty"));
            manager.EndCommandGroup();

            Assert.False(manager.CanUndo());
            Assert.False(manager.CommandGroupStarted);
        }

        public class Item
        {
            public string Name { get; set; }
            /// <summary>
            /// A private property; the "Hidden" state below shows the command reaches non-public
            /// properties too.
            /// </summary>
            private int Hidden { get; set; }
            public int HiddenValue { get { return Hidden; } set { Hidden = value; } }
        }

        [Fact]
        public void PropertyCommandSwapsValueOnUndoAndRedo()
        {
            var manager = new UndoRedoManager(10);
            var item = new Item { Name = "new", HiddenValue = 2 };

            manager.AddCommand(new UndoRedoPropertyChangedCommand(item, new PropertyState("Name", "old")));
            manager.AddCommand(new UndoRedoPropertyChangedCommand(item, new PropertyState("Hidden", 1)));
            manager.Undo();
            // Each command swaps its stored value with the live one, so undo restores "old" and 1
            // and the later Redo brings back "new".
            manager.Undo();
            Assert.Equal("old", item.Name);
            Assert.Equal(1, item.HiddenValue);

            manager.Redo();
            Assert.Equal("new", item.Name);
        }

        public class Lockable
        {
            private string _name = "new";
            public bool IsLocked { get; set; }
            public string Name { get { return _name; } set { if (IsLocked) throw new InvalidOperationException("read only"); _name = value; } }
        }

        [Fact]
        public void PropertyCommandThatFailsKeepsItsValueAndStaysUndoable()
        {
            var manager = new UndoRedoManager(10);
            var item = new Lockable { IsLocked = true };

            manager.AddCommand(new UndoRedoPropertyChangedCommand(item, new PropertyState("Name", "old")));
            // The locked setter throws, so Undo fails: Name keeps "new", nothing becomes redoable,
            // and once unlocked the same entry undoes.
            manager.Undo();
            Assert.Equal("new", item.Name);
            Assert.False(manager.CanRedo());

            item.IsLocked = false;
            manager.Undo();
            Assert.Equal("old", item.Name);
        }

        public class Flags : IIsUndoIsRedo
        {
            public bool IsUndo { get; set; }
            public bool IsRedo { get; set; }
        }

        [Fact]
        public void SetCommandFlipsFlags()
        {
            var manager = new UndoRedoManager(10);
            var flags = new Flags { IsRedo = true };

            // Undo sets IsUndo and clears IsRedo; Redo does the reverse.
            manager.AddCommand(new UndoRedoSetCommand(flags));
            manager.Undo();
            Assert.True(flags.IsUndo);
            Assert.False(flags.IsRedo);

            manager.Redo();
            Assert.False(flags.IsUndo);
            Assert.True(flags.IsRedo);
        }
    }
}
