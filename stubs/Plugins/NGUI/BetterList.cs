// Stand-in for NGUI's BetterList<T>: a growable array with a public size, an indexer and foreach.
using System.Collections.Generic;

public class BetterList<T>
{
    T[] buffer = new T[8];
    public int size;

    public T this[int i]
    {
        get { return buffer[i]; }
        set { buffer[i] = value; }
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; i++) yield return buffer[i];
    }

    public void Add(T item)
    {
        if (size == buffer.Length) System.Array.Resize(ref buffer, buffer.Length * 2);
        buffer[size++] = item;
    }

    public bool Contains(T item) { return IndexOf(item) >= 0; }

    public int IndexOf(T item)
    {
        for (int i = 0; i < size; i++)
            if (EqualityComparer<T>.Default.Equals(buffer[i], item)) return i;
        return -1;
    }

    public bool Remove(T item)
    {
        int i = IndexOf(item);
        if (i < 0) return false;
        RemoveAt(i);
        return true;
    }

    /// <summary>
    /// Unlike NGUI, which ignores an index outside 0..size-1, this stub has no range check: size
    /// drops first and the copy may then throw.
    /// </summary>
    public void RemoveAt(int index)
    {
        size--;
        System.Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    // A stable insertion sort: equal items keep their order.
    public void Sort(System.Comparison<T> comparer)
    {
        for (int i = 1; i < size; i++)
        {
            T item = buffer[i];
            int j = i - 1;
            for (; j >= 0 && comparer(buffer[j], item) > 0; j--) buffer[j + 1] = buffer[j];
            buffer[j + 1] = item;
        }
    }

    public T[] ToArray()
    {
        var a = new T[size];
        System.Array.Copy(buffer, a, size);
        return a;
    }
}
