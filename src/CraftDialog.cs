/*
 * Runs a crafting popup with a paged inventory grid of decoration parts, four craft slots, and two
 * modes: building a decoration from matching parts, or transmuting any parts into a random new
 * part. LateUpdate turns mouse input into drag-and-drop between grid, slots and a rearrange slot.
 * TryToPutInSlot, TryToPutInGrid and the Fly coroutine move parts between places. After every
 * move, CheckCraftButton and SetDecor recompute the result preview and button states from the
 * shared slots list and the slotsReadyForBuildDecoration mode flag. Craft consumes the slotted
 * parts, creates the reward and animates the parts into the result icon. The movingObj, gridObj
 * and homePos fields carry the part being dragged from mouse-down through to mouse-up.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Constants;

public class CraftDialog : PopUpBase 
{
    public GridCraft grid;
    public List<CraftSlot> slots;

    public TapOnElement craftButton;
    public TapOnElement transmuteButton;
    public GameObject exitButton;
    public GameObject leftButton;
    public GameObject rightObject;
    public GameObject buyPageButton;
    public GameObject infoButton;
    public GameObject infoWindow;
    public tk2dTextMesh buyPageMesh;
    public GameObject dusts;
    public TapOnElement transmutePageButton;
    public TapOnElement craftPageButton;

    public GameObject buttonOpenCraftDecorationsInfo;
    public GameObject buttonOpenCraftInfo;

    public GridObject gridObj;
    /// <summary>
    /// Part currently being dragged or placed programmatically; set on mouse-down or by auto-craft
    /// and cleared once the drop is resolved.
    /// </summary>
    public CraftDecorationPart movingObj = null;

    public GameObject rearrangeSlot;
    public tk2dTextMesh rearrangePartName;

    public tk2dSprite resultDecor;
    public tk2dTextMesh resultDecorName;

    public tk2dTextMesh transmuteCaptionMesh;
    public tk2dTextMesh craftCaptionMesh;

    public tk2dSlicedSprite backgroundRandomItem;

    /// <summary>
    /// Stars cost of the next grid page, read from craftPagesCosts while fewer than five pages
    /// exist.
    /// </summary>
    private int pageOpenPrice;
    /// <summary>
    /// Screen position of the last mouse-down; DistanceBroken compares against it to tell a tap
    /// from a drag.
    /// </summary>
    private Vector3 tapDown;
    
    [HideInInspector]
    public CraftDecorationPart rearrangePart;
    public GameObject sellRearrangePartButton;
    public tk2dTextMesh transmutePriceMesh;

    public GameObject autoCraftButton;
    public GameObject TransmuteBackground;

    public GameObject TransmuteBackgroundDecor;

    public tk2dTextMesh NameText;

    /// <summary>
    /// True while the dialog is in build-decoration mode, false in transmute mode; most preview and
    /// button logic branches on it.
    /// </summary>
    private bool slotsReadyForBuildDecoration;

    public GameObject LockedTransmute;

    /// <summary>
    /// Offset from the hit point to the part's centre at mouse-down, added during drags so the part
    /// keeps its grab point instead of jumping to centre on the cursor.
    /// </summary>
    private Vector3 difference;
    /// <summary>
    /// Local position of the dragged part at mouse-down, used as the return target when a drop is
    /// rejected.
    /// </summary>
    public Vector3 homePos;

    private void Start()
    {
    }

    protected override void OnEnable()
    {        
        base.OnEnable();
        Utils.ChangeObjectStateWhenMapOpened(false);
    }

    /// <summary>
    /// Handles taps on dialog elements. Every branch except the auto-craft block is exclusive, and
    /// the auto-craft block runs after the chain.
    /// </summary>
    protected override void CheckTap(GameObject go)
    {
        // Tapping a grid part that is not in a slot opens its set info popup; general parts use a
        // separate popup.
        if (go.tag == "craftPart")
        {
            if (IsObjInSlots(go.GetComponent<CraftDecorationPart>()))
                return;
            
            if (go.GetComponent<CraftDecorationPart>().typePart != PartType.general)
                GlobalVars.Instance.popUpCraftSet.SetParams(go.GetComponent<CraftDecorationPart>());
            else
                GlobalVars.Instance.popUpCraftGeneralSet.ShowMenu();

            Messenger<string>.Broadcast("Make a noise", "acceptButton");
        }
        if (go == exitButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
        else if (go == craftButton.gameObject)
        {            
            // When crafting is not possible, ShowMessage pushes the slotted parts back onto the
            // grid instead.
            if (CanCraft() == false)
            {
                StartCoroutine(ShowMessage());
            }
            else
            {
                Coroutiner.StartCoroutine(Craft());
            }
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // The button is disabled straight away so a second tap cannot start another Craft
            // before the slots are cleared.
            craftButton.SetActiveTo(false);
        }
        else if (go == transmuteButton.gameObject)
        {
            
            // The hard-currency check runs before CanCraft, and money is only deducted when a
            // recipe matches. Tapping with no affordable price shows the buy menu and does nothing
            // else.
            if (Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot((int)GetTransmuteRecipe().priceHardCurrency, transmuteButton.gameObject))
            {
                if (CanCraft() == false)
                {
                    StartCoroutine(ShowMessage());
                }
                else
                {
                    Utils.ChangeMoney(-(int)GetTransmuteRecipe().priceHardCurrency);
                    Coroutiner.StartCoroutine(Craft());
                }
                
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                transmuteButton.SetActiveTo(false);
                Messenger.Broadcast("craftingItem");
            }
        }
        else if (go == buttonOpenCraftDecorationsInfo)
        {
            // CloseMenu can reopen the dialog when slotted parts find no grid space, so the info
            // popup only opens if the dialog really became inactive.
            CloseMenu();
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (!gameObject.activeInHierarchy)
            {
                GlobalVars.Instance.popUpCraftDecorationsInfo.ShowMenu();
            }
        }
        else if (go == rightObject)
        {
            SwitchRight();
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
        }
        else if (go == leftButton)
        {
            SwitchLeft();
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
        }
        else if (go == buyPageButton)
        {
            // Buying a page costs stars; the grid is saved only on a successful purchase, while
            // the buttons are refreshed in either case.
            if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(pageOpenPrice, buyPageButton))
            {
                BuyGridPage();
                NewSaveManager.SaveGameInfosByEvents(false);
            }
            
            SetButtons();
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
        }
        else if (go == sellRearrangePartButton)
        {
            // Selling the rearrange part pays the sell price for its rarity, destroys it, and
            // reopens the dialog in the same page and mode.
            Utils.ChangeMoney((int)GlobalVars.Instance.itemsCostsList[(int)rearrangePart.rarity].hardValSellPrice);
            Destroy(rearrangePart.gameObject);
            rearrangePart = null;
            ShowMenu(null, grid.pageIndex, true);
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
        }
        else if (go == transmutePageButton.gameObject)
        {
            ShowSlotsForTransmute();
        }
        else if (go == craftPageButton.gameObject)
        {
            ShowSlotsForBuildDecoration();
        }
        else if (infoButton == go)
        {
            infoWindow.SetActive(true);
        }

        if (go == this.autoCraftButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Auto-craft collects the decoration ids of the parts already in slots. It fills the
            // remaining slots from inventory only when all slotted parts share one id. Empty slots
            // give zero groups, so nothing happens.
            List<int> decorIds = new List<int>();

            foreach (var currSlot in slots)
            {
                if (currSlot.craftPart != null)
                    decorIds.Add(currSlot.craftPart.decor_id);
            }

            if (decorIds.GroupBy(t => t).Count() == 1)
            {
                bool isMixedSetWithGeneralPartOnly = false;
                // A single slotted part that is general aborts auto-craft, because a general part
                // alone does not pick a decoration.
                if (decorIds.Count == 1)
                {
                    foreach (var currSlot in slots)
                    { 
                        if ((currSlot.craftPart != null) && (currSlot.craftPart.typePart == PartType.general))
                        {
                            isMixedSetWithGeneralPartOnly = true;
                        }
                    }
                }
                if (isMixedSetWithGeneralPartOnly)
                    return;

                int decorId = decorIds[0];

                // Starts with every part type and removes those already in slots, leaving the
                // types still needed.
                var startTypePartsList = Enum.GetValues(typeof(PartType)).Cast<PartType>().ToList();

                foreach (var currSlot in slots)
                {
                    if (currSlot.craftPart != null)
                    {                      
                        Debug.Log("Type part already in slot: " + currSlot.craftPart.typePart);
                        startTypePartsList.Remove(currSlot.craftPart.typePart);
                    }
                }
                // The general part must match the rarity that decorParams lists for this
                // decoration id.
                RarityLevel decorRarity = GlobalVars.Instance.decorParams.First((t) => (int)t.decorId == decorId).rarity;


                foreach (var currPartType in startTypePartsList)
                {
                    CraftDecorationPart part = null;
                    
                    if (currPartType != PartType.general)
                    {
                        part = GlobalVars.Instance.inventory.GetCraftDecorationParts().FirstOrDefault((t) => t.decor_id == decorId && t.typePart == currPartType);
                    }
                    else
                    {
                        part = GlobalVars.Instance.inventory.GetCraftDecorationParts().FirstOrDefault((t) => (t.rarity == decorRarity) && (t.typePart == currPartType));
                    }

                    if (part != null)
                    {
                        Debug.Log("Type part was just found in invetory = " + currPartType);
                        // Each found part goes into the first empty slot. Passing withoutAnimation
                        // makes Fly land it at once, so the next iteration sees that slot filled.
                        CraftSlot emptySlot = slots.FirstOrDefault((t) => (t.craftPart == null));
                        if (emptySlot != null)
                        {
                            movingObj = part;
                            gridObj = part.gridObj;
                            gridObj.gameObject.SetActive(true);
                            grid.RemoveObject(part.gridObj);                            
                            TryToPutInSlot(emptySlot.slotObj, true);
                        }
                    }
                }
            }         
        }        
    }

    /// <summary>
    /// Moves one page back. When the buy-page button is showing, the view is still on the current
    /// page, so hiding the button is the whole step back. With moved true the grid has already
    /// changed page and only the UI is updated.
    /// </summary>
    private void SwitchLeft(bool moved = false)
    {
        if (buyPageButton.activeSelf == false)
        {
            if (moved == false)
                grid.ChangePage(-1);
        }
        else
            buyPageButton.SetActive(false);

        SetButtons();
        FilterParts();
        
        // Pages run from 0 to 4; leaving index 4 makes the right arrow available again.
        if (grid.pageIndex < 4)
            rightObject.SetActive(true);
    }

    /// <summary>
    /// Moves one page forward unless the grid already moved (moved true), then hides the right
    /// arrow on the last page (index 4).
    /// </summary>
    private void SwitchRight(bool moved = false)
    {
        if(moved == false)
            grid.ChangePage(1);

        SetButtons();
        FilterParts();
        if (grid.pageIndex == 4)
            rightObject.SetActive(false);
    }

    /// <summary>
    /// Opens the dialog on page index. With showPrevSlotsState it keeps the last mode; otherwise it
    /// starts in build mode. A non-null item, or a pending rearrangePart that takes priority, is
    /// shown in the rearrange slot and the craft controls are hidden.
    /// </summary>
    public void ShowMenu(CraftDecorationPart item = null, int index = 0, bool showPrevSlotsState = false)
    {
        base.ShowMenu();

        craftButton.gameObject.SetActive(true);
        craftPageButton.gameObject.SetActive(true);
        transmutePageButton.gameObject.SetActive(true);
        infoButton.SetActive(true);

        if (showPrevSlotsState)
            SetPreviousSlotsState();
        else
            ShowSlotsForBuildDecoration();

        RefreshDecorationsForGridSet();
        Utils.ChangeObjectStateWhenMapOpened(false);
        SetLockTransmuteIfNeeded();
        CheckCraftButton();

        resultDecor.gameObject.SetActive(false);
        resultDecorName.text = string.Empty;

        // The page is set after the mode setup, and FilterParts and SetButtons run at the end so
        // they see the final page index.
        grid.pageIndex = index;
        SetDecor();

        buttonOpenCraftDecorationsInfo.gameObject.SetActive(true);

        rearrangeSlot.gameObject.SetActive(false);
        buyPageButton.SetActive(false);

        if (rearrangePart != null)
            item = rearrangePart;

        if (item != null)
        {
            rearrangeSlot.SetActive(true);
            craftButton.gameObject.SetActive(false);
            craftPageButton.gameObject.SetActive(false);
            transmutePageButton.gameObject.SetActive(false);
            infoButton.SetActive(false);
            rearrangePart = item;
            item.gameObject.SetActive(true);

            // Set proper parent and scale so it stops remaining invisible after opening Craft menu with item after rearrange menu was opened first
            item.transform.parent = grid.transform;
            item.transform.localScale = Vector3.one;

            item.gameObject.GetComponent<Collider>().enabled = true;

            Vector3 pos = rearrangeSlot.transform.position;

            // Offsets the part from the slot centre by 25 units per extra cell. For a 2x2 part, x
            // moves by -25 and y by +25, so the part's top-left cell lines up with the slot.
            pos.x += (item.gridObj.Size.x - 1) * -25f;
            pos.y += (item.gridObj.Size.y - 1) * 25f;
            item.transform.position = pos;

            // Localisation key is "d" + decor id + "_" + the part type's enum value plus one;
            // general parts use "gp" + rarity value plus one.
            if (item.typePart != PartType.general)
                rearrangePartName.text = Utils.FindDecorPartNameInLocKit("d" + item.decor_id + "_" + ((int)item.typePart + 1).ToString());
            else
                rearrangePartName.text = Utils.FindTextInDecorationsLocKit("gp" + ((int)item.rarity + 1).ToString());
            rearrangeSlot.gameObject.SetActive(true);

            buttonOpenCraftDecorationsInfo.SetActive(false);

            sellRearrangePartButton.transform.FindChild("Text").GetComponent<tk2dTextMesh>().text = GlobalVars.Instance.itemsCostsList[(int)rearrangePart.rarity].hardValSellPrice.ToString();
        }

        // With, say, 3 pages owned, the next page price is craftPagesCosts[2]. At five pages no
        // price is set.
        if (grid.gridPages.Count < 5)
        {
            pageOpenPrice = GlobalVars.Instance.craftPagesCosts[grid.gridPages.Count - 1];
            buyPageMesh.text = pageOpenPrice.ToString();
        }

        if(grid.pageIndex == 4)
            rightObject.SetActive(false);

        FilterParts();
        SetButtons();
        ShowHideCraftSlots();
		
		buttonOpenCraftInfo.GetComponent<TapOnElement>().SetTappedTo(false);
    }

    /// <summary>
    /// Shows only the parts on the current page and hides the rest. Null entries are removed from
    /// the page lists as they are met, and the rearrange part always stays visible.
    /// </summary>
    private void FilterParts()
    {
        for (int i = 0; i < grid.gridPages.Count; i++)
        {
            for (int j = 0; j < grid.gridPages[i].objects.Count; j++)
            {
                if (grid.gridPages[i].objects[j] == null)
                    grid.gridPages[i].objects.Remove(grid.gridPages[i].objects[j]);
                else
                {                    
                    if (i == grid.pageIndex)
                        grid.gridPages[i].objects[j].gameObject.SetActive(true);
                    else
                        grid.gridPages[i].objects[j].gameObject.SetActive(false);
                }
            }
        }

        if (rearrangePart != null)
            rearrangePart.gameObject.SetActive(true);
    }

    /// <summary>
    /// Switches the dialog to transmute mode. The first time transmute is available, it also starts
    /// the tutorial quest and saves the flag so the quest is not shown again.
    /// </summary>
    private void ShowSlotsForTransmute()
    {
        if (GlobalVars.Instance.IsTransmuteAvailable && !GameUIManager.tutorialController.TransmuteTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Transmute items");
            GameUIManager.tutorialController.TransmuteTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }

        NameText.text = Utils.FindTextInLocKit("menu_craft_transmute_header");
        TransmuteBackground.SetActive(true);
        TransmuteBackgroundDecor.SetActive(true);

        foreach (CraftSlot slot in slots)
        {
            slot.CraftBackground.SetActive(false);
            slot.TransmuteBackground.SetActive(true);
        }

        backgroundRandomItem.SetSprite("result_craft");
        // Clearing the flag here is what CheckCraftButton, SetDecor and CanCraft read as transmute
        // mode.
        slotsReadyForBuildDecoration = false;

        SetDecor();
        transmutePageButton.SetTappedTo(false);
        craftPageButton.SetTappedTo(true);

        transmutePriceMesh.transform.parent.gameObject.SetActive(true);

        transmuteButton.gameObject.SetActive(true);
        transmuteButton.SetActiveTo(false);
        craftButton.gameObject.SetActive(false);

        // The price shows 0 until CheckCraftButton finds a matching recipe and writes its real
        // price.
        transmutePriceMesh.text = "0";
        transmuteCaptionMesh.color = ColorConstants.YellowColor;
        craftCaptionMesh.color = ColorConstants.WhiteColor;

        CheckLockSlotsPage();
        RefreshDecorationsForGridSet();
    }

    /// <summary>
    /// Switches to build-decoration mode: craft backgrounds and the craft button are shown, and the
    /// transmute price and button are hidden.
    /// </summary>
    private void ShowSlotsForBuildDecoration()
    {        
        backgroundRandomItem.SetSprite("result_craft");
        NameText.text = Utils.FindTextInLocKit("menu_craft_header");
        TransmuteBackground.SetActive(false);
        TransmuteBackgroundDecor.SetActive(false);

        foreach(CraftSlot slot in slots)
        {
            slot.CraftBackground.SetActive(true);
            slot.TransmuteBackground.SetActive(false);
        }
      
        slotsReadyForBuildDecoration = true;
        
        SetDecor();
        craftPageButton.SetTappedTo(false);
        transmutePageButton.SetTappedTo(true);

        transmuteButton.gameObject.SetActive(false);
        craftButton.gameObject.SetActive(true);
        craftButton.SetActiveTo(false);

        transmutePriceMesh.transform.parent.gameObject.SetActive(false);
        transmuteCaptionMesh.color = ColorConstants.WhiteColor;
        craftCaptionMesh.color = ColorConstants.YellowColor;

        CheckLockSlotsPage();
        RefreshDecorationsForGridSet();
    }

    /// <summary>
    /// While any slot holds a part, the tab for the other mode is disabled, so the mode cannot
    /// change with parts in the slots.
    /// </summary>
    public void CheckLockSlotsPage()
    {
        if (!slots.Exists((t) => t.craftPart != null)) return;
        if (slotsReadyForBuildDecoration)
        {
            transmutePageButton.SetActiveTo(false);
        }
        else if (!slotsReadyForBuildDecoration)
        {
            craftPageButton.SetActiveTo(false);
        }
    }

    private void SetLockTransmuteIfNeeded()
    {
        craftPageButton.gameObject.SetActive(true);
        transmutePageButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Re-applies whichever mode was last active, using the stored flag.
    /// </summary>
    private void SetPreviousSlotsState()
    {
        if (slotsReadyForBuildDecoration == true)
            ShowSlotsForBuildDecoration();
        else
            ShowSlotsForTransmute();
    }

    /// <summary>
    /// Drag and drop runs in LateUpdate and is ignored while the tutorial is active. Mouse-down
    /// picks a part and records its start state, holding the button drags it, and mouse-up decides
    /// where it lands.
    /// </summary>
    private void LateUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (GameUIManager.tutorialController.gameObject.activeInHierarchy == false)
            {
                var ray = GlobalVars.Instance.GUICamera.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 1000f))
                {
                    if (hit.collider.tag == "craftPart")
                    {
                        tapDown = Input.mousePosition;
                        movingObj = hit.collider.GetComponent<CraftDecorationPart>();
                        gridObj = movingObj.gridObj;
                        homePos = movingObj.transform.localPosition;
                        // A part already in a slot keeps its slot entry; it can still be dragged
                        // out, since movingObj stays set.
                        if (IsObjInSlots(movingObj))
                        {
                            return;
                        }

                        difference = hit.collider.gameObject.transform.position - hit.point;

                        // A grid part is taken off the grid at pick-up so its cells are free while
                        // it moves.
                        if (IsObjInSlots(movingObj) == false && movingObj != rearrangePart)
                            grid.RemoveObject(gridObj);
                    }
                }
            }
        }
        else if (movingObj != null && Input.GetMouseButton(0))
        {
            // The part only follows the cursor once the pointer has moved more than 5 pixels;
            // smaller moves count as a tap.
            if (DistanceBroken() == false)
                return;

            Vector3 p = GlobalVars.Instance.GUICamera.ScreenToWorldPoint(Input.mousePosition);
            p += difference;
            // Uses a fixed depth 65 units from the dialog's z while dragging, separate from the
            // -45 and -50 depths used for parts at rest.
            p.z = transform.position.z - 65f;

            movingObj.transform.position = p;

            // The collider is turned off so the drop raycast hits the slot or grid under the part
            // rather than the part itself.
            movingObj.gameObject.GetComponent<Collider>().enabled = false;
        }

        if (Input.GetMouseButtonUp(0) && movingObj != null)
        {
            // A tap without drag on a slotted part just restores its position.
            if (IsObjInSlots(movingObj) && DistanceBroken() == false)
            {
                movingObj.transform.localPosition = homePos;
                movingObj = null;

                return;
            }

            // A tap without drag on a grid part puts it back at the cell under its current
            // position, since it was taken off the grid at mouse-down.
            if (DistanceBroken() == false && movingObj != rearrangePart)
            {
                Vector2 point = grid.WorldToCell(movingObj.transform.position);
                grid.AddObject(gridObj, point);
                movingObj = null;
                return;
            }

            var ray = GlobalVars.Instance.GUICamera.ScreenPointToRay(Input.mousePosition);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000f))
            {
                // A drop onto a slot collider tries the slot; a drop onto anything else, or onto
                // nothing for a grid part, tries the grid. A slotted part dropped onto nothing
                // flies back to its slot.
                if (hit.collider.tag == "craftSlot")
                {                                     
                    TryToPutInSlot(hit.collider.gameObject);
                }
                else if (hit.collider.tag != "craftSlot")
                {
                    TryToPutInGrid(movingObj.gameObject);
                }
            }
            else if(!IsObjInSlots(movingObj))         
            {
                
                TryToPutInGrid(movingObj.gameObject);           
                
            }
        
            else if (IsObjInSlots(movingObj))
            {
                StartCoroutine(Fly(movingObj.transform, movingObj.transform.localPosition, GetSlotPosition(movingObj), true));
            }
            movingObj.GetComponent<Collider>().enabled = true;
            movingObj = null;
        }
    }

    /// <summary>
    /// Moves target from basePos to finPos over 0.2 seconds (lerp factor time*5 reaches 1 at 0.2).
    /// A mouse press or a start time above 0.2 snaps it at once; passing 0.3 as time makes the move
    /// instant. On landing it re-enables the collider and refreshes the buttons.
    /// </summary>
    private IEnumerator Fly(Transform target, Vector3 basePos, Vector3 finPos, bool inSlot = false, float time = 0)
    {
        while (true)
        {
            if (time > 0.2f || Input.GetMouseButtonDown(0))
            {
                // With inSlot false, a part that is now in a slot is taken off the grid when it
                // lands.
                if (!inSlot && IsObjInSlots(target.GetComponent<CraftDecorationPart>()))
                    grid.RemoveObject(target.GetComponent<GridObject>());

                target.localPosition = finPos;
                CheckCraftButton();
                target.GetComponent<Collider>().enabled = true;
                yield break;
            }

            target.localPosition = Vector3.Lerp(basePos, finPos, (time * 5f));

            time += Time.deltaTime;
            yield return 0;
        }

    }

    public void TryToPutInSlot(GameObject obj, bool withoutAnimation = false)
    {
        AudioManager.Instance.PlayThrowSound();

        if (IsSlotFree(movingObj.gameObject) == false)
        {
            return;
        }

        // A part already in a slot, the rearrange part itself, or any part while a rearrange part
        // is pending, returns home instead of entering a slot.
        if (slots.Exists(t => t.craftPart == movingObj))
        {
            
            StartCoroutine(Fly(movingObj.transform, movingObj.transform.localPosition, homePos, true, withoutAnimation ? 0.3f : 0));
            return;
        }

        if (rearrangePart == movingObj)
        {
            StartCoroutine(Fly(movingObj.transform, movingObj.transform.localPosition, homePos, true, withoutAnimation ? 0.3f : 0));
            return;
        }

        if (rearrangePart != null)
        {
            StartCoroutine(Fly(movingObj.transform, movingObj.transform.localPosition, homePos, true, withoutAnimation ? 0.3f : 0));

            // The part was lifted off the grid at mouse-down, so it is put back at its old cell on
            // the current page.
            grid.Put(movingObj.gridObj, movingObj.gridObj.CellPos);
            grid.gridPages[grid.pageIndex].objects.Add(movingObj.gridObj);
            return;
        }

        Vector3 newPos = obj.transform.localPosition;
        newPos.z = -45f;

        Debug.Log("GRIDSIZE=" + newPos.x + " " + gridObj.Size.x);
        // Same 25-unit-per-extra-cell offset as in ShowMenu, measured from the slot's local
        // position at a slot depth of -45.
        newPos.x -= (gridObj.Size.x - 1) * 25f;
        newPos.y -= (gridObj.Size.y - 1) * -25f;

        CraftDecorationPart item = movingObj.GetComponent<CraftDecorationPart>();

        // Auto-craft passes withoutAnimation, giving a start time of 0.3 so Fly snaps the part
        // into the slot on its first step.
        float timer = withoutAnimation ? 0.3f : 0;
        
        StartCoroutine(Fly(movingObj.transform, movingObj.transform.localPosition, newPos, false, timer));
        
        // The slot is recorded straight away, not when Fly lands, so following auto-craft
        // iterations see it as taken.
        AddToslot(obj, item);
        CheckCraftButton();
    }

    /// <summary>
    /// Drops movingObj onto the grid cell under its position. If the cells are free it is added
    /// there; otherwise a grid part returns to its old cell and a slotted part returns to its slot.
    /// </summary>
    private void TryToPutInGrid(GameObject obj)
    {
        Vector2 point = grid.WorldToCell(movingObj.transform.position);

        if (grid.CheckPlace(gridObj, point))
        {
            // While the buy-page button is shown, a slotted part is not placed on the grid and
            // flies back to its slot.
            if (IsObjInSlots(obj.GetComponent<CraftDecorationPart>()) && buyPageButton.activeSelf)
            {
                StartCoroutine(Fly(obj.transform, obj.transform.localPosition, GetSlotPosition(obj.GetComponent<CraftDecorationPart>()), true));                
                return;
            }
       
            grid.AddObject(gridObj, point);
            
            // A rearrange part that is placed on the grid and is not in allCraftParts becomes a
            // normal inventory item on this page, and the craft controls come back.
            if (rearrangePart == movingObj && !GlobalVars.Instance.allCraftParts.Contains(rearrangePart))
            {
                rearrangeSlot.SetActive(false);
                craftButton.gameObject.SetActive(true);
                craftPageButton.gameObject.SetActive(true);
                transmutePageButton.gameObject.SetActive(true);
                infoButton.SetActive(true);

                rearrangePart.page_index = grid.pageIndex;

                GlobalVars.Instance.inventory.AddItem(rearrangePart);
                GlobalVars.Instance.partToRearrange = null;
                rearrangePart = null;

                buttonOpenCraftDecorationsInfo.SetActive(true);
                ShowHideCraftSlots();
            }

            if (IsObjInSlots(obj.GetComponent<CraftDecorationPart>()))
            {
                RemoveFromSlots(obj.GetComponent<CraftDecorationPart>());
            }

            // Saves after every successful grid placement.
            NewSaveManager.SaveGameInfosByEvents(false);
        }
        else if (!IsObjInSlots(movingObj))
        {
            StartCoroutine(Fly(movingObj.transform, movingObj.transform.localPosition, homePos, true));
            if (movingObj != rearrangePart)
            {
                grid.Put(movingObj.gridObj, movingObj.gridObj.CellPos);
                grid.gridPages[grid.pageIndex].objects.Add(movingObj.gridObj);
            }
        }
        else
        {
            StartCoroutine(Fly(movingObj.transform, movingObj.transform.localPosition, GetSlotPosition(movingObj.GetComponent<CraftDecorationPart>()), true));
        }
        CheckCraftButton();
    }

    /// <summary>
    /// Compares by reference, so a null argument matches any empty slot.
    /// </summary>
    private bool IsObjInSlots(CraftDecorationPart obj)
    {
        for (int i = 0; i < slots.Count; i++)
        {
            if (obj == slots[i].craftPart)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true once the pointer has moved more than 5 pixels from tapDown. tapDown is then
    /// moved to (10000, 10000), so every later check in the same drag stays true even if the
    /// pointer comes back near its start.
    /// </summary>
    private bool DistanceBroken()
    {
        if (movingObj == null)
            return false;

        if (Vector3.Distance(tapDown, Input.mousePosition) > 5)
        {
            tapDown = new Vector3(10000, 10000, 0);
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Refreshes the preview, then enables craft or transmute. In build mode craft needs all four
    /// slots filled and CanCraft true. In transmute mode a recipe must match, and the price text
    /// turns to the enough or not-enough colour depending on hard currency.
    /// </summary>
    private void CheckCraftButton()
    {
        SetDecor();

        craftButton.SetActiveTo(false);
        
        // Transmute mode with no matching recipe (including all slots empty) disables transmute
        // and shows a price of 0.
        if (!slotsReadyForBuildDecoration && GetTransmuteRecipe() == null)
        {
            transmuteButton.SetActiveTo(false);
            transmutePriceMesh.text = 0 + (string.Empty);
            return;
        }

        transmuteButton.SetActiveTo(true);

        if (slotsReadyForBuildDecoration)
        {
            if (slots.Count < 4)
                return;
            for (int i = 0; i < 4; i++)
                if (slots[i].craftPart == null)
                    return;

            if (CanCraft() == false)           
                return;

            craftButton.SetActiveTo(true);
        }      
            
        if (slotsReadyForBuildDecoration == false)
        {
            transmutePriceMesh.text = GetTransmuteRecipe().priceHardCurrency.ToString();
            if (Utils.CheckResources((int)GetTransmuteRecipe().priceHardCurrency, 0, 0))
            {
                transmutePriceMesh.color = ColorConstants.ButtonEnoughValueColor;
            }
            else
            {
                transmutePriceMesh.color = ColorConstants.ButtonNotEnoughValueColor;
            }
        }
    }

    /// <summary>
    /// Chooses the result icon. A full valid build shows the decoration at alpha 135. Slotted parts
    /// with mixed rarities or mixed decorations show the blocked icon. Transmute mode shows a box,
    /// or the blocked icon when parts match no recipe. Otherwise the no-recipe icon for the current
    /// mode is shown.
    /// </summary>
    private void SetDecor()
    {
        if (CanCraft() && slotsReadyForBuildDecoration == true)
        {
            // The decoration shown is taken from the first non-general part in slot order.
            for (int i = 0; i < 4; i++)
                if (slots[i].craftPart.typePart != PartType.general)
                {
                    resultDecor.gameObject.SetActive(true);
                    resultDecor.SetSprite("d_" + slots[i].craftPart.decor_id);
                    resultDecorName.text = Utils.FindDecorNameInLocKit("d" + slots[i].craftPart.decor_id);

                    Color32 currCol = resultDecor.color;
                    currCol.a = 135;
                    resultDecor.color = currCol;
                    break;
                }
        }
        else if (slots.Exists(t => t.craftPart != null) && DifferentRaritiesCheck())
        {
            resultDecor.gameObject.SetActive(true);
            resultDecor.SetSprite("blocked");
            resultDecor.color = Color.white;
            resultDecorName.text = Utils.FindTextInLocKit("menu_craft_badrecipe");
        }
        else if (slotsReadyForBuildDecoration == false && GetTransmuteRecipe() != null)
        {
            // The background sprite follows the recipe's result rarity; "result_craft" stands for
            // common.
            if (GetTransmuteRecipe().resultPartRarity == RarityLevel.rare)
                backgroundRandomItem.SetSprite("result_item_rare");
            else if (GetTransmuteRecipe().resultPartRarity == RarityLevel.unique)
                backgroundRandomItem.SetSprite("result_item_unique");
            else if (GetTransmuteRecipe().resultPartRarity == RarityLevel.common)
                backgroundRandomItem.SetSprite("result_craft");

            backgroundRandomItem.gameObject.SetActive(true);
            resultDecor.gameObject.SetActive(true);
            resultDecor.SetSprite("box1");
            resultDecor.color = Color.white;
            resultDecorName.text = string.Empty;
        }        
        else if (slotsReadyForBuildDecoration == false && slots.Exists(t => t.craftPart != null) && GetTransmuteRecipe() == null)
        {
            resultDecor.gameObject.SetActive(true);
            resultDecor.SetSprite("blocked");
            resultDecor.color = Color.white;
            resultDecorName.text = Utils.FindTextInLocKit("menu_craft_badrecipe");
        }
        else if (slotsReadyForBuildDecoration == false && GetTransmuteRecipe() == null)
        {
            resultDecor.gameObject.SetActive(true);
            resultDecor.SetSprite("result_item_norecipe");
            resultDecor.color = Color.white;
            resultDecorName.text = string.Empty;
        }
        else
        {
            resultDecor.gameObject.SetActive(true);
            resultDecor.SetSprite("result_decor_norecipe");
            resultDecor.color = Color.white;
            resultDecorName.text = string.Empty;
        }
    }

    /// <summary>
    /// Needs at least one slotted part, which the caller checks first. Returns true if the slotted
    /// parts mix rarities, or, in build mode, if their non-general parts come from different
    /// decorations.
    /// </summary>
    private bool DifferentRaritiesCheck()
    {
        RarityLevel rar = slots.Find(t => t.craftPart != null).craftPart.rarity;
        if (slots.Exists(t => (t.craftPart != null) && (t.craftPart.rarity != rar)))
            return true;

        if (slots.Exists(t => (t.craftPart != null) && (t.craftPart.typePart != PartType.general)) && slotsReadyForBuildDecoration)
        {
            int decId = slots.Find(t => (t.craftPart != null) && (t.craftPart.typePart != PartType.general)).craftPart.decor_id;

            if (slots.Exists(t => (t.craftPart != null) && 
                (t.craftPart.typePart != PartType.general) &&
                (t.craftPart.decor_id != decId)))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts slotted parts per rarity and returns the first combination whose three counts match
    /// exactly. For example, 3 common and 1 rare match only a combination with priceCommon 3,
    /// priceRare 1 and priceUnique 0. Returns null when slots are empty or nothing matches.
    /// </summary>
    private CraftTransmuteCombination GetTransmuteRecipe()
    {
        if (slots.Exists(t => t.craftPart != null) == false)
            return null;

        int priceCommon = slots.FindAll(t => (t.craftPart != null) && (t.craftPart.rarity == RarityLevel.common)).Count;
        int priceRare = slots.FindAll(t => (t.craftPart != null) && (t.craftPart.rarity == RarityLevel.rare)).Count;
        int priceUnique = slots.FindAll(t => (t.craftPart != null) && (t.craftPart.rarity == RarityLevel.unique)).Count;

        for (int i = 0; i < GlobalVars.Instance.craftTransmuteCombinations.Count; i++)
        {            
            if (GlobalVars.Instance.craftTransmuteCombinations[i].priceCommon == priceCommon &&
                GlobalVars.Instance.craftTransmuteCombinations[i].priceRare == priceRare &&
                GlobalVars.Instance.craftTransmuteCombinations[i].priceUnique == priceUnique)
            {
                return GlobalVars.Instance.craftTransmuteCombinations[i];
            }
        }

        // When nothing matches, the result background is reset to the common sprite as a side
        // effect.
        backgroundRandomItem.SetSprite("result_craft");

        return null;
    }

    /// <summary>
    /// Returns the decor id of the first non-general part in the four slots, or -1 if there is
    /// none.
    /// </summary>
    private int GetDecorId()
    {
        for (int i = 0; i < 4; i++)
            if (slots[i].craftPart != null && slots[i].craftPart.typePart != PartType.general)
                return slots[i].craftPart.decor_id;

        return -1;
    }

    /// <summary>
    /// Transmute mode needs only a matching recipe. Build mode needs all four slots filled, every
    /// non-general part from the same decoration, one each of firstPart, secondPart and thirdPart,
    /// and a general part whose rarity equals slot 0's part.
    /// </summary>
    public bool CanCraft()
    {
        if (!slotsReadyForBuildDecoration)
        {
            if (GetTransmuteRecipe() == null)
                return false;

            return true;
        }
        int decId = GetDecorId();

        for (int i = 0; i < 4; i++)
            if (slots[i].craftPart == null)
                return false;
            else if (slots[i].craftPart.decor_id != decId && slots[i].craftPart.typePart != PartType.general)
                return false;

        RarityLevel rarity = slots[0].craftPart.rarity;
        // These Exists checks dereference craftPart safely only because the loop above has already
        // ensured all four slots are filled.
        if (!slots.Exists(slot => slot.craftPart.typePart == PartType.firstPart))
            return false;
        if (!slots.Exists(slot => slot.craftPart.typePart == PartType.secondPart))
            return false;
        if (!slots.Exists(slot => slot.craftPart.typePart == PartType.thirdPart))
            return false;
        if (!slots.Exists(slot => slot.craftPart.typePart == PartType.general && slot.craftPart.rarity == rarity))
            return false;

        return true;
    }

    /// <summary>
    /// Consumes the slotted parts and grants the result. Build mode creates a decoration item,
    /// records it in usedDecorations and later shows the decoration reward. Transmute mode rolls a
    /// random part of the recipe's result rarity and places it in the grid or rearrange popup. The
    /// slotted parts are then removed from inventory, saved, and flown into the result icon one by
    /// one.
    /// </summary>
    private IEnumerator Craft()
    {
        Messenger<string>.Broadcast("Make a noise", "Build start");
        CheckCraftButton();

        float currTime = 0f;
        float animTime = 1f;
        UnblockSlots();

        int decorId = GetDecorId();

        if (slotsReadyForBuildDecoration == true)
        {            
            Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_craft_done").
                Replace("%decorationsIds%", Utils.FindDecorNameInLocKit("d" + GetDecorId())));

            int decor_id = GetDecorId();
            Messenger<int>.Broadcast("createDecoration", decor_id);
            GameObject go = (GameObject)Instantiate(GlobalVars.Instance.decorationPrefab);
            DecorationItem decorItem = go.GetComponent<DecorationItem>();
            decorItem.SetParams(NewSaveManager.GetId(), decor_id, 100);
            GlobalVars.Instance.inventory.AddItem(decorItem, false);
            Messenger.Broadcast("craftingDecoration");
            go.SetActive(false);
            if (GlobalVars.Instance.usedDecorations.Find(t => t.decorId == decor_id) == null)
            {
                GlobalVars.Instance.usedDecorations.Add(new UsedDecoration() { decorId = decor_id });
            }

            AnalyticsManager.Instance.CraftingCraftingSets(decorItem.decor_id);
        }
        else
        {
            int[] decorIds = new int[4];
            for (int i = 0; i < 4; ++i)
            {
                CraftSlot slot = slots[i];
                if (slot.craftPart == null)
                {
                    // Empty slots are reported to analytics as decoration id 0.
                    decorIds[i] = 0;
                }
                else
                {
                    decorIds[i] = slot.craftPart.decor_id;
                }
            }

            resultDecor.SetSprite("box4");
            CraftTransmuteCombination info = GetTransmuteRecipe();
            GameObject go = (GameObject)Instantiate(GlobalVars.Instance.decorCraftPartPrefab);
            CraftDecorationPart resultItemPart = go.GetComponent<CraftDecorationPart>();
            CraftItemParams par = Utils.GetRandomItemInfo(info.resultPartRarity, Setting.none);

            resultItemPart.SetupCraftPart(par.ItemId, 1, par.ItemPartType);

            AnalyticsManager.Instance.CraftingTransmute(decorIds[0], decorIds[1], decorIds[2], decorIds[3], (int)par.ItemId, (int)info.priceHardCurrency);

            // The reward popup for the new part appears only if it found a grid place; otherwise
            // AddItemToInventory has already opened the rearrange popup.
            if (AddItemToInventory(resultItemPart))
                GlobalVars.Instance.popUpRewardItem.SetItem((int)par.ItemId, par.ItemPartType);

            // -1 suppresses the decoration reward popup after the animation in transmute mode.
            decorId = -1;
        }

        var slotsWithCraftingParts = slots.FindAll(t => t.craftPart != null);

        foreach (var slotWithCraftingPart in slotsWithCraftingParts)
        {
            GlobalVars.Instance.inventory.RemoveItem(slotWithCraftingPart.craftPart);
        }

        NewSaveManager.SaveGameInfosByEvents(false);
        List<CraftDecorationPart> tempParts = new List<CraftDecorationPart>();
        slots.FindAll(t => t.craftPart != null).ForEach((t) => tempParts.Add(t.craftPart));

        tempParts.ForEach((t) =>
        {
            t.GetComponent<Collider>().enabled = false;
        });
        // Slot references are cleared before the animation, so taps during it cannot reuse the
        // consumed parts; tempParts keeps the objects to animate and destroy.
        slots.ForEach((t) => t.craftPart = null);

        // Animates parts from last to first, one second each, toward the result icon. If the
        // dialog is inactive the part is destroyed without waiting for animation frames.
        for (int i = tempParts.Count - 1, j = 0; i >= 0; i--, j++)
        {
            if(gameObject.activeSelf == false)
            {
                Destroy(tempParts[i].gameObject);
                slots[i].craftPart = null;
                SetSlotsPreview();
            }
            else
            {
                while (currTime <= animTime)
                {
                    Vector3 currPos = tempParts[i].transform.position;
                    Vector3 newPos = resultDecor.transform.position;
                    currPos.z = transform.position.z - 50f;
                    newPos.z = transform.position.z - 50f;

                    newPos.x -= (tempParts[i].gridObj.Size.x - 1) * 25f; 
                    newPos.y -= (tempParts[i].gridObj.Size.y - 1) * -25f;
                    tempParts[i].transform.position = Vector3.Lerp(currPos, newPos, (currTime / animTime));
                    currTime += Time.deltaTime;
                    yield return null;
                }
            }           
            
            currTime = 0;
            // Each absorbed part makes the result icon more opaque: alpha 135 after the first (j =
            // 0), then 165, 195 and 225.
            resultDecor.color = new Color32(255, 255, 255, (byte)(j * 30 + 135));

            tempParts[i].gameObject.SetActive(false);

            Coroutiner.StartCoroutine(Shake(.2f));
            

            Destroy(tempParts[i].gameObject);
            slots[i].craftPart = null;
            SetSlotsPreview();

            slots.ForEach((t) => t.slotObj.GetComponent<Collider>().enabled = false);
        }

        if (decorId != -1)
        {
            GlobalVars.Instance.popUpRewardItem.SetDecoration(decorId);
        }

        SetDecor();
        UnblockSlots();
        SetPreviousSlotsState();
        FilterParts();
        SetButtons();
    }


    /// <summary>
    /// Wobbles the result icon by ±3 degrees on alternate frames. Time advances at double speed, so
    /// an animTime of 0.2 lasts about 0.1 seconds. A mouse press ends it early, and it always
    /// restores zero rotation.
    /// </summary>
    private IEnumerator Shake(float animTime)
    {
        float time = 0;
        bool b = false;
        while (true)
        {
            if (time >= animTime || Input.GetMouseButtonDown(0))
            {
                resultDecor.transform.localEulerAngles = Vector3.zero;
                yield break;
            }

            if (b)
            {
                resultDecor.transform.localEulerAngles = new Vector3(0, 0, -3);
            }
            else
            {
                resultDecor.transform.localEulerAngles = new Vector3(0, 0, 3);
            }

            b = !b;
            time += Time.deltaTime * 2f;
            yield return 0;
        }
    }

    /// <summary>
    /// Flashes go on and off over about 1.3 seconds in total, then clears the result name.
    /// </summary>
    private IEnumerator Blink(GameObject go)
    {
        go.SetActive(true);
        yield return new WaitForSeconds(0.7f);
        go.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        go.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        go.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        go.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        go.SetActive(false);

        resultDecorName.text = string.Empty;
    }

    /// <summary>
    /// Sends slotted parts back to the grid from slot 3 down to slot 0, 0.3 seconds apart, each to
    /// the first free grid place.
    /// </summary>
    private IEnumerator ShowMessage()
    {
        for (int i = 3; i > -1; i--)
        {
            if (grid.AddObjectToFirstFreePlace(slots[i].craftPart.gridObj))
            {
                Vector3 point = grid.CellToWorld(slots[i].craftPart.gridObj.CellPos);
                point.z = -50f;
                StartCoroutine(Fly(slots[i].craftPart.gridObj.transform, slots[i].slotObj.transform.localPosition, point, true));
            }
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Records the part in the slot whose slotObj matches and disables that slot's collider. It
    /// also stores the slot in the part's cell position as (-(i+1), -(i+1)), so slot 0 becomes
    /// (-1,-1) and slot 3 becomes (-4,-4); SetItemFromLoad decodes this.
    /// </summary>
    private void AddToslot(GameObject slot, CraftDecorationPart partToAdd)
    {
        for (int i = 0; i < 4; i++)
        {
            if (slots[i].slotObj == slot)
            {
                slots[i].craftPart = partToAdd;
                slots[i].slotObj.GetComponent<Collider>().enabled = false;
                partToAdd.gridObj.CellPos = new Vector2(-(i + 1), -(i + 1));
            }
        }
        RefreshDecorationsForSlotsSet();

        // Locks the other mode's tab, as CheckLockSlotsPage does, now that a slot is filled.
        if (slotsReadyForBuildDecoration)
        {
            transmutePageButton.SetActiveTo(false);
        }
        else if (!slotsReadyForBuildDecoration)
        {
            craftPageButton.SetActiveTo(false);
        }

        SetSlotsPreview();
    }

    /// <summary>
    /// Clears every slot holding part and re-enables those slots. When the last part leaves, the
    /// mode tabs are reset through SetPreviousSlotsState and the grid markers are refreshed. The
    /// part's page_index is then recomputed from the grid.
    /// </summary>
    private void RemoveFromSlots(CraftDecorationPart part)
    {
        for (int i = 0; i < 4; i++)
        {
            if (slots[i].craftPart == part)
            {
                slots[i].craftPart = null;
                slots[i].slotObj.GetComponent<Collider>().enabled = true;
            }
        }
        RefreshDecorationsForSlotsSet();
        if (!slots.Exists(t => t.craftPart != null))
        {
            SetPreviousSlotsState();
            RefreshDecorationsForGridSet();
        }

        part.page_index = GetPageIndex(part.gridObj);
        SetSlotsPreview();
    }

    /// <summary>
    /// In build mode, marks inventory parts that fit with the first slotted part: the same
    /// decoration, or general parts of its rarity. If that first part is general, or in transmute
    /// mode, all markers are just cleared.
    /// </summary>
    private void RefreshDecorationsForSlotsSet()
    {
        var allParts = GlobalVars.Instance.inventory.GetCraftDecorationParts();
        if (!allParts.Any())
            return;
        
        foreach (var currPart in allParts)
        {
            currPart.DeactivateMarkers();
        }

        if (slotsReadyForBuildDecoration == false)
            return;

        if (slots.Find(t => t.craftPart != null) != null)
        {
            CraftDecorationPart part = slots.Find(t => t.craftPart != null).craftPart;

            if (part.typePart == PartType.general)
            {
                return;
            }

            var availableParts = allParts.Where(t => t.decor_id == part.decor_id || (t.rarity == part.rarity && t.typePart == PartType.general));
            foreach (var currPart in availableParts)
            {
                currPart.ShowSetPart();
            }
        }
    }

    /// <summary>
    /// In build mode, marks every inventory part of each fit's decoration when the inventory holds
    /// its first, second and third parts plus a general part of the fit's rarity, so complete sets
    /// stand out.
    /// </summary>
    private void RefreshDecorationsForGridSet()
    {
        var allParts = GlobalVars.Instance.inventory.GetCraftDecorationParts();
        if (!allParts.Any())
            return;
        
        foreach (var currPart in allParts)
        {
            currPart.DeactivateMarkers();
        }

        if (slotsReadyForBuildDecoration == false)
            return;

        foreach(MainFit fit in GlobalVars.Instance.fits)
        {
            if (allParts.Any(t => t.decor_id == fit.decorId && t.typePart == PartType.firstPart) &&
                allParts.Any(t => t.decor_id == fit.decorId && t.typePart == PartType.secondPart) &&
                allParts.Any(t => t.decor_id == fit.decorId && t.typePart == PartType.thirdPart) &&
                allParts.Any(t => t.rarity == fit.rarity && t.typePart == PartType.general))
            {
                var availableParts = allParts.Where(t => t.decor_id == fit.decorId);
                foreach (var currPart in availableParts)
                {
                    currPart.ShowChecked();
                }
            }
        }
    }

    /// <summary>
    /// Returns false only when the given object is a slot object whose slot already holds a part.
    /// </summary>
    private bool IsSlotFree(GameObject slot)
    {
        for (int i = 0; i < 4; i++)
        {
            if (slots[i].slotObj == slot && slots[i].craftPart != null)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the local position for a slot's part, with the same offset as TryToPutInSlot but at
    /// depth -35. It uses the size of the shared gridObj field, not of part. Returns the zero
    /// vector when part is in no slot.
    /// </summary>
    private Vector3 GetSlotPosition(CraftDecorationPart part)
    {
        for (int i = 0; i < 4; i++)
        {
            if (slots[i].craftPart == part)
            {
                Vector3 pos = slots[i].slotObj.transform.localPosition;
                pos.z = -35f;
                pos.x -= (gridObj.Size.x - 1) * 25f;
                pos.y -= (gridObj.Size.y - 1) * -25f;
                return pos;
            }
        }
        return Vector3.zero;
    }

    private void RefreshSlots()
    {
        for (int i = 0; i < 4; i++)
        {
            slots[i].slotObj.GetComponent<Collider>().enabled = true;
            slots[i].craftPart = null;
        }
    }

    /// <summary>
    /// Uses the same negative slot encoding as AddToslot: slot 0 gives -1 and slot 2 gives -3. A
    /// part in no slot also gives -1.
    /// </summary>
    private int GetSlotIndex(CraftDecorationPart part)
    {
        for (int i = 0; i < 4; i++)
            if (part == slots[i].craftPart)
                return (i + 1) * -1;

        return -1;
    }

    /// <summary>
    /// Charges the page price in stars, appends an empty page, moves to it, and stores the page
    /// count minus one in craft_pages. While fewer than five pages exist, the next price is loaded,
    /// for example craftPagesCosts[3] after reaching four pages.
    /// </summary>
    public void BuyGridPage()
    {
        Utils.ChangeStars(-pageOpenPrice);
        buyPageButton.SetActive(false);
        
        Grid gr = new Grid();
        
        grid.gridPages.Add(gr);
        
        grid.ChangePage(1);
        AnalyticsManager.Instance.CraftingBuyingMoreSpace(grid.gridPages.Count, pageOpenPrice);
        GlobalVars.Instance.craft_pages = grid.gridPages.Count - 1;

        if(grid.pageIndex == 4)
            rightObject.SetActive(false);
        else if (grid.gridPages.Count < 5)
        {
            pageOpenPrice = GlobalVars.Instance.craftPagesCosts[grid.gridPages.Count - 1];
            buyPageMesh.text = pageOpenPrice.ToString();
        }
          
    }

    /// <summary>
    /// Arrow labels are 1-based page numbers. On page index 2 the right arrow reads "4" and the
    /// left reads "2". With the buy button shown, the left arrow reads the current page and the
    /// right arrow is hidden.
    /// </summary>
    public void SetButtons()
    {
        if (grid.pageIndex == 0)
        {            
            rightObject.transform.FindChild("number").GetComponent<tk2dTextMesh>().text = "2";
            leftButton.SetActive(false);
        }
        else
        {
            leftButton.SetActive(true);
            rightObject.transform.FindChild("number").GetComponent<tk2dTextMesh>().text = (grid.pageIndex + 2).ToString();
            leftButton.transform.FindChild("number").GetComponent<tk2dTextMesh>().text = (grid.pageIndex).ToString();
        }

        if (buyPageButton.activeSelf)
        {            
            leftButton.transform.FindChild("number").GetComponent<tk2dTextMesh>().text = (grid.pageIndex + 1).ToString();
            leftButton.SetActive(true);
            rightObject.SetActive(false);
        }
        else if (grid.pageIndex == GlobalVars.Instance.craftPagesCosts.Count)
        {
            leftButton.transform.FindChild("number").GetComponent<tk2dTextMesh>().text = (grid.pageIndex).ToString();
            leftButton.SetActive(true);
            rightObject.SetActive(false);
        }
        else
        {
            rightObject.SetActive(true);
        }
    }

    /// <summary>
    /// Places item in the first free grid place, possibly on another page. If no place exists it
    /// opens the rearrange popup and returns false. New items are added to inventory and counted
    /// per rarity, and the arrows are refreshed if placement changed page.
    /// </summary>
    public bool AddItemToInventory(CraftDecorationPart item)
    {
        int prevPageIndex = grid.pageIndex;

        if (grid.AddObjectToFirstFreePlace(item.gridObj) == false)
        {
            GlobalVars.Instance.popUpRearrange.ShowMenu(item);

            return false;
        }

        if (GlobalVars.Instance.inventory.Contains(item) == false)
        {
            GlobalVars.Instance.inventory.AddItem(item);
            
            if (item.rarity == RarityLevel.common)
            {
                GlobalVars.Instance.GainCommonItemCount++; 
            }
            if (item.rarity == RarityLevel.rare)
            {
                GlobalVars.Instance.GainRareItemCount++;
            }
            if (item.rarity == RarityLevel.unique)
            {
                GlobalVars.Instance.GainUniqueItemCount++;
            }
        }

        SetItemToGrid(item);

        if (prevPageIndex != grid.pageIndex)
        {
            // moved is true because the grid has already switched page during placement; only
            // buttons and visibility are refreshed.
            if(prevPageIndex < grid.pageIndex)
                SwitchRight(true);
            else
                SwitchLeft(true);
        }

        

        return true;
    }

    /// <summary>
    /// Attaches the part to the grid at unit scale and adds it at its current cell, so the cell
    /// must already be set.
    /// </summary>
    private void SetItemToGrid(CraftDecorationPart item)
    {
        item.transform.parent = grid.transform;
        item.transform.localScale = Vector3.one;
        item.GetComponent<Collider>().enabled = true;
        item.gameObject.SetActive(true);

        grid.AddObject(item.gridObj, item.gridObj.CellPos);

        item.page_index = GetPageIndex(item.gridObj);
    }

    /// <summary>
    /// Restores a saved part. A non-negative cell x places it on page page_ind. A negative x puts
    /// it back into a slot, for example (-2,-2) maps to slot index 1. It is added to inventory
    /// unless already there.
    /// </summary>
    public void SetItemFromLoad(CraftDecorationPart item, int page_ind)
    {
        item.transform.parent = grid.transform;
        item.transform.localScale = Vector3.one;
        item.GetComponent<Collider>().enabled = true;
        item.gameObject.SetActive(true);

        if (item.gridObj.CellPos.x >= 0)
        {
            grid.pageIndex = page_ind;
            grid.AddObject(item.gridObj, item.gridObj.CellPos);
        }
        else
        {
            movingObj = item;
            gridObj = movingObj.gridObj;
            Vector3 newPos = slots[(int)item.gridObj.CellPos.x * -1 - 1].slotObj.transform.position;
            newPos.z = -45f;

            newPos.x -= (gridObj.Size.x - 1) * 25f;
            newPos.y -= (gridObj.Size.y - 1) * -25f;
            item.transform.position = newPos;
            AddToslot(slots[(int)item.gridObj.CellPos.x * -1 - 1].slotObj, item);
            CheckCraftButton();
        }
        if (GlobalVars.Instance.inventory.Contains(item) == false)
        {
            GlobalVars.Instance.inventory.AddItem(item);
        }
    }

    /// <summary>
    /// Before closing, moves every slotted part and any rearrange part back to the grid. If any
    /// part finds no space it bounces, and the dialog is redrawn on the same page instead of
    /// closing. On a real close the page resets to 0 and the game is saved.
    /// </summary>
    public override void CloseMenu()
    {
        int curPageIndex = grid.pageIndex;
        bool needRedraw = false;

        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].craftPart != null)
            {
                if (grid.AddObjectToFirstFreePlace(slots[i].craftPart.gridObj) == false)
                {
                    StartCoroutine(AnimateSlot(slots[i].craftPart.transform, slots[i].craftPart.transform.localPosition));
                    needRedraw = true;
                }
                else
                {
                    SetItemToGrid(slots[i].craftPart);
                    RemoveFromSlots(slots[i].craftPart);
                }
            }
        }

        // A visible rearrange slot with no part is simply hidden so the next check skips it.
        if (rearrangePart == null && rearrangeSlot.activeSelf)
            rearrangeSlot.SetActive(false);

        if (rearrangeSlot.activeSelf)
        {
            if (AddItemToInventory(rearrangePart))
            {
                rearrangePart = null;
                GlobalVars.Instance.partToRearrange = null;
                needRedraw = false;
            }
            else
            {
                StartCoroutine(AnimateSlot(rearrangePart.transform, rearrangePart.transform.localPosition));
                needRedraw = true;
            }
        }

        if (needRedraw)
        {
            ShowMenu(null, curPageIndex, true);
        }
        else
        {
            grid.pageIndex = 0;
            buyPageButton.SetActive(false);
        
            base.CloseMenu();
            NewSaveManager.SaveGameInfosByEvents(false);
        }
    }

    /// <summary>
    /// Opens the dialog and shows the current rearrangePart in the rearrange slot, hiding craft,
    /// transmute and mode controls. The part sits at the slot's centre with no size offset.
    /// </summary>
    public void PuObjToRearrange(CraftDecorationPart item)
    {
        GlobalVars.Instance.cameraStates = CameraStates.menu;
        gameObject.SetActive(true);
        CheckCraftButton();
        SetDecor();
        SetButtons();

        buttonOpenCraftDecorationsInfo.gameObject.SetActive(false);

        rearrangeSlot.gameObject.SetActive(true);
        item = rearrangePart;
        rearrangeSlot.SetActive(true);
        craftButton.gameObject.SetActive(false);
        transmuteButton.gameObject.SetActive(false);
        craftPageButton.gameObject.SetActive(false);
        transmutePageButton.gameObject.SetActive(false);
        infoButton.SetActive(false);
        rearrangePart = item;
        item.gameObject.SetActive(true);
        item.transform.parent = grid.transform;
        item.transform.localScale = Vector3.one;

        item.gameObject.GetComponent<Collider>().enabled = true;

        item.transform.position = rearrangeSlot.transform.position;

        if (item.typePart != PartType.general)
            rearrangePartName.text = Utils.FindDecorPartNameInLocKit("d" + item.decor_id + "_" + ((int)item.typePart + 1).ToString());
        else
            rearrangePartName.text = Utils.FindTextInDecorationsLocKit("gp" + ((int)item.rarity + 1).ToString());
        rearrangeSlot.gameObject.SetActive(true);

        buttonOpenCraftDecorationsInfo.SetActive(false);

        ShowHideCraftSlots();
    }

    /// <summary>
    /// Bounces target 10 units up and back on alternate frames for 0.2 seconds, or until a mouse
    /// press, then restores basePos.
    /// </summary>
    private IEnumerator AnimateSlot(Transform target, Vector3 basePos, float time = 0, bool b = true)
    {
        while (true)
        {
            if (time >= 0.2f || Input.GetMouseButtonDown(0))
            {
                target.localPosition = basePos;
                yield break;
            }

            if (b)
            {
                target.localPosition = new Vector3(basePos.x, basePos.y + 10, basePos.z);
            }
            else
            {
                target.localPosition = basePos;
            }

            b = !b;
            time += Time.deltaTime;
            yield return 0;
        }
    }

    /// <summary>
    /// In build mode, updates slot previews from the slotted parts. A non-general part is swapped
    /// to the front as the reference. Empty slots are blocked for all-general sets, duplicate
    /// types, another decoration's parts or mismatched general rarity; otherwise the missing parts
    /// are previewed.
    /// </summary>
    private void SetSlotsPreview()
    {
        if (slotsReadyForBuildDecoration == false)
            return;

        List<CraftDecorationPart> parts = new List<CraftDecorationPart>();

        for (int i = 0; i < 4; i++)
        {
            if (slots[i].craftPart != null)
                parts.Add(slots[i].craftPart);
        }

        // After this loop, parts[0] is the last non-general part found, or stays general if every
        // slotted part is general.
        for (int i = 0; i < parts.Count; i++)
        {
            if (parts[i].typePart != PartType.general)
            {
                CraftDecorationPart temp = null;
                temp = parts[0];
                parts[0] = parts[i];
                parts[i] = temp;
            }
        }

        if (parts.Count == 0)
        {
            UnblockSlots();
            return;
        }

        if (parts.Count == 1 && parts[0].typePart == PartType.general)
        {
            UnblockSlots();
            return;
        }

        if (parts.Count > 1 && parts[0].typePart == PartType.general)
        {
            BlockFreeSlots();
            return;
        }

        if (parts.Count > 1 && parts.FindAll(t => (parts[0].decor_id == t.decor_id) && (parts[0].typePart == t.typePart)).Count > 1)
        {
            BlockFreeSlots();
            return;
        }

        for (int i = 0; i < parts.Count; i++)
        { 
            if (parts[0].decor_id != parts[i].decor_id && parts[i].typePart != PartType.general)
            {
                BlockFreeSlots();
                return;
            }

            if (parts[0].decor_id != parts[i].decor_id && 
                parts[i].typePart == PartType.general && 
                parts[0].rarity != parts[i].rarity)
            {
                BlockFreeSlots();
                return;
            }
        }

        ShowIcons(parts);
    }

    /// <summary>
    /// Removes the slotted types from the four part types and gives each remaining type, in order,
    /// to the next empty slot as a half-transparent preview (alpha 125). For example, with
    /// firstPart and general slotted, the first two empty slots preview secondPart and thirdPart.
    /// </summary>
    private void ShowIcons(List<CraftDecorationPart> tParts)
    {
        List<PartType> availableParts = new List<PartType>() 
        {
        PartType.firstPart,
        PartType.secondPart,
        PartType.thirdPart,
        PartType.general
        };

        for (int i = 0; i < tParts.Count; i++)// Remove chosen parts from list
            availableParts.Remove(tParts[i].typePart);

        for (int i = 0; i < 4; i++)
        {
            if (slots[i].craftPart != null)
            {
                slots[i].previewIcon.gameObject.SetActive(false);

                if (slots[i].craftPart.typePart != PartType.general)
                    slots[i].slotCaption.text = Utils.FindDecorPartNameInLocKit("d" + slots[i].craftPart.decor_id + "_" + ((int)slots[i].craftPart.typePart + 1).ToString());
                else
                    slots[i].slotCaption.text = Utils.FindTextInDecorationsLocKit("gp" + ((int)tParts[0].rarity + 1).ToString());
            }
            else if (slots[i].craftPart == null && availableParts.Count > 0)
            {
                slots[i].previewIcon.gameObject.SetActive(true);
                slots[i].slotObj.GetComponent<Collider>().enabled = true;
                slots[i].previewIcon.color = new Color32(255, 255, 255, 125);
                slots[i].slotCaption.text = Utils.FindDecorPartNameInLocKit("d" + tParts[0].decor_id + "_" + ((int)availableParts[0] + 1).ToString());
                if (availableParts[0] == PartType.general)
                {
                    slots[i].slotCaption.text = Utils.FindTextInDecorationsLocKit("gp" + ((int)tParts[0].rarity + 1).ToString());
                    slots[i].previewIcon.SetSprite(((int)tParts[0].rarity).ToString());
                }
                else
                    slots[i].previewIcon.SetSprite(tParts[0].decor_id + "_" + ((int)availableParts[0] + 1) + "_" + Utils.GetSizeOfDecorPart(slots[i].previewIcon, tParts[0].decor_id, availableParts[0]));
                availableParts.Remove(availableParts[0]);
            }
        }
    }

    /// <summary>
    /// Filled slots show their part name; empty slots get the blocked icon, the cross caption and a
    /// disabled collider, so nothing more can be dropped in.
    /// </summary>
    private void BlockFreeSlots()
    {
        for (int i = 0; i < 4; i++)
            if (slots[i].craftPart != null)
            {
                slots[i].previewIcon.gameObject.SetActive(false);
                if (slots[i].craftPart.typePart != PartType.general)
                    slots[i].slotCaption.text = Utils.FindDecorPartNameInLocKit("d" + slots[i].craftPart.decor_id + "_" + ((int)slots[i].craftPart.typePart + 1));
                else
                    slots[i].slotCaption.text = Utils.FindTextInDecorationsLocKit("gp" + ((int)slots[i].craftPart.rarity + 1));
            }
            else if (slots[i].craftPart == null)
            {
                slots[i].previewIcon.gameObject.SetActive(true);
                slots[i].previewIcon.SetSprite("blocked");
                slots[i].slotObj.GetComponent<Collider>().enabled = false;
                slots[i].previewIcon.color = new Color32(255, 255, 255, 255);
                slots[i].slotCaption.text = Utils.FindTextInLocKit("menu_craft_xslot");
            }
    }

    /// <summary>
    /// Clears previews. Empty slots accept drops again, and filled slots keep their colliders off
    /// with a general-part caption for their rarity.
    /// </summary>
    private void UnblockSlots()
    {
        for (int i = 0; i < 4; i++)
        {
            if (slots[i].craftPart == null)
            {
                slots[i].previewIcon.gameObject.SetActive(false);
                slots[i].slotCaption.text = string.Empty;
                slots[i].slotObj.GetComponent<Collider>().enabled = true;
            }
            else
            {
                slots[i].previewIcon.gameObject.SetActive(false);
                slots[i].slotCaption.text = Utils.FindTextInDecorationsLocKit("gp" + ((int)slots[i].craftPart.rarity + 1));
                slots[i].slotObj.GetComponent<Collider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Every frame, colours the page price by stars affordability and shows the transmute lock
    /// overlay only while the transmute background is active and transmute is unavailable.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        int priceHard = pageOpenPrice;

        if (Utils.CheckResources(0, priceHard, 0))
        {
            buyPageMesh.color = ColorConstants.ButtonEnoughValueColor;
        }
        else
        {
            buyPageMesh.color = ColorConstants.ButtonNotEnoughValueColor;
        }

        if(TransmuteBackgroundDecor.activeInHierarchy)
        {
            LockedTransmute.SetActive(!(bool)GlobalVars.Instance.IsTransmuteAvailable);
            return;
        }
        
        LockedTransmute.SetActive(false);
           
    }

    /// <summary>
    /// Returns the index of the first page whose object list contains obj, or gridPages.Count when
    /// none does; with 3 pages a missing object gives 3.
    /// </summary>
    public int GetPageIndex(GridObject obj)
    {
        int ret = 0;
        for (ret = 0; ret < grid.gridPages.Count; ret++)
            if (grid.gridPages[ret].objects.Find(t => t == obj))
                break;

        return ret;
    }

    /// <summary>
    /// Hides the craft slots and result preview while a rearrange part is pending, and shows them
    /// otherwise.
    /// </summary>
    private void ShowHideCraftSlots()
    {
        if (rearrangePart != null)
        {
            resultDecorName.gameObject.SetActive(false);
            resultDecor.transform.parent.gameObject.SetActive(false);
            slots.ForEach(t => t.slotObj.gameObject.SetActive(false));
        }
        else
        {
            resultDecorName.gameObject.SetActive(true);
            resultDecor.transform.parent.gameObject.SetActive(true);
            slots.ForEach(t => t.slotObj.gameObject.SetActive(true));
        }
    }

    /// <summary>
    /// Reopens the dialog in build mode on page 0, then runs the same fill logic as the auto-craft
    /// tap for the given decoration. CloseMenu first moves any slotted parts back to the grid.
    /// </summary>
    public void DoAutoCraft(int decorationId)
    {
        CloseMenu();
        ShowMenu(null, 0);
        GlobalVars.Instance.popUpCraftDecorationsInfo.gameObject.SetActive(false);
        List<int> decorIds = new List<int>();

        decorIds.Add(decorationId);

        // With one id in the list there is always exactly one group, so this branch always runs.
        if (decorIds.GroupBy(t => t).Count() == 1)
        {
            bool isMixedSetWithGeneralPartOnly = false;
            if (decorIds.Count == 1)
            {
                foreach (var currSlot in slots)
                { 
                    if ((currSlot.craftPart != null) && (currSlot.craftPart.typePart == PartType.general))
                    {
                        isMixedSetWithGeneralPartOnly = true;
                    }
                }
            }
            if (isMixedSetWithGeneralPartOnly)
                return;

            int decorId = decorIds[0];

            var startTypePartsList = Enum.GetValues(typeof(PartType)).Cast<PartType>().ToList();

            foreach (var currSlot in slots)
            {
                if (currSlot.craftPart != null)
                {                      
                    Debug.Log("Type part already in slot: " + currSlot.craftPart.typePart);
                    startTypePartsList.Remove(currSlot.craftPart.typePart);
                }
            }
            RarityLevel decorRarity = GlobalVars.Instance.decorParams.First((t) => (int)t.decorId == decorId).rarity;


            foreach (var currPartType in startTypePartsList)
            {
                CraftDecorationPart part = null;

                if (currPartType != PartType.general)
                {
                    part = GlobalVars.Instance.inventory.GetCraftDecorationParts().FirstOrDefault((t) => t.decor_id == decorId && t.typePart == currPartType);
                }
                else
                {
                    part = GlobalVars.Instance.inventory.GetCraftDecorationParts().FirstOrDefault((t) => (t.rarity == decorRarity) && (t.typePart == currPartType));
                }

                if (part != null)
                {
                    Debug.Log("Type part was just found in invetory = " + currPartType);
                    CraftSlot emptySlot = slots.FirstOrDefault((t) => (t.craftPart == null));
                    if (emptySlot != null)
                    {
                        movingObj = part;
                        gridObj = part.gridObj;
                        gridObj.gameObject.SetActive(true);
                        grid.RemoveObject(part.gridObj);                            
                        TryToPutInSlot(emptySlot.slotObj, true);
                    }
                }
            }
        }       
    }

    /// <summary>
    /// Stops this component's coroutines when the application quits.
    /// </summary>
    void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
}
