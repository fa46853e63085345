// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine): nothing is drawn and nothing is
// clicked, so each control hands back the value it was given.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text)
        {
        }

        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return value;
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
        {
            return selected;
        }

        public static int Toolbar(Rect position, int selected, string[] texts)
        {
            return selected;
        }
    }
}
