/*
 * Drives the game end to end through a GameRun: each test starts a returning player from a save,
 * which a callback may edit first, then sends taps and long taps through the Messenger as input
 * would, steps frames, and checks the UI, the GlobalVars state and the save the server holds. The
 * helpers build on each other: OpenBuildCard opens the shop's build tab, BuyAndPlace buys from it
 * and drops the building at an x, FinishConstruction waits for the check mark and taps it, and
 * SavedBuilding and SavedAs read the account's saved JSON back. Save checks poll with RunUntil
 * instead of reading at once. Tests in the xUnit "Game" collection never run in parallel with each
 * other, so they can share the GlobalVars singleton.
 */
using System;
using System.Linq;
using Assets.Game.scripts;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The studio's buildings: buying and placing, builders, upgrades, speed-ups, picking a free office,
// the main office, moving, and the studio's level-up.
[Collection("Game")]
public class BuildingTests
{
    /// <summary>
    /// Sends the same "Tap on target" message that a real tap sends, so every listener for that
    /// message reacts as it would in play.
    /// </summary>
    private static void Tap(GameObject button)
    {
        Messenger<GameObject>.Broadcast("Tap on target", button);
    }

    /// <summary>
    /// The main office menu is reached through the MarketingOfficeStage on the office's first level
    /// stage. It is read from there even after the office has risen a level and a later stage is
    /// the one shown.
    /// </summary>
    private static PopUpMainOffice MainOfficeMenu()
    {
        return GlobalVars.Instance.mainOffice.buildingLvls[0].GetComponent<MarketingOfficeStage>().popUpMainOffice;
    }

    /// <summary>
    /// Appends one building to the save before it is loaded. Every value is written as a quoted
    /// string. A timeToBuild above zero marks the building as under construction, and because
    /// fullTimeToBuild is set to the same value, its timer starts full.
    /// </summary>
    private static void AddBuilding(JSONNode save, int id, BuildingType type, int level, float x, float timeToBuild = 0f)
    {
        // For example, id 20, a trailer, level 0, x -700 and a timeToBuild of 1 give a building
        // that is under construction with a timeToBuild and fullTimeToBuild of 1.
        save["buildings"].AsArray.Add(JSON.Parse("{\"id\":\"" + id + "\",\"type\":\"" + type + "\",\"level\":\"" + level + "\",\"x\":\"" + x +
            "\",\"y\":\"0\",\"z\":\"0\",\"underConstruction\":\"" + (timeToBuild > 0f ? "true" : "false") + "\",\"timeToBuild\":\"" + timeToBuild +
            "\",\"fullTimeToBuild\":\"" + timeToBuild + "\",\"trailerSlots\":\"1\"}"));
    }

    /// <summary>
    /// Returns the first saved building of the type, or null if there is none.
    /// </summary>
    private static JSONNode SavedBuilding(GameRun run, BuildingType type)
    {
        // Single throws unless the server holds exactly one account. The save is parsed again on
        // every call, so each call sees the latest upload.
        return JSON.Parse(run.Server.Accounts.Values.Single().Save)["buildings"].AsArray.FirstOrDefault(t => t["type"].Value == type.ToString());
    }

    /// <summary>
    /// Returns false while nothing of the type has been saved yet, which lets RunUntil keep waiting
    /// instead of failing.
    /// </summary>
    private static bool SavedAs(GameRun run, BuildingType type, int level, bool underConstruction)
    {
        JSONNode building = SavedBuilding(run, type);
        // underConstruction is compared as a string because AddBuilding, and the saves read here,
        // store it as "true" or "false".
        return building != null && building["level"].AsInt == level && building["underConstruction"].Value == (underConstruction ? "true" : "false");
    }

    // The build button, the shop's build tab, and the card of the type.
    private static PopUpShopElement OpenBuildCard(GameRun run, BuildingType type)
    {
        // The shop opens from the build button. The build tab is then given thirty frames before
        // its cards are read.
        Tap(GlobalVars.Instance.menuController.buttonBuildWeb);
        run.RunFrames(5);
        Tap(GlobalVars.Instance.popUpShop.tabBuild);
        run.RunFrames(30);
        // Single throws if the tab has no card of the type or has more than one.
        return GlobalVars.Instance.popUpShop.BuildingsShopElementsList.Single(t => t.buildingType == type);
    }

