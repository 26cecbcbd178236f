/*
 * Stores one property's name and value as a data contract so they can be serialized for undo/redo;
 * Value is typed object, so it holds any value.
 */
using System.Runtime.Serialization;
namespace Jalmenex.Common.Tools.UndoRedo
{
    [DataContract]
    public sealed class PropertyState
    {
        public PropertyState(string name)
        {
            Name = name;
        }

        public PropertyState(string name, object value)
            : this(name)
        {
            Value = value;
        }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public object Value { get; set; }
    }
}
