/*
 * Shows the general craft parts, one per rarity (common, rare, unique), with how many the player
 * owns and a sell or buy button for each. ShowMenu fills three slots: it picks a sample decoration
 * per rarity, counts owned general parts of that rarity through SetIcon, then shows sell prices
 * for owned parts or buy prices for missing ones. Taps arrive through the "Tap on target" message
 * while the object is enabled. Selling a part removes it from the inventory and the craft grid,
 * then rebuilds both menus and saves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpCraftGeneralSet : MonoBehaviour
{
    public List<CraftDecorationPart> CraftPartsList;
    public List<GameObject> ButtonsSellPartsList;
    public List<GameObject> ButtonsBuyPartsList;
    public List<tk2dTextMesh> CountMeshesTextList;
    public List<tk2dTextMesh> SellMeshesTextList;
    public List<tk2dTextMesh> BuyMeshesTextList;
    public GameObject CloseButton;
    /// <summary>
    /// Sample decoration per rarity, index 0 common, 1 rare, 2 unique, shared with the slot lists
    /// and the sell buttons.
    /// </summary>
    private readonly List<DecorationParams> _generalParts = new List<DecorationParams>();
    /// <summary>
    /// Owned count per slot, appended by SetIcon in call order, so it only lines up with
    /// _generalParts when ShowMenu clears it and calls SetIcon for indices 0, 1, 2.
    /// </summary>
    private readonly List<int> _generalPartsCount = new List<int>();

    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject g)
    {
        if (g == CloseButton || g == gameObject)
        {
            gameObject.SetActive(false);
            GlobalVars.Instance.popUpCraftDecorations.ShowMenu(null, GlobalVars.Instance.popUpCraftDecorations.grid.pageIndex, true);
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            return;
        }
        // Sell button i sells a general part of the rarity shown in slot i.
        for (var i = 0; i < ButtonsSellPartsList.Count; i++)
        {
            if (ButtonsSellPartsList[i].gameObject == g)
            {
                SellDecorationPart(_generalParts[i].rarity);
            }
        }
        for (var i = 0; i < ButtonsBuyPartsList.Count; i++)
        {
            if (ButtonsBuyPartsList[i].gameObject == g)
            {
                // Buy opens the gacha popup with no decoration chosen, hides this popup and
                // refreshes the craft menu behind it.
                GlobalVars.Instance.popUpGacha.ShowMenu(null);
                gameObject.SetActive(false);
                GlobalVars.Instance.popUpCraftDecorations.ShowMenu(null, GlobalVars.Instance.popUpCraftDecorations.grid.pageIndex, true);
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
            }
        }
    }

    public void ShowMenu()
    {
        gameObject.SetActive(true);
        GlobalVars.Instance.cameraStates = CameraStates.menu;

        _generalParts.Clear();
        _generalPartsCount.Clear();

        // First throws when decorParams has no entry of a rarity, so each of the three rarities
        // needs at least one entry.
        _generalParts.Add(GlobalVars.Instance.decorParams.First(t => t.rarity == RarityLevel.common));
        _generalParts.Add(GlobalVars.Instance.decorParams.First(t => t.rarity == RarityLevel.rare));
        _generalParts.Add(GlobalVars.Instance.decorParams.First(t => t.rarity == RarityLevel.unique));

        // The fixed loops use the first three entries of each inspector list, so each list needs
        // at least three.
        for (var i = 0; i < 3; i++)
        {
            CraftPartsList[i].rarity = _generalParts[i].rarity;
            CraftPartsList[i].SetupCraftPart((int)_generalParts[i].decorId, 0, PartType.general, false);
            // Enlarges the tap area to 100 by 100 and shifts it by (25, -25), matching the icon
            // offset that SetIcon sets.
            CraftPartsList[i].GetComponent<BoxCollider>().size = new Vector3(100, 100, 1);
            CraftPartsList[i].GetComponent <BoxCollider>().center = new Vector3(25f, -25, 0f);
        }

        // Every button is hidden before the owned counts decide which one each slot shows.
        for (var i = 0; i < 3; i++)
        {
            ButtonsSellPartsList[i].SetActive(false);
            ButtonsBuyPartsList[i].SetActive(false);
        }

        for (var i = 0; i < 3; i++)
        {
            SetIcon(PartType.general, _generalParts[i].rarity, (int)_generalParts[i].decorId, i);
        }

        // For an owned part, the sell price is read from itemsCostsList at the rarity's int value;
        // buy buttons show only when no part is waiting to be rearranged and no craft slot holds a
        // part.
        for (var i = 0; i < CraftPartsList.Count(); i++)
        {
            if (CheckPart(i))
            {
                ButtonsSellPartsList[i].SetActive(true);
                SellMeshesTextList[i].text = GlobalVars.Instance.itemsCostsList[(int) _generalParts[i].rarity].hardValSellPrice.ToString();
                ButtonsBuyPartsList[i].gameObject.SetActive(false);
            }
            else
            {
                if (GlobalVars.Instance.popUpCraftDecorations.rearrangePart == null)
                {
                    if (GlobalVars.Instance.popUpCraftDecorations.slots.Find(t => t.craftPart != null) == null)
                    {
                        ButtonsSellPartsList[i].SetActive(false);
                        BuyMeshesTextList[i].text = GlobalVars.Instance.itemsCostsList[(int) _generalParts[i].rarity].premValBuyPrice.ToString();
                        ButtonsBuyPartsList[i].gameObject.SetActive(true);
                        // Unique parts show the PremiumBox price frame, every other rarity the
                        // NonPremiumBox one.
                        if (CraftPartsList[i].rarity == RarityLevel.unique)
                        {
                            ButtonsBuyPartsList[i].transform.FindChild("PremiumBox").gameObject.SetActive(true);
                            ButtonsBuyPartsList[i].transform.FindChild("NonPremiumBox").gameObject.SetActive(false);
                        }
                        else
                        {
                            ButtonsBuyPartsList[i].transform.FindChild("PremiumBox").gameObject.SetActive(false);
                            ButtonsBuyPartsList[i].transform.FindChild("NonPremiumBox").gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }
    
    private void SetIcon(PartType partType, RarityLevel rarity, int decorId, int index, bool addPart = true)
    {
        CountMeshesTextList[index].gameObject.SetActive(true);
        CountMeshesTextList[index].text = 0.ToString();
        CountMeshesTextList[index].transform.FindChild("rarity").GetComponent<tk2dSprite>().color = Utils.GetColorFromRarity(rarity);
        CraftPartsList[index].gameObject.SetActive(true);
        CraftPartsList[index].icon.transform.localPosition = new Vector3(23f, -25, -5);
        CraftPartsList[index].rarityBg.transform.localPosition = new Vector3(23f, -25, -4);

		var count = 0;

		foreach (var item in GlobalVars.Instance.inventory.GetCraftDecorationParts())
        {
			// ShowMenu always passes PartType.general, so only the second branch counts here: e.g.
			// two rare general parts and one common one give counts 1, 2, 0 for the three slots.
			if (item.decor_id == decorId && item.typePart == partType && item.typePart != PartType.general)
            {
                count++;
            }
            else if (item.rarity == rarity && partType == PartType.general && item.typePart == PartType.general)
            {
                count++;
            }

		}

        _generalPartsCount.Add(count);

        CountMeshesTextList[index].text = count.ToString();
    }

    private bool CheckPart(int index)
    {
        if (_generalPartsCount[index] > 0)
        {
            return true;
        }
        return false;
    }

    private void SellDecorationPart(RarityLevel rarity)
    {
        // Sells the first general part of the rarity found in the inventory; the sell price is
        // added through ChangeMoney before the part is removed.
        var item = GlobalVars.Instance.inventory.GetCraftDecorationParts().FirstOrDefault(item1 => item1.rarity == rarity && item1.typePart == PartType.general);

        if (item != null)
        {
            Utils.ChangeMoney((int)GlobalVars.Instance.itemsCostsList[(int)item.rarity].hardValSellPrice);

            GlobalVars.Instance.inventory.RemoveItem(item);
            GlobalVars.Instance.popUpCraftDecorations.grid.RemoveObject(item.gridObj);
            Destroy(item.gameObject);
        }
        else
        {
            Debug.LogError("Trying to sell not existing item with rarity: " + rarity);
        }


        // Rebuilding both menus refreshes counts and buttons after the sale; the popup closes when
        // a part is waiting to be rearranged.
        GlobalVars.Instance.popUpCraftDecorations.ShowMenu(null, GlobalVars.Instance.popUpCraftDecorations.grid.pageIndex, true);
        ShowMenu();

        if (GlobalVars.Instance.partToRearrange != null)
        {
            gameObject.SetActive(false);
        }

        NewSaveManager.SaveGameInfosByEvents(false);
    }
}
