/*
 * Shows the upgrade offer for one building and starts the upgrade when it is accepted. SetParams
 * fills the header, time, cost and preview sprite from the building's next-level row in the
 * balance table. It then shows either the accept button or a reason text, and spawns cards for
 * what the upgrade unlocks. SetParamsForNotEnough opens the popup with only a warning panel
 * instead. The next-level values are cached in tempParams: Update uses them to color the cost each
 * frame, and PrepareForStartBuild uses them to charge money and start the build. Cards are kept in
 * items and destroyed at the start of each fill, so reopening the popup does not stack them.
 */
using System.Collections.Generic;
using System.Linq;
using static Constants;
using UnityEngine;

public class PopUpUpgradeBuilding : PopUpBase
{
    /// <summary>
    /// Stats of the next level (time, cost, level, type, builders fixed at 1). SetPreviewPart
    /// rebuilds it, and Update and PrepareForStartBuild read it; until SetParams runs it is a
    /// default instance.
    /// </summary>
    public BuildLvlParams tempParams = new BuildLvlParams();
    public TapOnElement acceptButton;
    public TapOnElement speedUpButton;
    public GameObject closeButton;
    public tk2dSprite previewIcon;
    public tk2dTextMesh headerMesh;
    public tk2dTextMesh timeMesh;
    public tk2dTextMesh costMesh;
    public tk2dSprite buildersCountMesh;
    public tk2dUIScrollableArea cardsScrollArea;
    public GameObject upgradeBuildingCardPrefab;
    public GameObject upgradeVfxCardPrefab;
    public GameObject upgradeGenreCardPrefab;
    public GameObject upgradeResearchPrefab;
    public GameObject coinsIcon;
    public GameObject dollarsIcon;
    /// <summary>
    /// Building being offered for upgrade; assigned in SetParams before any preview code runs,
    /// because all of that code reads it.
    /// </summary>
    public Construct building;

    /// <summary>
    /// Root of the normal offer layout; hidden when SetParamsForNotEnough shows one of the warning
    /// panels below instead.
    /// </summary>
    public GameObject usual;
    public GameObject notEnough;
    public tk2dTextMesh notEnoughMesh;

    public GameObject cantUpgradeMainOffice;
    public tk2dTextMesh cantUpgradeMainOfficeText;

    public GameObject cantUpgradeOthers;
    public tk2dTextMesh cantUpgradeOthersText;

    public GameObject cantUpgradeFullUpgraded;
    
    /// <summary>
    /// Result of the latest free-builder lookup; null means no builder was free at that moment.
    /// </summary>
    private Builder builder;
    /// <summary>
    /// Cards spawned for the current building; destroyed and cleared at the start of each SetParams
    /// and SetParamsForNotEnough call.
    /// </summary>
    private List<GameObject> items = new List<GameObject>();
    public PaginationController pagination;

    public tk2dTextMesh trailerUpgradeText;
    public tk2dTextMesh academyUpgradeText;
    public tk2dTextMesh guildOfficeUpgradeText;
    

    public tk2dTextMesh expTextMesh;
    public tk2dTextMesh CantUpgradeText;

    private void Start()
    {
      
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // SetParams re-enables pagination as its last step, so pagination only runs while the
        // popup is open.
        pagination.enabled = false;
    }


    #region touch
    

    protected override void CheckTap(GameObject g)
    {
        // While any warning panel is up, any tap closes the popup and hides all four panels; the
        // close and accept checks below still run for the same tap.
        if (notEnough.activeSelf || cantUpgradeOthers.activeSelf || cantUpgradeMainOffice.activeSelf || cantUpgradeFullUpgraded.activeSelf)
        {
            CloseMenu();
            cantUpgradeOthers.SetActive(false);
            cantUpgradeMainOffice.SetActive(false);
            cantUpgradeFullUpgraded.SetActive(false);
            notEnough.SetActive(false);
        }

        // Tapping the close button or the backdrop object named shadow closes the popup without
        // charging anything.
        if (g == closeButton || g.name == "shadow")
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
        else if (g == acceptButton.gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // May charge and start the upgrade, or open the builders-busy or buy menu instead.
            PrepareForStartBuild();

            // The speed-up tutorial trigger fires only once: after an accept on a main office
            // whose buildingLvl reads Level_3, while the tutorial overlay is not active in the
            // hierarchy. The shown flag is saved immediately.
            if (building.type == BuildingType.office && building.buildingLvl == BuildingOfficeLevel.Level_3)
            {
                if (!GameUIManager.tutorialController.gameObject.activeInHierarchy)
                {
                    if (!GameUIManager.tutorialController.SpeedUpActionTriggerShowed)
                    {
                        GameUIManager.tutorialController.StartNextQuest("Trigger SpeedUp Action");
                        GameUIManager.tutorialController.SpeedUpActionTriggerShowed = true;
                        NewSaveManager.SaveGameInfosByEvents();
                    }
                }
            }
            
        }
    }
    #endregion

