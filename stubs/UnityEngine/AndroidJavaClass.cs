// Stand-in for the Unity engine's AndroidJavaClass (UnityEngine): a Java class by name; see
// AndroidJavaObject.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
