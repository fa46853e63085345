// Stand-in for the Unity engine's YieldInstruction (UnityEngine): the base of what a coroutine yields
// to wait (WaitForSeconds, Coroutine).
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
