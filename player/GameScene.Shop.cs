// The shop's parts that its prefab holds: the money tab's popcorn planes (the first slot hidden, the
// server's five packs in the others) and its resource planes (three packs each of money and movie magic),
// the front page's three daily deal cards, the cheats tab's planes that grant money or popcorn, the
// HUD's row of offer icons, the item pack's three slots, and the popcorn man who walks the lot.
using System;
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        static void SetUpShopPrefabs(GlobalVars vars)
        {
            // The tabs are parts of the shop, and the money tab's menus parts of it, shown only with it.
            PopUpShop shop = vars.popUpShop;
            foreach (GameObject tab in new[] { shop.subMenuMoney, shop.buyMarketingCards, shop.subMenuCheatsMoney })
            {
                tab.transform.parent.SetParent(shop.transform, false);
            }
            PopUpBuyPopcorn buy = shop.subMenuMoney.GetComponent<PopUpBuyPopcorn>();
            vars.popUpBuyPopcorn = buy;
            buy.HolderGuestLogin.SetActive(false);
            foreach (GameObject menu in new[] { buy.PopcornMenu, buy.ResourcesMenu })
            {
                menu.transform.parent.SetParent(buy.transform, false);
            }
            for (int i = buy.PlanesList.Count; i < 6; i++)
            {
                GameObject plane = Child(buy.PopcornMenu, "Popcorn " + i);
                plane.SetActive(i > 0);
                buy.PlanesList.Add(plane.AddComponent<PopUpBuyPopcornPlane>());
            }
            for (int i = buy.ResourcesPlanesList.Count; i < 6; i++)
            {
                PopUpBuyResourcesPlane plane = Child(buy.ResourcesMenu, "Resources " + i).AddComponent<PopUpBuyResourcesPlane>();
                plane.Index = i % 3 + 1;
                buy.ResourcesPlanesList.Add(plane);
            }
            for (int i = shop.DailyDealCards.Count; i < 3; i++)
            {
                shop.DailyDealCards.Add(Child(shop.buyMarketingCards, "Deal " + i).AddComponent<PopUpShopDealsElement>());
            }
            foreach ((int count, bool isCoins) in new[] { (10000, true), (100, false) })
            {
                GetInvestmentPlane plane = Child(shop.subMenuCheatsMoney, (isCoins ? "Money " : "Popcorn ") + count).AddComponent<GetInvestmentPlane>();
                plane.count = count;
                plane.isCoins = isCoins;
            }
            PopUpSaleActionsList offers = vars.popUpSaleActionsList;
            offers.gameObject.SetActive(true);
            foreach (Component icon in new Component[] { offers.PopcornSaleAction, offers.ItemsPackAction, offers.ItemsPackActionExtra, offers.FreePopcornAction, offers.SubscriptionPopcornAction })
            {
                icon.transform.SetParent(offers.transform, false);
            }
            for (int i = vars.popUpItemsPack.ItemsInfo.Count; i < 3; i++)
            {
                vars.popUpItemsPack.ItemsInfo.Add(Child(vars.popUpItemsPack.gameObject, "Item " + i).AddComponent<SalePackItem>());
            }
            // The game's class of the popcorn man isn't public, so he is added by the type's name.
            GameObject man = Child(vars.transform.parent.gameObject, "PopcornMan");
            man.AddComponent<BoxCollider>();
            Type popcornMan = typeof(GlobalVars).Assembly.GetType("PopcornManController");
            popcornMan.GetField("Speed").SetValue(man.AddComponent(popcornMan), 40f);
        }
    }
}
