// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitUntil, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Unlike Unity's, this class does not implement IEnumerator; Coroutine.Ready reads keepWaiting
    /// directly.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new();
        object wait;
        int frame;
        double until;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= frame) return false;
            // WaitForSeconds compares against Engine.Now, which only moves in fixed 30 fps frames,
            // so a wait ends on the first stepped frame at or past its deadline rather than by a
            // real clock.
            return wait switch
            {
                WaitForSeconds => Engine.Now + 1e-4 >= until,
                Coroutine c => c.done,
                CustomYieldInstruction y => !y.keepWaiting,
                AsyncOperation a => a.isDone,
                _ => true,
            };
        }

        internal void Resume()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                try
                {
                    if (!top.MoveNext()) { stack.Pop(); continue; }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                (wait, frame) = (top.Current, Time.frameCount);
                if (wait is WaitForSeconds w) until = Engine.Now + w.seconds;
                else if (wait is IEnumerator nested) { stack.Push(nested); continue; }
                return;
            }
            done = true;
        }
    }
}
