/*
 * Static slots for shared fonts, the main sprite collection and a dust object. They stay null
 * until something assigns them.
 */
using UnityEngine;

#pragma warning disable 1591

public static class ResourcesList
{
    public static tk2dFontData sans_stroke;
    public static tk2dFontData appetite_stroke;
    public static tk2dSpriteCollectionData mainElementsData;
    public static GameObject dustObject;
}
