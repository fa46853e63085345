// The post-production's parts that the scene and its prefabs hold: the VFX office that the buildings
// buffer hands out (a stage and a client on each level, and the finish screen the offices share), the
// effect card of the apply-VFX screen, the result card of the finish screen, the info card of the movie
// hub, and the card deck's menus and its marketing and boost cards.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        private const int PostProductionLevels = 9;
        // How long a boost card of the deck lasts once used.
        private const int PostProductionBoostMinutes = 15;

        static void SetUpPostProductionPrefabs(GlobalVars vars)
        {
            GameObject scene = vars.transform.parent.gameObject;
            var prefabs = new GameObject("PostProduction prefabs");
            prefabs.SetActive(false);
            GameObject miniPlane = vars.popUpFinishFilm.UniversalPlanePrefab;

            // The finish screen that the offices share, its result card and the crew card.
            GameObject finishObject = Child(scene, "PopUpFinishVfx");
            finishObject.SetActive(false);
            PopUpFinishVfx finish = finishObject.AddComponent<PopUpFinishVfx>();
            PostProdOwnParts(finish, 1);
            finish.UniversalPlanePrefab = miniPlane;
            finish.PopUpMovieHubFilmInfo = vars.popUpMovieHub.popUpMovieHubFilmInfo;
            FinishVfxCard result = PostProdPrefab<FinishVfxCard>(prefabs, "Finish VFX card");
            result.MovieRevenueText.GetComponent<GetTextFromFile>().caption = "menu_card_revenue";
            result.MovieMagicText.GetComponent<GetTextFromFile>().caption = "menu_card_moviemagic";
            finish.FinishVfxCardPrefab = result.gameObject;

            // The VFX office: on each level its stage, with a client waiting before it.
            var office = new GameObject("PostProduction");
            office.SetActive(false);
            Construct construct = office.AddComponent<Construct>();
            construct.type = BuildingType.postproduction;
            for (int level = 1; level <= PostProductionLevels; level++)
            {
                GameObject levelObject = Child(office, "Level " + level);
                levelObject.SetActive(false);
                PostProdOfficeStage stage = levelObject.AddComponent<PostProdOfficeStage>();
                stage.checkMark.SetActive(false);
                stage.timer.SetActive(false);
                stage.popUpFinishVfx = finish;
                GameObject client = Child(levelObject, "Client");
                client.AddComponent<BoxCollider>();
                VfxContract contract = client.AddComponent<VfxContract>();
                foreach (string tier in new[] { "Basic", "Advanced", "Epic" })
                {
                    Child(contract.VfxTypeParent, tier);
                }
                construct.buildingLvls.Add(levelObject);
            }
            BuildingsBuffer buffer = vars.popUpShop.placeBuilding.GetComponent<PlaceBuilding>().buildingsBuffer;
            buffer.AddParent(BuildingType.postproduction, office);
            buffer.AddPreview(BuildingType.postproduction, new GameObject("PostProduction preview"));

            // The apply screen's effect card and the worker list's card.
            PopUpApplyVfx apply = vars.popUpApplyVfx;
            apply.VfxCardPrefab = PostProdPrefab<CardInfo>(prefabs, "VFX card").gameObject;
            apply.HolderMaxVfx.SetActive(false);
            apply.PopUpAssingToVfxCard.StaffPlane = miniPlane.GetComponent<UniversalMiniPlane>();

            // The movie hub's list of the cards a film used, with its card.
            PopUpMovieHubFilmInfo filmInfo = vars.popUpMovieHub.popUpMovieHubFilmInfo;
            PostProdOwnParts(filmInfo, 0);
            filmInfo.cardPrefab = PostProdPrefab<MovieHubFilmInfoCard>(prefabs, "Film info card");

            // The deck: its own three menus and empty holder, and its two kinds of card.
            PopUpCardDeck deck = vars.popUpCardDeck;
            deck.CardDeckMenu = PostProdMenu(deck, "Card deck menu");
            deck.StudioBoostMenu = PostProdMenu(deck, "Studio boost menu");
            deck.MarketingMenu = PostProdMenu(deck, "Marketing menu");
            deck.HolderNoMarketingCards = PostProdMenu(deck, "No marketing cards");
            foreach (PopUpBase menu in new[] { deck.CardDeckMenu, deck.StudioBoostMenu, deck.MarketingMenu, deck.HolderNoMarketingCards })
            {
                menu.gameObject.SetActive(false);
            }
            deck.HolderNoFilms.SetActive(false);
            deck.MarketingCardsScroll.transform.parent.SetParent(deck.MarketingMenu.transform, false);
            deck.MarketingCardsParent.transform.parent.SetParent(deck.MarketingMenu.transform, false);
            deck.BoostsCardsScroll.transform.parent.SetParent(deck.StudioBoostMenu.transform, false);
            deck.BoostsCardsParent.transform.parent.SetParent(deck.StudioBoostMenu.transform, false);
            MarketingCardInfo marketingCard = PostProdPrefab<MarketingCardInfo>(prefabs, "Marketing card", "Dusts");
            PostProdDust(marketingCard.Dusts);
            deck.MarketingCardPrefab = marketingCard.gameObject;
            BoostCardInfo boostCard = PostProdPrefab<BoostCardInfo>(prefabs, "Boost card", "Dusts");
            PostProdDust(boostCard.Dusts);
            boostCard.TimeInMinutes = PostProductionBoostMinutes;
            deck.BoostCardPrefab = boostCard.gameObject;
        }

        // A prefab under the hidden holder whose parts are all its own (see PostProdOwnParts).
        private static T PostProdPrefab<T>(GameObject prefabs, string name, params string[] direct) where T : Component
        {
            GameObject go = Resources.Load<GameObject>(name);
            go.transform.SetParent(prefabs.transform, false);
            T component = go.AddComponent<T>();
            PostProdOwnParts(component, 1, direct);
            return component;
        }

        // Each part that a component's field names gets a new blank one inside the component's object,
        // in a group of its own that the game can show and hide (the parts named in direct sit right
        // under the object), the game's own components among them made the same way down to depth; so a
        // copy of the prefab gets copies of them all. What the game sets on each copy (films, staff,
        // offices, screens of the scene) stays empty.
        private static void PostProdOwnParts(Component owner, int depth, params string[] direct)
        {
            for (Type type = owner.GetType(); type != null && type.Assembly != typeof(Component).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeFieldAttribute), false))
                    {
                        continue;
                    }
                    Type fieldType = field.FieldType;
                    bool own = fieldType == typeof(GameObject) || fieldType == typeof(Transform) || fieldType.Name.StartsWith("tk2d", StringComparison.Ordinal)
                        || fieldType == typeof(ProgressBarStars) || fieldType == typeof(TapOnElement) || fieldType == typeof(UniversalMiniPlane)
                        || fieldType == typeof(FilmItem) && field.Name == "FilmItemPref" || fieldType == typeof(FinishScriptGenreSwitcherComponent);
                    if (!own)
                    {
                        if (typeof(Component).IsAssignableFrom(fieldType) && fieldType.Assembly != typeof(Component).Assembly)
                        {
                            field.SetValue(owner, null);
                        }
                        continue;
                    }
                    GameObject part = Resources.Load<GameObject>(field.Name);
                    if (direct.Contains(field.Name))
                    {
                        part.transform.SetParent(owner.transform, false);
                    }
                    else
                    {
                        part.transform.SetParent(Child(owner.gameObject, field.Name + " group").transform, false);
                    }
                    if (fieldType == typeof(GameObject))
                    {
                        field.SetValue(owner, part);
                    }
                    else if (fieldType == typeof(Transform))
                    {
                        field.SetValue(owner, part.transform);
                    }
                    else
                    {
                        Component component = part.AddComponent(fieldType);
                        field.SetValue(owner, component);
                        if (depth > 0 && fieldType.Assembly != typeof(Component).Assembly && !fieldType.Name.StartsWith("tk2d", StringComparison.Ordinal))
                        {
                            PostProdOwnParts(component, depth - 1);
                        }
                    }
                }
            }
        }

        private static PopUpBase PostProdMenu(Component owner, string name)
        {
            GameObject menu = Child(owner.gameObject, name);
            return menu.AddComponent<PopUpBase>();
        }

        // The dust that a used card turns into: an animation it waits for.
        private static void PostProdDust(GameObject dusts)
        {
            dusts.SetActive(false);
            Child(dusts, "Dust").AddComponent<tk2dSpriteAnimator>();
        }
    }
}
