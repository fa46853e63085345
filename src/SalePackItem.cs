/*
 * One cell of the items-pack popup, with a separate child group per item kind. Each setter turns
 * its group on and fills it from an ItemPackInfo. Setters only ever activate groups, so a cell
 * keeps any group an earlier call turned on. Decoration and character data are looked up in
 * GlobalVars lists by the entry's ItemId.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SalePackItem : MonoBehaviour {

    public GameObject DecorationParent;
    public tk2dTextMesh DecorationCount;
    public tk2dTextMesh DecorationDescription;
    public tk2dTextMesh DecorationRarityText;

    public GameObject CharacterParent;

    public tk2dSprite CharacterImage;
    public tk2dTextMesh CharacterDescription;
    public tk2dTextMesh CharacterLevel;
    public tk2dSprite LevelStar;

    public GameObject ResourcesParent;
    public tk2dTextMesh PopcornCount;
    public tk2dTextMesh MovieMagicCount;

    public GameObject MarketingCardsParent;
    public tk2dTextMesh MarketingCardsCount;
    public tk2dTextMesh MarketingCardsDescription;

    public void SetDecorationParams(ItemPackInfo decoration) {
        DecorationParent.SetActive(true);
        // A count of 3 shows as 3x.
        DecorationCount.text = decoration.Count + "x";
        DecorationDescription.text = Utils.GetDecorationName((int)decoration.ItemId);
        // First throws when no decoration params have this id, so the id must exist in
        // decorParams.
        DecorationParams dp = GlobalVars.Instance.decorParams.First(t => t.decorId == (int) decoration.ItemId);
        // The rarity enum's name forms the key, for example global_rarity_rare.
        DecorationRarityText.text = Utils.FindTextInLocKit("global_rarity_" + dp.rarity);
        // Rarity value 0, rare and unique each get their own color; any other rarity keeps the
        // text's current color.
        if ((int)dp.rarity == 0)
            DecorationRarityText.color = Constants.ColorConstants.GachaDecorationRarityCommonColor;
        if (dp.rarity == RarityLevel.rare) {
            DecorationRarityText.color = Constants.ColorConstants.GachaDecorationRarityRareColor;
        }
        if(dp.rarity == RarityLevel.unique)
            DecorationRarityText.color = Constants.ColorConstants.GachaDecorationRarityUniqueColor;
    }

    public void SetMarketingCardParams(ItemPackInfo marketingCard) {
        MarketingCardsParent.SetActive(true);
        MarketingCardsCount.text = marketingCard.Count + "x";
    }

    public void SetResourcesParams(ItemPackInfo popcorn, ItemPackInfo movieMagic) {
        ResourcesParent.SetActive(true);
        // Counts get a leading plus, so 500 shows as +500.
        PopcornCount.text = "+" + popcorn.Count;
        MovieMagicCount.text = "+" + movieMagic.Count;
    }

    public void SetCharacterParams(ItemPackInfo character) {
        CharacterParent.SetActive(true);
        CharacterImage.SetSprite(StaffManagment.GetPremiumStaffName((int)character.ItemId));
        // Russian uses nameRu; English and every other language use nameEng.
        switch (GlobalVars.Instance.language) {
            case SystemLanguage.Russian:
                CharacterDescription.text = GlobalVars.Instance.premiumStaffParams.Find(t => t.id == (int) character.ItemId).nameRu;
                break;
            case SystemLanguage.English:
                CharacterDescription.text = GlobalVars.Instance.premiumStaffParams.Find(t => t.id == (int) character.ItemId).nameEng;
                break;
            default:
                CharacterDescription.text = GlobalVars.Instance.premiumStaffParams.Find(t => t.id == (int) character.ItemId).nameEng;
                break;
        }
        // The level comes from the same premiumStaffParams entry and drives both the number and
        // the star sprite.
        ObscuredInt charLvl = GlobalVars.Instance.premiumStaffParams.Find(t => t.id == (int) character.ItemId).charLvl;
        CharacterLevel.text = charLvl.ToString();
        Utils.SetLevelStarSprite(charLvl, LevelStar);
    }

}
