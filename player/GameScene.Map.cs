// The scene's part of the USA map (its regions and towns, objects under the map menu) and the studio's
// minimaps.
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        // The regions (the first is open from the start; the others' prices are in the balance) and the
        // towns (the ids of the town sprites): id, big town, region.
        private static readonly string[] MapRegionNames = { "West", "Midwest", "South", "East" };
        private static readonly (string id, bool big, int region)[] MapTowns =
        {
            ("city1", true, 0), ("city2", false, 0), ("city3", false, 0), ("city4", false, 3),
            ("city5", true, 0), ("city6", false, 0), ("city7", false, 0), ("city8", false, 0),
            ("city9", true, 0), ("city10", true, 0), ("city11", false, 0), ("city12", false, 1),
            ("city13", false, 2), ("city14", false, 1), ("city15", false, 1), ("city16", true, 1),
            ("city17", false, 1), ("city18", true, 1), ("city19", false, 3), ("city20", false, 1),
            ("city21", false, 1), ("city22", false, 1), ("city23", false, 3), ("city24", false, 2),
            ("city25", false, 2), ("city26", false, 2), ("city27", false, 2), ("city28", true, 2),
            ("city29", false, 1), ("city30", true, 2), ("city31", false, 2), ("city32", true, 2),
            ("city33", false, 1), ("city34", false, 1), ("city35", true, 3), ("city36", true, 3)
        };

        static void SetUpMapPrefabs(GlobalVars vars)
        {
            Map map = vars.MapMenu;
            foreach (string name in MapRegionNames)
            {
                MapRegion region = Child(map.gameObject, name).AddComponent<MapRegion>();
                region.Name = name;
                region.LockedState = region.transform.FindChild("Locked").gameObject;
                map.MapRegions.Add(region);
            }
            map.FirstOpenedRegion = map.MapRegions[0].gameObject;
            foreach (var (id, big, region) in MapTowns)
            {
                MapTown town = Child(map.gameObject, id).AddComponent<MapTown>();
                town.Name = id;
                town.IsBigTown = big;
                town.Region = map.MapRegions[region];
                // The map buildings find their arrow and delivery bubble under the town by name.
                town.TownWithOffice = town.transform.FindChild("Town With Office").gameObject;
                town.TownWithoutOffice = town.transform.FindChild("Town Without Office").gameObject;
                map.Towns.Add(town);
            }
            // The crate that a workshop's order opens is a part of the crate window.
            vars.popUpGacha.Box.transform.SetParent(vars.popUpGacha.transform, false);
            vars.popUpGacha.Box.gameObject.SetActive(true);
            SetUpMiniMaps(vars);
        }

        // The studio's minimaps (the menu's navigation, which the onboarding hides): cameras that show the
        // whole studio in a strip at the bottom of the screen, under GUI frames that take the taps (hidden
        // until shown). The main camera is the scene's camera tagged as such.
        private static void SetUpMiniMaps(GlobalVars vars)
        {
            vars.MainCamera.gameObject.tag = "MainCamera";
            vars.cameraFrame = new BoundingBox { xMin = -1500f, xMax = 1500f, yMin = 0f, yMax = 300f };
            GameObject navigation = Child(vars.transform.parent.gameObject, "Navigation");
            NavigationMenu full = MakeNavigationMenu(navigation, "Full Navigation Menu", 1f);
            NavigationMenu small = MakeNavigationMenu(navigation, "Small Navigation Menu", 0.3f);
            NavigationMenuManager manager = Child(navigation, "Navigation Menu Manager").AddComponent<NavigationMenuManager>();
            manager.FullNavigationMenu = full;
            manager.SmallNavigationMenu = small;
            vars.menuController.navigation = navigation;
            vars.menuController.navigationCamera = small.navigationCamera;
        }

        private static NavigationMenu MakeNavigationMenu(GameObject parent, string name, float width)
        {
            GameObject go = Child(parent, name);
            Camera camera = go.AddComponent<Camera>();
            camera.rect = new Rect(0f, 0f, width, 0.25f);
            camera.orthographicSize = 300f;
            camera.enabled = false;
            NavigationMenu menu = go.AddComponent<NavigationMenu>();
            menu.navigationCamera = camera;
            menu.frame.transform.position = new Vector3((width - 1f) * 8.9f, -4f, 0f);
            menu.frame.AddComponent<BoxCollider>().size = new Vector3(17.8f * width, 2f, 1f);
            menu.frame.SetActive(false);
            return menu;
        }
    }
}
