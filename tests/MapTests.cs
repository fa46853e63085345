/*
 * Drives the running game through GameRun to check the map. Each step taps an object by
 * broadcasting the "Tap on target" message, runs a few frames, then asserts on GlobalVars state,
 * popup texts and money. Most tests first call StartPastOnboarding, which rewrites the first
 * start's server save and starts again, and then OpenMap; Region and Town find objects by Name.
 * WaitForSave checks persistence by stepping frames until the test server's save text holds a JSON
 * fragment; another StartAndLoad in the same run follows, and the object is looked up again and
 * checked. Messenger listeners that a test adds are removed in finally blocks.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Game.scripts;
using UnityEngine;
using Xunit;

// The USA map: regions, town offices, the towns' store, workshop and fan club, and the studio's minimaps.
[Collection("Game")]
public class MapTests
{
    [Fact]
    public void TheMapButtonOpensTheMapWithItsRegionsAndTownsAndCloseMenuButtonClosesIt()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            Map map = GlobalVars.Instance.MapMenu;
            // The map button must already be visible here; StartPastOnboarding adds a research lab
            // to the save for this.
            Assert.True(GlobalVars.Instance.menuController.buttonUSAMapWeb.activeSelf);

            OpenMap(run);

            Assert.True(map.gameObject.activeSelf);
            Assert.True(map.MapMenu.activeSelf);
            // Opening the map puts the camera in the menu state, and closing it brings it back to
            // normal.
            Assert.Equal(CameraStates.menu, GlobalVars.Instance.cameraStates);
            // Right after the onboarding only West is open, so the locked overlay is hidden on the
            // first region in MapRegions order and shown on the other three.
            Assert.Equal(new[] { "West" }, map.MapRegions.Where(r => r.IsOpen).Select(r => r.Name));
            Assert.Equal(new[] { false, true, true, true }, map.MapRegions.Select(r => r.LockedState.activeSelf));
            Assert.Equal(36, map.Towns.Count);
            Assert.All(map.Towns, t => Assert.True(t.TownWithoutOffice.activeSelf && !t.TownWithOffice.activeSelf));

            Tap(map.CloseMenuButton);
            run.RunFrames(2);

            Assert.False(map.gameObject.activeSelf);
            Assert.False(map.MapMenu.activeSelf);
            Assert.Equal(CameraStates.normal, GlobalVars.Instance.cameraStates);
        }
    }

    [Fact]
    public void WhileTheOnboardingBlocksTheMapItsButtonOpensTheTutorError()
    {
        using (var run = new GameRun())
        {
            // This test starts without StartPastOnboarding, so the new account is still in its
            // onboarding and BlockMapByTutorial is set.
            Assert.True(run.StartAndLoad());
            run.RunFrames(2);
            Assert.True(GlobalVars.Instance.BlockMapByTutorial);

            // The same map button now only shows the tutorial notice, and the map stays closed.
            Tap(GlobalVars.Instance.menuController.buttonUSAMapWeb);
            run.RunFrames(2);

            Assert.True(GlobalVars.Instance.popUpTutorError.gameObject.activeSelf);
            Assert.False(GlobalVars.Instance.MapMenu.gameObject.activeSelf);
        }
    }

    [Fact]
    public void BuyingALockedRegionOpensItForItsPriceAndTheSaveKeepsIt()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            // Money after StartPastOnboarding is 5000, as the other region test asserts, so this
            // makes 15000. The Midwest price of 10000 then leaves the 5000 asserted below.
            Utils.ChangeMoney(10000);
            OpenMap(run);
            MapRegion midwest = Region("Midwest");
            PopUpOpenNewRegion popUp = GlobalVars.Instance.MapMenu.OpenNewRegion;
            // opened records every openRegion broadcast, so the later assertion checks that the
            // purchase sends the event exactly once, with the region's name.
            var opened = new List<string>();
            Callback<string> onOpen = opened.Add;
            Messenger<string>.AddListener("openRegion", onOpen);
            // The listener is removed in finally, so a failing assertion inside does not leave it
            // attached to the static Messenger for later tests.
            try
            {
                // Tapping the region's locked overlay opens the purchase popup.
                Tap(midwest.LockedState);
                run.RunFrames(2);
                Assert.True(popUp.gameObject.activeSelf);
                Assert.Equal("Midwest", popUp.NameText.text);
                // Costs are shown with a space between the thousands and a trailing space, so
                // 10000 reads "10 000 ".
                Assert.Equal("10 000 ", popUp.CostText.text);

                Tap(popUp.BuyButton);
                run.RunFrames(2);
            }
            finally
            {
                Messenger<string>.RemoveListener("openRegion", onOpen);
            }

            Assert.Equal(5000, (int)GlobalVars.Instance.money);
            Assert.True(midwest.IsOpen);
            Assert.False(midwest.LockedState.activeSelf);
            Assert.False(popUp.gameObject.activeSelf);
            Assert.Equal(new[] { "Midwest" }, opened);
            // The fragment requires the save to list West before Midwest.
            WaitForSave(run, "\"unlockedRegions\":[\"West\",\"Midwest\"]");

            // A second StartAndLoad in the same run reloads from the server's save. So Midwest
            // being open comes from the save, and South must still be locked.
            Assert.True(run.StartAndLoad());
            Assert.True(Region("Midwest").IsOpen);
            Assert.False(Region("South").IsOpen);
        }
    }

    [Fact]
    public void WithoutEnoughMoneyARegionStaysLockedAndTheBuyMenuOpens()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            OpenMap(run);
            MapRegion south = Region("South");
            PopUpOpenNewRegion popUp = GlobalVars.Instance.MapMenu.OpenNewRegion;
            // Here the region's own object is tapped rather than its LockedState, and the purchase
            // popup still ends up open.
            Tap(south.gameObject);
            run.RunFrames(2);

            // With only the starting 5000 the South purchase must fail without charging anything,
            // and the popup must stay open.
            Tap(popUp.BuyButton);
            run.RunFrames(2);

            Assert.False(south.IsOpen);
            Assert.True(south.LockedState.activeSelf);
            Assert.Equal(5000, (int)GlobalVars.Instance.money);
            Assert.True(popUp.gameObject.activeSelf);
            Assert.Equal((Color)Constants.ColorConstants.ButtonNotEnoughValueColor, popUp.CostText.color);
            Assert.True(GlobalVars.Instance.popUpNeedMoreMoney.gameObject.activeSelf);
        }
    }

    [Fact]
    public void BuyingAnOfficeInATownAddsItsRevenueBoostToFilmsAndTheSaveKeepsIt()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            OpenMap(run);
            // Towns are found by their id; city9 is the one whose popup shows Los Angeles, a big
            // town.
            MapTown losAngeles = Town("city9");
            PopUpOpenNewOffice popUp = GlobalVars.Instance.MapMenu.OpenNewOffice;
            var opened = new List<string>();
            Callback<string> onOpen = opened.Add;
            Messenger<string>.AddListener("openTown", onOpen);
            try
            {
                Tap(losAngeles.gameObject);
                run.RunFrames(2);
                Assert.True(popUp.gameObject.activeSelf);
                Assert.Equal("Los Angeles", popUp.NameText.text);
                // The first office costs 2000, which takes the starting 5000 to the 3000 asserted
                // after the purchase.
                Assert.Equal("2 000 ", popUp.CostText.text);
                Assert.True(popUp.BigTownTextGameObject.activeSelf);
                Assert.Equal("Film revenue +10%", popUp.BigTownTextGameObject.GetComponent<tk2dTextMesh>().text);

                Tap(popUp.BuyButton);
                run.RunFrames(2);
            }
            finally
            {
                Messenger<string>.RemoveListener("openTown", onOpen);
            }

            Assert.Equal(3000, (int)GlobalVars.Instance.money);
            Assert.True(losAngeles.WasOfficeOpened);
            Assert.True(losAngeles.TownWithOffice.activeSelf);
            Assert.False(losAngeles.TownWithoutOffice.activeSelf);
            Assert.Equal(new[] { "city9" }, opened);
            // FilmRevenueBoost is counted in percent; the office in a big town adds 10.
            Assert.Equal(10f, GlobalVars.Instance.MapMenu.FilmRevenueBoost);
            // The fragment starts at the town's opening brace, so city9's entry must begin with
            // its name and then its office flag.
            WaitForSave(run, "{\"name\":\"city9\",\"office\":\"true\"");

            Assert.True(run.StartAndLoad());
            Assert.True(Town("city9").WasOfficeOpened);
            // The boost must still be 10 after the reload, so it follows from the saved office.
            Assert.Equal(10f, GlobalVars.Instance.MapMenu.FilmRevenueBoost);
        }
    }

    [Fact]
    public void EachFurtherOfficeCostsTheCoefficientMoreAndSmallTownsGiveTheSmallBoost()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            // Money works out as 5000 + 10000 = 15000. The first office takes 2000 and Denver
            // takes 4000, which leaves the 9000 asserted below.
            Utils.ChangeMoney(10000);
            OpenMap(run);
            BuyOffice(run, "city9");
            PopUpOpenNewOffice popUp = GlobalVars.Instance.MapMenu.OpenNewOffice;

            Tap(Town("city2").gameObject);
            run.RunFrames(2);
            Assert.Equal("Denver", popUp.NameText.text);
            // With one office already open, the next one costs 4000, twice the first's 2000.
            Assert.Equal("4 000 ", popUp.CostText.text);
            Assert.True(popUp.SmallTownTextGameObject.activeSelf);
            Assert.False(popUp.BigTownTextGameObject.activeSelf);
            Assert.Equal("Film revenue +5%", popUp.SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text);
            Tap(popUp.BuyButton);
            run.RunFrames(2);

            Assert.Equal(15000 - 2000 - 4000, (int)GlobalVars.Instance.money);
            // Boosts add up: 10 from Los Angeles plus 5 from the small Denver makes 15.
            Assert.Equal(15f, GlobalVars.Instance.MapMenu.FilmRevenueBoost);
        }
    }

    [Fact]
    public void TappingATownWithAnOfficeBuildsAStoreThere()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            // A MapStoreLvl of 1 lets the store be bought here. The lock test leaves it unset and
            // sees the store blocked.
            GlobalVars.Instance.MapStoreLvl = 1;
            OpenMap(run);
            MapTown town = BuyOffice(run, "city9");
            PopUpBuyBuilding popUp = GlobalVars.Instance.MapMenu.BuyBuilding;
            var upgrades = new List<string>();
            // Each upgradeTown broadcast is recorded as its type and level. A single "Store 1"
            // entry therefore means the purchase sent the event once, with level 1.
            Callback<string, int> onUpgrade = (type, level) => upgrades.Add(type + " " + level);
            Messenger<string, int>.AddListener("upgradeTown", onUpgrade);
            try
            {
                Tap(town.gameObject);
                run.RunFrames(2);
                Assert.True(popUp.gameObject.activeSelf);
                Assert.Equal("Los Angeles", popUp.NameText.text);
                Assert.Equal("2 500 ", popUp.StoreCostText.text);
                Assert.False(popUp.StoreBlockedUpgrade.activeSelf);

                // Here the purchase goes through the StoreBuyState that OpenBuyStoreButton shows;
                // other tests tap BuyStoreButton directly.
                Tap(popUp.OpenBuyStoreButton);
                run.RunFrames(2);
                Assert.True(popUp.StoreBuyState.activeSelf);
                Tap(popUp.BuyStoreButton);
                run.RunFrames(2);
            }
            finally
            {
                Messenger<string, int>.RemoveListener("upgradeTown", onUpgrade);
            }

            // The 3000 left after the office, minus the store's 2500, leaves 500.
            Assert.Equal(3000 - 2500, (int)GlobalVars.Instance.money);
            Assert.Equal(MapBuildingType.Store, town.CurrentBuildingType);
            Assert.NotNull(town.BuildingStore);
            Assert.Equal(new[] { "Store 1" }, upgrades);
            Assert.False(popUp.gameObject.activeSelf);
            // A level 1 store adds 10 to FilmMoneyProfitBoost; the upgrade test reaches 30 at
            // level 3.
            Assert.Equal(10f, GlobalVars.Instance.MapMenu.FilmMoneyProfitBoost);
            WaitForSave(run, "{\"name\":\"city9\",\"office\":\"true\",\"building\":\"Store\",\"buildingLevel\":\"1\"");

            Assert.True(run.StartAndLoad());
            Assert.Equal(MapBuildingType.Store, Town("city9").CurrentBuildingType);
        }
    }

    [Fact]
    public void BeforeTheResearchTheTownBuildingsShowTheLockAndCannotBeBought()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            OpenMap(run);
            MapTown town = BuyOffice(run, "city9");
            PopUpBuyBuilding popUp = GlobalVars.Instance.MapMenu.BuyBuilding;
            // MapFanLvl is set after the office is bought but before the town is tapped, and the
            // fan club then shows unlocked. So the popup's lock state follows the value at the
            // time of the tap.
            GlobalVars.Instance.MapFanLvl = 1;

            Tap(town.gameObject);
            run.RunFrames(2);
            Assert.True(popUp.StoreBlockedUpgrade.activeSelf);
            Assert.True(popUp.WorkshopBlockedUpgrade.activeSelf);
            Assert.False(popUp.FanClubBlockedUpgrade.activeSelf);

            // Both blocked buttons are tapped with no frames in between. The town must stay empty,
            // no money is charged, and the popup stays open.
            Tap(popUp.BuyStoreButton);
            Tap(popUp.BuyWorkshopButton);
            run.RunFrames(2);

            Assert.Equal(MapBuildingType.None, town.CurrentBuildingType);
            Assert.Equal(3000, (int)GlobalVars.Instance.money);
            Assert.True(popUp.gameObject.activeSelf);
        }
    }

    [Fact]
    public void AStoreIsUpgradedToLevelThreeForTheBalancePricesAndTheSaveKeepsTheLevel()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            // MapStoreLvl is raised to 3 so that both upgrades below can be bought.
            GlobalVars.Instance.MapStoreLvl = 3;
            // Money works out as 5000 + 30000 = 35000. The 2000 office and the 2500 store take it
            // to 30500, and the 7000 and 18000 upgrades then leave 5500.
            Utils.ChangeMoney(30000);
            OpenMap(run);
            MapTown town = BuyOffice(run, "city9");
            Tap(town.gameObject);
            run.RunFrames(2);
            Tap(GlobalVars.Instance.MapMenu.BuyBuilding.BuyStoreButton);
            run.RunFrames(2);
            PopUpStoreMenu menu = GlobalVars.Instance.MapMenu.StoreMenu;

            // A tap on a town that has a store opens the store menu instead of the buy popup.
            Tap(town.gameObject);
            run.RunFrames(2);
            Assert.True(menu.gameObject.activeSelf);
            Assert.Equal("Film profit +10%", menu.MoneyText.text);
            Assert.Equal("Store level 2", menu.UpgradeInfoTextMesh.text);
            // Each pass reads the money first, so each price is checked on its own: level 2 costs
            // 7000 and level 3 costs 18000. The cost text must also match Helper.GetCostView of
            // that price.
            foreach (int price in new[] { 7000, 18000 })
            {
                int money = GlobalVars.Instance.money;
                Tap(menu.OpenBuyStoreUpgradeButton);
                run.RunFrames(2);
                Assert.Equal(Helper.GetCostView(price), menu.CostText.text);
                Tap(menu.BuyStoreUpgradeButton);
                run.RunFrames(2);
                Assert.Equal(money - price, (int)GlobalVars.Instance.money);
            }

            Assert.Equal(3, town.BuildingStore.StoreLevel);
            Assert.Equal("Film profit +30%", menu.MoneyText.text);
            Assert.True(menu.StoreLevel3TopImageSprite.activeSelf);
            Assert.True(menu.NoClickBackground.activeSelf);
            Assert.Equal(30f, GlobalVars.Instance.MapMenu.FilmMoneyProfitBoost);
            // At level 3 a further upgrade attempt must change neither the level nor the money.
            int left = GlobalVars.Instance.money;
            Tap(menu.OpenBuyStoreUpgradeButton);
            Tap(menu.BuyStoreUpgradeButton);
            run.RunFrames(2);
            Assert.Equal(3, town.BuildingStore.StoreLevel);
            Assert.Equal(left, (int)GlobalVars.Instance.money);
            // The save holds the building level as a quoted string.
            WaitForSave(run, "\"building\":\"Store\",\"buildingLevel\":\"3\"");

            Assert.True(run.StartAndLoad());
            Assert.Equal(3, Town("city9").BuildingStore.StoreLevel);
        }
    }

    [Fact]
    public void AFanClubIsUpgradedForItsBalancePrice()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            // With MapFanLvl at 2, the club reaches level 2, and its next upgrade then shows
            // BlockedUpgrade.
            GlobalVars.Instance.MapFanLvl = 2;
            Utils.ChangeMoney(10000);
            OpenMap(run);
            MapTown town = BuyOffice(run, "city9");
            Tap(town.gameObject);
            run.RunFrames(2);
            Tap(GlobalVars.Instance.MapMenu.BuyBuilding.BuyFanClubButton);
            run.RunFrames(2);
            Assert.Equal(MapBuildingType.FanClub, town.CurrentBuildingType);
            // 15000, less the 2000 office and the 3000 fan club, leaves 10000; the 8000 upgrade
            // then leaves 2000.
            Assert.Equal(15000 - 2000 - 3000, (int)GlobalVars.Instance.money);
            PopUpFanClubMenu menu = GlobalVars.Instance.MapMenu.FanClubMenu;

            Tap(town.gameObject);
            run.RunFrames(2);
            Assert.True(menu.gameObject.activeSelf);
            Tap(menu.OpenBuyFanClubUpgradeButton);
            run.RunFrames(2);
            Assert.Equal("8 000 ", menu.CostText.text);
            Tap(menu.BuyFanClubUpgradeButton);
            run.RunFrames(2);

            Assert.Equal(2, town.BuildingFanClub.FanClubLevel);
            Assert.Equal(2000, (int)GlobalVars.Instance.money);
            Assert.True(menu.FanClubLevel2TopImageSprite.activeSelf);
            Assert.True(menu.BlockedUpgrade.activeSelf);
            Assert.Equal("Movie magic +10%", menu.MoneyText.text);
            // MoneyText shows the current level's boost, 10 percent.
            // UpgradeDescriptionInfoTextMesh shows the next level's, 15 percent.
            Assert.Equal("Movie magic +15%", menu.UpgradeDescriptionInfoTextMesh.text);
            Assert.Equal(10f, GlobalVars.Instance.MapMenu.FilmMovieMagicBoost);
            WaitForSave(run, "\"building\":\"FanClub\",\"buildingLevel\":\"2\"");
        }
    }

    [Fact]
    public void AWorkshopDeliveryIsSpedUpWithPopcornAndItsOrderOpensTheCrateWhoseCollectionStartsTheNextDelivery()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            // A MapWorkshop of 1 lets the workshop be built, and building it starts a delivery at
            // once.
            GlobalVars.Instance.MapWorkshop = 1;
            OpenMap(run);
            MapTown town = BuyOffice(run, "city9");
            Tap(town.gameObject);
            run.RunFrames(2);
            Tap(GlobalVars.Instance.MapMenu.BuyBuilding.BuyWorkshopButton);
            run.RunFrames(2);
            BuildingWorkshop workshop = town.BuildingWorkshop;
            // 5000, less the 2000 office and a 2000 workshop, leaves 1000.
            Assert.Equal(1000, (int)GlobalVars.Instance.money);
            Assert.True(workshop.IsOrderInProcess());
            // Time holds what is left of the delivery; just after the build it is above 290.
            Assert.True(workshop.Time > 290f);
            PopUpWorkshopMenu menu = GlobalVars.Instance.MapMenu.WorkshopMenu;

            Tap(town.gameObject);
            run.RunFrames(2);
            Assert.True(menu.gameObject.activeSelf);
            // Speeding up costs 3 popcorn, so the 27 asserted below assumes 30 before the tap.
            Assert.Equal("3", menu.SpeedUpPriceText.text);
            Tap(menu.SpeedUpButton);
            run.RunFrames(3);

            Assert.Equal(27, (int)GlobalVars.Instance.popcorn);
            Assert.False(menu.gameObject.activeSelf);
            Assert.True(workshop.IsOrderReady);
            Assert.False(workshop.IsOrderInProcess());
            Assert.True(town.IconTruckBubble.gameObject.activeSelf);
            // The ready order is counted both globally and on the map.
            Assert.Equal(1, GlobalVars.Instance.OrderDeliveryCount);
            Assert.Equal(1, GlobalVars.Instance.MapMenu.ReadyOrdersCount);
            WaitForSave(run, "\"building\":\"Workshop\",\"buildingLevel\":\"1\",\"orderInProcess\":\"false\",\"orderReady\":\"true\"");

            PopUpGacha gacha = GlobalVars.Instance.popUpGacha;
            // The crate may be premium or not, each with its own crowbar counter, so the counter
            // this order uses is read first.
            int crowbars = workshop.IsGachaPremium ? gacha.CrowbarsPremiumCount : gacha.CrowbarsCount;
            Tap(town.gameObject);
            run.RunFrames(2);
            Assert.True(gacha.gameObject.activeSelf);
            // The box shows one crowbar above the counter read before the tap. After the two taps
            // on the box, that counter must equal its earlier value again.
            Assert.Equal((crowbars + 1).ToString(), gacha.Box.CrowbarsCountText.text);

            Tap(gacha.Box.gameObject);
            run.RunFrames(2);
            Tap(gacha.Box.gameObject);
            run.RunFrames(2);

            Assert.Equal(crowbars, workshop.IsGachaPremium ? gacha.CrowbarsPremiumCount : gacha.CrowbarsCount);
            Assert.False(workshop.IsOrderReady);
            // Collecting the crate starts the next delivery at once and hides the truck bubble.
            Assert.True(workshop.IsOrderInProcess());
            Assert.False(town.IconTruckBubble.gameObject.activeSelf);
            WaitForSave(run, "\"building\":\"Workshop\",\"buildingLevel\":\"1\",\"orderInProcess\":\"true\"");
        }
    }

    [Fact]
    public void ADeliveryUnderWayGoesOnAfterARestartWithTheTimeItHadLeft()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            GlobalVars.Instance.MapWorkshop = 1;
            OpenMap(run);
            MapTown town = BuyOffice(run, "city9");
            Tap(town.gameObject);
            run.RunFrames(2);
            Tap(GlobalVars.Instance.MapMenu.BuyBuilding.BuyWorkshopButton);
            run.RunFrames(2);
            // ToList takes a separate copy of the ids, so the comparison after the restart is made
            // against the values held before it.
            List<int> decorations = town.BuildingWorkshop.DecorationsIdsList.ToList();
            WaitForSave(run, "\"building\":\"Workshop\",\"buildingLevel\":\"1\",\"orderInProcess\":\"true\"");

            Assert.True(run.StartAndLoad());
            BuildingWorkshop workshop = Town("city9").BuildingWorkshop;
            Assert.True(workshop.IsOrderInProcess());
            // Time must come back near the value it had before the restart. After 50 frames, the
            // upper bound of 299 requires it to have kept falling.
            Assert.InRange(workshop.Time, 290f, 300f);
            Assert.Equal(decorations, workshop.DecorationsIdsList);
            run.RunFrames(50);
            Assert.InRange(workshop.Time, 289f, 299f);
        }
    }

    [Fact]
    public void TheDestroyButtonAndOkRemoveTheBuildingFromTheTown()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            GlobalVars.Instance.MapStoreLvl = 1;
            OpenMap(run);
            MapTown town = BuyOffice(run, "city9");
            Tap(town.gameObject);
            run.RunFrames(2);
            Tap(GlobalVars.Instance.MapMenu.BuyBuilding.BuyStoreButton);
            run.RunFrames(2);
            Tap(town.gameObject);
            run.RunFrames(2);
            PopUpStoreMenu menu = GlobalVars.Instance.MapMenu.StoreMenu;
            PopUpDeleteMapUpgrade confirm = GlobalVars.Instance.popUpDeleteMapUpgrade;

            // Destroying asks first; the building is removed only after OkButton on the confirm
            // popup.
            Tap(menu.DestroyStoreButton);
            run.RunFrames(2);
            Assert.True(confirm.gameObject.activeSelf);
            Tap(confirm.OkButton);
            run.RunFrames(2);

            Assert.False(confirm.gameObject.activeSelf);
            Assert.False(menu.gameObject.activeSelf);
            Assert.Equal(MapBuildingType.None, town.CurrentBuildingType);
            Assert.Null(town.BuildingStore);
            Assert.True(town.WasOfficeOpened);
            // The office stays open, and the building is saved as None.
            WaitForSave(run, "{\"name\":\"city9\",\"office\":\"true\",\"building\":\"None\"");

            Tap(town.gameObject);
            run.RunFrames(2);
            // With no building left, tapping the town offers the buy popup again.
            Assert.True(GlobalVars.Instance.MapMenu.BuyBuilding.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheInfoButtonShowsTheCountsAndBoostsOfTheMapBuildings()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            GlobalVars.Instance.MapStoreLvl = 1;
            GlobalVars.Instance.MapFanLvl = 1;
            // Money works out as 5000 + 20000 = 25000. This covers offices of 2000 and 4000, a
            // 2500 store and a 3000 fan club.
            Utils.ChangeMoney(20000);
            OpenMap(run);
            foreach (string id in new[] { "city9", "city2" })
            {
                MapTown town = BuyOffice(run, id);
                Tap(town.gameObject);
                run.RunFrames(2);
                // Los Angeles gets the store and Denver gets the fan club.
                Tap(id == "city9" ? GlobalVars.Instance.MapMenu.BuyBuilding.BuyStoreButton : GlobalVars.Instance.MapMenu.BuyBuilding.BuyFanClubButton);
                run.RunFrames(2);
            }
            PopUpMapUpgradesInfo info = GlobalVars.Instance.popUpMapUpgradesInfo;

            Tap(GlobalVars.Instance.MapMenu.OpenInfoMenuButton);
            run.RunFrames(2);

            Assert.True(info.gameObject.activeSelf);
            // Two offices give 10 + 5 = 15 percent film revenue. The single level 1 store adds 10
            // and the level 1 fan club adds 5.
            Assert.Equal("x2", info.OpenOfficesCountText.text);
            Assert.Equal("+15% film revenue", info.OpenOfficesRevenueText.text);
            Assert.Equal("x1", info.StoreLevel1CountText.text);
            Assert.Equal("x0", info.StoreLevel2CountText.text);
            Assert.Equal("x1", info.FanClubLevel1CountText.text);
            Assert.Equal("x0", info.WorkshopLevel1CountText.text);
            Assert.Equal("+10%", info.TotalStoreRevenueText.text);
            Assert.Equal("+5%", info.TotalFanClubRevenueText.text);
        }
    }

    [Fact]
    public void TheFullMinimapButtonShowsTheFullMinimapWhoseTapMovesTheStudioCameraThere()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            NavigationMenuManager manager = NavigationMenuManager.Instance;
            // Only the small minimap shows at first.
            Assert.True(manager.SmallNavigationMenu.frame.activeSelf);
            Assert.False(manager.FullNavigationMenu.frame.activeSelf);

            Tap(manager.ShowFullMiniMapButton);
            run.RunFrames(2);
            NavigationMenu full = manager.FullNavigationMenu;
            Assert.True(full.frame.activeSelf);
            // Showing the full minimap enables its camera and disables the small one's.
            Assert.True(full.navigationCamera.enabled);
            Assert.False(manager.SmallNavigationMenu.frame.activeSelf);
            Assert.False(manager.SmallNavigationMenu.navigationCamera.enabled);

            // A spot 200 pixels right of the full frame's middle is turned into a world x through
            // the minimap's camera. The studio camera must not already be there, compared to one
            // decimal place, so the later equality shows that the press moved it.
            Vector3 spot = FrameSpot(full, 200f);
            float spotX = full.navigationCamera.ScreenToWorldPoint(spot).x;
            Assert.NotEqual(spotX, Camera.main.transform.position.x, 1);
            PressAndRelease(run, spot);

            // Camera.main must stay the studio's MainCamera, and its x must now equal the spot's
            // to three decimal places.
            Assert.Same(GlobalVars.Instance.MainCamera, Camera.main);
            Assert.Equal(spotX, Camera.main.transform.position.x, 3);
        }
    }

    [Fact]
    public void AMinimapTapBeyondTheStudioStopsTheCameraAtTheFrameEdgeAndTheSmallMinimapButtonSwitchesBack()
    {
        using (var run = new GameRun())
        {
            StartPastOnboarding(run);
            NavigationMenuManager manager = NavigationMenuManager.Instance;
            Tap(manager.ShowFullMiniMapButton);
            run.RunFrames(2);
            NavigationMenu full = manager.FullNavigationMenu;

            // At 620 pixels right the spot maps past cameraFrame.xMax, so the camera is stopped at
            // xMax instead of following it.
            Vector3 spot = FrameSpot(full, 620f);
            Assert.True(full.navigationCamera.ScreenToWorldPoint(spot).x > GlobalVars.Instance.cameraFrame.xMax);
            PressAndRelease(run, spot);
            Assert.Equal(GlobalVars.Instance.cameraFrame.xMax, Camera.main.transform.position.x, 3);

            Tap(manager.ShowSmallMiniMapButton);
            run.RunFrames(2);
            Assert.False(full.frame.activeSelf);
            Assert.True(manager.SmallNavigationMenu.frame.activeSelf);
            Assert.True(manager.SmallNavigationMenu.navigationCamera.enabled);
        }
    }

    // A player past the onboarding and the first quest (whose dialog hides the minimaps) whose studio has a
    // research lab, with which the map button shows: the first start's save is changed so, and the game
    // started again.
    private static void StartPastOnboarding(GameRun run)
    {
        // The first start creates the account on the test server, and its save is then edited as
        // text.
        Assert.True(run.StartAndLoad());
        // Single fails unless exactly one account exists.
        var account = run.Server.Accounts.Values.Single();
        // Each Replace needs the exact save text. A pattern that is not there leaves the save
        // unchanged, and only the tutorial edit is asserted afterwards. The research lab is put at
        // the front of the buildings array.
        account.Save = account.Save.Replace("\"current\":\"ShootFilm\"", "\"current\":\"TutorialCompleted\"")
            .Replace("\"completedQuests\":[]", "\"completedQuests\":[\"1\"]")
            .Replace("\"buildings\":[", "\"buildings\":[{\"id\":\"90\",\"type\":\"researchLab\",\"level\":\"1\",\"x\":\"0\",\"y\":\"0\",\"z\":\"0\"," +
                "\"underConstruction\":\"false\",\"timeToBuild\":\"0\",\"fullTimeToBuild\":\"0\",\"trailerSlots\":\"1\"},");
        // The second start loads the edited save.
        Assert.True(run.StartAndLoad());
        run.RunFrames(2);
        Assert.Equal(Tutorials.TutorialCompleted, GameUIManager.tutorialController.currentTutorial);
    }

    private static void OpenMap(GameRun run)
    {
        Tap(GlobalVars.Instance.menuController.buttonUSAMapWeb);
        run.RunFrames(2);
    }

    private static MapTown BuyOffice(GameRun run, string townId)
    {
        MapTown town = Town(townId);
        Tap(town.gameObject);
        run.RunFrames(2);
        Tap(GlobalVars.Instance.MapMenu.OpenNewOffice.BuyButton);
        run.RunFrames(2);
        // The purchase must have opened the office, so later steps never run on a town without
        // one.
        Assert.True(town.WasOfficeOpened);
        return town;
    }

    private static MapRegion Region(string name)
    {
        // Single throws when no region, or more than one, has the name, which fails the test.
        return GlobalVars.Instance.MapMenu.MapRegions.Single(r => r.Name == name);
    }

    private static MapTown Town(string id)
    {
        // Towns match on Name, which holds ids such as city9 rather than the town name the popup
        // shows.
        return GlobalVars.Instance.MapMenu.Towns.Single(t => t.Name == id);
    }

    private static void Tap(GameObject button)
    {
        // Tap only broadcasts and runs no frames, so callers run frames before checking the
        // result.
        Messenger<GameObject>.Broadcast("Tap on target", button);
    }

    // A screen point on a minimap's frame, some pixels right of its middle.
    private static Vector3 FrameSpot(NavigationMenu menu, float right)
    {
        // The frame's world position is projected through the GUI camera to screen pixels and then
        // shifted right by the given amount.
        return GlobalVars.Instance.GUICamera.WorldToScreenPoint(menu.frame.transform.position) + new Vector3(right, 0f, 0f);
    }

    private static void PressAndRelease(GameRun run, Vector3 spot)
    {
        // The press and the release fall in separate frames, so the game sees a press followed by
        // a release.
        Input.PressMouse(spot);
        run.RunFrames(1);
        Input.ReleaseMouse();
        run.RunFrames(1);
    }

    private static void WaitForSave(GameRun run, string part)
    {
        // Frames are stepped until the account's save text contains the fragment. Matching is by
        // plain substring, so the fragment must follow the saved key order and quoting exactly;
        // the failure message names the fragment.
        Assert.True(run.RunUntil(() => run.Server.Accounts.Values.Single().Save.Contains(part)), "the save holds " + part);
    }
}
