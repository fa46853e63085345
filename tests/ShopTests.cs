using System;
using System.Linq;
using Assets.Game.scripts;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The shop and its offers: exchanging popcorn, daily deals, buying popcorn, sale actions and packs,
// the subscription, free popcorn, the popcorn man and the cheats tab.
[Collection("Game")]
public class ShopTests
{
    private static void Tap(GameObject button)
    {
        Messenger<GameObject>.Broadcast("Tap on target", button);
    }

    // A returning player past the first tutorial who has had the day's login reward.
    private static void StartReturning(GameRun run, Action<JSONNode> change = null)
    {
        Assert.True(run.StartAndLoad());
        GameServer.Account account = run.Server.Accounts.Values.Single();
        JSONNode save = JSON.Parse(account.Save);
        save["tutorial"]["current"] = new JSONData("TutorialCompleted");
        save["counters"].AsArray.Add(JSON.Parse("{\"key\":\"DailyLoginSavedDayNumber\",\"value\":\"" + (int)GlobalVars.Instance.DailyLoginDayNumber + "\"}"));
        change?.Invoke(save);
        account.Save = save.ToString();
        Assert.True(run.StartAndLoad());
        run.RunFrames(5);
    }

    private static JSONNode Saved(GameRun run)
    {
        return JSON.Parse(run.Server.Accounts.Values.Single().Save);
    }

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
            StartReturning(run, save => save["studio"]["popcorn"] = new JSONData("100"));
            GlobalVars g = GlobalVars.Instance;
            int movieMagicBefore = g.movieMagic;
            PopUpBuyPopcorn buy = OpenMoneyShop(run);
            Assert.True(g.popUpShop.gameObject.activeSelf);
            Assert.True(buy.PopcornMenu.activeInHierarchy);

            Tap(buy.SwitchToResourcesMenu);
            run.RunFrames(2);
            Assert.True(buy.ResourcesMenu.activeInHierarchy);
            PopUpBuyResourcesPlane money = buy.ResourcesPlanesList[0];
            PopUpBuyResourcesPlane movieMagic = buy.ResourcesPlanesList[3];
            Assert.Equal("5 000 ", money.CountMesh.text);
            Assert.Equal("20", money.PriceMesh.text);
            Assert.Equal("50 ", movieMagic.CountMesh.text);

