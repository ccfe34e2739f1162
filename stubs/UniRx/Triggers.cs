// Stand-in for UniRx.Triggers (ObservableDestroyTrigger, ObservableCollision2DTrigger and their extensions) and UniRx's UnityEvent/Button extensions.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx.Triggers
{
    [DisallowMultipleComponent]
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        bool calledDestroy;
        Subject<Unit> onDestroy;
        CompositeDisposable disposablesOnDestroy;

        public bool IsActivated { get; private set; }

        void Awake() => IsActivated = true;

        void OnDestroy() => ForceRaiseOnDestroy();

        public void ForceRaiseOnDestroy()
        {
            if (calledDestroy) return;
            calledDestroy = true;
            disposablesOnDestroy?.Dispose();
            onDestroy?.OnNext(Unit.Default);
            onDestroy?.OnCompleted();
        }

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (calledDestroy) disposable.Dispose();
            else (disposablesOnDestroy ??= new CompositeDisposable()).Add(disposable);
        }

        public IObservable<Unit> OnDestroyAsObservable() =>
            this == null || calledDestroy ? Observable.Return(Unit.Default) : onDestroy ??= new Subject<Unit>();
    }

    [DisallowMultipleComponent]
    public class ObservableCollision2DTrigger : MonoBehaviour
    {
        // The engine stand-in has no Collision2D type and no physics contacts: the stream carries Unit and stays silent.
        Subject<Unit> onCollisionEnter2D;

        public IObservable<Unit> OnCollisionEnter2DAsObservable() => onCollisionEnter2D ??= new Subject<Unit>();
    }

    public static class ObservableTriggerExtensions
    {
        internal static T Trigger<T>(GameObject gameObject) where T : Component
        {
            var t = gameObject.GetComponent<T>();
            return t == null ? gameObject.AddComponent<T>() : t;
        }

        public static IObservable<Unit> OnDestroyAsObservable(this Component component) =>
            component == null ? Observable.Return(Unit.Default) : Trigger<ObservableDestroyTrigger>(component.gameObject).OnDestroyAsObservable();

        /// <summary>
        /// A null component gives a stream that never completes here, whereas UniRx returns an
        /// empty one that completes at once.
        /// </summary>
        public static IObservable<Unit> OnCollisionEnter2DAsObservable(this Component component) =>
            component == null ? Observable.Create<Unit>(o => null) : Trigger<ObservableCollision2DTrigger>(component.gameObject).OnCollisionEnter2DAsObservable();
    }
}

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent) =>
            Observable.Create<Unit>(o =>
            {
                UnityAction h = () => o.OnNext(Unit.Default);
                unityEvent.AddListener(h);
                return Disposable.Create(() => unityEvent.RemoveListener(h));
            });

        public static IObservable<Unit> OnClickAsObservable(this Button button) => button.onClick.AsObservable();
    }
}
