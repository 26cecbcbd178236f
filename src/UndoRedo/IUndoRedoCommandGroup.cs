/*
 * A command that gathers other commands so they undo as one.
 */
namespace Jalmenex.Common.Tools.UndoRedo
{
    public interface IUndoRedoCommandGroup : IUndoRedoCommand
    {
        void AddCommand(IUndoRedoCommand command);
        int GetCommandCount();
    }
}
