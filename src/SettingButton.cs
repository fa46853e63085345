using UnityEngine;

/// <summary>
/// A set card in the shoot-film menu: the decoration item it offers, its picture, name, rarity and
/// maintenance. Its child "addDecoration" is the button the menu reacts to.
/// </summary>
public class SettingButton : MonoBehaviour
{
    public DecorationItem decor;

    public tk2dSprite decorationSprite;
    public tk2dTextMesh nameText;
    public tk2dTextMesh rarityText;
    public tk2dTextMesh maintenanceText;
    public tk2dUIProgressBar maintenanceBar;
    public tk2dTextMesh countText;

    /// <summary>
    /// nameMaxChars limits the shown name; count is how many copies the card stands for.
    /// </summary>
    public void SetDecoration(DecorationItem item, int nameMaxChars, int count)
    {
        decor = item;
        int decorId = (int)item.decor_id;
        decorationSprite.SetSprite(Utils.GetDecorationSpriteCode(decorId));
        nameText.maxChars = nameMaxChars;
        nameText.text = Utils.GetDecorationName(decorId);
        rarityText.text = Utils.FindTextInLocKit("global_rarity_" + item.rarity.ToString().ToLower());
        maintenanceText.text = (int)item.maintenance + "%";
        maintenanceBar.Value = (int)item.maintenance / 100f;
        countText.text = "x" + count;
    }
}
