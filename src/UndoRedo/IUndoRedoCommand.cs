/*
 * A reversible action whose Execute and UnExecute each return a success flag.
 */
namespace Jalmenex.Common.Tools.UndoRedo
{
    public interface IUndoRedoCommand
    {
        bool Execute();
        bool UnExecute();
    }
}
