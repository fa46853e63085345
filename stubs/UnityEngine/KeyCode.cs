// Stand-in for the Unity engine's KeyCode (UnityEngine): the keys the game asks about.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        A = 97,
        D = 100,
        G = 103,
        RightArrow = 275,
        LeftArrow = 276,
        LeftControl = 306,
        LeftCommand = 310
    }
}
