// Stand-in for the debug logger of the Mail.Ru games SDK (Debug2).
public static class Debug2
{
    public static void LogDebug(string message)
    {
        UnityEngine.Debug.Log(message);
    }
}
