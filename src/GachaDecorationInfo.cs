using UnityEngine;

/// <summary>
/// One decoration card of the crate window: picture, name in its rarity colour and how many of its
/// four parts the player already has.
/// </summary>
public class GachaDecorationInfo : MonoBehaviour
{
    public tk2dSprite DecorationImage;
    public tk2dTextMesh NameText;
    public tk2dTextMesh PartsCountText;

    public void SetParams(DecorationParams decoration)
    {
        int decorId = decoration.decorId;
        DecorationImage.SetSprite(Utils.GetDecorationSpriteCode(decorId));
        NameText.text = Utils.GetDecorationName(decorId);
        switch (decoration.rarity)
        {
            case RarityLevel.rare:
                NameText.color = Constants.ColorConstants.GachaDecorationRarityRareColor;
                break;
            case RarityLevel.unique:
                NameText.color = Constants.ColorConstants.GachaDecorationRarityUniqueColor;
                break;
            default:
                NameText.color = Constants.ColorConstants.GachaDecorationRarityCommonColor;
                break;
        }
        PartsCountText.text = Utils.GetItemsCountForDecorationCraft(decorId) + "/4";
    }
}
