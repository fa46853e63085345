// The engine player's part of the start: creates the objects that the game's scene holds to start the
// game. The engine stand-in wires each component's serialized fields as the scene would.
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Game.scripts.Analitycs;
using UnityEngine;

namespace Player
{
    public static class GameScene
    {
        // The scene's objects, in the order they wake; SaveManagerJSON, the startup driver, comes last.
        private static readonly Type[] SceneComponents =
        {
            typeof(GlobalVars), typeof(GameUIManagerEditor), typeof(Inventory), typeof(ResourcesController),
            typeof(BuildingsBuffer), typeof(PopUpQuestList), typeof(AnalyticsManager), typeof(FBCommunicatorManager), typeof(QuestManager),
            typeof(AchievementsManager), typeof(DemandManager), typeof(NotificationManager),
            typeof(LocalNotificationsManager), typeof(FinishScenarioOrFilmManager), typeof(AntiSpeedHack),
            typeof(AntiInjection), typeof(SaveManagerJSON)
        };

        // Sets up a fresh scene that talks to the server at serverUrl and keeps its files in dataPath. As
        // when a scene loads, every object is made and wired first, and then they all wake. GlobalVars,
        // which holds most of the others, gets its component last so that its fields find them.
        public static void SetUp(string serverUrl, string dataPath)
        {
            EngineLoop.Reset();
            Application.persistentDataPath = dataPath;
            var scene = new GameObject("Scene");
            scene.SetActive(false);
            var objects = new List<GameObject>();
            foreach (Type type in SceneComponents)
            {
                objects.Add(Child(scene, type.Name));
            }
            var officeObject = Child(scene, "MainOffice");
            SettingsManager settings = Child(scene, "SettingsManager").AddComponent<SettingsManager>();
            settings.SocialNetworkType = SocNetType.Facebook;
            settings.IsDevServer = true;
            typeof(SettingsManager).GetField("_serverUrl", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, serverUrl);
            // The studio's main office, the building the scene starts with.
            Construct office = officeObject.AddComponent<Construct>();
            office.type = BuildingType.office;
            office.buildingLvl = 1;
            office.buildingLvls.Add(new GameObject("Level 1"));
            officeObject.AddComponent<ItsMainOffice>();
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
            var decorationInfo = new GameObject("DecorationInfo");
            decorationInfo.SetActive(false);
            var info = decorationInfo.AddComponent<DecorationInfo>();
            info.craftParts = new CraftDecorationPart[4];
            for (int i = 0; i < info.craftParts.Length; i++)
            {
                info.craftParts[i] = Child(decorationInfo, "Part " + i).AddComponent<CraftDecorationPart>();
                info.craftParts[i].typePart = (PartType)i;
                info.craftParts[i].gameObject.AddComponent<BoxCollider>();
            }
            vars.popUpCraftDecorationsInfo.DecorationInfo = decorationInfo;
        }

        private static GameObject Child(GameObject scene, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(scene.transform, false);
            return go;
        }
    }
}