    // Buys a building of the type in the shop and places it at x.
    private static Construct BuyAndPlace(GameRun run, BuildingType type, float x)
    {
        // Returns the newest construct of the type, because Last picks the most recent entry in
        // allConstructs.
        Tap(OpenBuildCard(run, type).buyButton);
        run.RunFrames(5);
        GameObject placing = GlobalVars.Instance.popUpShop.placeBuilding;
        // Moves the placement ghost, then waits five frames before accepting it. The test below
        // shows the slot colour has turned green by that time.
        placing.transform.position = new Vector3(x, 0f, 0f);
        run.RunFrames(5);
        Tap(placing.GetComponent<PlaceBuilding>().acceptButton);
        run.RunFrames(5);
        return GlobalVars.Instance.allConstructs.Last(t => t.type == type);
    }

    /// <summary>
    /// The check mark shows once the build time has run out. Tapping it is what completes the work,
    /// and a zero timer alone does not.
    /// </summary>
    private static void FinishConstruction(GameRun run, Construct building)
    {
        // RunUntil returns false if the check mark has not appeared within its limit of 60, and
        // the assert then fails.
        Assert.True(run.RunUntil(() => building.checkMark.activeInHierarchy, 60));
        Tap(building.checkMark);
        run.RunFrames(5);
    }

    [Fact]
    public void ABuildingBoughtInTheShopIsPlacedOnFreeGroundAndBuiltWhenItsTimeIsUp()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            PopUpShop shop = g.popUpShop;

            PopUpShopElement card = OpenBuildCard(run, BuildingType.trailer);
            // The price text keeps a trailing space. The count reads as buildings of the type
            // owned over the number allowed.
            Assert.Equal("800 ", card.priceText.text);
            Assert.Equal("0 / 1", card.countText.text);
            Tap(card.buyButton);
            run.RunFrames(5);
            GameObject placing = shop.placeBuilding;
            PlaceBuilding place = placing.GetComponent<PlaceBuilding>();
            Assert.True(placing.activeSelf);
            Assert.False(shop.gameObject.activeSelf);

            // The view is on the main office: the spot is taken, the slot is red and nothing is placed.
            BuildSlotController slot = placing.GetComponentInChildren<BuildSlotController>();
            // At the start the ghost sits over the main office, so the slot is red and accepting
            // it charges nothing and places nothing.
            Assert.True(slot.red.enabled);
            Tap(place.acceptButton);
            run.RunFrames(5);
            // Money is still the starting 5000.
            Assert.Equal(5000, (int)g.money);
            Assert.DoesNotContain(g.allConstructs, t => t.type == BuildingType.trailer);

            // Dragged to free ground, it turns green and is placed there, and a builder starts on it.
            placing.transform.position = new Vector3(-700f, 0f, 0f);
            run.RunFrames(5);
            Assert.True(slot.green.enabled);
            Assert.False(slot.red.enabled);
            Tap(place.acceptButton);
            run.RunFrames(5);
            Assert.False(placing.activeSelf);
            // 5000 minus the trailer's 800 leaves 4200.
            Assert.Equal(4200, (int)g.money);
            Construct trailer = g.allConstructs.Single(t => t.type == BuildingType.trailer);
            Assert.Equal(Construct.States.underConstruction, trailer.state);
            Assert.Equal(-700f, trailer.transform.position.x);
            Assert.True(trailer.underConstruction.activeSelf);
            Assert.True(trailer.timer.activeSelf);
            // The single builder is now busy, so no builder is free until the work is finished.
            Assert.Null(Utils.GetFreeBuilder());
            // The save first records the trailer at level 0, still under construction.
            Assert.True(run.RunUntil(() => SavedAs(run, BuildingType.trailer, 0, true)));

