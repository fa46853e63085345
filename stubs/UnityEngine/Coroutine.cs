// Stand-in for the Unity engine's Coroutine (UnityEngine): an IEnumerator stepped by the frame loop.
// It runs at once up to its first yield; yielding null or anything else waits a frame, WaitForSeconds
// waits game time, a CustomYieldInstruction (WWW) waits while keepWaiting, and a Coroutine or nested
// IEnumerator waits until that one has finished (the waiting one then goes on in the same frame).
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        internal bool finished;
        private bool _running;
        private int _readyFrame;
        private double _readyTime;
        private CustomYieldInstruction _waitCustom;
        internal Coroutine waitCoroutine;

        private Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        internal bool IsReady()
        {
            if (waitCoroutine != null)
            {
                return waitCoroutine.finished;
            }
            if (_waitCustom != null)
            {
                return !_waitCustom.keepWaiting;
            }
            return Time.frameCount >= _readyFrame && Time.now + Time.Slack >= _readyTime;
        }

        // Runs the routine on to its next wait.
        internal void Step()
        {
            if (_running || done)
            {
                return;
            }
            _running = true;
            try
            {
                while (true)
                {
                    bool more;
                    try
                    {
                        more = routine.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        done = true;
                        return;
                    }
                    if (done)
                    {
                        return;
                    }
                    if (!more)
                    {
                        Finish();
                        return;
                    }
                    if (!Wait(routine.Current))
                    {
                        return;
                    }
                }
            }
            finally
            {
                _running = false;
            }
        }

        // Sets what to wait for; true when there is nothing to wait for and the routine goes on now.
        private bool Wait(object yielded)
        {
            waitCoroutine = null;
            _waitCustom = null;
            _readyFrame = Time.frameCount + 1;
            _readyTime = 0;
            switch (yielded)
            {
                case WaitForSeconds w:
                    _readyTime = Time.now + w.seconds;
                    return false;
                case CustomYieldInstruction custom:
                    _waitCustom = custom;
                    return !custom.keepWaiting;
                case Coroutine other:
                    waitCoroutine = other;
                    return other.finished;
                case IEnumerator nested:
                    waitCoroutine = Start(owner, nested, null);
                    return waitCoroutine == null || waitCoroutine.finished;
                default:
                    return false;
            }
        }

        private void Finish()
        {
            done = true;
            finished = true;
            foreach (Coroutine c in EngineLoop.coroutines.ToArray())
            {
                if (c.waitCoroutine == this && !c.done)
                {
                    c.Step();
                }
            }
        }
    }
}
