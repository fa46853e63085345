// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): a script component; the frame loop
// sends it Awake/Start/Update/... and runs its coroutines and invokes.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(this, routine, null);
        }

        // Runs the method of that name (any visibility, no parameters) as a coroutine.
        public Coroutine StartCoroutine(string methodName)
        {
            var method = LifeCycle.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutine.Start(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineLoop.StopCoroutines(c => ReferenceEquals(c.owner, this) && c.routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            // This matches the handle alone, so it also stops a coroutine that was started on
            // another behaviour, while Unity stops only coroutines started on the behaviour it is
            // called on.
            EngineLoop.StopCoroutines(c => c == routine);
        }

        public void StopCoroutine(string methodName)
        {
            EngineLoop.StopCoroutines(c => ReferenceEquals(c.owner, this) && c.methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(c => ReferenceEquals(c.owner, this));
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineLoop.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.CancelInvokes(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