            FinishConstruction(run, trailer);
            Assert.Equal(Construct.States.builded, trailer.state);
            // Finishing raises the trailer from level 0 to level 1 and shows its first stage.
            Assert.Equal(1, (int)trailer.buildingLvl);
            Assert.True(trailer.buildingLvls[0].activeSelf);
            Assert.False(trailer.underConstruction.activeSelf);
            // Finishing the work also frees the builder again.
            Assert.NotNull(Utils.GetFreeBuilder());
            Assert.True(run.RunUntil(() => SavedAs(run, BuildingType.trailer, 1, false)));
        }
    }

    [Fact]
    public void WithTheBuilderBusyTheBuildersMenuPaysStarsToFinishTheSoonestConstruction()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            Construct trailer = BuyAndPlace(run, BuildingType.trailer, -700f);

            // The only builder works on the trailer, so buying another building opens the builders' menu.
            Tap(OpenBuildCard(run, BuildingType.scriptWrittersOffice).buyButton);
            run.RunFrames(5);
            Assert.True(g.popUpBuildersBusy.gameObject.activeSelf);
            Assert.False(g.popUpShop.placeBuilding.activeSelf);
            // Nothing is charged for the office that could not be started: money stays 4200.
            Assert.Equal(4200, (int)g.money);
            // The builders menu offers to finish the trailer's work for one star.
            Assert.Equal("1 ", g.popUpBuildersBusy.PriceText.text);

            Tap(g.popUpBuildersBusy.OkButton);
            run.RunFrames(5);
            Assert.False(g.popUpBuildersBusy.gameObject.activeSelf);
            // One star is spent, leaving 29. The trailer is finished at once, without the
            // check-mark tap.
            Assert.Equal(29, (int)g.popcorn);
            Assert.Equal(Construct.States.builded, trailer.state);
            Assert.Equal(1, (int)trailer.buildingLvl);
            Assert.NotNull(Utils.GetFreeBuilder());
            // The second argument is the saved trailer JSON, shown in the failure message. The ?.
            // keeps the message null when nothing is saved yet.
            Assert.True(run.RunUntil(() => SavedAs(run, BuildingType.trailer, 1, false)), SavedBuilding(run, BuildingType.trailer)?.ToString());
        }
    }

    [Fact]
    public void ShortOfMoneyTheShopOpensTheBuyMenuAndChargesNothing()
    {
        using (var run = new GameRun())
        {
            // The callback edits the save before it loads, so the studio starts with 300, below
            // the trailer's price of 800.
            run.StartReturning(save => save["studio"]["money"] = new JSONData("300"));
            GlobalVars g = GlobalVars.Instance;

            Tap(OpenBuildCard(run, BuildingType.trailer).buyButton);
            run.RunFrames(5);
            Assert.True(g.popUpNeedMoreMoney.gameObject.activeSelf);
            Assert.False(g.popUpShop.placeBuilding.activeSelf);
            // The buy menu opens instead of placement, and the 300 is left untouched.
            Assert.Equal(300, (int)g.money);
        }
    }

    [Fact]
    public void TheBuildCardsOfBuildingsAtTheirLimitOrAboveTheMainOfficeAreLocked()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();

            PopUpShopElement hangar = OpenBuildCard(run, BuildingType.hangar);
            // The studio already owns the one hangar it may have, so that card is locked and has
            // no buy button.
            Assert.Equal("1 / 1", hangar.countText.text);
            Assert.False(hangar.buyButton.activeSelf);
            Assert.True(hangar.lockedPart.activeSelf);
            // These cards are read from the same list without reopening the shop.
            PopUpShopElement lab = GlobalVars.Instance.popUpShop.BuildingsShopElementsList.Single(t => t.buildingType == BuildingType.researchLab);
            // At main office level 1, no research lab is allowed, so its card reads 0 / 0 and is
            // locked.
            Assert.Equal("0 / 0", lab.countText.text);
            Assert.True(lab.lockedPart.activeSelf);
            PopUpShopElement office = GlobalVars.Instance.popUpShop.BuildingsShopElementsList.Single(t => t.buildingType == BuildingType.scriptWrittersOffice);
            Assert.True(office.buyButton.activeSelf);
            Assert.False(office.lockedPart.activeSelf);
        }
    }

    [Fact]
    public void AFinishedBuildingShowsTheUpgradeArrowsOfTheBuildingsWhoseNextLevelIsOpen()
    {
        using (var run = new GameRun())
        {
            // The trailer is loaded already under construction with a timeToBuild of 1, so it
            // finishes soon after the start.
            run.StartReturning(save => AddBuilding(save, 20, BuildingType.trailer, 0, -700f, 1f));
            GlobalVars g = GlobalVars.Instance;
            Construct trailer = g.allConstructs.Single(t => t.type == BuildingType.trailer);
            // An arrow counts as shown when the renderer of the building's
            // BuildingUpgradeAvailabilityListener child is enabled.
            Func<Construct, bool> arrowShown = c => c.GetComponentInChildren<BuildingUpgradeAvailabilityListener>().GetComponent<Renderer>().enabled;
            // Before the trailer is finished, the main office shows no arrow.
            Assert.False(arrowShown(g.mainOffice));

            FinishConstruction(run, trailer);
            // The main office's level 2 is open; the trailer's and the hangar's next levels need a higher main office.
            Assert.True(arrowShown(g.mainOffice));
            // The arrow agrees with the office's own AnyUpgradeActionIsAvailable.
            Assert.True(g.mainOffice.AnyUpgradeActionIsAvailable);
            Assert.False(arrowShown(trailer));
            Assert.False(arrowShown(g.allConstructs.Single(t => t.type == BuildingType.hangar)));
        }
    }

    [Fact]
    public void TheMainOfficeUpgradedFromItsMenuRisesALevelWhenTheWorkIsDone()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            Construct office = g.mainOffice;
            PopUpUpgradeBuilding upgrade = GameUIManager.popUpUpgradeBuilding;

            Tap(office.buildingLvls[0]);
            run.RunFrames(5);
            Assert.True(MainOfficeMenu().gameObject.activeSelf);
            Tap(MainOfficeMenu().UpgradeBuildingButton);
            run.RunFrames(5);
            Assert.False(MainOfficeMenu().gameObject.activeSelf);
            Assert.True(upgrade.gameObject.activeSelf);
            Assert.True(upgrade.acceptButton.gameObject.activeSelf);
            // The cost is written with a space as the thousands separator.
            Assert.Equal("1 000", upgrade.costMesh.text);

            Tap(upgrade.acceptButton.gameObject);
            run.RunFrames(5);
            Assert.False(upgrade.gameObject.activeSelf);
            // 5000 minus the upgrade's 1000 leaves 4000.
            Assert.Equal(4000, (int)g.money);
            Assert.Equal(Construct.States.underConstruction, office.state);
            // While the work runs, the save keeps the office at level 1, marked under
            // construction.
            Assert.True(run.RunUntil(() => SavedAs(run, BuildingType.office, 1, true)));

            FinishConstruction(run, office);
            Assert.Equal(2, (int)office.buildingLvl);
            Assert.Equal(2, (int)g.MainOfficeLevel);
            // At level 2 the second stage is shown and the first is hidden.
            Assert.True(office.buildingLvls[1].activeSelf);
            Assert.False(office.buildingLvls[0].activeSelf);
            Assert.True(run.RunUntil(() => SavedAs(run, BuildingType.office, 2, false)));
        }
    }

    [Fact]
    public void AnUpgradeLockedByTheMainOfficeOrTheStudioLevelShowsWhatItNeeds()
    {
        using (var run = new GameRun())
        {
            run.StartReturning(save =>
            {
                // The first saved building is raised to level 2. The test uses it as the main
                // office, whose second stage it taps below.
                save["buildings"][0]["level"] = new JSONData("2");
                AddBuilding(save, 20, BuildingType.trailer, 1, -700f);
            });
            GlobalVars g = GlobalVars.Instance;
            PopUpUpgradeBuilding upgrade = GameUIManager.popUpUpgradeBuilding;
            Construct trailer = g.allConstructs.Single(t => t.type == BuildingType.trailer);

            // A trailer's level 2 needs main office level 3.
            TrailerController stage = trailer.buildingLvls[0].GetComponent<TrailerController>();
            Tap(stage.gameObject);
            run.RunFrames(5);
            Tap(stage.popUpTrailerMenu.UpgradeBuildingButton);
            run.RunFrames(5);
            Assert.True(upgrade.gameObject.activeSelf);
            Assert.False(upgrade.acceptButton.gameObject.activeSelf);
            Assert.True(upgrade.CantUpgradeText.gameObject.activeSelf);
            // The unavailable text is a localisation string whose %mainOfficeLvlUpgrade%
            // placeholder is replaced with the level required.
            Assert.Equal(Utils.FindTextInLocKit("menu_upgrade_unavailable_btn", 0).Replace("%mainOfficeLvlUpgrade%", "3"), upgrade.CantUpgradeText.text);
            Tap(upgrade.closeButton);
            run.RunFrames(5);

            // The main office's level 3 needs studio level 3.
            Tap(g.mainOffice.buildingLvls[1]);
            run.RunFrames(5);
            Assert.True(MainOfficeMenu().gameObject.activeSelf);
            // The upgrade button is inactive, and its label names the studio level needed in place
            // of %StudioOfficeLvlUpgrade%.
            Assert.False(MainOfficeMenu().UpgradeBuildingButton.GetComponent<TapOnElement>().GetActiveState());
            Assert.Equal(Utils.FindTextInLocKit("menu_upgrade_unavailable_btn_mainOffice").Replace("%StudioOfficeLvlUpgrade%", "3"),
                MainOfficeMenu().UpgradeBuildingButtonText.text);
            // Opening the two menus spends nothing: money stays at the starting 5000.
            Assert.Equal(5000, (int)g.money);
        }
    }

    [Fact]
    public void TappingABuildingUnderConstructionSpeedsItUpForStars()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            PopUpSpeedUpEvents speedUp = g.popUpSpeedUpEvents;
            Construct trailer = BuyAndPlace(run, BuildingType.trailer, -700f);
            int broadcasts = 0;
            // Counts the "speedUpAction" broadcasts.
            Callback counted = () => broadcasts++;
            Messenger.AddListener("speedUpAction", counted);

            Tap(trailer.gameObject);
            run.RunFrames(5);
            Assert.True(speedUp.gameObject.activeSelf);
            // The speed-up price has no trailing space, unlike the build and builder prices.
            Assert.Equal("1", speedUp.priceMesh.text);
            Tap(speedUp.speedUpButton);
            run.RunFrames(5);
            // The listener is removed so it cannot count broadcasts in later tests that share the
            // Messenger.
            Messenger.RemoveListener("speedUpAction", counted);

            Assert.False(speedUp.gameObject.activeSelf);
            Assert.Equal(29, (int)g.popcorn);
            Assert.Equal(1, broadcasts);
            // The timer is at zero, but the building is still unfinished until its check mark is
            // tapped below.
            Assert.Equal(0f, (float)trailer.timeToBuild);
            Assert.True(trailer.checkMark.activeInHierarchy);
            // The saved timeToBuild reaches 0 too. The ?. keeps the condition false until the
            // trailer has been saved.
            Assert.True(run.RunUntil(() => SavedBuilding(run, BuildingType.trailer)?["timeToBuild"].AsFloat == 0f));
            FinishConstruction(run, trailer);
            Assert.Equal(1, (int)trailer.buildingLvl);
        }
    }

    [Fact]
    public void ShortOfStarsASpeedUpOpensTheBuyMenuAndTheTimerRunsOn()
    {
        using (var run = new GameRun())
        {
            // With no stars, the one-star speed-up cannot be paid.
            run.StartReturning(save => save["studio"]["popcorn"] = new JSONData("0"));
            GlobalVars g = GlobalVars.Instance;
            Construct trailer = BuyAndPlace(run, BuildingType.trailer, -700f);

            Tap(trailer.gameObject);
            run.RunFrames(5);
            Tap(g.popUpSpeedUpEvents.speedUpButton);
            run.RunFrames(5);
            Assert.True(g.popUpNeedMoreMoney.gameObject.activeSelf);
            Assert.Equal(0, (int)g.popcorn);
            // The building's timer is still above zero, so it keeps counting down.
            Assert.True((float)trailer.timeToBuild > 0f);
        }
    }

    [Fact]
    public void StartingAScriptPicksAFreeScriptwritersOffice()
    {
        using (var run = new GameRun())
        {
            // Main office level 6 allows two scriptwriters' offices; both are being built.
            run.StartReturning(save =>
            {
                save["buildings"][0]["level"] = new JSONData("6");
                // The offices take 10 and 20 to build, so office 20 finishes soonest and is the
                // one the speed-up offers.
                AddBuilding(save, 20, BuildingType.scriptWrittersOffice, 0, -700f, 10f);
                AddBuilding(save, 21, BuildingType.scriptWrittersOffice, 0, -1400f, 20f);
            });
            GlobalVars g = GlobalVars.Instance;
            PopUpSelectBuilding select = g.popUpMovieHub.SelectBuilding;
            Construct first = g.allConstructs.Single(t => t.Id == 20);
            Construct second = g.allConstructs.Single(t => t.Id == 21);

            // Opens the movie hub and taps start on the one plane whose start button is active.
            // Single throws if that is not exactly one plane.
            Action startScript = () =>
            {
                Tap(g.menuController.buttonMovieHubWeb);
                run.RunFrames(5);
                MovieHubPlane plane = g.popUpMovieHub.PlanesParent.GetComponentsInChildren<MovieHubPlane>().Single(t => t.startScripting.activeSelf);
                Tap(plane.startScripting);
                run.RunFrames(5);
            };

            // None free: the placeholder offers to speed up the office done soonest.
            startScript();
            Assert.True(select.gameObject.activeSelf);
            Assert.True(select.placeHolder.activeSelf);
            Assert.True(select.SpeedUpButton.activeSelf);
            // One star is offered to finish the soonest office.
            Assert.Equal("1 ", select.PriceText.text);
            Tap(select.SpeedUpButton);
            run.RunFrames(5);
            Assert.Equal(29, (int)g.popcorn);
            // The star finishes the first office only, while the second keeps building.
            Assert.Equal(0f, (float)first.timeToBuild);
            FinishConstruction(run, first);

            // One free: its script menu opens at once.
            startScript();
            Assert.False(select.gameObject.activeSelf);
            Assert.True(g.popUpWriteNewScript.gameObject.activeSelf);
            // The menu is closed directly, so the next start is tried from a clean state.
            g.popUpWriteNewScript.CloseMenu();

            // Several free: they are listed to swipe through, and start opens the one shown.
            FinishConstruction(run, second);
            startScript();
            Assert.True(select.gameObject.activeSelf);
            Assert.False(select.placeHolder.activeSelf);
            // Each free office gets one element and one page to swipe through.
            Assert.Equal(2, select.elements.Count);
            Assert.Equal(2, select.pages.Count);
            // Start opens the script menu of the office on the page shown.
            Tap(select.buttonStart);
            run.RunFrames(5);
            Assert.False(select.gameObject.activeSelf);
            Assert.True(g.popUpWriteNewScript.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheMainOfficeMenuShowsItsLevelLeagueRewardsAndUpgrade()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            PopUpMainOffice menu = MainOfficeMenu();

            Tap(g.mainOffice.buildingLvls[0]);
            run.RunFrames(5);
            Assert.True(menu.gameObject.activeSelf);
            // At level 1 the menu shows league rewards of 2500 and 25. The upgrade button is
            // active and shows the plain upgrade label.
            Assert.Equal("1", menu.BuildingLevelText.text);
            Assert.Equal("2500", menu.LeagueFirstRewardText.text);
            Assert.Equal("25", menu.LeagueSecondRewardText.text);
            Assert.True(menu.UpgradeBuildingButton.GetComponent<TapOnElement>().GetActiveState());
            Assert.Equal(Utils.FindTextInLocKit("menu_upgrade_btn_bldings"), menu.UpgradeBuildingButtonText.text);

            // The decoration button closes this menu and opens the achievements menu.
            Tap(menu.GoToStrudioDecorerationButton);
            run.RunFrames(5);
            Assert.False(menu.gameObject.activeSelf);
            Assert.True(g.popUpAchievements.gameObject.activeSelf);
        }
    }

    [Fact]
    public void ALongTapPicksABuildingUpAndATapPutsItDownOnFreeGroundOnly()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            Construct hangar = g.allConstructs.Single(t => t.type == BuildingType.hangar);
            GameObject stage = hangar.buildingLvls[0];

            // A long tap on the hangar's stage picks the hangar up and puts the camera in its
            // replace state.
            Messenger<GameObject>.Broadcast("Long tap on target", stage);
            run.RunFrames(5);
            Assert.Equal(Construct.States.replace, hangar.state);
            Assert.Equal(CameraStates.replaceBuilding, g.cameraStates);

            // Put down over the main office, it goes back where it was.
            hangar.transform.position = new Vector3(100f, 0f, 0f);
            run.RunFrames(5);
            Tap(hangar.gameObject);
            run.RunFrames(5);
            Assert.Equal(Construct.States.builded, hangar.state);
            Assert.Equal(700f, hangar.transform.position.x);

            Messenger<GameObject>.Broadcast("Long tap on target", stage);
            run.RunFrames(5);
            // The hangar is moved to free ground at -1400, where it stays. The camera returns to
            // normal, and the new x reaches the save.
            hangar.transform.position = new Vector3(-1400f, 0f, 0f);
            run.RunFrames(5);
            Tap(hangar.gameObject);
            run.RunFrames(5);
            Assert.Equal(Construct.States.builded, hangar.state);
            Assert.Equal(CameraStates.normal, g.cameraStates);
            Assert.Equal(-1400f, hangar.transform.position.x);
            Assert.True(run.RunUntil(() => SavedBuilding(run, BuildingType.hangar)["x"].AsFloat == -1400f));
        }
    }

    [Fact]
    public void StudioExperienceFromABuildingFillsTheBarAndLevelsTheStudioUp()
    {
        using (var run = new GameRun())
        {
            // Experience starts at 95, and the bar shows 0.95, which is 95 out of 100.
            run.StartReturning(save => save["studio"]["exp"] = new JSONData("95"));
            GlobalVars g = GlobalVars.Instance;
            ExpProgress bar = UnityEngine.Object.FindObjectOfType<ExpProgress>();
            Assert.Equal(0.95f, bar.progressBar.Value, 3);

            // A trailer's first level gives 10 experience when its pick-up is taken.
            Construct trailer = BuyAndPlace(run, BuildingType.trailer, -700f);
            FinishConstruction(run, trailer);
            // 95 plus the trailer's 10 makes 105. That passes the 100 needed, leaving 5 of the 350
            // needed for the next level, and the bar shows 5/350. The popup and the studio level
            // both read 1.
            Assert.True(run.RunUntil(() => g.popUpNewStudioLevel.gameObject.activeSelf));
            Assert.Equal(1, (int)g.studioLvl);
            Assert.Equal(5, (int)g.exp);
            Assert.Equal(350, (int)g.nextLvlExp);
            Assert.Equal(5f / 350f, bar.progressBar.Value, 3);
            Assert.Equal("1", g.popUpNewStudioLevel.LevelText.text);
            Assert.Equal("500 ", g.popUpNewStudioLevel.DollarsRewardText.text);

            int money = g.money;
            Tap(g.popUpNewStudioLevel.OkButton);
            run.RunFrames(5);
            Assert.False(g.popUpNewStudioLevel.gameObject.activeSelf);
            // Closing the popup pays the 500 reward on top of the money held before.
            Assert.Equal(money + 500, (int)g.money);
            // The save records studio level 1 once the upload has arrived.
            Assert.True(run.RunUntil(() => JSON.Parse(run.Server.Accounts.Values.Single().Save)["studio"]["level"].AsInt == 1));
        }
    }
}
