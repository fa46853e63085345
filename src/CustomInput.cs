using System.Collections.Generic;

/// <summary>
/// Input axes that game code sets by itself, e.g. the zoom the tutorial forces on the camera.
/// </summary>
public static class CustomInput
{
    private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

    public static void SetAxis(string axisName, float value)
    {
        _axes[axisName] = value;
    }
}
