/// <summary>
/// Names of the Messenger events that pop-ups listen to and broadcast. They are the same strings
/// as the literals the rest of the game uses, so senders and listeners meet.
/// </summary>
public static class EventNames
{
    /// <summary>Broadcast with the tapped GameObject by the touch input.</summary>
    public const string TapOnTarget = "Tap on target";

    /// <summary>Broadcast with a sound name to have it played.</summary>
    public const string MakeNoise = "Make a noise";
}
