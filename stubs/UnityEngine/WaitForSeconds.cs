// Stand-in for the Unity engine's WaitForSeconds (UnityEngine): a coroutine yielding it resumes once
// that much game time (Time.time) has passed, and never in the same frame.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
