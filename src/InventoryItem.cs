/*
 * Plain data component with an item name and two textures in public fields.
 */
using UnityEngine;

public class InventoryItem : MonoBehaviour
{
    public string itemName;
    public Texture2D inventoryTexture;
    public Texture2D inventoryTexture2;
}
