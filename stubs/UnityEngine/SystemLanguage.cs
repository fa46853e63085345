// Stand-in for the Unity engine's SystemLanguage (UnityEngine): the language of the user's system.
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Russian = 30,
        Spanish = 34,
        Unknown = 42
    }
}
