/*
 * Drives one reusable daily-deal tile in the shop. A Set* call fills CurrentDailyDealInfo with
 * price, amount and flags, swaps the shared icons and texts for that kind of deal, and records
 * DealType last. While the tile is enabled it listens for "Tap on target" messages, and a tap on
 * BuyButton dispatches on DealType to charge stars or money, grant the goods, show the reward
 * popup, mark the deal used and save. Every setter calls SetupForDecoration and SetupIfUsed to
 * undo whatever visibility the previous deal left. Awake must run, or ClearDailyDealType must be
 * called, before any setter, because the setters write into CurrentDailyDealInfo without a null
 * check.
 */
using UnityEngine;
using System;


public class PopUpShopDealsElement : MonoBehaviour
{
    public tk2dSprite PriceIcon;
    public tk2dTextMesh PriceText;
    public tk2dTextMesh DailyDealBonusText;

    public tk2dSprite ItemIcon;
    public GameObject TitleText;
    public GameObject DescriprionText;

    public GameObject RarityText;
    public tk2dSprite DecorationItemIcon;
    public tk2dTextMesh DecorationItemCount;

    public GameObject BuyButton;
    public tk2dSprite UsedIcon;

    /// <summary>
    /// Text scales for the description: the small one for the localized PrCard body, the large one
    /// for the bare "+amount" label.
    /// </summary>
    private const float DefaultScale = 0.3f;
    private const float BigScale = 0.5f;

    /// <summary>
    /// Holds the deal that was configured last. The setters write into it and the buy handlers read
    /// Price, Amount, DecorId and DealType from it, and outside code can read it but not replace
    /// it.
    /// </summary>
    public DailyDealInfo CurrentDailyDealInfo
    {
        get; private set;
    }

    /// <summary>
    /// Resets the deal to None and not used, creating the info first if Awake has not run yet. A
    /// later tap on BuyButton falls to the default branch and only logs an error, while Price,
    /// Amount and DecorId keep their old values.
    /// </summary>
    public void ClearDailyDealType()
    {
        if (CurrentDailyDealInfo == null)
        {
            CurrentDailyDealInfo = new DailyDealInfo();
        }
        CurrentDailyDealInfo.DealType = DailyDealType.None;
        CurrentDailyDealInfo.Used = false;
    }

    /// <summary>
    /// Guarantees a non-null info before any setter runs, and the null check keeps an instance that
    /// ClearDailyDealType created earlier.
    /// </summary>
    private void Awake()
    {
        if (CurrentDailyDealInfo == null)
        {
            CurrentDailyDealInfo = new DailyDealInfo();
        }
    }

    /// <summary>
    /// Shows a deal that trades Price in popcorn for Amount dollars; for example, price 50 and
    /// amount 1000 show "+1000" in the description at BigScale.
    /// </summary>
    public void SetDollarsForPopcorn(int price, int amount, bool used = false)
    {
        CurrentDailyDealInfo.Price = price;
        CurrentDailyDealInfo.Amount = amount;
        CurrentDailyDealInfo.Used = used;

        PriceIcon.SetSprite("popcorn");
        PriceText.text = Helper.GetCostView(CurrentDailyDealInfo.Price);

        ItemIcon.SetSprite("money");

        GetTextFromFile getText = TitleText.GetComponent<GetTextFromFile>();
        getText.enabled = true;
        getText.caption = "menu_store_daily_dollar";
        getText.UpdateText();

        getText = DescriprionText.GetComponent<GetTextFromFile>();
        // The localizer is disabled and its caption cleared so that it cannot overwrite the
        // "+amount" text written just below.
        getText.enabled = false;
        getText.caption = string.Empty;

        tk2dTextMesh textMesh = DescriprionText.GetComponent<tk2dTextMesh>();
        textMesh.text = "+" + CurrentDailyDealInfo.Amount;
        textMesh.scale = new Vector3(BigScale, BigScale, BigScale);

        SetupForDecoration(false);
        SetupIfUsed(used);
        SetDailyDealBonusText();

        // DealType is recorded last, and CheckTapOnGui picks the purchase branch from it.
        CurrentDailyDealInfo.DealType = DailyDealType.DollarsForPopcorn;
    }

