/*
 * Shows a randomly drawn marketing card as a reward, with the frame for its rarity and the card's
 * name; the reported content height is a fixed 100.
 */
using UnityEngine;

public class MarketingReward : MonoBehaviour, IReward
{
	public GameObject CarTypeBroze;
	public GameObject CarTypeSilver;
	public GameObject CarTypeGold;
	public tk2dTextMesh CardNameText;
	public MarketingCardParams MarketingCard;

	private int _height = 100;

	public int GetContentHight()
	{
		return _height;
	}

	public void SetBonusItem(BunusInnerItem innerItem)
	{
		MarketingCard = Utils.GetRandomMarketingCardInfo(RarityLevel.none);
		var cardRarity = Utils.GetMarketingCardRarityById((int)MarketingCard.CardId);
		// At most one frame is shown, for common, rare or unique; any other rarity hides all
		// three.
		CarTypeBroze.SetActive(cardRarity == RarityLevel.common);
		CarTypeSilver.SetActive(cardRarity == RarityLevel.rare);
		CarTypeGold.SetActive(cardRarity == RarityLevel.unique);
		CardNameText.text = Utils.GetMarketingCardName((int)MarketingCard.CardId);
	}
}
