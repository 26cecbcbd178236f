using System;
using System.Collections.Generic;

namespace Jalmenex.Common.Tools.Extensions
{
    /// <summary>
    /// Stack that holds at most the given number of items; a push onto a full stack drops the oldest item
    /// </summary>
    public class StackLimit<T>
    {
        private readonly int _limit;
        private readonly LinkedList<T> _items = new LinkedList<T>();

        public StackLimit(int limit)
        {
            _limit = limit;
        }

        public int Count { get { return _items.Count; } }

        public void Push(T item)
        {
            _items.AddLast(item);

            if (_items.Count > _limit)
            {
                _items.RemoveFirst();
            }
        }

        public T Pop()
        {
            if (_items.Count == 0)
            {
                throw new InvalidOperationException("Stack empty.");
            }

            T item = _items.Last.Value;
            _items.RemoveLast();
            return item;
        }

        public void Clear()
        {
            _items.Clear();
        }
    }
}