    /// <summary>
    /// Uses the same layout as the dollars deal, but with the mm_icn icon, the movie-magic caption
    /// and the MovieMagicForPopcorn type.
    /// </summary>
    public void SetMovieMagicForPopcorn(int price, int amount, bool used = false)
    {
        CurrentDailyDealInfo.Price = price;
        CurrentDailyDealInfo.Amount = amount;
        CurrentDailyDealInfo.Used = used;

        PriceIcon.SetSprite("popcorn");
        PriceText.text = Helper.GetCostView(CurrentDailyDealInfo.Price);

        ItemIcon.SetSprite("mm_icn");

        GetTextFromFile getText = TitleText.GetComponent<GetTextFromFile>();
        getText.enabled = true;
        getText.caption = "menu_store_daily_moviemagic";
        getText.UpdateText();

        getText = DescriprionText.GetComponent<GetTextFromFile>();
        getText.enabled = false;
        getText.caption = string.Empty;

        tk2dTextMesh textMesh = DescriprionText.GetComponent<tk2dTextMesh>();
        textMesh.text = "+" + CurrentDailyDealInfo.Amount;
        textMesh.scale = new Vector3(BigScale, BigScale, BigScale);

        SetupForDecoration(false);
        SetupIfUsed(used);
        SetDailyDealBonusText();

        CurrentDailyDealInfo.DealType = DailyDealType.MovieMagicForPopcorn;
    }

    public void SetDecorationForPopcorn(int price, int amount, int decorationId, bool used = false)
    {
        CurrentDailyDealInfo.Price = price;
        CurrentDailyDealInfo.Amount = amount;
        CurrentDailyDealInfo.DecorId = decorationId;
        CurrentDailyDealInfo.Used = used;

        RarityLevel decorationRarity = Utils.GetDecorationRarityById(CurrentDailyDealInfo.DecorId);
        // Only rare and unique decorations are accepted. Any other rarity logs an error and
        // returns after Price, Amount, DecorId and Used have already been written, leaving the
        // visuals and DealType of the previous deal in place.
        if (decorationRarity != RarityLevel.rare && decorationRarity != RarityLevel.unique)
        {
            Debug.LogError("Trying to SetDecorationForPopcorn for decoration that is of rarity '" + decorationRarity + "'. That should not happen, only Rare and Unique are allowed.");
            return;
        }

        PriceIcon.SetSprite("popcorn");
        PriceText.text = Helper.GetCostView(CurrentDailyDealInfo.Price);

        DecorationItemIcon.SetSprite(Utils.GetDecorationSpriteCode(CurrentDailyDealInfo.DecorId));

        GetTextFromFile getText = RarityText.GetComponent<GetTextFromFile>();
        // The caption key is built from the enum name, so rare gives "global_rarity_rare".
        getText.caption = "global_rarity_" + decorationRarity;
        getText.UpdateText();

        RarityText.GetComponent<tk2dTextMesh>().color = Utils.GetColorFromRarity(decorationRarity);

        GetTextFromFile getTitleText = TitleText.GetComponent<GetTextFromFile>();
        // The title localizer is switched off so that the decoration name set directly on the text
        // mesh stays.
        getTitleText.enabled = false;
        tk2dTextMesh titleText = TitleText.GetComponent<tk2dTextMesh>();
        titleText.text = Utils.GetDecorationName(CurrentDailyDealInfo.DecorId);

        // For example, amount 3 shows "x3".
        DecorationItemCount.text = "x" + CurrentDailyDealInfo.Amount;

        SetupForDecoration(true);
        SetupIfUsed(used);
        SetDailyDealBonusText();

        // Rarity is already limited to rare or unique here, so anything that is not rare maps to
        // the unique type.
        CurrentDailyDealInfo.DealType = decorationRarity == RarityLevel.rare
                                            ? DailyDealType.RareDecorationForPopcorn
                                            : DailyDealType.UniqueDecorationForPopcorn;
    }

    /// <summary>
    /// Sets up a money-priced PrCard deal. Amount is not written, so it keeps the previous deal's
    /// value, and BuyPrCard does not read it.
    /// </summary>
    public void SetPrCardForDollars(int price, bool used = false)
    {
        CurrentDailyDealInfo.Price = price;
        CurrentDailyDealInfo.Used = used;

        PriceIcon.SetSprite("money");
        PriceText.text = Helper.GetCostView(CurrentDailyDealInfo.Price);

        ItemIcon.SetSprite("mark_card");

        GetTextFromFile getText = TitleText.GetComponent<GetTextFromFile>();
        getText.enabled = true;
        getText.caption = "menu_store_daily_prcard_header";
        getText.UpdateText();

        getText = DescriprionText.GetComponent<GetTextFromFile>();
        getText.enabled = true;
        getText.caption = "menu_store_prcard_body";
        getText.UpdateText();

        // Small scale description
        tk2dTextMesh textMesh = DescriprionText.GetComponent<tk2dTextMesh>();
        // Resets the scale that a previous popcorn deal may have left at BigScale.
        textMesh.scale = new Vector3(DefaultScale, DefaultScale, DefaultScale);

        SetupForDecoration(false);
        SetupIfUsed(used);
        SetDailyDealBonusText();

        CurrentDailyDealInfo.DealType = DailyDealType.PrCardForDollars;
    }

