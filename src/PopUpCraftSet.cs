/*
 * Shows the craft parts of one decoration: three numbered part types plus a general part of the
 * decoration's rarity. SetParams takes the tapped part and fills four slots through SetIcon.
 * SetIcon indexes the slot arrays by (int)PartType, so they are laid out in PartType order. It
 * records one owned item per type in parts, which CheckPart uses to show a sell or buy button per
 * slot. Selling calls SetParams again to rebuild the popup, and Update recolours buy prices every
 * frame by whether the player can pay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class PopUpCraftSet : MonoBehaviour
{
    public CraftDecorationPart[] craftParts;

    public GameObject[] buttonsSellParts;
    public tk2dTextMesh[] sellMeshes;

	public GameObject[] buttonsBuyParts;
	public tk2dTextMesh[] buyMeshes;

    public GameObject buttonExit;

    public tk2dTextMesh[] countMeshes;

	/// <summary>
	/// The decoration part the popup was opened for; its decor_id and rarity drive every slot,
	/// price and lookup.
	/// </summary>
	public CraftDecorationPart originCraftPart;

	public tk2dTextMesh decorName;
	public tk2dTextMesh rarityMesh;
    public tk2dTextMesh buyPartBlockText;
    public tk2dTextMesh rarityDescriptionText;

	/// <summary>
	/// At most one owned item per part type, the first one found in the inventory, rebuilt by
	/// SetParams.
	/// </summary>
	public List<CraftDecorationPart> parts;

	void OnEnable()
	{
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);
	}
	
	void OnDisable()
	{
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}
	
	void CheckTap(GameObject g)
	{
        // Tapping the exit button or the popup's own background closes it and redraws the craft
        // menu.
        if (g == buttonExit || g == gameObject)
        {
            gameObject.SetActive(false);
            GlobalVars.Instance.popUpCraftDecorations.ShowMenu(null, GlobalVars.Instance.popUpCraftDecorations.grid.pageIndex, true);
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
        }
        else
        {
            for (int i = 0; i < buttonsSellParts.Length; i++)
            {
                if (buttonsSellParts[i].gameObject == g)
                {
                    SellDecorationPart(i);
                }
            }
            for (int i = 0; i < buttonsBuyParts.Length; i++)
            {
                if (buttonsBuyParts[i].gameObject == g)
                {
                    // Buy opens the gacha popup for this slot's decoration.
                    GlobalVars.Instance.popUpGacha.ShowMenu(craftParts[i].decor_id);
                    gameObject.SetActive(false);
                    GlobalVars.Instance.popUpCraftDecorations.ShowMenu(null, GlobalVars.Instance.popUpCraftDecorations.grid.pageIndex, true);
                    Messenger<string>.Broadcast("Make a noise", "acceptButton");
                }
            }
        }
	}

	public void SetParams(CraftDecorationPart craftPart)
	{
		gameObject.SetActive(true);

		GlobalVars.Instance.cameraStates = CameraStates.menu;

		originCraftPart = craftPart; 

		// The name comes from the last decorParams entry whose id matches; with no match the
		// previous text stays.
		foreach (var item in GlobalVars.Instance.decorParams)
		{
			if ((int)item.decorId == originCraftPart.decor_id)
			{
				decorName.text = item.decorName;
			}
		}

		// Slots 0 to 2 keep the part type set on them and take the origin decoration; colliders
		// are widened to 100 by 100 and offset by (25, -25) to cover the shifted icon.
		for (var i = 0; i < 3; i++)
		{
			craftParts[i].SetupCraftPart(originCraftPart.decor_id, 0, craftParts[i].typePart, false);
            craftParts[i].GetComponent<BoxCollider>().size = new Vector3(100, 100, 1);
            craftParts[i].GetComponent<BoxCollider>().center = new Vector3(25f, -25, 0f);
			craftParts[i].gameObject.SetActive(true);
			craftParts[i].GetComponent<Collider>().enabled = true;
		}

		// The loop hides four buttons of each kind, so both button arrays need at least four
		// entries.
		for (var i = 0; i < 4; i++)
		{
			buttonsSellParts[i].SetActive(false);
			buttonsBuyParts[i].SetActive(false);
		}

        // Only the general slot takes the tapped part's rarity, since general parts are matched by
        // rarity, not by decoration.
        craftParts[3].rarity = craftPart.rarity;
		craftParts[3].SetupCraftPart(originCraftPart.decor_id, 0, craftParts[3].typePart, false);
        craftParts[3].GetComponent<BoxCollider>().size = new Vector3(100, 100, 1);
        craftParts[3].GetComponent<BoxCollider>().center = new Vector3(25f, -25, 0f);

		// parts must be emptied before SetIcon refills it, or items from an earlier decoration
		// would turn on sell buttons.
		parts.Clear();

		SetIcon(PartType.firstPart);
		SetIcon(PartType.secondPart);
		SetIcon(PartType.thirdPart);
		SetIcon(PartType.general);

		switch (originCraftPart.rarity)
		{
		    case RarityLevel.common:
                rarityMesh.color = Constants.ColorConstants.RarityCommonColor;
                rarityMesh.text = Utils.FindTextInLocKit("global_rarity_common", 0);
                rarityDescriptionText.text = Utils.FindTextInLocKit("menu_mh_commom_tip", 0);
		        break;
            case RarityLevel.rare:
                rarityMesh.color = Constants.ColorConstants.RarityRareColor;
                rarityMesh.text = Utils.FindTextInLocKit("global_rarity_rare", 0);
                rarityDescriptionText.text = Utils.FindTextInLocKit("menu_mh_rare_tip", 0);
		        break;
            case RarityLevel.unique:
                rarityMesh.color = Constants.ColorConstants.RarityUniqueColor;
                rarityMesh.text = Utils.FindTextInLocKit("global_rarity_unique", 0);
                rarityDescriptionText.text = Utils.FindTextInLocKit("menu_mh_unique_tip", 0);
		        break;
		}

		// The block notice shows exactly when some craft slot holds a part, the same condition
		// that hides every buy button below.
		if (GlobalVars.Instance.popUpCraftDecorations.slots.Find(t => t.craftPart != null) != null)
		{
            buyPartBlockText.gameObject.SetActive(true);
		}
        else
		{
            buyPartBlockText.gameObject.SetActive(false);   
		}

        for (var i = 0; i < craftParts.Count(); i++)
        {
            if (CheckPart(craftParts[i].typePart))
            {
                buttonsSellParts[i].SetActive (true);
                sellMeshes[i].text = GlobalVars.Instance.itemsCostsList[ (int)originCraftPart.rarity ].hardValSellPrice.ToString();          
                buttonsBuyParts      [i].gameObject.SetActive(false);
            }
            else
            {
		        if (GlobalVars.Instance.popUpCraftDecorations.rearrangePart == null)
                {
                    if (GlobalVars.Instance.popUpCraftDecorations.slots.Find(t => t.craftPart != null) == null)
                    {
                        buttonsSellParts[i].SetActive(false);
                        buyMeshes[i].text = GlobalVars.Instance.itemsCostsList[(int)originCraftPart.rarity].premValBuyPrice.ToString();
                        buttonsBuyParts[i].gameObject.SetActive(true);
                        // The buy button stays tappable only when the first office building is at
                        // Level_3 or above; First throws when no office exists.
                        var tapOnElement = buttonsBuyParts[i].GetComponent<TapOnElement>();
                        var office = GlobalVars.Instance.allConstructs.First(c => c.type == BuildingType.office);
                        if ((int)office.buildingLvl >= BuildingOfficeLevel.Level_3)
                        {
                            tapOnElement.SetActiveTo(true);
                        }
                        else
                        {
                            tapOnElement.SetActiveTo(false);
                        }
                        if (craftParts[i].rarity == RarityLevel.unique)
                        {
                            buttonsBuyParts[i].transform.FindChild("PremiumBox").gameObject.SetActive(true);
                            buttonsBuyParts[i].transform.FindChild("NonPremiumBox").gameObject.SetActive(false);
                        }
                        else
                        {
                            buttonsBuyParts[i].transform.FindChild("PremiumBox").gameObject.SetActive(false);
                            buttonsBuyParts[i].transform.FindChild("NonPremiumBox").gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
	}

    private void SetIcon(PartType partType, bool addPart = true)
    {
        countMeshes[(int)partType].gameObject.SetActive(true);
        countMeshes[(int)partType].text = 0.ToString();
        countMeshes[(int)partType].transform.FindChild("rarity").GetComponent<tk2dSprite>().color = Utils.GetColorFromRarity(originCraftPart.rarity);
		craftParts[(int)partType].gameObject.SetActive (true);
        craftParts[(int)partType].icon.transform.localPosition = new Vector3(23f, -25, -5);
        craftParts[(int)partType].rarityBg.transform.localPosition = new Vector3(23f, -25, -4);

		foreach (var item in GlobalVars.Instance.inventory.GetCraftDecorationParts())
		{
			// Numbered part types match by decoration and type; the general type matches general
			// parts of the origin rarity. The loop keeps only the first hit, so parts holds at
			// most one item per type.
			if (item.decor_id == originCraftPart.decor_id && item.typePart == partType && item.typePart != PartType.general)
			{
				if (addPart)
				{
					parts.Add (item);
				}

				break;
            }
            else if (item.rarity == originCraftPart.rarity && partType == PartType.general && item.typePart == PartType.general)
            {
                if (addPart)
                {
                    parts.Add (item);
                }

                break;
            }
		}

        // The shown count covers every matching item: e.g. three secondPart pieces of this
        // decoration give one entry in parts and a count of "3".
        var craftDecorationPartCount = GlobalVars.Instance.inventory.GetCraftDecorationParts().
            Count ((CraftDecorationPart craftDecorationPart) => (craftDecorationPart.decor_id == originCraftPart.decor_id 
            && craftDecorationPart.typePart == partType 
            && craftDecorationPart.typePart != PartType.general) || (craftDecorationPart.rarity == originCraftPart.rarity && partType == PartType.general
            && craftDecorationPart.typePart == PartType.general));
        
        countMeshes[(int)partType].text = craftDecorationPartCount.ToString();
    }

	bool CheckPart(PartType pt)
	{
		// A type counts as owned when SetIcon put an item of that type in parts.
		if (parts.Any(t => t.typePart == pt))
		{
			return true;
		}
		
		return false;
	}

    private void SellDecorationPart(int index)
    {
        // && binds tighter than ||, so an item matches when it is a general part of the origin
        // rarity and the slot is general, or when it has this decoration and the slot's type.
        var item = GlobalVars.Instance.inventory.GetCraftDecorationParts().FirstOrDefault(i => i.rarity == originCraftPart.rarity 
            && craftParts[index].typePart == PartType.general && i.typePart == PartType.general 
            || (i.decor_id == originCraftPart.decor_id && i.typePart == craftParts[index].typePart));
        
        if (item != null)
        {
            Utils.ChangeMoney((int)GlobalVars.Instance.itemsCostsList[(int)item.rarity].hardValSellPrice);

            GlobalVars.Instance.inventory.RemoveItem(item);
            GlobalVars.Instance.popUpCraftDecorations.grid.RemoveObject(item.gridObj);
            // The item also leaves parts so the local list matches the inventory before SetParams
            // rebuilds it.
            parts.Remove(item);
            Destroy (item.gameObject);
        }
        else
        {
            Debug.LogError("Trying to sell not existing item with index: " + index);
        }


        GlobalVars.Instance.popUpCraftDecorations.ShowMenu(null, GlobalVars.Instance.popUpCraftDecorations.grid.pageIndex, true);
        SetParams(originCraftPart);

        if (GlobalVars.Instance.partToRearrange != null)
        {
            gameObject.SetActive(false);
        }

        NewSaveManager.SaveGameInfosByEvents(false);
    }

    private void BuyDecorationPart(int index)
    {
        // Creates a new part from the prefab; a general part takes the origin rarity, because
        // general parts are matched by rarity.
        var go = Instantiate(GlobalVars.Instance.decorCraftPartPrefab);
        var craftPart = go.GetComponent<CraftDecorationPart>();
        var partType = (PartType)index;

        if (partType == PartType.general)
        {
            craftPart.rarity = originCraftPart.rarity;
        }

        craftPart.SetupCraftPart(originCraftPart.decor_id, 1, partType, false);
        
        // When AddItemToInventory returns false, the new part goes to the rearrange popup and this
        // popup closes; otherwise the popup is rebuilt with the new part counted.
        if (!GlobalVars.Instance.popUpCraftDecorations.AddItemToInventory(craftPart))
        {
            GlobalVars.Instance.popUpRearrange.ShowMenu(craftPart);
            gameObject.SetActive(false);
        }
        else
        {
            SetParams(originCraftPart);
        }

        GlobalVars.Instance.popUpCraftDecorations.ShowMenu(null, GlobalVars.Instance.popUpCraftDecorations.grid.pageIndex, true);
		// Logs a fixed spend of 100 popcorn under BuyItem with the part's rarity.
		AnalyticsManager.Instance.SpendPopcorn(100, AnalyticsManager.PopcornSpendType.BuyItem, craftPart.rarity);
        NewSaveManager.SaveGameInfosByEvents(false);
	}

	private void Update()
	{
		SetPricesMeshesColors();
	}

	/// <summary>
	/// Colours all four buy prices green or red alike, since every slot costs the premValBuyPrice
	/// of the origin rarity.
	/// </summary>
	private void SetPricesMeshesColors()
	{
		int index;
		var color = new Color();
		var skullVal = (int)GlobalVars.Instance.itemsCostsList[(int) originCraftPart.rarity].premValBuyPrice;

		if (Utils.CheckResources(0, skullVal, 0))
		{
			color = Constants.ColorConstants.ButtonEnoughValueColor;
		}
		else
		{
			color = Constants.ColorConstants.ButtonNotEnoughValueColor;
		}

		for (index = 0; index < 4; index++)
		{
			buyMeshes[index].color = color;
		}
	}
}
