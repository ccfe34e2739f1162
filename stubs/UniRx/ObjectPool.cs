// Stand-in for UniRx.Toolkit.ObjectPool<T>: a pool of components; PreloadAsync fills it a batch per frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Toolkit
{
    public abstract class ObjectPool<T> where T : Component
    {
        readonly Queue<T> q = new();

        public int Count => q.Count;

        protected abstract T CreateInstance();
        protected virtual void OnBeforeRent(T instance) => instance.gameObject.SetActive(true);
        protected virtual void OnBeforeReturn(T instance) => instance.gameObject.SetActive(false);

        public T Rent()
        {
            var instance = q.Count > 0 ? q.Dequeue() : CreateInstance();
            OnBeforeRent(instance);
            return instance;
        }

        public void Return(T instance)
        {
            if (instance is null) throw new ArgumentNullException(nameof(instance));
            OnBeforeReturn(instance);
            q.Enqueue(instance);
        }

        public IObservable<Unit> PreloadAsync(int preloadCount, int threshold) =>
            Observable.Create<Unit>(o => FrameClock.Every(() =>
            {
                if (Count >= preloadCount)
                {
                    o.OnNext(Unit.Default);
                    o.OnCompleted();
                    return false;
                }
                for (var n = Math.Min(preloadCount - Count, threshold); n > 0; n--) Return(CreateInstance());
                return true;
            }));
    }
}