    #region preparing

    /// <summary>
    /// Opens the popup in warning-only mode with the normal layout hidden, picking one of three
    /// panels from the next-level row. Example: a non-office building whose next level needs main
    /// office level 3 shows the others panel with %lvl_mo% replaced by 3.
    /// </summary>
    public void SetParamsForNotEnough(Construct c, BuildingType b)
    {
        foreach (var t in items)
        {
            Destroy(t);
        }
        items.Clear();

        gameObject.SetActive(true);
        usual.SetActive(false);


        GlobalVars.Instance.cameraStates = CameraStates.menu;

        // Null when the table has no row for the next level, which this method treats as fully
        // upgraded.
        BuildingParams p = GlobalVars.Instance.buildingBalanceParams.FirstOrDefault(t => t.Type == c.type && t.Level == c.buildingLvl + 1);

        if(p == null)
        {
            cantUpgradeFullUpgraded.SetActive(true);
        }
        else if (c.type != BuildingType.office)
        {
            cantUpgradeOthers.SetActive(true);

            GetTextFromFile textFromFile = cantUpgradeOthersText.GetComponent<GetTextFromFile>();
            // Reloads the localized template before substituting, so the placeholder is present
            // again even if an earlier call already replaced it.
            textFromFile.UpdateText();

            cantUpgradeOthersText.text = cantUpgradeOthersText.text.Replace("%lvl_mo%", p.MainOfficeLevel.ToString());
        }
        else
        {
            cantUpgradeMainOffice.SetActive(true);
            // The main office panel shows the row's MainOfficeLevel plus one as a bare number.
            cantUpgradeMainOfficeText.text = ((int)p.MainOfficeLevel + 1).ToString();

		}
    }


