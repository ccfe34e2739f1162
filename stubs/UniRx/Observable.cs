// Stand-in for UniRx's Observable, Unit, Subject and observers: the factories and operators the game uses, on the engine's frame clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace UniRx
{
    public readonly struct Unit
    {
        public static readonly Unit Default;
        public override string ToString() => "()";
    }

    public interface ISubject<T> : IObserver<T>, IObservable<T> { }

    public sealed class Subject<T> : ISubject<T>
    {
        readonly List<IObserver<T>> observers = new();
        bool stopped;
        Exception error;

        public void OnNext(T value)
        {
            if (!stopped) foreach (var o in observers.ToArray()) o.OnNext(value);
        }

        public void OnError(Exception e) => Stop(e);
        public void OnCompleted() => Stop(null);

        void Stop(Exception e)
        {
            if (stopped) return;
            (stopped, error) = (true, e);
            var list = observers.ToArray();
            observers.Clear();
            foreach (var o in list) Finish(o);
        }

        void Finish(IObserver<T> o)
        {
            if (error != null) o.OnError(error); else o.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (stopped) { Finish(observer); return Disposable.Empty; }
            observers.Add(observer);
            return Disposable.Create(() => observers.Remove(observer));
        }
    }

    sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> next;
        readonly Action<Exception> error;
        readonly Action completed;
        public AnonymousObserver(Action<T> next, Action<Exception> error, Action completed) => (this.next, this.error, this.completed) = (next, error, completed);
        public void OnNext(T value) => next(value);
        public void OnError(Exception e) => error(e);
        public void OnCompleted() => completed();
    }

    sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;
        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) => this.subscribe = subscribe;
        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer) ?? Disposable.Empty;
    }

    public static class Observable
    {
        static IObserver<T> Observer<T>(Action<T> next, Action<Exception> error, Action completed) => new AnonymousObserver<T>(next, error, completed);

        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => new AnonymousObservable<T>(subscribe);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(Observer(onNext, e => ExceptionDispatchInfo.Throw(e), () => { }));

        public static IObservable<T> Return<T>(T value) => Create<T>(o => { o.OnNext(value); o.OnCompleted(); return null; });

        public static IObservable<Unit> FromEvent(Action<Action> addHandler, Action<Action> removeHandler) =>
            Create<Unit>(o =>
            {
                Action h = () => o.OnNext(Unit.Default);
                addHandler(h);
                return Disposable.Create(() => removeHandler(h));
            });

        public static IObservable<T> FromEvent<T>(Action<Action<T>> addHandler, Action<Action<T>> removeHandler) =>
            FromEvent<Action<T>, T>(h => h, addHandler, removeHandler);

        public static IObservable<TEventArgs> FromEvent<TDelegate, TEventArgs>(Func<Action<TEventArgs>, TDelegate> conversion, Action<TDelegate> addHandler, Action<TDelegate> removeHandler) =>
            Create<TEventArgs>(o =>
            {
                var h = conversion(o.OnNext);
                addHandler(h);
                return Disposable.Create(() => removeHandler(h));
            });

        // Fires once `frames` frames after subscription (on the frame clock).
        static IObservable<long> AfterFrames(int frames, bool repeat) =>
            Create<long>(o =>
            {
                var due = Time.frameCount + frames;
                long n = 0;
                return FrameClock.Every(() =>
                {
                    if (Time.frameCount < due) return true;
                    o.OnNext(n++);
                    if (repeat) { due += Math.Max(frames, 1); return true; }
                    o.OnCompleted();
                    return false;
                });
            });

        /// <summary>
        /// Unlike UniRx, which measures elapsed time, Timer and Interval here count whole frames of
        /// Engine.FrameSeconds, rounded up by FrameClock.Frames; a period that rounds to zero
        /// frames makes Interval fire once per frame.
        /// </summary>
        public static IObservable<long> Timer(TimeSpan dueTime) => AfterFrames(FrameClock.Frames(dueTime.TotalSeconds), false);
        public static IObservable<long> Interval(TimeSpan period) => AfterFrames(FrameClock.Frames(period.TotalSeconds), true);
        public static IObservable<long> TimerFrame(int dueTimeFrameCount) => AfterFrames(dueTimeFrameCount, false);

        /// <summary>
        /// UniRx's EveryUpdate emits a counter starting at 0, but this stub emits Time.frameCount
        /// on each tick.
        /// </summary>
        public static IObservable<long> EveryUpdate() => Create<long>(o => FrameClock.Every(() => { o.OnNext(Time.frameCount); return true; }));

        public static IObservable<bool> EveryApplicationPause() =>
            Create<bool>(o =>
            {
                Action<bool> h = o.OnNext;
                FrameClock.Paused += h;
                return Disposable.Create(() => FrameClock.Paused -= h);
            });

        // Runs the routine on the frame clock (null, WaitForSeconds and nested IEnumerator yields); one Unit when it ends.
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) =>
            Create<Unit>(o =>
            {
                var stack = new Stack<IEnumerator>();
                stack.Push(coroutine());
                var wake = 0;
                bool Step()
                {
                    if (Time.frameCount < wake) return true;
                    while (stack.Count > 0)
                    {
                        var top = stack.Peek();
                        if (!top.MoveNext()) { stack.Pop(); continue; }
                        if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                        // Any other yielded object, such as WaitUntil or WaitForEndOfFrame, just
                        // waits one frame here, where a Unity coroutine would honour it.
                        wake = Time.frameCount + (top.Current is WaitForSeconds w ? FrameClock.Frames(w.seconds) : 1);
                        return true;
                    }
                    o.OnNext(Unit.Default);
                    o.OnCompleted();
                    return false;
                }
                return Step() ? FrameClock.Every(Step) : null;
            });

        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Merge((IEnumerable<IObservable<T>>)sources);

        public static IObservable<T> Merge<T>(IEnumerable<IObservable<T>> sources) =>
            Create<T>(o =>
            {
                var all = new CompositeDisposable();
                var list = new List<IObservable<T>>(sources);
                var left = list.Count;
                if (left == 0) o.OnCompleted();
                foreach (var s in list)
                    all.Add(s.Subscribe(Observer<T>(o.OnNext, o.OnError, () => { if (--left == 0) o.OnCompleted(); })));
                return all;
            });

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) =>
            Create<T>(o => source.Subscribe(Observer<T>(x => { if (predicate(x)) o.OnNext(x); }, o.OnError, o.OnCompleted)));

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) =>
            Create<TR>(o => source.Subscribe(Observer<T>(x => o.OnNext(selector(x)), o.OnError, o.OnCompleted)));

        public static IObservable<T> First<T>(this IObservable<T> source) =>
            Create<T>(o =>
            {
                var upstream = new CompositeDisposable();
                var done = false;
                upstream.Add(source.Subscribe(Observer<T>(
                    x =>
                    {
                        if (done) return;
                        done = true;
                        upstream.Dispose();
                        o.OnNext(x);
                        o.OnCompleted();
                    },
                    o.OnError,
                    () => { if (!done) o.OnError(new InvalidOperationException("sequence is empty")); })));
                return upstream;
            });

        // Passes each value (and the end) on `frames` frames later.
        static IObservable<T> Later<T>(IObservable<T> source, int frames) =>
            Create<T>(o =>
            {
                var all = new CompositeDisposable();
                void After(Action a)
                {
                    var due = Time.frameCount + frames;
                    all.Add(FrameClock.Every(() => { if (Time.frameCount < due) return true; a(); return false; }));
                }
                all.Add(source.Subscribe(Observer<T>(x => After(() => o.OnNext(x)), o.OnError, () => After(o.OnCompleted))));
                return all;
            });

        /// <summary>
        /// The delay is rounded up to whole frames instead of being measured in time.
        /// </summary>
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Later(source, FrameClock.Frames(dueTime.TotalSeconds));
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount) => Later(source, frameCount);

        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) =>
            Create<T>(o =>
            {
                var open = int.MinValue;
                return source.Subscribe(Observer<T>(x =>
                {
                    if (Time.frameCount < open) return;
                    // The window is counted in frames and always lasts at least one frame, so a
                    // zero dueTime still lets only the first value of each frame through.
                    open = Time.frameCount + Math.Max(1, FrameClock.Frames(dueTime.TotalSeconds));
                    o.OnNext(x);
                }, o.OnError, o.OnCompleted));
            });
    }

    // The frame clock behind every time operator: steps run on Engine.FrameTick until they return false or are disposed.
    static class FrameClock
    {
        sealed class Entry : IDisposable
        {
            public Func<bool> step;
            public bool off;
            public void Dispose() => off = true;
        }

        static readonly List<Entry> entries = new();
        internal static event Action<bool> Paused;

        static FrameClock()
        {
            Engine.FrameTick += Tick;
            Engine.ApplicationPaused += p => Paused?.Invoke(p);
            Engine.OnReset += () => { entries.Clear(); Paused = null; };
        }

        internal static int Frames(double seconds) => Math.Max(0, (int)Math.Ceiling(seconds / Engine.FrameSeconds - 1e-3));

        internal static IDisposable Every(Func<bool> step)
        {
            var e = new Entry { step = step };
            entries.Add(e);
            return e;
        }

        static void Tick()
        {
            foreach (var e in entries.ToArray())
            {
                if (e.off) continue;
                try { e.off = !e.step(); }
                catch (Exception ex) { e.off = true; Debug.LogException(ex); }
            }
            entries.RemoveAll(e => e.off);
        }
    }
}
