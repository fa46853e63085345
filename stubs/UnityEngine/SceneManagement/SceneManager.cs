// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): scene files are not used here, and
// the game calls none of its members; it gives the namespace its callers import.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
