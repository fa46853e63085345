// The studio's buildings as the scene and their prefabs hold them: each building's level objects with
// the level's office stage, its collider and placement slot, the builders in the main office, as many
// hidden buildings in the buildings buffer as the studio may place of each type, the previews' slots,
// and the shop's build cards.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        // Building width on the street; the scene's buildings stand 700 apart.
        private const float BuildingWidth = 600f;

        // Per building type: the levels it has (the balance's building rows), the office stage on each
        // level, and how many the studio may hold at most (the balance's buildings_quantity).
        private static readonly Dictionary<BuildingType, (int levels, Type stage, int most)> BuildingKinds = new Dictionary<BuildingType, (int, Type, int)>
        {
            { BuildingType.office, (12, typeof(MarketingOfficeStage), 1) },
            { BuildingType.hangar, (3, typeof(FilmMaking), 3) },
            { BuildingType.scriptWrittersOffice, (6, typeof(ScriptersOfficeStage), 2) },
            { BuildingType.postproduction, (9, typeof(PostProdOfficeStage), 1) },
            { BuildingType.trailer, (4, typeof(TrailerController), 5) },
            { BuildingType.researchLab, (4, typeof(ResearchLabStage), 1) },
            { BuildingType.academy, (4, typeof(Academy), 1) },
            { BuildingType.craftOffice, (2, typeof(CraftOfficeStage), 1) },
            { BuildingType.guildOffice, (1, typeof(GuildOffice), 1) },
        };

        // Builders working from the main office at each of its levels (buildersHutLimit).
        private static readonly int[] BuildersByOfficeLevel = { 1, 1, 2, 2, 2, 3, 3, 3, 4, 4, 4, 4 };

        static void SetUpBuildingsPrefabs(GlobalVars vars)
        {
            Construct[] inScene = UnityEngine.Object.FindObjectsOfType<Construct>().OrderBy(t => t.type != BuildingType.office).ToArray();
            for (int i = 0; i < inScene.Length; i++)
            {
                inScene[i].transform.position = new Vector3(700f * i, 0f, 0f);
                AddLevels(inScene[i]);
                Placeable(inScene[i].gameObject);
            }
            for (int i = 0; i < vars.mainOffice.buildingLvls.Count; i++)
            {
                GameObject hut = Child(vars.mainOffice.buildingLvls[i], "BuildersHut");
                hut.AddComponent<BuildersHut>();
                for (int b = 0; b < BuildersByOfficeLevel[i]; b++)
                {
                    Child(hut, "Builder " + b).AddComponent<Builder>();
                }
            }
            // The floors the builders stand on while they work.
            vars.underConstrFloorHeght = Enumerable.Range(0, 5).Select(i => new Rect(-300f, 100f * i, 600f, 100f)).ToArray();

            // The build button opens the shop.
            vars.menuController.menuBuild = vars.popUpShop.gameObject;
            GameObject placing = vars.popUpShop.placeBuilding;
            placing.SetActive(false);
            BuildingsBuffer buffer = placing.GetComponent<PlaceBuilding>().buildingsBuffer;
            Construct[] held = buffer.GetComponentsInChildren<Construct>(true);
            foreach (var kind in BuildingKinds.Where(t => t.Key != BuildingType.office))
            {
                // A building type that no other part of the scene set up gets a plain one here.
                List<Construct> ofType = held.Where(t => t.type == kind.Key).ToList();
                if (ofType.Count == 0)
                {
                    var plain = new GameObject(kind.Key.ToString());
                    plain.SetActive(false);
                    Construct construct = plain.AddComponent<Construct>();
                    construct.type = kind.Key;
                    AddLevels(construct);
                    buffer.AddParent(kind.Key, plain);
                    buffer.AddPreview(kind.Key, new GameObject(kind.Key + " preview"));
                    ofType.Add(construct);
                }
                foreach (Construct construct in ofType)
                {
                    Placeable(construct.gameObject);
                }
                for (int i = ofType.Count + inScene.Count(t => t.type == kind.Key); i < kind.Value.most; i++)
                {
                    buffer.AddParent(kind.Key, UnityEngine.Object.Instantiate(ofType[0].gameObject));
                }

                // The shop's card of this building; its "3. ButtonPrice" buys one.
                PopUpShopElement card = Child(vars.popUpShop.subMenuBuild, "Build " + kind.Key).AddComponent<PopUpShopElement>();
                card.buildingType = kind.Key;
                card.buyButton = card.transform.FindChild("3. ButtonPrice").gameObject;
                vars.popUpShop.BuildingsShopElementsList.Add(card);
            }
            foreach (Transform preview in buffer.transform.Cast<Transform>().Where(t => t.GetComponent<Construct>() == null))
            {
                if (preview.GetComponentsInChildren<BuildSlotController>(true).Length == 0)
                {
                    Slot(preview.gameObject);
                }
            }

            GameObject scene = vars.transform.parent.gameObject;
            Child(scene, "LevelUpManager").AddComponent<LevelUpManager>();
            Child(scene, "ExpProgress").AddComponent<ExpProgress>();
        }

        // Every level object of the building's type, each with the level's office stage; those not
        // shown yet are hidden.
        private static void AddLevels(Construct building)
        {
            var kind = BuildingKinds[building.type];
            for (int level = 1; level <= kind.levels; level++)
            {
                if (building.buildingLvls.Count < level)
                {
                    GameObject go = Child(building.gameObject, "Level " + level);
                    go.SetActive(false);
                    building.buildingLvls.Add(go);
                }
                GameObject levelObject = building.buildingLvls[level - 1];
                if (!levelObject.GetComponents<MonoBehaviour>().Any(kind.stage.IsInstanceOfType))
                {
                    levelObject.AddComponent(kind.stage);
                }
            }
        }

        // What placing and moving a building needs: its collider tagged "building", its levels' colliders, its
        // slot and its upgrade arrow; its building site, check mark and timer hidden; the parts of its
        // components kept inside it, as the prefab holds them, so that each copy of the prefab has its own.
        private static void Placeable(GameObject building)
        {
            if (building.GetComponents<BoxCollider>().Length > 0)
            {
                return;
            }
            Construct construct = building.GetComponent<Construct>();
            foreach (GameObject part in new[] { construct.underConstruction, construct.checkMark, construct.timer })
            {
                part.SetActive(false);
            }
            building.tag = "building";
            // The footprint that placing checks stands behind the level's picture, which takes the taps.
            BoxCollider footprint = building.AddComponent<BoxCollider>();
            footprint.size = new Vector3(BuildingWidth, 600f, 1000f);
            footprint.center = new Vector3(0f, 0f, 501f);
            foreach (GameObject level in construct.buildingLvls)
            {
                level.AddComponent<BoxCollider>().size = new Vector3(BuildingWidth, 600f, 1f);
            }
            Slot(building);
            // The arrow over the building that shows when its next level can be built.
            GameObject arrow = Child(building, "Upgrade arrow");
            arrow.AddComponent<MeshRenderer>().enabled = false;
            arrow.AddComponent<BuildingUpgradeAvailabilityListener>().parentBuilding = construct;
            foreach (MonoBehaviour owner in building.GetComponentsInChildren<MonoBehaviour>(true))
            {
                foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    Transform part = field.GetValue(owner) is GameObject go ? go.transform : (field.GetValue(owner) as Component)?.transform;
                    Transform group = part?.parent;
                    // The scene's wiring puts each part of a component in a blank group of its own.
                    if (group != null && group.parent == null && group.name == part.name + " group")
                    {
                        group.SetParent(owner.transform, false);
                    }
                }
            }
        }

        // The green/red marker two levels below a building or preview, red over another building.
        private static void Slot(GameObject owner)
        {
            GameObject slot = Child(Child(owner, "Slots"), "Slot");
            slot.AddComponent<BoxCollider>().size = new Vector3(BuildingWidth - 20f, 600f, 1000f);
            slot.AddComponent<BuildSlotController>();
        }
    }
}
