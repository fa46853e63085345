/*
 * Drives a catalogue detail panel for one decoration, with items, genres and costumes tabs.
 * SetParams must run first: it stores the decoration id, the price and the part counts in fields,
 * fills the sprites and texts, and chooses which of the craft, buy and order buttons show. Taps
 * arrive through the "Tap on target" message while the component is enabled, and CheckTap routes
 * them to switch tabs, buy or auto-craft the decoration, open the order menu, or step through
 * costumes. The genres and costumes tabs are filled only when tapped, reading the stored id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class DecorationInfo : MonoBehaviour
{
    /// <summary>
    /// Costume instances that SetCostumes builds under costumesParent; only the one at
    /// _currentCostumeIndex is shown at a time.
    /// </summary>
    private readonly List<GameObject> costumesList = new List<GameObject>();
    private Toggle itemsToggle;
    private Toggle genresToggle;
    private Toggle costumesToggle;
    private bool canScroll;
    /// <summary>
    /// Index into costumesList; it stays in range because the previous and next buttons are hidden
    /// at the two ends.
    /// </summary>
    private int _currentCostumeIndex;
    /// <summary>
    /// Star price for buying one copy, looked up by rarity in SetParams.
    /// </summary>
    private  int _price;
    private int _decorId;
    /// <summary>
    /// Decoration whose costumes are currently built in costumesList, so reopening the costumes tab
    /// for the same decoration reuses them instead of cloning again.
    /// </summary>
    private int _costumesDecorId;
    /// <summary>
    /// Inventory counts of the three parts specific to this decoration and of the general part of
    /// matching rarity, set by SetItems; crafting is offered only when all four are above zero.
    /// </summary>
    private int _firstPartCount;
    private int _secondPartCount;
    private int _thirdPartCount;
    private int _generalPartCount;

    public tk2dSprite decoration;
    public tk2dSprite decorationCraftImage;

    public GameObject itemsButton;
    public GameObject genresButton;
    public GameObject costumesButton;

    public tk2dTextMesh decorationNameTextMesh;
    public tk2dTextMesh decorationRarityTextMesh;
    public tk2dUIProgressBar decorationMaintenanceProgressBar;

    public GameObject parts1;
    public GameObject parts2;
    public GameObject parts3;
    public GameObject generalParts;

    public tk2dTextMesh parts1CountText;
    public tk2dTextMesh parts2CountText;
    public tk2dTextMesh parts3CountText;
    public tk2dTextMesh generalPartsCountText;

    public GameObject items;
    public GameObject genres;
    public GameObject costumes;
    public GameObject decorationBackInfo;
    public GameObject unknownBackground;
    public tk2dTextMesh unknownText;

    public GameObject costumesParent;

    public tk2dUIScrollableArea costumesParentScrollArea;
    public Collider costumesParentscrollCollider;

    public tk2dSlicedSprite decorationBackground;
    public tk2dTextMesh decorationCountTextMesh;
    public GameObject PageMarkerPrefab;
    public GameObject Maintance;

    public ToggleList toggleList;
    /// <summary>
    /// Four craft slots; SetIcon indexes them by PartType, so their order must follow PartType,
    /// with the general slot at index 3.
    /// </summary>
    public CraftDecorationPart[] craftParts;

    public GameObject buyDecorationButton;
    public tk2dTextMesh buyDecorationPriceText;

    /// <summary>
    /// One entry per genre; SetFits refreshes every entry each time the genres tab is opened.
    /// </summary>
    public List<DecorationGenreInfo> decorationGenreInfosList;

    public GameObject craftButton;
    public GameObject[] openGachaMenuButtonsList;

    public TapOnElement openGachaButton;
    public tk2dTextMesh openGachaButtonText;
    public GameObject openGachaButtonPremiumBox;
    public GameObject openGachaButtonNonPremiumBox;

    /// <summary>
    /// Per-slot markers, in craftParts order, shown when the inventory holds none of that part.
    /// </summary>
    public List<GameObject> noItemsBackgroundList; 
    public GameObject commonBackground;
    public GameObject rareBackground;
    public GameObject uniqueBackground;

    public GameObject prevCostumeButton;
    public GameObject nextCostumeButton;

    /// <summary>
    /// Caches the three tab toggles once; the Activate methods use these fields.
    /// </summary>
    public void Awake()
    {
        itemsToggle = itemsButton.GetComponent<Toggle>();
        costumesToggle = costumesButton.GetComponent<Toggle>();
        genresToggle = genresButton.GetComponent<Toggle>();
    }

    /// <summary>
    /// Paired with OnDisable so taps are handled only while the panel is active and the listener
    /// doesn't stay registered afterwards.
    /// </summary>
    public void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

	public void OnDisable () 
    {
	    Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}
    
    /// <summary>
    /// Each recognized button plays the accept sound and then acts; taps on any other object are
    /// ignored.
    /// </summary>
    void CheckTap(GameObject go)
    {
        if (go == itemsButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            ActivateItems();
        }
        else if (go == genresButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Fits are recomputed on every genres tap so they reflect the completed fits at that
            // moment.
            SetFits();
            ActivateGenres();
        }
        else if (go == costumesButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Builds costumes for the decoration set by SetParams; SetCostumes returns early if
            // they already belong to it.
            SetCostumes(_decorId);
            ActivateCostumes();
        }

        else if (go == buyDecorationButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Returns true only when the player has enough stars; otherwise the helper shows the
            // buy menu and nothing is spent.
            if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(_price, buyDecorationButton))
            {
                Utils.ChangeStars(-_price);
                // A bought copy starts at maintenance 100, the same 0–100 scale that SetParams
                // divides by 100 for the progress bar.
                var decorationInfo = new DecorationsInfo { Id = NewSaveManager.GetId(), DecorationId = _decorId, Maintenance = 100 };
                var newDecorGo = Instantiate(GlobalVars.Instance.decorationPrefab) as GameObject;
                newDecorGo.GetComponent<DecorationItem>().SetParams(decorationInfo.Id, decorationInfo.DecorationId, decorationInfo.Maintenance);
                GlobalVars.Instance.inventory.AddItem(newDecorGo.GetComponent<DecorationItem>());
                // Adds the decoration to the used list only once; SetParams checks that list to
                // decide whether full info and the costumes tab are shown.
                if (GlobalVars.Instance.usedDecorations.Find(t => t.decorId == decorationInfo.DecorationId) == null)
                {
                    GlobalVars.Instance.usedDecorations.Add(new UsedDecoration { decorId = decorationInfo.DecorationId });
                }

                GlobalVars.Instance.popUpRewardItem.SetDecoration(decorationInfo.DecorationId);
                // After the reward popup, the craft decorations list is rebuilt and the game saved
                // so the new copy appears and persists.
                GlobalVars.Instance.popUpCraftDecorationsInfo.RecreateDecorations();
                NewSaveManager.SaveGameInfosByEvents();
            }
        }
        else if (go == craftButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.popUpCraftDecorations.DoAutoCraft(_decorId);
        }

        else if (go == openGachaButton.gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Opens the order menu for the decoration that SetItems set up in craft slot 0.
            GlobalVars.Instance.popUpGacha.ShowMenu(craftParts[0].decor_id);
        }

        else if (go == prevCostumeButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // No bounds check here; the index can't go below zero because the previous button is
            // hidden at index 0.
            _currentCostumeIndex--;
            SetCurrentCostumeAndChangeButtonsState();
        }
        else if (go == nextCostumeButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            _currentCostumeIndex++;
            SetCurrentCostumeAndChangeButtonsState();
        }
    }

    /// <summary>
    /// Fills the panel for one decoration and must be called before any tab tap, since those read
    /// _decorId. Maintenance is on a 0–100 scale and count is how many copies the player owns.
    /// </summary>
    public void SetParams(int decorId, string decorationName, int maintenance, RarityLevel rarity, int count)
    {
        // First throws if no office construct exists; ordering parts is unlocked only from office
        // Level_3.
        var gr = GlobalVars.Instance.allConstructs.First(c => c.type == BuildingType.office);
        if (gr.buildingLvl >= BuildingOfficeLevel.Level_3)
        {
            openGachaButton.SetActiveTo(true);
            openGachaButtonText.text = Utils.FindTextInLocKit("menu_catalogue_order_btn");
        }
        else
        {
            openGachaButton.SetActiveTo(false);
            openGachaButtonText.text = Utils.FindTextInLocKit("menu_catalogue_orderLocked_btn");
        }
        _decorId = decorId;
        decoration.SetSprite(ResourceInfoDefiner.GetResourceName("decorId" + decorId));
        decorationCraftImage.SetSprite(ResourceInfoDefiner.GetResourceName("decorId" + decorId));
        decorationNameTextMesh.text = decorationName;
        var textFromFile = decorationRarityTextMesh.GetComponent<GetTextFromFile>();
        textFromFile.caption = "global_rarity_" + rarity;
        textFromFile.UpdateText();

        decorationRarityTextMesh.color = Utils.GetColorFromRarity(rarity);
        // For example, maintenance 75 fills the bar to 0.75.
        decorationMaintenanceProgressBar.Value = maintenance / 100.0f;
        // The maintenance bar is shown only when at least one copy is owned.
        Maintance.SetActive(count != 0);
        // Three display states: a decoration already in the used list shows its full info and the
        // costumes tab; one for which GetItemsCountForDecorationCraft returns 4 shows the craft
        // image; any other shows the unknown background and text.
        if (GlobalVars.Instance.usedDecorations.Any(t => t.decorId == decorId))
        {
            costumesButton.SetActive(true);
            decorationBackInfo.SetActive(true);
            unknownBackground.SetActive(false);
            unknownText.gameObject.SetActive(false);
            decorationCraftImage.gameObject.SetActive(false);
        }
        else if (Utils.GetItemsCountForDecorationCraft(_decorId) == 4)
        {
            costumesButton.SetActive(false);
            decorationBackInfo.SetActive(false);
            unknownBackground.SetActive(false);
            unknownText.gameObject.SetActive(false);
            decorationCraftImage.gameObject.SetActive(true);
        }
        else
        {
            costumesButton.SetActive(false);
            decorationBackInfo.SetActive(false);
            unknownBackground.SetActive(true);
            unknownText.gameObject.SetActive(true);
            decorationCraftImage.gameObject.SetActive(false);
        }
        // First throws if buyDecorationsParams has no entry for this rarity.
        _price = GlobalVars.Instance.buyDecorationsParams.First(t => t.Rarity == rarity).PriceInPopcorn;
        buyDecorationPriceText.text = _price.ToString();
        // SetItems has to run before the craft-button check below, because it sets the four part
        // counts that check reads.
        SetItems(decorId, rarity);
        decorationBackground.color = Utils.GetColorFromRarity(rarity);
        decorationCountTextMesh.text = count.ToString();
        // Scrolls the costume area back to its start for the newly shown decoration.
        costumesParentScrollArea.Value = 0.0f;
        if (!items.activeInHierarchy)
        {
            ActivateItems();
        }
        
        // Crafting needs at least one of each of the four parts; for example counts 2, 1, 0, 3
        // keep the button hidden.
        if (_firstPartCount > 0 && _secondPartCount > 0 && _thirdPartCount > 0 && _generalPartCount > 0)
        {
            craftButton.SetActive(true);
        }
        else
        {
            craftButton.SetActive(false);
        }

        // The buy button is shown only for a decoration already in the used list, with none owned,
        // when crafting isn't available and the settings allow it; the other branches hide it.
        if (GlobalVars.Instance.usedDecorations.Any(t => t.decorId == decorId))
        {
            if (count == 0)
            {
                if (!craftButton.activeInHierarchy)
                {
                    if (SettingsManager.Instance.ShowBuyDecorationsButton)
                    {
                        buyDecorationButton.SetActive(true);
                    }
                }
                else
                {
                    buyDecorationButton.SetActive(false);
                }
            }
            else
            {
                buyDecorationButton.SetActive(false);
            }
        }
        else
        {
            buyDecorationButton.SetActive(false);
        }
        // Points the craft tutorial at this panel's craft button the first time crafting is
        // available and that tutorial hasn't been shown yet.
        if (!GameUIManager.tutorialController.CraftTriggerShowed && craftButton.activeInHierarchy)
        {
            GameUIManager.tutorialController.SetDecorationToTapForCraftTutorial(gameObject, craftButton);
        }
        SetBackground(rarity);
    }

    /// <summary>
    /// The three specific parts are counted by this decorId and part type, while general parts
    /// match only by rarity from any decoration; for example a rare decoration counts every rare
    /// general part in the inventory.
    /// </summary>
    private void SetItems(int decorId, RarityLevel rarity)
    {
         _firstPartCount = GlobalVars.Instance.inventory.GetCraftDecorationParts().Count(t => t.decor_id == decorId && t.typePart == PartType.firstPart);
         _secondPartCount = GlobalVars.Instance.inventory.GetCraftDecorationParts().Count(t => t.decor_id == decorId && t.typePart == PartType.secondPart);
         _thirdPartCount = GlobalVars.Instance.inventory.GetCraftDecorationParts().Count(t => t.decor_id == decorId && t.typePart == PartType.thirdPart);
         _generalPartCount = GlobalVars.Instance.inventory.GetCraftDecorationParts().Count(t => t.typePart == PartType.general && t.rarity == rarity);


        parts1CountText.text = _firstPartCount.ToString();
        parts2CountText.text = _secondPartCount.ToString();
        parts3CountText.text = _thirdPartCount.ToString();
        generalPartsCountText.text = _generalPartCount.ToString();
        // Slots 0–2 are set up for this decoration with 0 passed to SetupCraftPart, made visible,
        // and their colliders enabled so they can be tapped.
        for (int i = 0; i < 3; i++)
        {
            craftParts[i].SetupCraftPart(decorId, 0, craftParts[i].typePart, true);
            craftParts[i].gameObject.SetActive(true);
            craftParts[i].GetComponent<Collider>().enabled = true;
        }
        // The general slot gets its rarity before setup, since general parts are matched by rarity
        // rather than by decoration.
        craftParts[3].rarity = rarity;
        craftParts[3].SetupCraftPart(decorId, 0, craftParts[3].typePart, true);
        foreach (var openGachaButtons in openGachaMenuButtonsList)
        {
            openGachaButtons.SetActive(false);
        }

        foreach (var part in craftParts)
        {
            part.transform.FindChild("icon").gameObject.SetActive(true);
        }
        // Each call hides the slot's TextMesh child and moves its icon and rarity background to a
        // fixed offset, with the background one unit behind the icon in z.
        SetIcon(PartType.firstPart);
        SetIcon(PartType.secondPart);
        SetIcon(PartType.thirdPart);
        SetIcon(PartType.general);
        // Index i follows the craftParts order: 0–2 for the three specific parts and 3 for the
        // general part.
        for (int i = 0; i < 4; i++)
        {
            if ((i == 0 && _firstPartCount == 0) || (i == 1 && _secondPartCount == 0) || (i == 2 && _thirdPartCount == 0) || (i == 3 && _generalPartCount == 0))
            {
                noItemsBackgroundList[i].gameObject.SetActive(true);
            }
            else
            {
                noItemsBackgroundList[i].gameObject.SetActive(false);
            }
        }
        // The order button appears whenever any part is missing; the premium box variant is chosen
        // when slot 0 has unique rarity.
        if (_firstPartCount == 0 || _secondPartCount == 0 || _thirdPartCount == 0 || _generalPartCount == 0)
        {
            openGachaButton.gameObject.SetActive(true);
            if (craftParts[0].rarity == RarityLevel.unique)
            {
                openGachaButtonPremiumBox.SetActive(true);
                openGachaButtonNonPremiumBox.SetActive(false);
            }
            else
            {
                openGachaButtonPremiumBox.SetActive(false);
                openGachaButtonNonPremiumBox.SetActive(true);
            }
        }
        else
        {
            openGachaButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// For each genre, a completed fit recorded for this decoration is turned into a value by
    /// Utils.GetFit; without such a record, -5 is passed so the label shows no fit.
    /// </summary>
    private void SetFits()
    {
        foreach (var decorationGenreInfo in decorationGenreInfosList)
        {
            var genreInfo = decorationGenreInfo;
            var fit = GlobalVars.Instance.completedFits.Find(t => t.genre == genreInfo.Genre && (int)t.decorId == _decorId);
            var resultFit = -5;
            if (fit != null)
            {
                resultFit = Utils.GetFit(fit.genre, (int)fit.decorId);
            }
            decorationGenreInfo.SetParams(resultFit);
        }
    }

    /// <summary>
    /// Casts the PartType to an index into craftParts, which relies on the slot order matching
    /// PartType.
    /// </summary>
    private void SetIcon(PartType partType)
    {
        craftParts[(int)partType].transform.FindChild("TextMesh").gameObject.SetActive(false);
        craftParts[(int)partType].gameObject.SetActive(true);
        craftParts[(int)partType].icon.transform.localPosition = new Vector3(23f, -25f, -5f);
        craftParts[(int)partType].rarityBg.transform.localPosition = new Vector3(23f, -25f, -4f);
    }

    /// <summary>
    /// Rebuilds only when decId differs from the cached _costumesDecorId. Female costumes come
    /// before male ones in the list and in the browsing order.
    /// </summary>
    private void SetCostumes(int decId)
    {
        if (_costumesDecorId == decId)
            return;
        _costumesDecorId = decId;
        foreach (var costumeSet in GlobalVars.Instance.costumes)
        {
            if (costumeSet.decor_id == decId)
            {
                var costumesObj = new List<GameObject>();
                costumesList.Clear();
                costumesObj.AddRange(costumeSet.female);
                costumesObj.AddRange(costumeSet.male);
                // Unity's Destroy takes effect at the end of the frame, so childCount stays fixed
                // during this loop and indexing by i reaches every old child.
                for (int i = 0; i < costumesParent.transform.childCount; i++)
            {
                Destroy(costumesParent.transform.GetChild(i).gameObject);
            }
                foreach (var costume in costumesObj)
            {
                    // Each clone starts hidden at local (0, 0, -1) with unit scale and is put on
                    // the parent's layer.
                    var instCostume = Instantiate(costume) as GameObject;
                    instCostume.SetActive(false);
                    costumesList.Add(instCostume);
                    instCostume.transform.parent = costumesParent.transform;
                    instCostume.name = costume.name;
                    instCostume.transform.localPosition = new Vector3(0, 0f, -1f);
                    instCostume.transform.localScale = new Vector3(1f, 1f, 1f);
                    instCostume.layer = costumesParent.layer;
                }
                // Content length is 100 plus 300 per additional costume; for example 4 costumes
                // give 100 + 3 × 300 = 1000, with 100 visible.
                costumesParentScrollArea.VisibleAreaLength = 100;
                costumesParentScrollArea.ContentLength = 100 + (costumesList.Count - 1) * 300;
            }
        }
        // Reached only after a rebuild attempt; the early return above keeps the previous index
        // and visible costume.
        _currentCostumeIndex = 0;
        SetCurrentCostumeAndChangeButtonsState();
    }

    /// <summary>
    /// Each Activate method shows one tab panel, hides the other two, and enables only the matching
    /// toggle.
    /// </summary>
    private void ActivateItems()
    {
        items.SetActive(true);
        genres.SetActive(false);
        costumes.SetActive(false);
        itemsToggle.EnableToggle();
        genresToggle.DisableToggle();
        costumesToggle.DisableToggle();
    }
    private void ActivateGenres()
    {
        items.SetActive(false);
        genres.SetActive(true);
        costumes.SetActive(false);
        itemsToggle.DisableToggle();
        genresToggle.EnableToggle();
        costumesToggle.DisableToggle();
    }
    private void ActivateCostumes()
    {
        items.SetActive(false);
        genres.SetActive(false);
        costumes.SetActive(true);
        itemsToggle.DisableToggle();
        genresToggle.DisableToggle();
        costumesToggle.EnableToggle();
    }

    /// <summary>
    /// Activates only the background that matches the rarity and deactivates the other two.
    /// </summary>
    private void SetBackground(RarityLevel rarity)
    {
        commonBackground.SetActive(rarity == RarityLevel.common);
        rareBackground.SetActive(rarity == RarityLevel.rare);
        uniqueBackground.SetActive(rarity == RarityLevel.unique);
    }

    /// <summary>
    /// Hides every costume, then shows the current one. The previous button is hidden at the first
    /// index and the next button at the last, so a single costume hides both; the toggle list marks
    /// the same index.
    /// </summary>
    private void SetCurrentCostumeAndChangeButtonsState()
    {
        foreach (var tmpCostume in costumesList)
        {
            tmpCostume.SetActive(false);
        }
        var tmpCost = costumesList[_currentCostumeIndex];
        tmpCost.SetActive(true);
        prevCostumeButton.SetActive(true);
        nextCostumeButton.SetActive(true);
        if (_currentCostumeIndex == 0)
            prevCostumeButton.SetActive(false);
        if (_currentCostumeIndex == costumesList.Count - 1)
            nextCostumeButton.SetActive(false);
        toggleList.EnableToggle(_currentCostumeIndex);
    }
}
