using System;

/// <summary>One decoration copy: its own id, the decoration it is, and its wear (100 when new).</summary>
[Serializable]
public class DecorationsInfo
{
    public int Id;
    public int DecorationId;
    public int Maintenance;
}
