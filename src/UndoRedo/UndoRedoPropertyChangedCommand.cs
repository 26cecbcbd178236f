/*
 * Undoes and redoes a single property value by reflection. The command holds one stored value, and
 * each Execute swaps it with the property's current value, so the same call serves as both undo
 * and redo.
 */
using System;
using System.Reflection;
using Jalmenex.Common.Tools.Extensions;
using Jalmenex.Common.Tools.Logging;

namespace Jalmenex.Common.Tools.UndoRedo
{
    /// <summary>
    /// Umożliwia Undo/Redo na właściwościach dowolnego obiektu
    /// </summary>
    public class UndoRedoPropertyChangedCommand : IUndoRedoCommand
    {
        protected object _container;
        protected readonly PropertyState _propertyState;

        /// <summary>
        /// Umożliwia Undo/Redo na właściwościach dowolnego obiektu
        /// </summary>
        /// <param name="container">Referencja do obiektu</param>
        /// <param name="ps">Właściwość (PropertyState)</param>
        public UndoRedoPropertyChangedCommand(object container, PropertyState ps)
        {
            _container = container;
            _propertyState = ps;
        }

        public virtual bool Execute()
        {
            // Public and non-public instance properties are looked up, and a missing property
            // makes the command a successful no-op.
            PropertyInfo propertyInfo = _container.GetType().GetProperty(_propertyState.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            if (propertyInfo == null)
            {
                return true;
            }

            object value = propertyInfo.GetValue(_container, null);

            if (!Equals(value, _propertyState.Value))
            {
                try
                {
                    propertyInfo.SetValue(_container, _propertyState.Value, null);
                }
                catch (Exception ex)
                {
                    JalmenexLogging.LogErrorException(GetType(), ExtensionsClass.GetCurrentMethodName(), "", ex);
                    // When the setter fails, the stored value is left unchanged, so a later call
                    // attempts the same assignment again.
                    return false;
                }
            }

            // Swap example: the property is 5 and the stored value is 3; Execute sets the property
            // to 3 and stores 5, so the next call restores 5.
            _propertyState.Value = value;
            return true;
        }

        public virtual bool UnExecute()
        {
            return Execute();
        }
    }
}
