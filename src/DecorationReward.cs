/*
 * Fills one decoration row in a reward list. SetBonusItem reads the entry's Value as a decoration
 * id and sets the sprite, the name, and a localized rarity label colored by rarity.
 * GetContentHight returns a fixed height that the list uses to stack rows.
 */
using System;
using UnityEngine;

public class DecorationReward : MonoBehaviour, IReward
{
    public tk2dTextMesh NameText;
    public tk2dTextMesh RarityText;
    public tk2dSprite DecorationSprite;
    private int _Height = 100;

    public int GetContentHight()
    {
        return _Height;
    }

    public void SetBonusItem(BunusInnerItem bonusItem)
    {
        int decorationId = bonusItem.Value;
        DecorationSprite.transform.localPosition = Vector3.zero;
        var rarity = Utils.GetDecorationRarityById(decorationId);
        DecorationSprite.gameObject.SetActive(true);
        DecorationSprite.SetSprite(Utils.GetDecorationSpriteCode(decorationId));
        NameText.text = Utils.GetDecorationName(decorationId);
        RarityText.gameObject.SetActive(true);
        // The localization key is built from the lowercased rarity, so a rarity printing as Rare
        // reads key global_rarity_rare.
        RarityText.text = Utils.FindTextInLocKit("global_rarity_" + rarity.ToString().ToLower());
        RarityText.color = Utils.GetColorFromRarity(rarity);
    }
}
