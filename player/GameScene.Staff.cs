// The crew's parts that the scene and its prefabs hold: the person prefab with its staff card, the
// shop's résumé cards and head-hunter filter, the crew menu's profession tabs, the academy and the
// actors' trailer that the buildings buffer hands out, and the premium staff's looks. What a tap
// reaches, or what the game looks a component up on (a tapped object's parent), is a plain object
// here, as in the prefab files.
using System;
using System.Reflection;
using Assets.Game.scripts;
using PopUps.Shop;
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        private const int StaffShopCardsCount = 5;
        private const int StaffTrailerPlanesCount = 4;
        // The balance's premium staff rows (characters_premium), ids 1 to 15.
        private const int StaffPremiumCount = 15;

        static void SetUpStaffPrefabs(GlobalVars vars)
        {
            vars.commonPersonPrefab = StaffPersonPrefab();
            StaffShop(vars.popUpShop);
            StaffCrewMenu(vars.popUpHireStaff);

            BuildingsBuffer buffer = vars.popUpShop.placeBuilding.GetComponent<PlaceBuilding>().buildingsBuffer;
            StaffBuilding(buffer, "Academy", BuildingType.academy, 4, level => level.AddComponent<Academy>());
            Construct trailer = StaffBuilding(buffer, "Trailer", BuildingType.trailer, 4, level => level.AddComponent<TrailerController>());
            StaffTrailerMenu(trailer.buildingLvls[0].GetComponent<TrailerController>().popUpTrailerMenu);
            StaffSettleMenu(vars.popUpSettleStaffToTrailer);

            // A premium person's looks, premiumStaffPrefabs[id - 1], showing its own picture.
            vars.premiumStaffPrefabs = new GameObject[StaffPremiumCount];
            for (int i = 0; i < StaffPremiumCount; i++)
            {
                tk2dSprite looks = Prefab<tk2dSprite>("Premium staff " + (i + 1));
                looks.SetSprite(looks.name);
                vars.premiumStaffPrefabs[i] = looks.gameObject;
            }
        }

        // A person, hidden until hired or loaded, with its two main skills: its card (FilmStaff.icon) is
        // a hidden part of it that the crew menus show, with its training part (closed) and its fire
        // button.
        private static GameObject StaffPersonPrefab()
        {
            GameObject person = Resources.Load<GameObject>("Person");
            person.SetActive(false);
            FilmStaff staff = person.AddComponent<FilmStaff>();
            staff.trailer = null;
            staff.GetMainSkills();
            UnityEngine.Object.DestroyImmediate(staff.icon.transform.parent.gameObject);
            staff.icon = Resources.Load<GameObject>("Card");
            staff.icon.transform.SetParent(person.transform, false);
            staff.icon.SetActive(false);
            StaffAdopt(staff);

            StaffAdopt(staff.icon.AddComponent<CharInfo>());
            EducationCard education = staff.icon.AddComponent<EducationCard>();
            StaffAdopt(education);
            foreach (GameObject hidden in new[] { education.educationObject, education.timer, education.educationError })
            {
                hidden.SetActive(false);
            }
            // The training panel holds the timed and the premium training's buttons; the timer the
            // speed-up.
            education.startEducation.transform.SetParent(education.educationObject.transform, false);
            education.educateForPremium.transform.SetParent(education.educationObject.transform, false);
            education.speedUpEducation.transform.SetParent(education.timer.transform, false);
            RemoveStaffCard fire = staff.icon.AddComponent<RemoveStaffCard>();
            fire.targetStaff = staff;
            StaffAdopt(fire);
            return person;
        }

        // The crew tab of the shop: its résumé cards (empty until the shop rolls candidates) and the paid
        // refresh message, whose accept button is the shop's head-hunter button; and the shop's
        // head-hunter filter, which shows while the crew tab is closed.
        private static void StaffShop(PopUpShop shop)
        {
            CrewTabWindow crewTab = shop.crewTabWindow;
            crewTab.transform.SetParent(shop.transform, false);
            crewTab.crewRefreshMessagePopUp.SetActive(false);
            crewTab.crewRefreshAcceptButton.transform.SetParent(crewTab.crewRefreshMessagePopUp.transform, false);
            crewTab.crewRefreshCloseButton.transform.SetParent(crewTab.crewRefreshMessagePopUp.transform, false);
            shop.HeadHunterButton = crewTab.crewRefreshAcceptButton;
            shop.CrewRefreshButton.transform.SetParent(crewTab.transform, false);
            for (int i = 0; i < StaffShopCardsCount; i++)
            {
                GameObject cardObject = StaffPlain(crewTab.gameObject, "Resume " + i);
                HireCrewCard card = cardObject.AddComponent<HireCrewCard>();
                card.currPerson = null;
                card.avatar = null;
                card.unlockedCard = StaffPlain(cardObject, "Unlocked card");
                card.buttonBuy = StaffPlain(card.unlockedCard, "Button buy");
                card.lockedCard = StaffPlain(cardObject, "Locked card");
                card.lockedCard.SetActive(false);
                card.firstSkillBar = StaffOwn<ProgressBar>(cardObject, "First skill");
                card.secondSkillBar = StaffOwn<ProgressBar>(cardObject, "Second skill");
                card.otherSkillProgressbar = StaffOwn<ProgressBar>(cardObject, "Visuals");
                card.charTypesText = StaffOwn<GetTextFromFile>(cardObject, "Profession");
                for (int bar = 0; bar < 2; bar++)
                {
                    ProgressBarStars stars = StaffOwn<ProgressBarStars>(cardObject, "Stars " + bar);
                    for (int star = 0; star < 5; star++)
                    {
                        stars.stars.Add(StaffOwn<tk2dSprite>(stars.gameObject, "Star " + star));
                    }
                    card.skillsProgressBars.Add(stars);
                }
                shop.staffCards.Add(card);
            }

            GameObject filterObject = StaffPlain(shop.gameObject, "Crew filter");
            filterObject.SetActive(false);
            UnityEngine.Object.DestroyImmediate(crewTab.crewFilterPopUp.gameObject);
            CrewFilterPopUp filter = filterObject.AddComponent<CrewFilterPopUp>();
            crewTab.crewFilterPopUp = filter;
            filter.closeButton = StaffPlain(filterObject, "Close");
            filter.backButton = StaffPlain(filterObject, "Back");
            filter.ChosenGenrePlaceholder = StaffPlain(filterObject, "Chosen genre");
            filter.ChosenGenrePlaceholder.SetActive(false);
            filter.AcceptButton = StaffPlain(filter.ChosenGenrePlaceholder, "Accept");
            filter.CancelButton = StaffPlain(filter.ChosenGenrePlaceholder, "Cancel");
            filter.VfxIcon = StaffPlain(filter.ChosenGenrePlaceholder, "Vfx icon");
            foreach (FilmGenres genre in Utils.GetAllGenres())
            {
                filter.GenresList.Add(StaffPlain(filter.ChosenGenrePlaceholder, genre + " icon"));
                StaffFilterButton(filterObject, genre, false);
            }
            StaffFilterButton(filterObject, FilmGenres.None, true);
        }

        private static void StaffFilterButton(GameObject filter, FilmGenres genre, bool isVfx)
        {
            GameObject buttonObject = StaffPlain(filter, (isVfx ? "Vfx" : genre.ToString()) + " filter");
            CrewFilterButton button = buttonObject.AddComponent<CrewFilterButton>();
            button.Genre = genre;
            button.isVFX = isVfx;
            button.EnableButton = StaffPlain(buttonObject, "Enabled");
            button.ClosedButton = StaffPlain(buttonObject, "Closed");
        }

        // The crew menu: a tab per profession (named after it) and the scroll list of the cards.
        private static void StaffCrewMenu(PopUpHireStaff crewMenu)
        {
            crewMenu.staffScroll.transform.SetParent(crewMenu.transform, false);
            crewMenu.staffScroll.contentContainer.transform.SetParent(crewMenu.staffScroll.transform, false);
            var types = new[] { CharacterType.scripter, CharacterType.director, CharacterType.cameraman, CharacterType.actor, CharacterType.postProdWorker };
            crewMenu.typePlanes = new GameObject[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                crewMenu.typePlanes[i] = StaffPlain(crewMenu.gameObject, types[i].ToString());
                crewMenu.typePlanes[i].AddComponent<BoxCollider>();
                crewMenu.typePlanes[i].AddComponent<CrewMenuInactiveProfessionChecker>();
            }
        }

        // The trailer's pop-up: a row per place for an actor; the busy notice starts hidden.
        private static void StaffTrailerMenu(PopUpTrailerMenu menu)
        {
            menu.HolderActorIsBusy.SetActive(false);
            for (int i = 0; i < StaffTrailerPlanesCount; i++)
            {
                GameObject planeObject = StaffPlain(menu.gameObject, "Place " + i);
                SettleTrailerPlane plane = planeObject.AddComponent<SettleTrailerPlane>();
                plane.ActorPlane = StaffPlain(planeObject, "Actor");
                plane.RemoveActorFromTrailerButton = StaffPlain(plane.ActorPlane, "Move out");
                plane.CharacterPlane = StaffOwn<UniversalMiniPlane>(plane.ActorPlane, "Tier");
                menu.TrailerPlanesList.Add(plane);
            }
        }

        // The list of actors to settle: rows are copies of the hidden row template.
        private static void StaffSettleMenu(PopUpSettleStaffToTrailer menu)
        {
            menu.StaffPlaneParent.transform.SetParent(menu.transform, false);
            menu.StaffPlane = StaffOwn<UniversalMiniPlane>(menu.gameObject, "Actor row");
            menu.StaffPlane.gameObject.SetActive(false);
        }

        // A building of the buffer: one object per level, each with its stage; the building site, the
        // check mark and the timer show only while it is built.
        private static Construct StaffBuilding(BuildingsBuffer buffer, string name, BuildingType type, int levels, Func<GameObject, Component> addStage)
        {
            var building = new GameObject(name);
            building.SetActive(false);
            Construct construct = building.AddComponent<Construct>();
            construct.type = type;
            foreach (GameObject part in new[] { construct.underConstruction, construct.checkMark, construct.timer })
            {
                part.SetActive(false);
            }
            for (int level = 1; level <= levels; level++)
            {
                GameObject levelObject = Resources.Load<GameObject>("Level " + level);
                levelObject.transform.SetParent(building.transform, false);
                levelObject.SetActive(false);
                addStage(levelObject);
                construct.buildingLvls.Add(levelObject);
            }
            buffer.AddParent(type, building);
            buffer.AddPreview(type, new GameObject(name + " preview"));
            return construct;
        }

        private static GameObject StaffPlain(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // A part of its own (not the one the scene shares for that type).
        private static T StaffOwn<T>(GameObject parent, string name) where T : Component
        {
            GameObject part = Resources.Load<GameObject>(name);
            part.transform.SetParent(parent.transform, false);
            return part.GetComponent<T>();
        }

        // The parts that the stand-in handed the component each in a group of its own become parts of
        // its object, so that a copy of the prefab gets copies of them.
        private static void StaffAdopt(Component owner)
        {
            for (Type type = owner.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(owner);
                    Transform part = value is GameObject go ? go.transform : value is Component c ? c.transform : null;
                    if (part != null && part.parent != null && part.parent.parent == null && part.parent.name.EndsWith(" group"))
                    {
                        Transform group = part.parent;
                        part.SetParent(owner.transform, false);
                        UnityEngine.Object.DestroyImmediate(group.gameObject);
                    }
                }
            }
        }
    }
}
