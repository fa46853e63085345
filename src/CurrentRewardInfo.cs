/*
 * Shows and grants the reward for one login day, which it looks up by day number in the daily
 * rewards balance table. SetParams hides all reward icons and calls CalculateReward to make random
 * decoration, item and card picks. It then shows an icon and texts for each reward the day's entry
 * gives. GiveReward later credits the same entry and uses those stored picks, so SetParams must
 * run first for that day. When a day gives several rewards, each later block overwrites the shared
 * name and count texts, so the last matching kind is the one shown in text.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CurrentRewardInfo : MonoBehaviour
{
    /// <summary>
    /// Day number used to find the balance entry; SetParams sets it and GiveReward reads it again.
    /// </summary>
    private int _currentLoginDay;

    public GameObject MoneyReward;
    public GameObject MovieMagicReward;
    public GameObject PopcornReward;
    public GameObject DecorationReward;
    public GameObject ItemReward;
    public GameObject CardReward;

    public tk2dTextMesh RewardNameText;
    public tk2dTextMesh RewardCountText;

    /// <summary>
    /// Random picks made by CalculateReward, assigned only for reward kinds present in the day's
    /// entry; GiveReward hands out exactly these, so what is shown is what is given.
    /// </summary>
    private MarketingCardParams _marketingCardParams;
    private CraftItemParams _craftItemParams;
    private DecorationInfoParams _decorationParams;

    public void SetParams(int currentLoginDay)
    {
        MoneyReward.SetActive(false);
        MovieMagicReward.SetActive(false);
        PopcornReward.SetActive(false);
        DecorationReward.SetActive(false);
        ItemReward.SetActive(false);
        CardReward.SetActive(false);

        // The count text stays hidden unless a matching reward below turns it back on.
        RewardCountText.gameObject.SetActive(false);

        _currentLoginDay = currentLoginDay;

        // Must run before the display blocks below, which read the picked decoration, item and
        // card.
        CalculateReward();

        // First throws if no entry has this DayNumber, so the day passed in must exist in the
        // table.
        var dailyBalance =
            GlobalVars.Instance.dailyRewardsBalanceParams.First(t => (int)t.DayNumber == _currentLoginDay);

        // The blocks are independent rather than else-if, so each present reward shows its own
        // icon.
        if (dailyBalance.MoneyReward != 0)
        {
            MoneyReward.SetActive(true);
            RewardNameText.text = "Деньги";
            RewardCountText.gameObject.SetActive(true);
            RewardCountText.text = Helper.GetCostView(dailyBalance.MoneyReward);
        }

        if (dailyBalance.MovieMagicReward != 0)
        {
            MovieMagicReward.SetActive(true);
            RewardNameText.text = "Магия кино";
            RewardCountText.gameObject.SetActive(true);
            RewardCountText.text = Helper.GetCostView(dailyBalance.MovieMagicReward);
        }

        if (dailyBalance.PopcornReward != 0)
        {
            PopcornReward.SetActive(true);
            RewardNameText.text = "Попкорн";
            RewardCountText.gameObject.SetActive(true);
            RewardCountText.text = Helper.GetCostView(dailyBalance.PopcornReward);
        }

        if (dailyBalance.DecorationRewardRarity != RarityLevel.none)
        {
            // The sprite and name come from the decoration picked in CalculateReward, not from the
            // rarity.
            DecorationReward.GetComponent<tk2dSprite>()
                .SetSprite(Utils.GetDecorationSpriteCode((int)_decorationParams.DecorationId));
            DecorationReward.SetActive(true);
            RewardNameText.text = "Декорация";
            RewardCountText.gameObject.SetActive(true);
            RewardCountText.text = Utils.GetDecorationName((int)_decorationParams.DecorationId);
        }

        if (dailyBalance.ItemRarity != RarityLevel.none)
        {
            // The item sprite code depends on both item id and part type, and the target sprite
            // component is passed in as well.
            ItemReward.GetComponent<tk2dSprite>()
                .SetSprite(Utils.GetItemSpriteCode((int)_craftItemParams.ItemId, _craftItemParams.ItemPartType, ItemReward.GetComponent<tk2dSprite>()));
            ItemReward.SetActive(true);
            RewardNameText.text = "Предмет";
            RewardCountText.gameObject.SetActive(true);
            RewardCountText.text = Utils.GetDecorationPartName((int)_craftItemParams.ItemId, _craftItemParams.ItemPartType);
        }

        if (dailyBalance.CardRewardLevel != MarketingCardLevel.None)
        {
            CardReward.SetActive(true);
            RewardNameText.text = "Карта маркетинга";
            RewardCountText.gameObject.SetActive(true);
            RewardCountText.text = Utils.GetMarketingCardName((int)_marketingCardParams.CardId);
        }
    }

    /// <summary>
    /// Метод вычисляющий награду.
    /// </summary>
    private void CalculateReward()
    {
        // Each rarity or card level that is set triggers a fresh random pick, so calling SetParams
        // again rerolls what is shown and later given.
        var dailyBalance =
            GlobalVars.Instance.dailyRewardsBalanceParams.First(t => (int)t.DayNumber == _currentLoginDay);
        
        if (dailyBalance.DecorationRewardRarity != RarityLevel.none)
        {
            _decorationParams = Utils.GetRandomDecorationInfo(dailyBalance.DecorationRewardRarity);
        }

        if (dailyBalance.ItemRarity != RarityLevel.none)
        {
            _craftItemParams = Utils.GetRandomItemInfo(dailyBalance.ItemRarity);
        }

        if (dailyBalance.CardRewardLevel != MarketingCardLevel.None)
        {
            // The card pick does not use the card level; any level other than None only enables
            // it.
            _marketingCardParams = Utils.GetRandomMarketingCardInfo();
        }
    }

    public void GiveReward()
    {
        // These ids stay 0 in the analytics call when the day gives no item or no card.
        int itemIdForAnalytics = 0;
        int cardIdForAnalytics = 0;

        var dailyBalance =
            GlobalVars.Instance.dailyRewardsBalanceParams.First(t => (int)t.DayNumber == _currentLoginDay);

        // Currencies are credited straight from the balance entry; popcorn is credited through
        // ChangeStars.
        if (dailyBalance.MoneyReward != 0)
        {
            Utils.ChangeMoney(dailyBalance.MoneyReward);
        }

        if (dailyBalance.MovieMagicReward != 0)
        {
            Utils.ChangeMovieMagic(dailyBalance.MovieMagicReward);
        }

        if (dailyBalance.PopcornReward != 0)
        {
            Utils.ChangeStars(dailyBalance.PopcornReward);
        }

        if (dailyBalance.DecorationRewardRarity != RarityLevel.none)
        {
            // A granted decoration gets a fresh save id and full maintenance of 100.
            var decorationInfo = new DecorationsInfo
            {
                Id = NewSaveManager.GetId(),
                DecorationId = (int)_decorationParams.DecorationId,
                Maintenance = 100
            };

            var newDecoration = Instantiate(GlobalVars.Instance.decorationPrefab);
            newDecoration.GetComponent<DecorationItem>().SetParams(decorationInfo.Id, decorationInfo.DecorationId, decorationInfo.Maintenance);
            // The new decoration object is added to the inventory.
            GlobalVars.Instance.inventory.AddItem(newDecoration.GetComponent<DecorationItem>());

            // The decoration id is added to usedDecorations only once, so a second copy of the
            // same decoration changes nothing there.
            if (GlobalVars.Instance.usedDecorations.Find(t => (int)t.decorId == decorationInfo.DecorationId) == null)
            {
                GlobalVars.Instance.usedDecorations.Add(new UsedDecoration
                {
                    decorId = (ObscuredInt)decorationInfo.DecorationId
                });
            }
        }

        if (dailyBalance.ItemRarity != RarityLevel.none)
        {
            var itemInfo = _craftItemParams;

            var newPart = Instantiate(GlobalVars.Instance.decorCraftPartPrefab);
            var decorationCraftPart = newPart.GetComponent<CraftDecorationPart>();
            // Sets up the crafting part from the stored pick; it is then added to the crafting
            // popup's inventory.
            decorationCraftPart.SetupCraftPart((int)itemInfo.ItemId, 2, itemInfo.ItemPartType);

            itemIdForAnalytics = (int)itemInfo.ItemId;

            GlobalVars.Instance.popUpCraftDecorations.AddItemToInventory(decorationCraftPart);
        }

        if (dailyBalance.CardRewardLevel != MarketingCardLevel.None)
        {
            var cardInfo = _marketingCardParams;

            cardIdForAnalytics = (int)cardInfo.CardId;

            GlobalVars.Instance.popUpCardDeck.AddNewCard((int)cardInfo.CardId, cardInfo.CardType);
        }

        // Reports all amounts, including zeros for the kinds this day does not give.
        AnalyticsManager.Instance.DailyLoginBonus(dailyBalance.MoneyReward, dailyBalance.PopcornReward, dailyBalance.MovieMagicReward, itemIdForAnalytics, cardIdForAnalytics);
    }
}
