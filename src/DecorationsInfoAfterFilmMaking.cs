using System;

/// <summary>What shooting did to one set: its name and the wear (or "broken") line shown for it.</summary>
[Serializable]
public class DecorationsInfoAfterFilmMaking
{
    public string DecorationName;
    public string Text;
}