    private void OnEnable()
    {
        // Subscribes only while enabled, and OnDisable removes the same delegate, so disabled
        // tiles do not react to taps.
        Messenger<GameObject>.AddListener("Tap on target", CheckTapOnGui);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTapOnGui);
    }

    /// <summary>
    /// Ignores taps on any object except this tile's BuyButton. The accept sound plays before the
    /// balance check, so it sounds even when the purchase is refused.
    /// </summary>
    private void CheckTapOnGui(GameObject go)
    {
        if (go == BuyButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            switch (CurrentDailyDealInfo.DealType)
            {
                case DailyDealType.DollarsForPopcorn:
                    // If the stars check returns false, this branch charges and grants nothing.
                    // Otherwise stars are debited, analytics are sent, dollars are added, the
                    // reward is shown, the deal is used and the game is saved.
                    if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(CurrentDailyDealInfo.Price, BuyButton))
                    {
                        Utils.ChangeStars(-CurrentDailyDealInfo.Price);
                        AnalyticsManager.Instance.DailyDealPurchaseDollar(CurrentDailyDealInfo.Price, CurrentDailyDealInfo.Amount);
                        Utils.ChangeMoney(CurrentDailyDealInfo.Amount);
                        GlobalVars.Instance.popUpRewardItem.SetMoney(CurrentDailyDealInfo.Amount);
                        Use();
                        NewSaveManager.SaveGameInfosByEvents(false);
                    }
                    break;
                case DailyDealType.MovieMagicForPopcorn:
                    if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(CurrentDailyDealInfo.Price, BuyButton))
                    {
                        Utils.ChangeStars(-CurrentDailyDealInfo.Price);
                        AnalyticsManager.Instance.DailyDealPurchaseMovieMagic(CurrentDailyDealInfo.Price, CurrentDailyDealInfo.Amount);
                        Utils.ChangeMovieMagic(CurrentDailyDealInfo.Amount);
                        GlobalVars.Instance.popUpRewardItem.SetMovieMagic(CurrentDailyDealInfo.Amount);
                        Use();
                        NewSaveManager.SaveGameInfosByEvents(false);
                    }
                    break;
                // Both decoration rarities share one purchase path, and rarity only reaches the
                // analytics call inside it.
                case DailyDealType.UniqueDecorationForPopcorn:
                case DailyDealType.RareDecorationForPopcorn:
                    BuyDecoration();
                    break;
                case DailyDealType.PrCardForDollars:
                    BuyPrCard();
                    break;
                default:
                    Debug.LogError("Trying to buy Daily Deal of unknown type: " + CurrentDailyDealInfo.DealType);
                    break;
            }
        }
    }

    /// <summary>
    /// Charges Price in stars once, then creates Amount decoration items. Each item gets a fresh
    /// save id and Maintenance 100, is instantiated from the shared prefab and is added to the
    /// inventory. With Amount 0 the price is still charged but nothing is created.
    /// </summary>
    private void BuyDecoration()
    {
        if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(CurrentDailyDealInfo.Price, BuyButton))
        {
            Utils.ChangeStars(-CurrentDailyDealInfo.Price);

            for (int i = 0; i < CurrentDailyDealInfo.Amount; i++)
            {
                DecorationsInfo decorationInfo =
                    new DecorationsInfo()
                    {
                        Id = NewSaveManager.GetId(),
                        DecorationId = CurrentDailyDealInfo.DecorId,
                        Maintenance = 100
                    };
                GameObject newObject = (GameObject)Instantiate(GlobalVars.Instance.decorationPrefab);
                newObject.GetComponent<DecorationItem>().SetParams(decorationInfo.Id, decorationInfo.DecorationId, decorationInfo.Maintenance);
                GlobalVars.Instance.inventory.AddItem(newObject.GetComponent<DecorationItem>(), false);

                // usedDecorations receives at most one entry per decoration id, however many
                // copies are bought, so buying 3 of an id already listed adds none.
                if (GlobalVars.Instance.usedDecorations.Find(t => (int)t.decorId == decorationInfo.DecorationId) == null)
                {
                    GlobalVars.Instance.usedDecorations.Add(new UsedDecoration()
                    {
                        decorId = decorationInfo.DecorationId
                    });
                }
                // The reward popup is told once per copy.
                GlobalVars.Instance.popUpRewardItem.SetDecoration(decorationInfo.DecorationId);
            }

            AnalyticsManager.Instance.DailyDealPurchaseSet(CurrentDailyDealInfo.Price, CurrentDailyDealInfo.DecorId, CurrentDailyDealInfo.Amount, Utils.GetDecorationRarityById(CurrentDailyDealInfo.DecorId).ToString());

            Use();

            NewSaveManager.SaveGameInfosByEvents(false);
        }
    }

    private void BuyPrCard()
    {
        // This deal pays in money rather than stars, and the card rarity is rolled from the shop's
        // current card chances.
        if (Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(CurrentDailyDealInfo.Price, BuyButton))
        {
            Utils.ChangeMoney(-CurrentDailyDealInfo.Price);

            // value is 0 to 99. With CommonCardChance 60 and RareCardChance 30, 0 to 60 gives
            // common, 61 to 90 gives rare and 91 to 99 gives unique.
            int value = Helper.Random.Next(0, 100);
            RarityLevel rarity = value <= (int)GlobalVars.Instance.popUpShop.CurrentMarketingCardParams.CommonCardChance
                ? RarityLevel.common
                : value <= (int)GlobalVars.Instance.popUpShop.CurrentMarketingCardParams.CommonCardChance + (int)GlobalVars.Instance.popUpShop.CurrentMarketingCardParams.RareCardChance
                    ? RarityLevel.rare
                    : RarityLevel.unique;

            MarketingCardParams working = Utils.GetRandomMarketingCardInfo(rarity);


            // The returned card info supplies the genre list that the reward popup shows.
            MarketingCardInfo buffFromMarketingCard = (GlobalVars.Instance.popUpCardDeck.AddNewCard((int)working.CardId, 
                                                                                                   working.CardType, 
                                                                                                   null,
                                                                                                   false));

            GlobalVars.Instance.popUpRewardItem.SetMarketingCard((int)working.CardId, buffFromMarketingCard.CardGenresList);

            AnalyticsManager.Instance.MarketingCardPurchase((int)working.CardId, CurrentDailyDealInfo.Price);

            Messenger.Broadcast("buyingMarketingCard");

            // Use leaves PrCard deals unused, so this tile stays purchasable after the buy.
            Use();     
            
            NewSaveManager.SaveGameInfosByEvents(false);
        }
    }

    private void Update()
    {
    }

    private void SetDailyDealBonusText()
    {
        // For example, a bonus of 20 shows "-20%".
        DailyDealBonusText.text = "-" + (int)GlobalVars.Instance.globalVarsBalanceParams.DailyDealBonus + "%";
    }

    /// <summary>
    /// Decoration deals show the rarity, decoration icon and count, and the other deals show the
    /// item icon and description. After the call, only one of the two sets is active.
    /// </summary>
    private void SetupForDecoration(bool isDecoration)
    {
        ItemIcon.gameObject.SetActive(!isDecoration);
        DescriprionText.gameObject.SetActive(!isDecoration);

        RarityText.gameObject.SetActive(isDecoration);
        DecorationItemIcon.gameObject.SetActive(isDecoration);
        DecorationItemCount.gameObject.SetActive(isDecoration);
    }

    /// <summary>
    /// A used deal hides the buy button and shows the used icon instead.
    /// </summary>
    private void SetupIfUsed(bool used)
    {
        BuyButton.SetActive(!used);
        UsedIcon.gameObject.SetActive(used);
    }

    /// <summary>
    /// Marks the deal used except for PrCardForDollars, which can therefore be bought repeatedly.
    /// The visibility refresh runs either way.
    /// </summary>
    private void Use()
    {
        if (CurrentDailyDealInfo.DealType != DailyDealType.PrCardForDollars)
        {
            CurrentDailyDealInfo.Used = true;
        }
        SetupIfUsed(CurrentDailyDealInfo.Used);
    }
}