    /// <summary>
    /// Opens the normal offer for building c. It shows the one-time upgrade tutorial trigger,
    /// clears old cards and warning panels, then either enables the accept button or explains why
    /// the next level is unavailable. Last, it fills the preview and the unlock cards for the
    /// building type.
    /// </summary>
    public void SetParams(Construct c, BuildingType bType)
    {
        if (!GameUIManager.tutorialController.BuildingUpgdareTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Building Upgrade");
            GameUIManager.tutorialController.BuildingUpgdareTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents();
        }
        foreach (var t in items)
        {
            Destroy(t);
        }
        items.Clear();

        gameObject.SetActive(true);
        notEnough.SetActive(false);
        cantUpgradeOthers.SetActive(false);
        cantUpgradeMainOffice.SetActive(false);
        cantUpgradeFullUpgraded.SetActive(false);
        usual.SetActive(true);

        CantUpgradeText.gameObject.SetActive(false);
        acceptButton.gameObject.SetActive(false);

        // Availability is checked with bType and the next level; on failure the accept button
        // stays hidden and CantUpgradeText shows the reason.
        if (!CheckAvailability.ToBuild(bType ,(int)c.buildingLvl + 1))
        {
            if (bType == BuildingType.office)
            {
                // For the main office the blocker is studio level: the first studio row that
                // unlocks the next main office level supplies the level to show. No such row means
                // the max-upgrade text is shown.
                StudioExpParams sP = GlobalVars.Instance.studioExpBalanceParams.FirstOrDefault(t => t.UnlockMainOfficeLvl == GlobalVars.Instance.MainOfficeLevel + 1);
                if (sP != null)
                {
                    CantUpgradeText.text = Utils.FindTextInLocKit("menu_upgrade_unavailable_btn_mainOffice", 0);
                    CantUpgradeText.text = CantUpgradeText.text.Replace("%StudioOfficeLvlUpgrade%", sP.StudioLevel.ToString());
                }
                else
                {
                    CantUpgradeText.text = Utils.FindTextInLocKit("menu_upgrade_maxupgrade_btn", 0);
                }
            }
            else
            {
                // Other buildings are gated by the main office level named in their own next-level
                // row; no row means the max-upgrade text is shown.
                BuildingParams p = GlobalVars.Instance.buildingBalanceParams.FirstOrDefault(t => t.Type == bType && t.Level == (int)c.buildingLvl + 1);

                if (p != null)
                {
                    CantUpgradeText.text = Utils.FindTextInLocKit("menu_upgrade_unavailable_btn", 0);
                    CantUpgradeText.text = CantUpgradeText.text.Replace("%mainOfficeLvlUpgrade%", p.MainOfficeLevel.ToString());
                }
                else
                {
					CantUpgradeText.text = Utils.FindTextInLocKit("menu_upgrade_maxupgrade_btn", 0);
                }
            }
            CantUpgradeText.gameObject.SetActive(true);

        }
        else
        {
            acceptButton.gameObject.SetActive(true);
        }

        GlobalVars.Instance.cameraStates = CameraStates.menu;

        buildersCountMesh.gameObject.SetActive(true);
        // Reparenting puts the cost label under the accept button, so it hides and shows together
        // with that button.
        costMesh.transform.parent = acceptButton.transform;

        // Must be assigned before SetPreviewPart and the switch below, which read building rather
        // than c.
        building = c;

        coinsIcon.SetActive(true);
        dollarsIcon.SetActive(false);

        SetPreviewPart();
        trailerUpgradeText.gameObject.SetActive(false);
        academyUpgradeText.gameObject.SetActive(false);
        guildOfficeUpgradeText.gameObject.SetActive(false);

        // Each building type gets its own unlock content; types that show only a description text
        // set ContentLength to 0.
        switch (building.type)
        {
            case BuildingType.office:
                SetBuildingsUpgradeCards();
                break;
            case BuildingType.postproduction:
                SetVFXPreviews();
                break;
            case BuildingType.scriptWrittersOffice:
                SetGenrePreviews();
                break;
            case BuildingType.researchLab:
                SetResearchLabPreviews();
                break;
            case BuildingType.trailer:
                cardsScrollArea.ContentLength = 0;
                trailerUpgradeText.gameObject.SetActive(true);
                break;
            case BuildingType.academy:
                cardsScrollArea.ContentLength = 0;

                academyUpgradeText.text = Utils.FindTextInLocKit("academy_upgrade_descr", 0);
                // Fills %charlvl% with CharLvl from the last training row whose AcademyLvlReq
                // equals the current building level; the table must hold such a row.
                academyUpgradeText.text = academyUpgradeText.text.Replace("%charlvl%", GlobalVars.Instance.trainingParams.FindLast(t=>t.AcademyLvlReq == building.buildingLvl).CharLvl.ToString());

                academyUpgradeText.gameObject.SetActive(true);
                break;
            case BuildingType.guildOffice:
                cardsScrollArea.ContentLength = 0;

                guildOfficeUpgradeText.text = Utils.FindTextInLocKit("academy_upgrade_descr", 0);
                guildOfficeUpgradeText.text = guildOfficeUpgradeText.text.Replace("%charlvl%", GlobalVars.Instance.trainingParams.FindLast(t => t.AcademyLvlReq == building.buildingLvl).CharLvl.ToString());

                guildOfficeUpgradeText.gameObject.SetActive(true);
                break;
        }

        // Re-enabled here because OnDisable turns pagination off each time the popup closes.
        pagination.enabled = true;
    }

