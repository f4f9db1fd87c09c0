/*
 * Declares a generic keeper of T items. It can replace its contents through SetData, add, remove,
 * clear, index, count, enumerate and find by predicate, and it exposes a read-only Hesh value.
 */
using System;
using System.Collections.Generic;

namespace Assets.LanraRa.Utilities.Keeper
{
    public interface IKeeper<T>
    {
        int Hesh { get; }
        void SetData(List<T> _items);

        void Add(T obj);

        void Clear();

        bool Remove(T item);

        T this[int index]
        {
            get;
        }

        int Count
        {
            get;
        }

        System.Collections.IEnumerator GetEnumerator();

        T Find(Predicate<T> func);
    }
}
