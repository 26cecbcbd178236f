namespace Jalmenex.Common.Tools.UndoRedo
{
    /// <summary>
    /// Implemented by the caller's object whose flags UndoRedoSetCommand flips
    /// </summary>
    public interface IIsUndoIsRedo
    {
        bool IsUndo { get; set; }
        bool IsRedo { get; set; }
    }
}
