// The script writing's parts that the scene and its prefabs hold: the menu bar (shown), the
// scriptwriters' office that the buildings buffer hands out when one is built or loaded (a stage and a
// contractor on each level), the genre buttons and the two menus of the write-script pop-up, the
// finish-script screen, the craft part that a contract may give, the reward pop-outs that fly to the
// studio's counters, and the contractors' heads and dust.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Game.scripts;
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        private const int ScriptwritersOfficeLevels = 6;

        static void SetUpScriptsPrefabs(GlobalVars vars)
        {
            // The menu bar with the movie hub button is shown in the scene.
            vars.menuController.gameObject.SetActive(true);

            var office = new GameObject("ScriptwritersOffice");
            office.SetActive(false);
            Construct construct = office.AddComponent<Construct>();
            construct.type = BuildingType.scriptWrittersOffice;
            foreach (GameObject part in new[] { construct.underConstruction, construct.checkMark, construct.timer })
            {
                part.SetActive(false);
            }
            for (int level = 1; level <= ScriptwritersOfficeLevels; level++)
            {
                GameObject levelObject = Resources.Load<GameObject>("Level " + level);
                levelObject.transform.SetParent(office.transform, false);
                levelObject.SetActive(false);
                ScriptersOfficeStage stage = levelObject.AddComponent<ScriptersOfficeStage>();
                stage.checkMark.SetActive(false);
                stage.timer.SetActive(false);
                GameObject contracter = Resources.Load<GameObject>("Contracter");
                contracter.transform.SetParent(levelObject.transform, false);
                ScenarioContract contract = contracter.AddComponent<ScenarioContract>();
                foreach (FilmGenres genre in Utils.GetAllGenres())
                {
                    Resources.Load<GameObject>(genre.ToString()).transform.SetParent(contract.GenresParent.transform, false);
                }
                construct.buildingLvls.Add(levelObject);
            }
            BuildingsBuffer buffer = vars.popUpShop.placeBuilding.GetComponent<PlaceBuilding>().buildingsBuffer;
            buffer.AddParent(BuildingType.scriptWrittersOffice, office);
            buffer.AddPreview(BuildingType.scriptWrittersOffice, new GameObject("ScriptwritersOffice preview"));

            // The write-script pop-up: a genre button per genre, and its own common and contract menus.
            PopUpWriteNewScript writeScript = vars.popUpWriteNewScript;
            foreach (FilmGenres genre in Utils.GetAllGenres())
            {
                GameObject button = Resources.Load<GameObject>("Genre " + genre);
                button.transform.SetParent(writeScript.transform, false);
                WriteNewScriptGenresInfo info = button.AddComponent<WriteNewScriptGenresInfo>();
                info.Genre = genre;
                writeScript.GenresButtonsList.Add(info);
            }
            writeScript.ScriptingMenu = ScriptsMenu(writeScript, "Scripting menu");
            writeScript.ContractsMenu = ScriptsMenu(writeScript, "Contracts menu");
            // A crew card's hire and assign buttons are plain buttons of the card (the pop-up tells a
            // tap on them from a tap on the card by the card's CharInfo).
            CharInfo card = vars.commonPersonPrefab.GetComponent<FilmStaff>().icon.GetComponent<CharInfo>();
            card.buttonPrice = ScriptsPlainButton(card.buttonPrice);
            card.assignButton = ScriptsPlainButton(card.assignButton);

            // Prefabs sit under a hidden holder, so that they stay out of the game while their copies show.
            var prefabs = new GameObject("Scripts prefabs");
            prefabs.SetActive(false);
            ScriptsFinishScreen(vars.popUpFinishScript, prefabs);
            vars.decorCraftPartPrefab = ScriptsCraftPart(prefabs);

            // The reward pop-outs fly to their counter in the studio's top bar.
            FinishScenarioOrFilmManager rewards = FinishScenarioOrFilmManager.Instance;
            var topBar = new GameObject("Top bar");
            var counters = new GameObject("Counters");
            counters.transform.SetParent(topBar.transform, false);
            foreach (GameObject reward in new[] { rewards.Film, rewards.FilmWithVfx, rewards.Scenario, rewards.Exp, rewards.MovieMagic,
                rewards.Dollar, rewards.Item, rewards.StudioExp })
            {
                reward.SetActive(false);
                var counter = new GameObject(reward.name + " counter");
                counter.transform.SetParent(counters.transform, false);
                reward.GetComponent<FinishScenarioOrFilmMoveTargetAnimation>().Target = counter;
            }

            // The puff of dust in which a contractor leaves and comes back.
            if (ResourcesList.dustObject == null)
            {
                ResourcesList.dustObject = Resources.Load<GameObject>("Dust");
                ResourcesList.dustObject.transform.SetParent(prefabs.transform, false);
            }

            // The heads of each kind of person (the contractors' among them), two genders, four heads each.
            if (vars.characters.Length == 0)
            {
                var looks = new CharacterLooks[Enum.GetValues(typeof(CharacterType)).Length];
                for (int i = 0; i < looks.Length; i++)
                {
                    looks[i] = new CharacterLooks { personType = (CharacterType)i, genders = new GenderLooks[2] };
                    for (int gender = 0; gender < 2; gender++)
                    {
                        looks[i].genders[gender] = new GenderLooks { heads = new GameObject[4] };
                        for (int head = 0; head < 4; head++)
                        {
                            GameObject headPrefab = Resources.Load<GameObject>("Head " + i + "-" + gender + "-" + head);
                            headPrefab.transform.SetParent(prefabs.transform, false);
                            looks[i].genders[gender].heads[head] = headPrefab;
                        }
                    }
                }
                vars.characters = looks;
            }
        }

        // The finish-script screen: its main view (name, story stars, actor and set slots, tier and genre
        // images, the writer's card, exit and hangar buttons) and its paid scenario event (offer, then
        // three result bars with a success or fail mark and what each success brought).
        private static void ScriptsFinishScreen(PopUpFinishScript finish, GameObject prefabs)
        {
            ScriptsUnder(finish.gameObject, finish.MainMenu, finish.ScenarioEventMenu);
            finish.UniversalPlanePrefab = ScriptsWriterPlane(prefabs);
            ScriptsUnder(finish.MainMenu, finish.ExitButton, finish.SelectBuildingButton, finish.RenameScriptButton, finish.ScriptNameText,
                finish.ScriptNameTextInput, finish.CharacterPlaneParent);
            finish.ScriptNameTextInput.gameObject.SetActive(false);
            finish.Story = ScriptsStars(finish.MainMenu, "Story");
            finish.Switcher = ScriptsPart<FinishScriptGenreSwitcherComponent>(finish.MainMenu, "Genre switcher");
            for (int i = 0; i < 5; i++)
            {
                finish.FinishScriptActorsList.Add(ScriptsPart<FinishScriptActor>(finish.MainMenu, "Actor " + i));
            }
            for (int i = 0; i < 6; i++)
            {
                finish.FinishScriptDecorationsList.Add(ScriptsPart<FinishScriptDecoration>(finish.MainMenu, "Set " + i));
            }
            ScriptsImages(finish.MainMenu, finish.TiersList, finish.GenresList);

            ScriptsUnder(finish.ScenarioEventMenu, finish.ExitScenarioEventButton, finish.ScenarioEventFirstSubmenu, finish.ScenarioEventSecondSubmenu);
            finish.SwitcherScenarioEvent = ScriptsPart<FinishScriptGenreSwitcherComponent>(finish.ScenarioEventMenu, "Genre switcher");
            ScriptsImages(finish.ScenarioEventMenu, finish.TiersScenarioEventList, finish.GenresScenarioEventList);
            ScriptsUnder(finish.ScenarioEventFirstSubmenu, finish.DoScenarioEventButton, finish.CancelScenarioEventButton,
                finish.DoScenarioEventPriceText, finish.CharacterParentFirstSubmenu);
            GameObject results = finish.ScenarioEventSecondSubmenu;
            ScriptsUnder(results, finish.TakeScriptButton, finish.FailScenarioEventText, finish.CloudAnimation, finish.CharacterParentSecondSubmenu,
                finish.EffectsParent);
            for (int slot = 0; slot < 3; slot++)
            {
                finish.ProgressBarsList.Add(ScriptsPart<tk2dUIProgressBar>(results, "Bar " + slot));
                finish.ScenarioEventsSuccessResultList.Add(ScriptsPart<Transform>(results, "Success " + slot).gameObject);
                finish.ScenarioEventsFailResultList.Add(ScriptsPart<Transform>(results, "Fail " + slot).gameObject);
                var infos = slot == 0 ? finish.FirstScenarioEventInfoList : slot == 1 ? finish.SecondScenarioEventInfoList : finish.ThirdScenarioEventInfoList;
                foreach (ScenarioEventRandomType type in Enum.GetValues(typeof(ScenarioEventRandomType)))
                {
                    ScenarioEventInfoComponent info = ScriptsPart<ScenarioEventInfoComponent>(results, "Result " + slot + " " + type);
                    info.ScenarioEventRandomType = type;
                    info.gameObject.SetActive(false);
                    infos.Add(info);
                }
            }
        }

        // The writer's card, kept out of the scene, with parts of its own that each copy gets a copy of.
        private static GameObject ScriptsWriterPlane(GameObject prefabs)
        {
            GameObject go = Resources.Load<GameObject>("Writer plane");
            go.transform.SetParent(prefabs.transform, false);
            UniversalMiniPlane plane = go.GetComponent<UniversalMiniPlane>();
            plane.staff = null;
            ScriptsOwnParts(plane);
            plane.skillStars = ScriptsStars(go, "Skill stars");
            return go;
        }

        // A decoration's craft part (a contract's reward), kept out of the scene, with its grid
        // footprint, its sprites and its tooltip of its own.
        private static GameObject ScriptsCraftPart(GameObject prefabs)
        {
            GameObject go = Resources.Load<GameObject>("Craft part");
            go.transform.SetParent(prefabs.transform, false);
            CraftDecorationPart part = go.GetComponent<CraftDecorationPart>();
            part.gridObj = go.GetComponent<GridObject>();
            ScriptsOwnParts(part);
            part.tooltip = ScriptsPart<Tooltip>(go, "Tooltip");
            ScriptsOwnParts(part.tooltip);
            return go;
        }

        // The parts that the stand-in handed a prefab's component (its objects, text meshes and sprites,
        // each in a blank group) go inside the prefab, so that each copy gets copies of them.
        private static void ScriptsOwnParts(Component owner)
        {
            foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object part = field.GetValue(owner);
                if (part is GameObject || part is tk2dTextMesh || part is tk2dSprite || part is tk2dUIProgressBar || part is Transform)
                {
                    ScriptsUnder(owner.gameObject, part);
                }
            }
        }

        // The tier images, one per tier, and the genre images, one per genre, by index.
        private static void ScriptsImages(GameObject parent, List<GameObject> tiers, List<GameObject> genres)
        {
            foreach (FilmOrCharacterTier tier in Enum.GetValues(typeof(FilmOrCharacterTier)))
            {
                tiers.Add(ScriptsPart<Transform>(parent, "Tier " + tier).gameObject);
            }
            foreach (FilmGenres genre in Utils.GetAllGenres())
            {
                genres.Add(ScriptsPart<Transform>(parent, "Genre " + genre).gameObject);
            }
        }

        // A row of five stars of its own.
        private static ProgressBarStars ScriptsStars(GameObject parent, string name)
        {
            ProgressBarStars stars = ScriptsPart<ProgressBarStars>(parent, name);
            for (int i = 0; i < 5; i++)
            {
                stars.stars.Add(ScriptsPart<tk2dSprite>(stars.gameObject, "Star " + i));
            }
            return stars;
        }

        // A part of its own under parent.
        private static T ScriptsPart<T>(GameObject parent, string name) where T : Component
        {
            GameObject part = Resources.Load<GameObject>(name);
            part.transform.SetParent(parent.transform, false);
            return part.GetComponent<T>();
        }

        // The parts (each in the blank group the stand-in handed it) go under parent, group and all.
        private static void ScriptsUnder(GameObject parent, params object[] parts)
        {
            foreach (object part in parts)
            {
                Transform t = part is GameObject go ? go.transform : ((Component)part).transform;
                Transform top = t.parent != null && t.parent.parent == null && t.parent.name.EndsWith(" group") ? t.parent : t;
                top.SetParent(parent.transform, false);
            }
        }

        private static GameObject ScriptsPlainButton(GameObject button)
        {
            var plain = new GameObject(button.name);
            plain.transform.SetParent(button.transform.parent, false);
            plain.SetActive(button.activeSelf);
            UnityEngine.Object.DestroyImmediate(button);
            return plain;
        }

        private static PopUpBase ScriptsMenu(Component owner, string name)
        {
            GameObject menu = Resources.Load<GameObject>(name);
            menu.transform.SetParent(owner.transform, false);
            return menu.AddComponent<PopUpBase>();
        }
    }
}
