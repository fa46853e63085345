/*
 * Exercises the game's shop through a simulated run. Each test starts a GameRun, often from a
 * returning save it edits first, taps UI objects by broadcasting the tap message, and advances
 * frames. It then checks the balances, which pop-ups are visible, and the save that the run's
 * server stores. Real-money offers only credit after the test marks an order paid on that server.
 * All tests read the GlobalVars singleton and some change static settings, so the class sits in
 * the "Game" xUnit collection, whose tests never run in parallel with each other.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.Game.scripts;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The shop and its offers: exchanging popcorn, daily deals, buying popcorn, sale actions and packs,
// the subscription, free popcorn, the popcorn man and the cheats tab.
[Collection("Game")]
public class ShopTests
{
    /// <summary>
    /// Simulates a player tap by sending the object through the same "Tap on target" message, so
    /// the target's own tap handling runs without real input.
    /// </summary>
    private static void Tap(GameObject button)
    {
        Messenger<GameObject>.Broadcast("Tap on target", button);
    }

    /// <summary>
    /// Parses the save stored for the server's only account. Single throws if there is not exactly
    /// one account, which every test here relies on. Callers poll it through RunUntil because the
    /// game writes its save some frames after a change.
    /// </summary>
    private static JSONNode Saved(GameRun run)
    {
        return JSON.Parse(run.Server.Accounts.Values.Single().Save);
    }

    /// <summary>
    /// Opens the shop from the menu's buy-money button. It waits 30 frames so the pop-up is open
    /// before the caller reads its planes, then returns the popcorn purchase pop-up that the shop
    /// contains.
    /// </summary>
    private static PopUpBuyPopcorn OpenMoneyShop(GameRun run)
    {
        Tap(GlobalVars.Instance.menuController.buttonBuyMoney);
        run.RunFrames(30);
        return GlobalVars.Instance.popUpBuyPopcorn;
    }

    [Fact]
    public void PopcornIsExchangedForMoneyAndMovieMagicInTheMoneyShop()
    {
        using (var run = new GameRun())
        {
            // Gives the returning player 100 popcorn so both exchanges below can be paid. Without
            // it, the 30 popcorn the other tests start with would be 10 short of the 40 the two
            // exchanges cost.
            run.StartReturning(save => save["studio"]["popcorn"] = new JSONData("100"));
            GlobalVars g = GlobalVars.Instance;
            // Movie magic is read before buying because its starting value comes from the save, so
            // the check can only be relative.
            int movieMagicBefore = g.movieMagic;
            PopUpBuyPopcorn buy = OpenMoneyShop(run);
            Assert.True(g.popUpShop.gameObject.activeSelf);
            Assert.True(buy.PopcornMenu.activeInHierarchy);
            // The cheats tab stays hidden because SettingsManager.ShowMoneyWindow is not set in
            // this test; the last-but-four test turns it on to reach that tab.
            Assert.False(g.popUpShop.tabCheatsMoney.activeSelf);

            Tap(buy.SwitchToResourcesMenu);
            run.RunFrames(2);
            Assert.True(buy.ResourcesMenu.activeInHierarchy);
            // Plane 0 sells money and plane 3 sells movie magic; the texts asserted below pin
            // which exchange each index holds.
            PopUpBuyResourcesPlane money = buy.ResourcesPlanesList[0];
            PopUpBuyResourcesPlane movieMagic = buy.ResourcesPlanesList[3];
            Assert.Equal("5 000 ", money.CountMesh.text);
            Assert.Equal("20", money.PriceMesh.text);
            Assert.Equal("50 ", movieMagic.CountMesh.text);

            Tap(money.ButtonBuy);
            Tap(movieMagic.ButtonBuy);
            run.RunFrames(2);
            // The expected 10000 is the save's money plus the 5000 bought, so the returning save
            // starts at 5000. Popcorn goes 100 - 20 - 20 = 60, so the movie magic plane also costs
            // 20.
            Assert.Equal(10000, (int)g.money);
            Assert.Equal(movieMagicBefore + 50, (int)g.movieMagic);
            Assert.Equal(60, (int)g.popcorn);
            // The save is checked separately from the live value: the money must also reach the
            // server's copy.
            Assert.True(run.RunUntil(() => Saved(run)["studio"]["money"].AsInt == 10000));
        }
    }

    [Fact]
    public void ADailyDealIsBoughtOnceAndStaysUsedInTheSave()
    {
        using (var run = new GameRun())
        {
            run.StartReturning(save =>
            {
                save["studio"]["popcorn"] = new JSONData("100");
                // Sets 500 seconds until the next deal so the three deals built below are still
                // current when the shop opens rather than being rolled anew.
                save["shop"]["secondsUntillNewDeal"] = new JSONData("500");
                // Each string closes the "type" value and appends further fields, so the first
                // becomes {"type":"DollarsForPopcorn","price":"20","amount":"6000"}. The third
                // deal has only a type and a price.
                foreach (string deal in new[] { "DollarsForPopcorn\",\"price\":\"20\",\"amount\":\"6000", "RareDecorationForPopcorn\",\"price\":\"20\",\"amount\":\"2\",\"decorId\":\"21", "PrCardForDollars\",\"price\":\"500" })
                {
                    save["shop"]["dailyDeals"].AsArray.Add(JSON.Parse("{\"type\":\"" + deal + "\"}"));
                }
            });
            GlobalVars g = GlobalVars.Instance;
            // The card count is taken before buying because the PR card deal adds one marketing
            // card to the deck.
            int cardsBefore = g.popUpCardDeck.MarketingCardsList.Count;
            // The deals tab is reached through the build button here; the later daily-deal test
            // reaches the same cards through the money shop.
            Tap(g.menuController.buttonBuildWeb);
            run.RunFrames(30);
            PopUpShopDealsElement[] cards = g.popUpShop.DailyDealCards.ToArray();
            Assert.True(cards.All(t => t.gameObject.activeInHierarchy));
            Assert.Equal("20 ", cards[0].PriceText.text);
            Assert.Equal("+6000", cards[0].DescriprionText.GetComponent<tk2dTextMesh>().text);
            Assert.Equal("x2", cards[1].DecorationItemCount.text);
            Assert.Equal("-20%", cards[2].DailyDealBonusText.text);

            // Every card is tapped in order with two frames between taps, so each purchase settles
            // before the next one is charged.
            foreach (PopUpShopDealsElement card in cards)
            {
                Tap(card.BuyButton);
                run.RunFrames(2);
            }
            // Trace: popcorn 100 - 20 (dollars deal) - 20 (rare decoration deal) = 60. Money 5000
            // + 6000 - 500 (PR card) = 10500.
            Assert.Equal(60, (int)g.popcorn);
            Assert.Equal(10500, (int)g.money);
            // The decoration deal's amount of 2 must arrive as two separate inventory items with
            // decor id 21.
            Assert.Equal(2, g.inventory.GetDecorationItems().Count(t => (int)t.decor_id == 21));
            Assert.Equal(cardsBefore + 1, g.popUpCardDeck.MarketingCardsList.Count);
            // A used deal hides its button; the PR card stays on sale.
            Assert.False(cards[0].BuyButton.activeSelf);
            Assert.True(cards[0].UsedIcon.gameObject.activeSelf);
            Assert.True(cards[2].BuyButton.activeSelf);
            // Deal index 1, the decoration deal, must be saved as used; RunUntil polls because the
            // save lags the purchase.
            Assert.True(run.RunUntil(() => Saved(run)["shop"]["dailyDeals"][1]["used"].Value == "true" && Saved(run)["studio"]["money"].AsInt == 10500));
        }
    }

    [Fact]
    public void PopcornBoughtForRealMoneyComesOnlyFromAPaidOrderAndOnlyOnce()
    {
        using (var run = new GameRun())
        {
            // With no save changes the player starts with 30 popcorn, which the assertions in this
            // and later tests take as the baseline.
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            // The username identifies the account whose orders the test marks paid on the server.
            string player = run.Server.Accounts.Values.Single().Username;
            PopUpBuyPopcornPlane plane = OpenMoneyShop(run).PlanesList[1];
            Assert.Equal("100", plane.CountMesh.text);
            Assert.Equal("$0.99", plane.PriceMesh.text);
            // The weekend sale of the server's promo list runs: the plane sells its sale pack.
            Assert.True(plane.SaleAction.activeSelf);
            Assert.Equal("120", plane.SaleActionText.text);
            Assert.True(plane.AndroidButtonBuy.activeSelf);
            Assert.False(GlobalVars.Instance.popUpBuyPopcorn.HolderGuestLogin.activeSelf);

            // The payment service answers unpaid: the orders request finds nothing.
            Tap(plane.AndroidButtonBuy);
            run.RunFrames(60);
            Assert.Equal(30, (int)g.popcorn);

            // Marks the sale pack's product as paid, so the next tap's orders request finds it.
            // Trace: 30 + 120 sale popcorn = 150.
            run.Server.PayOrder(player, "popcorn_sale_1");
            Tap(plane.AndroidButtonBuy);
            Assert.True(run.RunUntil(() => g.popcorn == 150));
            // A third tap with no new paid order must change nothing: the paid order is recorded
            // under usedOrders and not credited again.
            Tap(plane.AndroidButtonBuy);
            run.RunFrames(60);
            Assert.Equal(150, (int)g.popcorn);
            Assert.True(run.RunUntil(() => Saved(run)["studio"]["popcorn"].AsInt == 150 && Saved(run)["usedOrders"].Count == 1));
        }
    }

    [Fact]
    public void TheServersOffersShowWithTimersAndOpenTheSaleShopOrThePackOrder()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            string player = run.Server.Accounts.Values.Single().Username;
            PopUpSaleActionsList offers = g.popUpSaleActionsList;
            Assert.True(offers.PopcornSaleAction.gameObject.activeInHierarchy);
            Assert.True(offers.ItemsPackAction.gameObject.activeInHierarchy);
            // A fresh session shows almost a full day left, so the timer reads 23h 59m.
            Assert.Equal("23h 59m", offers.PopcornSaleAction.TimerText.text);

            Tap(offers.PopcornSaleAction.gameObject);
            run.RunFrames(2);
            Assert.Equal("+20%", g.popUpSaleAction.PercentsInfoText.text);
            // The sale pop-up's shop button closes the pop-up and opens the popcorn shop, where
            // plane 2 shows its sale amount.
            Tap(g.popUpSaleAction.OpenShopButton);
            run.RunFrames(30);
            Assert.False(g.popUpSaleAction.gameObject.activeSelf);
            Assert.Equal("660", g.popUpBuyPopcorn.PlanesList[2].SaleActionText.text);
            // The shop is closed so the offer icons below can be tapped again.
            Tap(g.popUpShop.buttonClose);
            run.RunFrames(5);

            // The starter pack: popcorn and a unique set, no movie magic.
            Tap(offers.ItemsPackAction.gameObject);
            run.RunFrames(2);
            PopUpItemsPack pack = g.popUpItemsPack;
            Assert.True(pack.gameObject.activeSelf);
            Assert.Equal("$2.99", pack.PriceText.text);
            Assert.Equal("+200", pack.ItemsInfo[0].PopcornCount.text);
            Assert.Equal("+0", pack.ItemsInfo[0].MovieMagicCount.text);
            Assert.Equal("1x", pack.ItemsInfo[1].DecorationCount.text);
            Tap(pack.AndroidButtonBuy);
            run.RunFrames(60);
            Assert.False(pack.gameObject.activeSelf);
            // Unpaid, the pack's pop-up closes and popcorn stays at 30; paying order "102" then
            // makes the same taps give 30 + 200 = 230 popcorn and one decoration with id 35.
            Assert.Equal(30, (int)g.popcorn);

            run.Server.PayOrder(player, "102");
            Tap(offers.ItemsPackAction.gameObject);
            run.RunFrames(2);
            Tap(pack.AndroidButtonBuy);
            Assert.True(run.RunUntil(() => g.popcorn == 230));
            Assert.Single(g.inventory.GetDecorationItems(), t => (int)t.decor_id == 35);
        }
    }

    [Fact]
    public void TheSubscriptionOfferOrdersThroughTheConnectorAndHidesWhileASubscriptionRuns()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            string player = run.Server.Accounts.Values.Single().Username;
            SubscriptionPopcornAction offer = g.popUpSaleActionsList.SubscriptionPopcornAction;
            // The subscription icon can become active some frames after start, so the test waits
            // for IsActionActive rather than reading it at once.
            Assert.True(run.RunUntil(() => offer.IsActionActive()));
            Assert.True(offer.gameObject.activeInHierarchy);

            Tap(offer.gameObject);
            run.RunFrames(2);
            PopUpSubscriptionPopcorn menu = g.popUpSubscriptionPopcorn;
            Assert.Equal("300", menu.StikerText.text);
            Assert.Equal("Get 10 popcorn every day for 30 days", menu.DescritpionText.text);
            Assert.Equal("$9.99", menu.PriceText.text);
            Tap(menu.SubscibeButton);
            run.RunFrames(60);
            Assert.False(menu.gameObject.activeSelf);
            Assert.Equal(30, (int)g.popcorn);
            // Unpaid, no subscription starts: popcorn stays 30 and the remaining subscription time
            // is 0.
            Assert.Equal(0, g.TimeToEndOfSubscription);

            // Paid on the server: the order brings the first day's popcorn, and from the next
            // session on the offer hides.
            run.Server.PayOrder(player, "103");
            Tap(offer.gameObject);
            run.RunFrames(2);
            Tap(menu.SubscibeButton);
            Assert.True(run.RunUntil(() => g.popcorn == 40));
            Assert.True(run.RunUntil(() => Saved(run)["studio"]["popcorn"].AsInt == 40));
            // StartAndLoad starts a new session from the saved state, so GlobalVars.Instance is
            // read afresh below instead of through the earlier g.
            Assert.True(run.StartAndLoad());
            run.RunFrames(30);
            // 29 * 24 * 3600 = 2 505 600 seconds: more than 29 of the 30 days must remain after
            // the first day's 10 popcorn, 30 + 10 = 40.
            Assert.True(GlobalVars.Instance.TimeToEndOfSubscription > 29 * 24 * 3600);
            Assert.False(GlobalVars.Instance.popUpSaleActionsList.SubscriptionPopcornAction.gameObject.activeSelf);
        }
    }

    [Fact]
    public void FreePopcornPaysFiftyOnceAllThreeTasksAreDone()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            FreePopcornAction icon = g.popUpSaleActionsList.FreePopcornAction;
            Assert.True(icon.gameObject.activeInHierarchy);
            Tap(icon.gameObject);
            run.RunFrames(2);
            PopUpFreePopcorn menu = g.popUpFreePopcorn;
            // The Get button's TapOnElement reports whether it is enabled; its collider is checked
            // too because a disabled collider is what stops taps.
            TapOnElement get = menu.GetPopcornButton.GetComponent<TapOnElement>();
            Assert.True(menu.gameObject.activeSelf);

            foreach (GameObject task in new[] { menu.FirstJobButton, menu.SecondJobButton, menu.ThirdJobButton })
            {
                // Get stays disabled, its collider off, until every task is done.
                Assert.False(get.GetActiveState());
                Assert.False(menu.GetPopcornButton.GetComponent<BoxCollider>().enabled);
                Tap(task);
                run.RunFrames(2);
                // Each task button hides once tapped, and the loop checks Get is still disabled
                // before every task, including the last.
                Assert.False(task.activeSelf);
            }
            Assert.True(menu.ThirdJobDone.activeSelf);
            Assert.True(get.GetActiveState());

            Tap(menu.GetPopcornButton);
            run.RunFrames(5);
            Assert.False(menu.gameObject.activeSelf);
            // Trace: 30 + 50 = 80. The icon hides, and after a reload FreePopcornRewardTaken keeps
            // it hidden, so the reward is paid once.
            Assert.Equal(80, (int)g.popcorn);
            Assert.False(icon.gameObject.activeSelf);
            Assert.True(run.RunUntil(() => Saved(run)["studio"]["popcorn"].AsInt == 80));
            Assert.True(run.StartAndLoad());
            run.RunFrames(5);
            Assert.True(GlobalVars.Instance.FreePopcornRewardTaken);
            Assert.False(GlobalVars.Instance.popUpSaleActionsList.FreePopcornAction.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Looks the popcorn man up by name among the children of the GlobalVars object's parent. If no
    /// child has that name, FindChild returns null and reading gameObject throws.
    /// </summary>
    private static GameObject PopcornMan()
    {
        return GlobalVars.Instance.transform.parent.FindChild("PopcornMan").gameObject;
    }

    [Fact]
    public void ThePopcornManGivesFreePopcornAndHisRespawnTimerRestarts()
    {
        using (var run = new GameRun())
        {
            run.StartReturning(save => save["studio"]["level"] = new JSONData("2"));
            GlobalVars g = GlobalVars.Instance;
            GameObject man = PopcornMan();
            // The popcorn man only takes taps once his collider is enabled, so the test waits for
            // that before tapping.
            Assert.True(run.RunUntil(() => man.GetComponent<BoxCollider>().enabled));
            Tap(man);
            run.RunFrames(2);
            PopUpPopcornManWindow window = g.popUpPopcornManWindow;
            Assert.True(window.gameObject.activeSelf);
            Assert.True(window.OkButtonTextForFree.activeSelf);
            Assert.False(window.OkButtonTextForVideo.activeSelf);
            // The reward is random between 1 and 2, so it is parsed from the window and used in
            // the expected balances.
            int reward = int.Parse(window.ReceivedAmountText.text);
            Assert.InRange(reward, 1, 2);

            Tap(window.OkButton);
            run.RunFrames(5);
            Assert.False(window.gameObject.activeSelf);
            Assert.Equal(30 + reward, (int)g.popcorn);
            // After paying, his collider is off until he respawns. One free attempt is saved, and
            // spawnTime is near 300 seconds because the timer restarted only a few frames before.
            Assert.False(man.GetComponent<BoxCollider>().enabled);
            Assert.True(run.RunUntil(() => Saved(run)["popcornMan"]["freeAttempts"].Count == 1));
            Assert.InRange(Saved(run)["popcornMan"]["spawnTime"].AsInt, 290, 300);
            Assert.Equal(30 + reward, Saved(run)["studio"]["popcorn"].AsInt);
        }
    }

    [Fact]
    public void ThePopcornMansPaidRewardAsksForAVideoAdAndShowsThatThereIsNone()
    {
        using (var run = new GameRun())
        {
            // A release build on a phone, whose day's five free rewards are taken.
            Application.isMobilePlatform = true;
            try
            {
                run.StartReturning(save =>
                {
                    save["studio"]["level"] = new JSONData("2");
                    save["popcornMan"]["freeAttempts"] = JSON.Parse("[80000,80000,80000,80000,80000]");
                }, () =>
                {
                    SettingsManager.Instance.SocialNetworkType = SocNetType.Android;
                    SettingsManager.Instance.IsDevServer = false;
                });
                GlobalVars g = GlobalVars.Instance;
                GameObject man = PopcornMan();
                Assert.True(run.RunUntil(() => man.GetComponent<BoxCollider>().enabled));
                Tap(man);
                run.RunFrames(2);
                PopUpPopcornManWindow window = g.popUpPopcornManWindow;
                Assert.True(window.OkButtonTextForVideo.activeSelf);
                Assert.True(window.DescriptionTextForVideo.activeSelf);

                // The ad stand-in has no video: the game says so, and nothing is paid.
                Tap(window.OkButton);
                run.RunFrames(5);
                Assert.True(g.popUpError.gameObject.activeSelf);
                Assert.Equal("error_no_more_ads", g.popUpError.ErrorTextMesh.GetComponent<GetTextFromFile>().caption);
                // A failed ad leaves the window open, pays nothing and keeps the collider enabled,
                // so the player can still try again.
                Assert.True(window.gameObject.activeSelf);
                Assert.Equal(30, (int)g.popcorn);
                Assert.True(man.GetComponent<BoxCollider>().enabled);
            }
            finally
            {
                Application.isMobilePlatform = false;
            }
        }
    }

    [Fact]
    public void TheCheatsTabOfADevelopersBuildGrantsMoneyAndPopcorn()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            // ShowMoneyWindow is set before the shop opens, so the cheats tab appears, which the
            // first test shows it does not by default.
            SettingsManager.Instance.ShowMoneyWindow = true;
            OpenMoneyShop(run);
            PopUpShop shop = g.popUpShop;
            Assert.True(shop.tabCheatsMoney.activeSelf);
            Tap(shop.tabCheatsMoney);
            run.RunFrames(30);
            Assert.True(shop.subMenuCheatsMoney.activeInHierarchy);
            Assert.Equal("CHEATS", shop.headerMesh.text);

            GetInvestmentPlane[] planes = shop.subMenuCheatsMoney.GetComponentsInChildren<GetInvestmentPlane>();
            // One plane has isCoins set and one does not; Single throws unless each exists exactly
            // once. Trace: money 5000 + 10000 = 15000, popcorn 30 + 100 = 130.
            Tap(planes.Single(t => t.isCoins).gameObject);
            Tap(planes.Single(t => !t.isCoins).gameObject);
            Assert.Equal(15000, (int)g.money);
            Assert.Equal(130, (int)g.popcorn);
        }
    }

    // The game's connector, but its player plays as a guest (as the phones' connector allows).
    public class GuestConnector : DispatchProxy
    {
        public ISocialNetworkConnector Connector;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            return method.Name == "get_IsGuest" ? true : method.Invoke(Connector, args);
        }
    }

    [Fact]
    public void TooFewStarsForAnExchangeOpenTheBuyMenuAndChargeNothing()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            int movieMagic = g.movieMagic;
            PopUpBuyPopcorn buy = OpenMoneyShop(run);
            Tap(buy.SwitchToResourcesMenu);
            run.RunFrames(2);
            // Plane 5 costs more than the 30 popcorn on hand, so the need-more pop-up opens in its
            // popcorn form and neither resource changes.
            Tap(buy.ResourcesPlanesList[5].ButtonBuy);
            run.RunFrames(2);
            PopUpNeedMoreMoney needMore = g.popUpNeedMoreMoney;
            Assert.True(needMore.gameObject.activeSelf);
            Assert.True(needMore.DescriptionInfoPopcorn.activeSelf);
            Assert.True(needMore.EnterStoreText.gameObject.activeSelf);
            Assert.Equal(30, (int)g.popcorn);
            Assert.Equal(movieMagic, (int)g.movieMagic);

            // Its OK leads to the popcorn packs.
            Tap(needMore.OkButton);
            run.RunFrames(30);
            Assert.False(needMore.gameObject.activeSelf);
            Assert.True(buy.PopcornMenu.activeInHierarchy);
            Assert.Equal(30, (int)g.popcorn);
        }
    }

    [Fact]
    public void AMoneyShortfallIsPaidInStarsAndTheTapRepeated()
    {
        using (var run = new GameRun())
        {
            // Starts with 300 money so a trailer can't be afforded directly.
            run.StartReturning(save => save["studio"]["money"] = new JSONData("300"));
            GlobalVars g = GlobalVars.Instance;
            Tap(g.menuController.buttonBuildWeb);
            run.RunFrames(5);
            Tap(g.popUpShop.tabBuild);
            run.RunFrames(30);
            Tap(g.popUpShop.BuildingsShopElementsList.Single(t => t.buildingType == BuildingType.trailer).buyButton);
            run.RunFrames(5);
            PopUpNeedMoreMoney needMore = g.popUpNeedMoreMoney;
            Assert.True(needMore.DescriptionInfoMoney.activeSelf);
            // 500 missing: between nothing and the balance's 1000 for 5 popcorn.
            Assert.Equal("2 ", needMore.PopcornCostText.text);

            Tap(needMore.OkButton);
            run.RunFrames(5);
            Assert.False(needMore.gameObject.activeSelf);
            // Trace: popcorn 30 - 2 = 28, money 300 + 500 = 800. The repeated tap then puts the
            // trailer into placement mode, and it has not yet been charged at that point.
            Assert.Equal(28, (int)g.popcorn);
            Assert.Equal(800, (int)g.money);
            Assert.True(g.popUpShop.placeBuilding.activeSelf);
        }
    }

    [Fact]
    public void AGuestSeesTheLogInHolderInsteadOfTheOrderBox()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars g = GlobalVars.Instance;
            // Create returns the interface type, so the cast goes through object to reach the
            // GuestConnector and set the real connector before swapping it into GlobalVars.
            var guest = DispatchProxy.Create<ISocialNetworkConnector, GuestConnector>();
            ((GuestConnector)(object)guest).Connector = g.SocialNetworkConnector;
            g.SocialNetworkConnector = guest;
            PopUpBuyPopcorn buy = OpenMoneyShop(run);
            Assert.False(buy.HolderGuestLogin.activeSelf);
            run.Server.PayOrder(run.Server.Accounts.Values.Single().Username, "popcorn_sale_1");

            Tap(buy.PlanesList[1].AndroidButtonBuy);
            run.RunFrames(60);
            Assert.True(buy.HolderGuestLogin.activeSelf);
            // No order box, so no orders request: the paid order waits on the server.
            Assert.Equal(30, (int)g.popcorn);
            // The paid order stays on the server, unused, because as a guest no orders request is
            // made.
            Assert.Single(run.Server.Accounts.Values.Single().PaidOrders);
        }
    }

    [Fact]
    public void OffersWaitForTheOnboardingAndCloseThemselvesWhenTheyExpire()
    {
        using (var run = new GameRun())
        {
            // A fresh game, not a returning save, so the onboarding is still running and the pack
            // icon stays hidden.
            Assert.True(run.StartAndLoad());
            run.RunFrames(30);
            GlobalVars g = GlobalVars.Instance;
            ItemsPackAction icon = g.popUpSaleActionsList.ItemsPackAction;
            Assert.False(icon.gameObject.activeSelf);

            // The onboarding ends.
            GameUIManager.tutorialController.currentTutorial = Tutorials.TutorialCompleted;
            run.RunFrames(2);
            Assert.True(icon.gameObject.activeSelf);
            Tap(icon.gameObject);
            run.RunFrames(2);
            Assert.True(g.popUpItemsPack.gameObject.activeSelf);

            // A second is left, then the offer runs out: its pop-up and icon close.
            g.popcornSaleActions.Single(t => t.PromoId == 2).TimeToEnd = 1f;
            run.RunFrames(100);
            Assert.False(g.popUpItemsPack.gameObject.activeSelf);
            Assert.False(icon.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheDailyDealsRollFromTheBalanceWhenTheirTimeIsUp()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            OpenMoneyShop(run);
            // The deals are read from the cards as the game rolled them from its balance for a
            // returning player, not from an edited save.
            DailyDealInfo[] deals = GlobalVars.Instance.popUpShop.DailyDealCards.Select(t => t.CurrentDailyDealInfo).ToArray();
            Assert.DoesNotContain(deals, t => t.DealType == DailyDealType.None);
            Assert.True(deals.Count(t => t.DealType == DailyDealType.PrCardForDollars) <= 1);
            foreach (DailyDealInfo deal in deals.Where(t => t.DealType == DailyDealType.DollarsForPopcorn))
            {
                // Each dollars deal must match one of the three balance pairs of popcorn price and
                // dollar amount, for example 20 popcorn for 6000.
                Assert.Contains((deal.Price, deal.Amount), new[] { (20, 6000), (100, 36000), (300, 120000) });
            }
            foreach (DailyDealInfo deal in deals.Where(t => t.DealType == DailyDealType.RareDecorationForPopcorn))
            {
                Assert.Equal(RarityLevel.rare, Utils.GetDecorationRarityById(deal.DecorId));
                // A rare decoration costs 20 popcorn each, so an amount of 2 must be priced at 40.
                Assert.Equal(20 * deal.Amount, deal.Price);
            }
            Assert.True(run.RunUntil(() => Saved(run)["shop"]["dailyDeals"].Count == 3));
            // A fresh roll restarts the countdown somewhere between 500 and 600 seconds.
            Assert.InRange(Saved(run)["shop"]["secondsUntillNewDeal"].AsFloat, 500f, 600f);
        }
    }
}
