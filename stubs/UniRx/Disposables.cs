// Stand-in for UniRx's disposables: Disposable, CompositeDisposable and the AddTo extensions (AddTo(component) ends with its GameObject).
using System;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    public static class Disposable
    {
        sealed class Anon : IDisposable
        {
            System.Action dispose;
            public Anon(System.Action dispose) => this.dispose = dispose;
            public void Dispose()
            {
                var d = dispose;
                dispose = null;
                d?.Invoke();
            }
        }

        public static readonly IDisposable Empty = new Anon(null);
        public static IDisposable Create(System.Action dispose) => new Anon(dispose);
    }

    public sealed class CompositeDisposable : IDisposable
    {
        readonly List<IDisposable> items = new();
        public bool IsDisposed { get; private set; }

        public void Add(IDisposable item)
        {
            // A null item is stored here without a check, where UniRx throws
            // ArgumentNullException.
            if (IsDisposed) item.Dispose(); else items.Add(item);
        }

        public void Clear()
        {
            var list = items.ToArray();
            items.Clear();
            foreach (var d in list) d.Dispose();
        }

        public void Dispose()
        {
            IsDisposed = true;
            Clear();
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable =>
            disposable.AddTo(gameObjectComponent == null ? null : gameObjectComponent.gameObject);

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            var trigger = ObservableTriggerExtensions.Trigger<ObservableDestroyTrigger>(gameObject);
            trigger.AddDisposableOnDestroy(disposable);
            // An object that never wakes gets no OnDestroy: watch it until it wakes or is gone.
            if (!trigger.IsActivated && !gameObject.activeInHierarchy)
                FrameClock.Every(() =>
                {
                    if (trigger.IsActivated) return false;
                    if (gameObject != null) return true;
                    trigger.ForceRaiseOnDestroy();
                    return false;
                });
            return disposable;
        }
    }
}