    /// <summary>
    /// Finds the balance row for the next level, then sets the preview sprite and header. It caches
    /// the row's values in tempParams and tints the builder icon by whether a builder is free.
    /// </summary>
    private void SetPreviewPart()
    {
        int i = 0;

        // Keeps the index of the last row matching both type and next level; with no match i stays
        // 0 and the first table row is used.
        for (int j = 0; j < GlobalVars.Instance.buildingBalanceParams.Count; j++)
        {
            if (building.type == GlobalVars.Instance.buildingBalanceParams[j].Type)
            {
                if (building.buildingLvl + 1 == GlobalVars.Instance.buildingBalanceParams[j].Level)
                {
                    i = j;
                }
            }
        }


        string name = string.Empty;
        string spriteName = string.Empty;
        switch (building.type)
        {
            case BuildingType.postproduction:
                name = "menu_store_fxoffice";
                spriteName = "vfx_";
                break;
            case BuildingType.scriptWrittersOffice:
                name = "menu_store_scenariooffice";
                spriteName = "sw_";
                break;
            case BuildingType.office:
                name = "menu_store_mainoffice";
                spriteName = "mo_";
                break;
            case BuildingType.researchLab:
                name = "menu_store_researchlab";
                spriteName = "l_";
                break;
            case BuildingType.trailer:
                name = "menu_store_trailer";
                spriteName = "t_";
                break;
            case BuildingType.academy:
                name = "menu_store_academy";
                spriteName = "a_";
                break;
            case BuildingType.guildOffice:
                name = "menu_store_guild";
                spriteName = "go_";
                break;
        }

        // The sprite name is the prefix, then the next level, then _p; for example, a main office
        // at level 2 gives mo_3_p.
        spriteName += ((int) building.buildingLvl + 1).ToString() + "_p";
        
        previewIcon.SetSprite(spriteName);

        BuildingParams param = GlobalVars.Instance.buildingBalanceParams[i];

        tempParams = new BuildLvlParams
                         {
                             buildersCount = 1,
                             time = param.TimeInSeconds,
                             lvl = param.Level,
                             cost = param.Price,
                             type = param.Type
                         };

        // A null builder only tints the builder icon red here; PrepareForStartBuild looks for a
        // free builder again on accept.
        builder = Utils.GetFreeBuilder();

        string headerText =
            Utils.FindTextInLocKit("menu_upgrade_level", 0).Replace("%buildingname%", Utils.FindTextInLocKit(name, 0)).Replace("%upgradelevel%",
                ((int) building.buildingLvl + 1).ToString());

        SetBasicTextMeshes(headerText, (int) tempParams.time, (int) tempParams.cost,
                           builder != null ? Color.white : Color.red);
    }

    /// <summary>
    /// Spawns one building card for each balance row whose MainOfficeLevel equals the next main
    /// office level, laid out left to right.
    /// </summary>
    private void SetBuildingsUpgradeCards()
    {
        int i = 0;
        foreach (BuildingParams parameter in GlobalVars.Instance.buildingBalanceParams)
        {
            if ((int)parameter.MainOfficeLevel == (int)building.buildingLvl + 1)
            {
                GameObject card = Instantiate(upgradeBuildingCardPrefab);

                card.transform.parent = cardsScrollArea.contentContainer.transform;
                // Cards sit 200 units apart, starting at x = -100: the first is at -100, the
                // second at 100, the third at 300.
                card.transform.localPosition = new Vector3(i * 200 - 100, 0, 0);
                card.transform.localScale = Vector3.one;
                i++;

                card.GetComponent<UpgradeCard>().SetParamsForBuilding(parameter.Type, (int) parameter.Level);

                Utils.SetLayer(card, gameObject.layer);
                items.Add(card);
            }
        }

        // Content length allows 400 units per pair of cards, rounded up. Three cards give
        // ((3+1)/2)*400-1 = 799, the same as four; zero cards give -1.
        if (i%2 == 0)
        {
            cardsScrollArea.ContentLength = (i/2)*400 - 1;
        }
        else if (i%2 != 0)
        {
            cardsScrollArea.ContentLength = ((i + 1)/2)*400 - 1;
        }
    }

    /// <summary>
    /// Spawns one VFX card per row whose Id equals the next building level, with the same spacing
    /// and length rule as the building cards.
    /// </summary>
    private void SetVFXPreviews()
    {
        int i = 0;
        for (int j=0; j< GlobalVars.Instance.vfxBalanceParams.Count; j++)
        {
            if ((int)GlobalVars.Instance.vfxBalanceParams[j].Id == (int)building.buildingLvl + 1)
            {
                
                GameObject card = Instantiate(upgradeVfxCardPrefab);

                card.transform.parent = cardsScrollArea.contentContainer.transform;
                card.transform.localPosition = new Vector3(i*200 - 100, 0, 0);
                card.transform.localScale = Vector3.one;
                i++;

                card.GetComponent<UpgradeCard>().SetParamsForVFX((int)GlobalVars.Instance.vfxBalanceParams[j].Id);

                Utils.SetLayer(card, gameObject.layer);
                items.Add(card);
            }
        }

        if (i % 2 == 0)
        {
            cardsScrollArea.ContentLength = (i / 2) * 400 - 1;
        }
        else if (i % 2 != 0)
        {
            cardsScrollArea.ContentLength = ((i + 1) / 2) * 400 - 1;
        }
    }

