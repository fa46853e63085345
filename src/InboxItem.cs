/*
 * Shows one mail entry that carries a bonus, and grants its rewards when its claim button is
 * tapped. SetBonusInfo must run first: it stores the BonusItem, localizes the title and body, and
 * builds one reward row per inner entry under RewardsContainer. CheckTap is subscribed only while
 * the object is enabled. It walks the same inner entries and credits each one to currencies,
 * staff, inventory or the card deck, showing it in the shared reward popup. It then removes this
 * entry from the mailbox panel and starts ClaimBonus, which reports the claimed id to the server
 * and then saves.
 */
using System;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Boomlagoon.JSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class InboxItem : MonoBehaviour
{
    public DecorationReward DecorationRewardPrefub;
    public StaffReward StaffRewardPrefub;
    public MarketingReward MarketingRewardPrefub;
    public ResourceReward ResourceRewardPrefub;
    public tk2dTextMesh TitleText;
    public tk2dTextMesh ContentText;
    public GameObject RewardsContainer;
    public GameObject ClaimButton;
    public BonusItem BonusItem;
    /// <summary>
    /// Reward row objects created by SetBonusInfo, in entry order; the last element decides where
    /// RewardsContainer is placed.
    /// </summary>
    private List<GameObject> _rewardItems;

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    /// <summary>
    /// The tap broadcast reaches every enabled InboxItem, so this comparison keeps taps on other
    /// entries' buttons from claiming this bonus.
    /// </summary>
    private void CheckTap(GameObject go)
    {
        if (go != ClaimButton)
        {
            return;
        }
        Messenger<string>.Broadcast("Make a noise", "acceptButton");

        // Index of the next MarketingReward row; it advances only on marketingCard entries, so the
        // Nth card entry reads the Nth card row.
        int cardRow = 0;
        foreach (BunusInnerItem bi in BonusItem.InnerItems)
        {
            switch (bi.Type)
            {
                case "decoration":
                    // The new decoration gets a fresh id from NewSaveManager and a Maintenance of
                    // 100.
                    DecorationsInfo decorationInfo = new DecorationsInfo()
                    {
                        Id = NewSaveManager.GetId(),
                        DecorationId = bi.Value,
                        Maintenance = 100
                    };

                    var decorationObject = (GameObject)Instantiate(GlobalVars.Instance.decorationPrefab);
                    decorationObject.GetComponent<DecorationItem>().SetParams(decorationInfo.Id, decorationInfo.DecorationId, decorationInfo.Maintenance);
                    // AddItem is called with fromLoad left false, so Inventory also raises the
                    // assemble counter for the decoration's rarity.
                    GlobalVars.Instance.inventory.AddItem(decorationObject.GetComponent<DecorationItem>());

                    // usedDecorations keeps one record per decoration id; a repeated id is not
                    // added again.
                    if (GlobalVars.Instance.usedDecorations.Find(t => t.decorId == decorationInfo.DecorationId) == null)
                    {
                        GlobalVars.Instance.usedDecorations.Add(new UsedDecoration() { decorId = decorationInfo.DecorationId });
                    }
                    GlobalVars.Instance.popUpRewardItem.SetDecoration(decorationInfo.DecorationId);
                    break;
                case "characterPremium":
                    StaffManagment.CreateNewPremiumStaff(bi.Value);
                    break;
                case "popcorn":
                    Utils.ChangeStars(bi.Count);
                    GlobalVars.Instance.popUpRewardItem.SetPopcorn(bi.Count);
                    break;
                case "movieMagic":
                    Utils.ChangeMovieMagic(bi.Count);
                    GlobalVars.Instance.popUpRewardItem.SetMovieMagic(bi.Count);
                    break;
                case "dollar":
                    Utils.ChangeMoney(bi.Count);
                    GlobalVars.Instance.popUpRewardItem.SetMoney(bi.Count);
                    break;
                case "marketingCard":
                    // Card id and type come from this entry's MarketingReward row built in
                    // SetBonusInfo, not from bi; the rows stand in the order of their entries.
                    var rewardItem = this.gameObject.GetComponentsInChildren<MarketingReward>()[cardRow++];
                    var newCard = GlobalVars.Instance.popUpCardDeck.AddNewCard(rewardItem.MarketingCard.CardId, rewardItem.MarketingCard.CardType);
                    GlobalVars.Instance.popUpRewardItem.SetMarketingCard(newCard.CardId, newCard.CardGenresList);
                    break;
            }
        }
        // Every entry has already been granted locally before the entry leaves the panel and
        // before the server request starts.
        GlobalVars.Instance.popUpMailBox.InboxPanel.RemoveRewardItem(this);
        Coroutiner.StartCoroutine(ClaimBonus(BonusItem));
    }

    public void SetBonusInfo(BonusItem bonusItem)
    {
        BonusItem = bonusItem;
        // A title wrapped in percent signs is a localization key, so "%mail_title%" is looked up
        // as mail_title; any other title, including empty or null, is shown as given.
        TitleText.text = !string.IsNullOrEmpty(bonusItem.Title) && bonusItem.Title.StartsWith("%") && bonusItem.Title.EndsWith("%") ? Utils.FindTextInLocKit(bonusItem.Title.Substring(1, bonusItem.Title.Length - 2)) : bonusItem.Title;
        // The body follows the same percent-sign rule as the title.
        ContentText.text = !string.IsNullOrEmpty(bonusItem.Body) && bonusItem.Body.StartsWith("%") && bonusItem.Body.EndsWith("%") ? Utils.FindTextInLocKit(bonusItem.Body.Substring(1, bonusItem.Body.Length - 2)) : bonusItem.Body;
        _rewardItems = new List<GameObject>();
        // h holds the height of the row just built, and currentY is the running total, so each row
        // sits directly below the previous one.
        int h = 0;
        int currentY = 0;
        foreach (BunusInnerItem innerItem in bonusItem.InnerItems)
        {
            GameObject go = null;
            switch (innerItem.Type)
            {
                case "decoration":
                    DecorationReward decorationReward = (DecorationReward)Instantiate(DecorationRewardPrefub);
                    decorationReward.SetBonusItem(innerItem);
                    h = decorationReward.GetContentHight();
                    go = decorationReward.gameObject;
                    break;
                case "characterPremium":
                    StaffReward starReward = (StaffReward)Instantiate(StaffRewardPrefub);
                    starReward.SetBonusItem(innerItem);
                    h = starReward.GetContentHight();
                    go = starReward.gameObject;
                    break;
                case "popcorn":
                case "movieMagic":
                case "dollar":
                    ResourceReward resourceReward = (ResourceReward)Instantiate(ResourceRewardPrefub);
                    resourceReward.SetBonusItem(innerItem);
                    h = resourceReward.GetContentHight();
                    go = resourceReward.gameObject;
                    break;
                case "marketingCard":
                    MarketingReward marketingCardReward = (MarketingReward)Instantiate(MarketingRewardPrefub);
                    marketingCardReward.SetBonusItem(innerItem);
                    h = marketingCardReward.GetContentHight();
                    go = marketingCardReward.gameObject;
                    break;
            }
            // An entry of unknown type builds no row and leaves currentY where it was.
            if (go != null)
            {
                go.transform.parent = RewardsContainer.transform;
                go.transform.localPosition = new Vector3(0, -currentY, -1);
                go.transform.localScale = Vector3.one;
                go.gameObject.SetActive(true);
                _rewardItems.Add(go);
                currentY = currentY + h;
            }
        }

        if (_rewardItems.Any())
        {
            // Shifts the container up by half of the last row's offset. With two decoration rows
            // of height 100, the last row sits at y -100 and the container moves to y 50.
            RewardsContainer.transform.localPosition = new Vector3(0, -_rewardItems[_rewardItems.Count - 1].transform.localPosition.y * 0.5f, 0);
        }
    }

    /// <summary>
    /// Sends the claimed bonus id to the server as a one-element JSON array under the list
    /// parameter. It waits for the POST coroutine to finish, then saves game state.
    /// </summary>
    private IEnumerator ClaimBonus(BonusItem bonusItem)
    {
        JSONArray array = new JSONArray();
        array.Add(new JSONValue(bonusItem.Id));
        string bonuses = array.ToString();
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string>
        {
            {"list", bonuses}
        };
        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.SaveBonusesRequest, true, answer => result = answer, paramsDictionary));
        NewSaveManager.SaveGameInfosByEvents();
    }
}
