using System;

/// <summary>A screenwriter entry of the old hire-for-script menu; it carries no data of its own.</summary>
[Serializable]
public class Scripter
{
}
