using System;

/// <summary>
/// One level entry of an office worklist, set in the scene.
/// </summary>
[Serializable]
public class OfficeLevels
{
}
