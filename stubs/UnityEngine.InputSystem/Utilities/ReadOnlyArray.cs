// Stand-in for UnityEngine.InputSystem.Utilities.ReadOnlyArray<TValue> (Unity Input System): a read-only view of an array.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly TValue[] items;

        internal ReadOnlyArray(TValue[] items)
        {
            this.items = items;
        }

        public int Count => items?.Length ?? 0;

        /// <summary>
        /// A default array throws NullReferenceException here, while Unity throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public TValue this[int index] => items[index];

        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(items ?? new TValue[0])).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
