using System;
using UnityEngine;

/// <summary>
/// One of the craft dialog's four slots: its object, the part lying in it and the slot's captions.
/// </summary>
[Serializable]
public class CraftSlot
{
    public GameObject slotObj;
    public CraftDecorationPart craftPart;
    public tk2dSprite previewIcon;
    public tk2dTextMesh slotCaption;
    public GameObject CraftBackground;
    public GameObject TransmuteBackground;
}
