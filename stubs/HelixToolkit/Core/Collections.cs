// Stand-in for the HelixToolkit.SharpDX.Core vertex collections (FastList<T>, Vector3Collection,
// IntCollection, Color4Collection). Written from the callers: a growable list whose backing array
// the callers may fill directly (GetInternalArray after Resize).
using System.Collections;
using SharpDX;

namespace HelixToolkit.SharpDX.Core
{
    /// <summary>A list over a plain array; GetInternalArray hands out that array.</summary>
    public class FastList<T> : IList<T>, IReadOnlyList<T>
    {
        private T[] items;
        private int count;

        public FastList() : this(0) { }

        public FastList(int capacity)
        {
            if (capacity < 0)
                throw new ArgumentOutOfRangeException(nameof(capacity));
            items = capacity == 0 ? Array.Empty<T>() : new T[capacity];
        }

        public FastList(IEnumerable<T> collection)
        {
            items = collection.ToArray();
            count = items.Length;
        }

        public int Count => count;

        public int Capacity => items.Length;

        public bool IsReadOnly => false;

        public T this[int index]
        {
            get
            {
                if ((uint)index >= (uint)count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                return items[index];
            }
            set
            {
                if ((uint)index >= (uint)count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                items[index] = value;
            }
        }

        /// <summary>The backing array; it can be longer than Count.</summary>
        public T[] GetInternalArray() => items;

        /// <summary>Sets Count to <paramref name="size"/>, growing the backing array to exactly
        /// that size when it is too small. With <paramref name="keepOnShrink"/> a shrink only lowers
        /// Count; otherwise the dropped slots are cleared.</summary>
        public void Resize(int size, bool keepOnShrink = false)
        {
            if (size < 0)
                throw new ArgumentOutOfRangeException(nameof(size));
            if (size > items.Length)
                Array.Resize(ref items, size);
            else if (size < count && !keepOnShrink)
                Array.Clear(items, size, count - size);
            count = size;
        }

        public void Add(T item)
        {
            EnsureCapacity(count + 1);
            items[count++] = item;
        }

        public void AddRange(IEnumerable<T> collection)
        {
            foreach (var item in collection)
                Add(item);
        }

        public void Clear()
        {
            Array.Clear(items, 0, count);
            count = 0;
        }

        public bool Contains(T item) => IndexOf(item) >= 0;

        public void CopyTo(T[] array, int arrayIndex) => Array.Copy(items, 0, array, arrayIndex, count);

        public int IndexOf(T item) => Array.IndexOf(items, item, 0, count);

        public void Insert(int index, T item)
        {
            if ((uint)index > (uint)count)
                throw new ArgumentOutOfRangeException(nameof(index));
            EnsureCapacity(count + 1);
            Array.Copy(items, index, items, index + 1, count - index);
            items[index] = item;
            count++;
        }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            if ((uint)index >= (uint)count)
                throw new ArgumentOutOfRangeException(nameof(index));
            count--;
            Array.Copy(items, index + 1, items, index, count - index);
            items[count] = default!;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < count; i++)
                yield return items[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private void EnsureCapacity(int needed)
        {
            if (needed <= items.Length)
                return;
            int newSize = Math.Max(needed, items.Length == 0 ? 4 : items.Length * 2);
            Array.Resize(ref items, newSize);
        }
    }

    public class Vector3Collection : FastList<Vector3>
    {
        public Vector3Collection() { }
        public Vector3Collection(int capacity) : base(capacity) { }
        public Vector3Collection(IEnumerable<Vector3> items) : base(items) { }
    }

    public class IntCollection : FastList<int>
    {
        public IntCollection() { }
        public IntCollection(int capacity) : base(capacity) { }
        public IntCollection(IEnumerable<int> items) : base(items) { }
    }

    public class Color4Collection : FastList<Color4>
    {
        public Color4Collection() { }
        public Color4Collection(int capacity) : base(capacity) { }
        public Color4Collection(IEnumerable<Color4> items) : base(items) { }
    }
}
