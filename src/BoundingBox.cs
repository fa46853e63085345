using System;

/// <summary>
/// A rectangle given by its edges, used to keep cameras and walkers inside a frame.
/// </summary>
[Serializable]
public struct BoundingBox
{
    public float xMin;
    public float xMax;
    public float yMin;
    public float yMax;
}
