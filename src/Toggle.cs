using UnityEngine;

/// <summary>
/// The game's own on/off marker (a tab or a page dot): it keeps whether it is on and shows the
/// matching sprite.
/// </summary>
public class Toggle : MonoBehaviour
{
    public tk2dSprite sprite;
    public string enabledSpriteName;
    public string disabledSpriteName;

    public bool IsEnabled { get; private set; }

    public void EnableToggle()
    {
        IsEnabled = true;
        SetSprite(enabledSpriteName);
    }

    public void DisableToggle()
    {
        IsEnabled = false;
        SetSprite(disabledSpriteName);
    }

    // A toggle whose sprite names were not set keeps its sprite.
    private void SetSprite(string spriteName)
    {
        if (!string.IsNullOrEmpty(spriteName))
        {
            sprite.SetSprite(spriteName);
        }
    }
}
