// The engine player's part of the start: creates the objects that the game's scene holds to start the
// game. The engine stand-in wires each component's serialized fields as the scene would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Game.scripts.Analitycs;
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        // The scene's objects, in the order they wake; SaveManagerJSON, the startup driver, comes last.
        private static readonly Type[] SceneComponents =
        {
            typeof(GlobalVars), typeof(GameUIManagerEditor), typeof(Inventory), typeof(ResourcesController),
            typeof(BuildingsBuffer), typeof(PopUpQuestList), typeof(AnalyticsManager), typeof(FBCommunicatorManager), typeof(QuestManager),
            typeof(AchievementsManager), typeof(DemandManager), typeof(NotificationManager),
            typeof(LocalNotificationsManager), typeof(FinishScenarioOrFilmManager), typeof(AntiSpeedHack),
            typeof(AntiInjection), typeof(ExitGameButtonComponent), typeof(ReloadManager), typeof(UserActivityCheckComponent),
            typeof(UnityLogMessagesSaver), typeof(TouchInput), typeof(SaveManagerJSON)
        };

        // Sets up a fresh scene that talks to the server at serverUrl and keeps its files in dataPath. As
        // when a scene loads, every object is made and wired first, and then they all wake. GlobalVars,
        // which holds most of the others, gets its component last so that its fields find them.
        public static void SetUp(string serverUrl, string dataPath)
        {
            EngineLoop.Reset();
            Application.persistentDataPath = dataPath;
            // A program's start begins at the player's own studio: a visit lasts only until the game is started again.
            GameSessionController.DeleteUserIdToVisit();
            var scene = new GameObject("Scene");
            scene.SetActive(false);
            // The settings wake first: the startup driver reads them in its Awake.
            SettingsManager settings = Child(scene, "SettingsManager").AddComponent<SettingsManager>();
            var objects = new List<GameObject>();
            foreach (Type type in SceneComponents)
            {
                objects.Add(Child(scene, type.Name));
            }
            settings.SocialNetworkType = SocNetType.Facebook;
            settings.IsDevServer = true;
            typeof(SettingsManager).GetField("_serverUrl", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, serverUrl);
            // The studio's buildings at the start: the main office and the hangar of the first film.
            Building(scene, "MainOffice", BuildingType.office).gameObject.AddComponent<ItsMainOffice>();
            Building(scene, "Hangar", BuildingType.hangar).buildingLvls[0].AddComponent<FilmMaking>();
            // The intro's slides (blank art).
            PopUpIntro intro = Child(scene, "Intro").AddComponent<PopUpIntro>();
            intro.IntroList = Enumerable.Range(0, 3).Select(i => Child(intro.gameObject, "Slide " + i)).ToList();
            for (int i = 1; i < SceneComponents.Length; i++)
            {
                objects[i].AddComponent(SceneComponents[i]);
            }
            objects[0].AddComponent(SceneComponents[0]);
            scene.SetActive(true);
            SetUpPrefabs(GlobalVars.Instance);
        }

        // The prefabs whose parts the game reaches by index, as the prefab files hold them.
        private static void SetUpPrefabs(GlobalVars vars)
        {
            SetUpResearchPrefabs(vars);
            SetUpMapPrefabs(vars);
            SetUpStaffPrefabs(vars);
            SetUpScriptsPrefabs(vars);
            SetUpFilmsPrefabs(vars);
            SetUpPostProductionPrefabs(vars);
            SetUpBuildingsPrefabs(vars);
            SetUpReleasePrefabs(vars);
            SetUpQuestsPrefabs(vars);
            SetUpSocialPrefabs(vars);
            SetUpShopPrefabs(vars);
            var decorationInfo = Prefab<DecorationInfo>("DecorationInfo");
            decorationInfo.craftParts = Parts<CraftDecorationPart>(decorationInfo, "Part", 4);
            for (int i = 0; i < decorationInfo.craftParts.Length; i++)
            {
                decorationInfo.craftParts[i].typePart = (PartType)i;
            }
            decorationInfo.noItemsBackgroundList = Parts<Transform>(decorationInfo, "No items", 4).Select(t => t.gameObject).ToList();
            vars.popUpCraftDecorationsInfo.DecorationInfo = decorationInfo.gameObject;
            SetUpDecorationsPrefabs(vars);
            SetUpOnboardingPrefabs(vars);
        }

        // A prefab: a blank object, kept out of the scene, that answers for the parts the game asks it for.
        private static T Prefab<T>(string name) where T : Component
        {
            var prefab = Resources.Load<GameObject>(name);
            prefab.SetActive(false);
            return prefab.GetComponent<T>();
        }

        private static T[] Parts<T>(Component owner, string name, int count) where T : Component
        {
            var parts = new T[count];
            for (int i = 0; i < count; i++)
            {
                parts[i] = owner.transform.FindChild(name + " " + i).GetComponent<T>();
            }
            return parts;
        }

        private static Construct Building(GameObject scene, string name, BuildingType type)
        {
            // A real object, not a blank part: asked for a component it lacks, a building has none.
            var go = new GameObject(name);
            go.transform.SetParent(scene.transform, false);
            Construct building = go.AddComponent<Construct>();
            building.type = type;
            building.buildingLvl = 1;
            building.buildingLvls.Add(Child(building.gameObject, "Level 1"));
            return building;
        }

        // The scene file isn't here, so each of its objects answers for the parts the game asks it for.
        private static GameObject Child(GameObject scene, string name)
        {
            var go = Resources.Load<GameObject>(name);
            go.transform.SetParent(scene.transform, false);
            return go;
        }
    }
}
