// Stand-in for Unity's coroutines and yield instructions: stepped by the frame loop, resumed when their wait ends.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    /// <summary>A wait the coroutine leaves once keepWaiting turns false (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            _until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting { get { return Time.realtimeSinceStartup < _until; } }
    }

    /// <summary>A scene load or an unload; isDone once the engine finished it.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool _done;
        internal int _scene = -1;

        public bool isDone { get { return _done; } }
        /// <summary>
        /// This stays fixed at 0.9 until the operation is done. Unity's value climbs from 0 while
        /// loading and holds at 0.9 only while allowSceneActivation is false.
        /// </summary>
        public float progress { get { return _done ? 1f : 0.9f; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> _all = new List<Coroutine>();
        internal MonoBehaviour _owner;
        internal string _methodName;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private double _waitUntil;
        private int _steppedFrame = -1;
        internal bool _done;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.Running || owner._destroyed)
            {
                Debug.LogError("StartCoroutine on " + owner.name + ": the object is inactive or destroyed, so the routine does not run");
                return null;
            }
            var c = new Coroutine { _owner = owner, _methodName = methodName };
            c._stack.Push(routine);
            _all.Add(c);
            c.Advance();
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var c in _all)
            {
                if (c._owner == (object)owner && which(c))
                {
                    c._done = true;
                }
            }
        }

        internal static void Clear()
        {
            _all.Clear();
        }

        /// <summary>After Update: resumes the routines (not stepped yet this frame) whose wait ended.</summary>
        internal static void Resume()
        {
            foreach (var c in _all.ToArray())
            {
                if (!c._done && c._steppedFrame != Time.frameCount && c.Ready())
                {
                    c.Advance();
                }
            }
            _all.RemoveAll(c => c._done);
        }

        private bool Ready()
        {
            switch (_wait)
            {
                case WaitForSeconds _:
                    return Time._time >= _waitUntil;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine other:
                    return other._done;
                default:
                    return true;
            }
        }

        /// <summary>Done: a routine waiting on this one (yield return StartCoroutine(..)) goes on in the same frame.</summary>
        private void Finish()
        {
            _done = true;
            foreach (var c in _all.ToArray())
            {
                if (c._wait == this && !c._done)
                {
                    c.Advance();
                }
            }
        }

        private void Advance()
        {
            _steppedFrame = Time.frameCount;
            while (!_done)
            {
                if (_owner._destroyed || !_owner.gameObject.Running)
                {
                    _done = true;
                    return;
                }
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    _done = true;
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Finish();
                    }
                    continue;
                }
                _wait = top.Current;
                if (_wait is IEnumerator nested && !(_wait is CustomYieldInstruction))
                {
                    _stack.Push(nested);
                    continue;
                }
                if (_wait is WaitForSeconds w)
                {
                    _waitUntil = Time._time + w._seconds - 1e-6;
                }
                return;
            }
        }
    }
}
