/*
 * Keeps reusable instances of T in a thread-safe bag. Get hands back a returned instance when one
 * is available, and otherwise builds a new one with the supplied generator.
 */
using System;
using System.Collections.Concurrent;

namespace NorroRex.Util
{
    public class ConcurrentObjectPool<T>
    {
        private readonly ConcurrentBag<T> _objects;
        private readonly Func<T> _objectGenerator;

        public ConcurrentObjectPool(Func<T> objectGenerator)
        {
            _objectGenerator = objectGenerator ?? throw new ArgumentNullException("objectGenerator");
            _objects = new ConcurrentBag<T>();
        }

        public T Get => _objects.TryTake(out T item) ? item : _objectGenerator();

        public void Return(T item) => _objects.Add(item);
    }
}
