// Stand-in for the Firebase Unity SDK's core (FirebaseException, the main-thread queue) and Firebase.Extensions' ContinueWithOnMainThread (run on the next frame).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public class FirebaseException : Exception
    {
        public FirebaseException(string message) : base(message) { }
    }

    // Work handed back to the game's thread: it runs at the next frame tick.
    static class MainThread
    {
        static readonly List<Action> queue = new();

        static MainThread()
        {
            Engine.FrameTick += () =>
            {
                Action[] now;
                lock (queue) { now = queue.ToArray(); queue.Clear(); }
                foreach (var a in now)
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
            };
            Engine.OnReset += () => { lock (queue) queue.Clear(); };
        }

        internal static void Post(Action a) { lock (queue) queue.Add(a); }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            var done = new TaskCompletionSource<bool>();
            task.ContinueWith(_ => MainThread.Post(() =>
            {
                try { continuation(task); done.SetResult(true); }
                catch (Exception e) { Debug.LogException(e); done.SetException(e); }
            }), TaskContinuationOptions.ExecuteSynchronously);
            return done.Task;
        }
    }
}
