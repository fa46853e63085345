/*
 * Shows one quest reward: either a formatted number, or a marketing card whose rarity selects
 * which child of CardTypes is visible.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
public class QuestRewardInfo : MonoBehaviour
{
    public tk2dTextMesh RewardText;
    public GameObject CardTypes;
    public MarketingCardType CardType
    {
        get;
        private set;
    }

    /// <summary>
    /// First throws InvalidOperationException when no balance entry matches, so CardId must already
    /// hold a known id.
    /// </summary>
    public MarketingCardLevel CardLevel
    {
        get
        {
            return GlobalVars.Instance.marketingCardsBalanceParams.First(t => t.Id == CardId).Rarity;
        }
    }
    
    public int CardId
    {
        get;
        private set;
    }

    /// <summary>
    /// A value of zero leaves the text unchanged.
    /// </summary>
    public void Show(int numericText = 0)
    {
        if (numericText != 0)
        {
            RewardText.text = Helper.GetCostView(numericText);
        }
    }

    /// <summary>
    /// Card id 0 changes nothing. Any other id hides all children and shows the one at the rarity's
    /// enum value, so the child order must follow MarketingCardLevel.
    /// </summary>
    public void Show(int cardId, MarketingCardType cardType)
    {
        if (cardId != 0)
        {
            CardType = cardType;
            CardId = cardId;
            for (int i = 0; i < CardTypes.transform.childCount; i++)
            {
                CardTypes.transform.GetChild(i).gameObject.SetActive(false);   
            }
            CardTypes.transform.GetChild((int)CardLevel).gameObject.SetActive(true);   
        }
    }
}