    /// <summary>
    /// Spawns research cards for rows whose LvlLab equals the next lab level, skipping Ids 10
    /// through 34. Spacing and length follow the building cards.
    /// </summary>
    private void SetResearchLabPreviews()
    {
        int i = 0;

        for (int j = 0; j<GlobalVars.Instance.scienceBalanceParams.Count; j++)
        {
            if ((int)GlobalVars.Instance.scienceBalanceParams[j].LvlLab == (int)building.buildingLvl + 1)
            {
               
                if ((int)GlobalVars.Instance.scienceBalanceParams[j].Id < 10 || (int)GlobalVars.Instance.scienceBalanceParams[j].Id > 34)
                {
                    GameObject card = Instantiate(upgradeResearchPrefab);

                    card.transform.parent = cardsScrollArea.contentContainer.transform;
                    card.transform.localPosition = new Vector3(i*200 - 100, 0, 0);
                    card.transform.localScale = Vector3.one;
                    i++;

                    card.GetComponent<UpgradeCard>().SetParamsForResearchLab((int) GlobalVars.Instance.scienceBalanceParams[j].Id);

                    Utils.SetLayer(card, gameObject.layer);
                    items.Add(card);
                }
            }
        }

        if (i % 2 == 0)
        {
            cardsScrollArea.ContentLength = (i / 2) * 400 - 1;
        }
        else if (i % 2 != 0)
        {
            cardsScrollArea.ContentLength = ((i + 1) / 2) * 400 - 1;
        }
    }

    /// <summary>
    /// Shows a single genre card for the next scriptwriter office level, centered at x = 0. With
    /// one card i is 1, so ContentLength is 201.
    /// </summary>
    private void SetGenrePreviews()
    {
        int i = 0;

        GameObject card = Instantiate(upgradeGenreCardPrefab);

        card.transform.parent = cardsScrollArea.contentContainer.transform;
        card.transform.localPosition = new Vector3(0, 0, 0);
        card.transform.localScale = Vector3.one;
        i++;

        card.GetComponent<UpgradeCard>().SetParamsForScripters((int)building.buildingLvl + 1);

        items.Add(card);

        if (i == 1)
        {
            cardsScrollArea.ContentLength = 201;
        }
        else
        {
            cardsScrollArea.ContentLength = (i - 1) * 400 - 199;
        }

        Utils.SetLayer(card, gameObject.layer);
    }

    #endregion

    #region helpers

    /// <summary>
    /// Writes the header, the formatted duration and the space-grouped cost, and tints the builder
    /// icon with color.
    /// </summary>
    private void SetBasicTextMeshes(string headerText, int time, int cost, Color color)
    {
        headerMesh.text = headerText;
        timeMesh.text = Utils.FormatIntToUsualTimeString(time);
        costMesh.text = Utils.ToNumberWithSpaces(cost.ToString());
        buildersCountMesh.color = color;
    }

    #endregion

    #region action

    /// <summary>
    /// Runs on accept. With a free builder and enough money, it deducts tempParams.cost and starts
    /// the build with the cached time and builder count. It then logs analytics, returns the camera
    /// to normal and hides the popup. If money is short, the money check opens the buy menu and
    /// nothing is charged; if no builder is free, the builders-busy popup opens.
    /// </summary>
    private void PrepareForStartBuild()
    {
        builder = Utils.GetFreeBuilder();

        if (CanBuild(tempParams.buildersCount))
        {
            if (Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(tempParams.cost, acceptButton.gameObject))
            {
                // Money is deducted before StartBuildNewOffice runs.
                Utils.ChangeMoney(-tempParams.cost);
                building.StartBuildNewOffice(tempParams.time, tempParams.buildersCount, tempParams.cost, tempParams.time, 0);

                AnalyticsManager.Instance.StartBuildingUpgrading(tempParams.cost, building.type.ToString(), building.Id, (int)building.buildingLvl);

                GlobalVars.Instance.cameraStates = CameraStates.normal;
                gameObject.SetActive(false);
            }
        }
        else
        {
            GlobalVars.Instance.popUpBuildersBusy.ShowMenu();
        }
    }

    /// <summary>
    /// Returns true only when Utils.GetFreeBuilder returns a builder.
    /// </summary>
    private bool CanBuild(int workersCount)
    {
        if (Utils.GetFreeBuilder() == null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    #endregion

    /// <summary>
    /// Recolors the cost every frame so it follows balance changes while the popup is open; only
    /// the cost is checked, with zero for the other two resources.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (Utils.CheckResources(tempParams.cost, 0, 0))
        {
            costMesh.color = ColorConstants.ButtonEnoughValueColor;
        }
        else
        {
            costMesh.color = ColorConstants.ButtonNotEnoughValueColor;
        }
    }
}