            Tap(money.ButtonBuy);
            Tap(movieMagic.ButtonBuy);
            run.RunFrames(2);
            Assert.Equal(10000, (int)g.money);
            Assert.Equal(movieMagicBefore + 50, (int)g.movieMagic);
            Assert.Equal(60, (int)g.popcorn);
            Assert.True(run.RunUntil(() => Saved(run)["studio"]["money"].AsInt == 10000));
        }
    }

    [Fact]
    public void ADailyDealIsBoughtOnceAndStaysUsedInTheSave()
    {
        using (var run = new GameRun())
        {
            StartReturning(run, save =>
            {
                save["studio"]["popcorn"] = new JSONData("100");
                save["shop"]["secondsUntillNewDeal"] = new JSONData("500");
                foreach (string deal in new[] { "DollarsForPopcorn\",\"price\":\"20\",\"amount\":\"6000", "RareDecorationForPopcorn\",\"price\":\"20\",\"amount\":\"2\",\"decorId\":\"21", "PrCardForDollars\",\"price\":\"500" })
                {
                    save["shop"]["dailyDeals"].AsArray.Add(JSON.Parse("{\"type\":\"" + deal + "\"}"));
                }
            });
            GlobalVars g = GlobalVars.Instance;
            int cardsBefore = g.popUpCardDeck.MarketingCardsList.Count;
            Console.WriteLine("DBGA " + g.cameraStates + " " + string.Join(",", UnityEngine.Object.FindObjectsOfType<PopUpBase>().Select(t => t.name)));
            Tap(g.menuController.buttonBuildWeb);
            run.RunFrames(30);
            PopUpShopDealsElement[] cards = g.popUpShop.DailyDealCards.ToArray();
            Console.WriteLine("DBG0 " + g.popUpShop.gameObject.activeSelf + " " + (g.menuController.menuBuild == g.popUpShop.gameObject) + " " + g.popUpShop.name + " " + g.cameraStates + " " + g.BlockShopByTutorial);
            Assert.True(cards.All(t => t.gameObject.activeInHierarchy));
            Assert.Equal("20 ", cards[0].PriceText.text);
            Assert.Equal("+6000", cards[0].DescriprionText.GetComponent<tk2dTextMesh>().text);
            Assert.Equal("x2", cards[1].DecorationItemCount.text);
            Assert.Equal("-20%", cards[2].DailyDealBonusText.text);

            foreach (PopUpShopDealsElement card in cards)
            {
                Tap(card.BuyButton);
                run.RunFrames(2);
            }
            Assert.Equal(60, (int)g.popcorn);
            Assert.Equal(10500, (int)g.money);
            Assert.Equal(2, g.inventory.GetDecorationItems().Count(t => (int)t.decor_id == 21));
            Assert.Equal(cardsBefore + 1, g.popUpCardDeck.MarketingCardsList.Count);
            // A used deal hides its button; the PR card stays on sale.
            Assert.False(cards[0].BuyButton.activeSelf);
            Assert.True(cards[0].UsedIcon.gameObject.activeSelf);
            Assert.True(cards[2].BuyButton.activeSelf);
            Assert.True(run.RunUntil(() => Saved(run)["shop"]["dailyDeals"][1]["used"].Value == "true" && Saved(run)["studio"]["money"].AsInt == 10500));
        }
    }

    [Fact]
    public void PopcornBoughtForRealMoneyComesOnlyFromAPaidOrderAndOnlyOnce()
    {
        using (var run = new GameRun())
        {
            StartReturning(run);
            GlobalVars g = GlobalVars.Instance;
            string player = run.Server.Accounts.Values.Single().Username;
            PopUpBuyPopcornPlane plane = OpenMoneyShop(run).PlanesList[1];
            Assert.Equal("100", plane.CountMesh.text);
            Assert.Equal("$0.99", plane.PriceMesh.text);
            // The weekend sale of the server's promo list runs: the plane sells its sale pack.
            Assert.True(plane.SaleAction.activeSelf);
            Assert.Equal("120", plane.SaleActionText.text);
            Assert.True(plane.AndroidButtonBuy.activeSelf);

            // The payment service answers unpaid: the orders request finds nothing.
            Tap(plane.AndroidButtonBuy);
            run.RunFrames(60);
            Assert.Equal(30, (int)g.popcorn);

            run.Server.PayOrder(player, "popcorn_sale_1");
            Tap(plane.AndroidButtonBuy);
            Assert.True(run.RunUntil(() => g.popcorn == 150));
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
            StartReturning(run);
            GlobalVars g = GlobalVars.Instance;
            string player = run.Server.Accounts.Values.Single().Username;
            PopUpSaleActionsList offers = g.popUpSaleActionsList;
            Assert.True(offers.PopcornSaleAction.gameObject.activeInHierarchy);
            Assert.True(offers.ItemsPackAction.gameObject.activeInHierarchy);
            Assert.Equal("23h 59m", offers.PopcornSaleAction.TimerText.text);

            Tap(offers.PopcornSaleAction.gameObject);
            run.RunFrames(2);
            Assert.Equal("+20%", g.popUpSaleAction.PercentsInfoText.text);
            Tap(g.popUpSaleAction.OpenShopButton);
            run.RunFrames(30);
            Assert.False(g.popUpSaleAction.gameObject.activeSelf);
            Assert.Equal("660", g.popUpBuyPopcorn.PlanesList[2].SaleActionText.text);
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
            StartReturning(run);
            GlobalVars g = GlobalVars.Instance;
            string player = run.Server.Accounts.Values.Single().Username;
            SubscriptionPopcornAction offer = g.popUpSaleActionsList.SubscriptionPopcornAction;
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
            Assert.Equal(0, g.TimeToEndOfSubscription);

            // Paid on the server: the order brings the first day's popcorn, and from the next
            // session on the offer hides.
            run.Server.PayOrder(player, "103");
            Tap(offer.gameObject);
            run.RunFrames(2);
            Tap(menu.SubscibeButton);
            Assert.True(run.RunUntil(() => g.popcorn == 40));
            Assert.True(run.RunUntil(() => Saved(run)["studio"]["popcorn"].AsInt == 40));
            Assert.True(run.StartAndLoad());
            run.RunFrames(30);
            Assert.True(GlobalVars.Instance.TimeToEndOfSubscription > 29 * 24 * 3600);
            Assert.False(GlobalVars.Instance.popUpSaleActionsList.SubscriptionPopcornAction.gameObject.activeSelf);
        }
    }

    [Fact]
    public void FreePopcornPaysFiftyOnceAllThreeTasksAreDone()
    {
        using (var run = new GameRun())
        {
            StartReturning(run);
            GlobalVars g = GlobalVars.Instance;
            FreePopcornAction icon = g.popUpSaleActionsList.FreePopcornAction;
            Assert.True(icon.gameObject.activeInHierarchy);
            Tap(icon.gameObject);
            run.RunFrames(2);
            PopUpFreePopcorn menu = g.popUpFreePopcorn;
            TapOnElement get = menu.GetPopcornButton.GetComponent<TapOnElement>();
            Assert.True(menu.gameObject.activeSelf);

            foreach (GameObject task in new[] { menu.FirstJobButton, menu.SecondJobButton, menu.ThirdJobButton })
            {
                // Get stays disabled, its collider off, until every task is done.
                Assert.False(get.GetActiveState());
                Assert.False(menu.GetPopcornButton.GetComponent<BoxCollider>().enabled);
                Tap(task);
                run.RunFrames(2);
                Assert.False(task.activeSelf);
            }
            Assert.True(menu.ThirdJobDone.activeSelf);
            Assert.True(get.GetActiveState());

            Tap(menu.GetPopcornButton);
            run.RunFrames(5);
            Assert.False(menu.gameObject.activeSelf);
            Assert.Equal(80, (int)g.popcorn);
            Assert.False(icon.gameObject.activeSelf);
            Assert.True(run.RunUntil(() => Saved(run)["studio"]["popcorn"].AsInt == 80));
            Assert.True(run.StartAndLoad());
            run.RunFrames(5);
            Assert.True(GlobalVars.Instance.FreePopcornRewardTaken);
            Assert.False(GlobalVars.Instance.popUpSaleActionsList.FreePopcornAction.gameObject.activeSelf);
        }
    }

    private static GameObject PopcornMan()
    {
        return GlobalVars.Instance.transform.parent.FindChild("PopcornMan").gameObject;
    }

    [Fact]
    public void ThePopcornManGivesFreePopcornAndHisRespawnTimerRestarts()
    {
        using (var run = new GameRun())
        {
            StartReturning(run, save => save["studio"]["level"] = new JSONData("2"));
            GlobalVars g = GlobalVars.Instance;
            GameObject man = PopcornMan();
            Assert.True(run.RunUntil(() => man.GetComponent<BoxCollider>().enabled));
            Tap(man);
            run.RunFrames(2);
            PopUpPopcornManWindow window = g.popUpPopcornManWindow;
            Assert.True(window.gameObject.activeSelf);
            Assert.True(window.OkButtonTextForFree.activeSelf);
            Assert.False(window.OkButtonTextForVideo.activeSelf);
            int reward = int.Parse(window.ReceivedAmountText.text);
            Assert.InRange(reward, 1, 2);

            Tap(window.OkButton);
            run.RunFrames(5);
            Assert.False(window.gameObject.activeSelf);
            Assert.Equal(30 + reward, (int)g.popcorn);
            Assert.False(man.GetComponent<BoxCollider>().enabled);
            Assert.True(run.RunUntil(() => Saved(run)["popcornMan"]["freeAttempts"].Count == 1));
            Assert.InRange(Saved(run)["popcornMan"]["spawnTime"].AsInt, 290, 300);
            Assert.Equal(30 + reward, Saved(run)["studio"]["popcorn"].AsInt);
        }
    }

    [Fact]
    public void ThePopcornMansPaidRewardWaitsForAVideoAdThatNeverComes()
    {
        using (var run = new GameRun())
        {
            // The day's five free rewards are taken.
            StartReturning(run, save =>
            {
                save["studio"]["level"] = new JSONData("2");
                save["popcornMan"]["freeAttempts"] = JSON.Parse("[80000,80000,80000,80000,80000]");
            });
            GlobalVars g = GlobalVars.Instance;
            GameObject man = PopcornMan();
            Assert.True(run.RunUntil(() => man.GetComponent<BoxCollider>().enabled));
            Tap(man);
            run.RunFrames(2);
            PopUpPopcornManWindow window = g.popUpPopcornManWindow;
            Assert.True(window.OkButtonTextForVideo.activeSelf);
            Assert.True(window.DescriptionTextForVideo.activeSelf);

            // The OK asks for a video and waits for it, disabled; no video comes, nothing is paid.
            Tap(window.OkButton);
            run.RunFrames(30);
            Assert.False(window.OkButton.GetComponent<TapOnElement>().GetActiveState());
            Assert.True(window.gameObject.activeSelf);
            Assert.Equal(30, (int)g.popcorn);
            Assert.True(man.GetComponent<BoxCollider>().enabled);
        }
    }
}
