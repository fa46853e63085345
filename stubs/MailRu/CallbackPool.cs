// Stand-in for the Mail.Ru games SDK's callback pool (CallbackPool): holds the event listeners until released.
using System.Collections.Generic;

public class CallbackPool
{
    public static readonly CallbackPool instance = new CallbackPool();

    private readonly List<MailruCallback> _permanentCallbacks = new List<MailruCallback>();

    internal void addPermanentCallback(MailruCallback callback)
    {
        _permanentCallbacks.Add(callback);
    }

    public void releasePermanentCallback(MailruCallback callback)
    {
        _permanentCallbacks.Remove(callback);
    }
}
