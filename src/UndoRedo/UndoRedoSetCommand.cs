namespace Jalmenex.Common.Tools.UndoRedo
{
    /// <summary>
    /// Umożliwia Undo/Redo na właściwościach dowolnego obiektu implementującego IsUndo i IsRedo
    /// </summary>
    public class UndoRedoSetCommand : IUndoRedoCommand
    {
        protected IIsUndoIsRedo _obj;

        /// <summary>
        /// Umożliwia Undo/Redo na właściwościach dowolnego obiektu implementującego IsUndo i IsRedo
        /// </summary>
        /// <param name="obj">Obiekt implementujący IsUndo i IsRedo</param>
        public UndoRedoSetCommand(IIsUndoIsRedo obj)
        {
            _obj = obj;
        }

        public virtual bool Execute()
        {
            _obj.IsUndo = !_obj.IsUndo;
            _obj.IsRedo = !_obj.IsRedo;
            return true;
        }

        public bool UnExecute()
        {
            return Execute();
        }
    }
}
