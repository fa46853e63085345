// The films' parts that the scene and its prefabs hold: the small crew/set card, the shoot-film menu's
// crew and scene slots and its set card, the finish-film screen's star rows, the director mini-game's
// costume history, the cinema's rows of viewers, the hangar contract pop-up's stars and the hangar's
// contracters. Prefabs sit under a hidden holder, so that they stay out of the game while their copies
// are shown.
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        private const int FilmsScenePlanesCount = 6;
        private const int FilmsContractersCount = 2;
        private static readonly int[] FilmsCinemaSeats = { 30, 40, 50, 60 };

        static void SetUpFilmsPrefabs(GlobalVars vars)
        {
            var prefabs = new GameObject("Films prefabs");
            prefabs.SetActive(false);
            GameObject miniPlane = FilmsMiniPlanePrefab(prefabs);
            FilmsShootMenu(vars.popUpShootNewFilmMenu, miniPlane, prefabs);

            PopUpFinishFilm finish = vars.popUpFinishFilm;
            finish.UniversalPlanePrefab = miniPlane;
            finish.Story = FilmsStars(finish.gameObject, "Story");
            finish.Acting = FilmsStars(finish.gameObject, "Acting");
            finish.Direction = FilmsStars(finish.gameObject, "Direction");
            finish.Camera = FilmsStars(finish.gameObject, "Camera");

            // The director mini-game's costume history: the latest pick in the middle, moved after a
            // while to the good (left) or bad (right) pair of slots.
            PopUpMiniGameDirectorTest director = vars.popUpMiniGameDirectorTest;
            CenterCostumeHistory center = FilmsSlot<CenterCostumeHistory>(director.gameObject, "Costume history");
            center.LeftCostumesHistory = FilmsCostumes(center.gameObject, "Good costumes");
            center.RightCostumesHistory = FilmsCostumes(center.gameObject, "Bad costumes");
            director.CostumeHistory = center;

            // The cinema mini-game: four rows of seats (each as many as the largest audience the
            // balance seats in it) and a slot for each of the three actors' costumes.
            PopUpMiniGameCinema cinema = vars.popUpMiniGameCinema;
            if (cinema.Rows.RowsList.Count == 0)
            {
                cinema.Rows = FilmsSlot<RowsController>(cinema.gameObject, "Rows");
                for (int row = 1; row <= FilmsCinemaSeats.Length; row++)
                {
                    RowController seats = FilmsSlot<RowController>(cinema.Rows.gameObject, "Row " + row);
                    for (int seat = 0; seat < FilmsCinemaSeats[row - 1]; seat++)
                    {
                        seats.ViewersList.Add(FilmsViewer(seats.gameObject, row, seat));
                    }
                    cinema.Rows.RowsList.Add(seats);
                }
            }
            for (int i = cinema.CostumesParentsList.Count; i < 3; i++)
            {
                cinema.CostumesParentsList.Add(FilmsPart(cinema.gameObject, "Costume " + i));
            }

            PopUpHangarContracts contracts = vars.popUpHangarContracts;
            contracts.StaffPlanePrefab = miniPlane.GetComponent<UniversalMiniPlane>();
            contracts.RequiredSkillStars = FilmsStars(contracts.gameObject, "Required skill");
            FilmsContracters(UnityEngine.Object.FindObjectOfType<FilmMaking>());
        }

        // The hangar's contracters, each with the icons of the crew a contract may ask for. They roll
        // their contract from the balance and the scriptwriters' genres as they start, so they come out
        // once the game has loaded and the studio takes contracts.
        private static void FilmsContracters(FilmMaking hangar)
        {
            GameObject contracters = FilmsPart(hangar.gameObject, "Contracters");
            contracters.SetActive(false);
            for (int i = 0; i < FilmsContractersCount; i++)
            {
                GameObject go = FilmsPart(contracters, "Contracter " + i);
                go.transform.localPosition = new Vector3(-150f + 300f * i, -120f, -5f);
                go.AddComponent<BoxCollider>();
                Contracter contracter = go.AddComponent<Contracter>();
                contracter.hangar = hangar;
                contracter.Index = i;
                contracter.headAnim = FilmsSlot<tk2dSpriteAnimator>(go, "Head");
                contracter.bodyAnim = FilmsSlot<tk2dSpriteAnimator>(go, "Body");
                contracter.ContractDone = FilmsPart(go, "Contract done");
                contracter.ContractDone.SetActive(false);
                contracter.ActorsTypesParent = FilmsPart(go, "Wanted");
                foreach (string wanted in new[] { "cameraman", "director", "actor", "decor_icn" })
                {
                    FilmsPart(contracter.ActorsTypesParent, wanted).SetActive(false);
                }
            }
            Coroutiner.StartCoroutine(FilmsShowWhenContractsOpen(contracters));
        }

        private static IEnumerator FilmsShowWhenContractsOpen(GameObject go)
        {
            while (SaveManagerJSON.Instance == null || !SaveManagerJSON.Instance.Loaded || !QuestManager.Instance.CanDoContracts())
            {
                yield return null;
            }
            go.SetActive(true);
        }

        // A viewer: the head, the waving hand and the phrase in its bubble (the bubble is what a tap hits).
        private static ViewerComponent FilmsViewer(GameObject row, int rowNumber, int seat)
        {
            GameObject go = FilmsPart(row, "Viewer " + seat);
            ViewerComponent viewer = go.AddComponent<ViewerComponent>();
            viewer.RowNumber = rowNumber;
            viewer.MaxImageNumber = 4;
            viewer.ViewerImage = FilmsSlot<tk2dSprite>(go, "Head");
            viewer.HandImage = FilmsSlot<tk2dSprite>(go, "Hand");
            viewer.PhraseText = FilmsSlot<tk2dTextMesh>(FilmsSlot<tk2dSlicedSprite>(go, "Bubble").gameObject, "Phrase");
            return viewer;
        }

        private static CostumesHistory FilmsCostumes(GameObject parent, string name)
        {
            CostumesHistory history = FilmsSlot<CostumesHistory>(parent, name);
            history.LeftCostumeHistory = FilmsSlot<CostumeHistory>(history.gameObject, "Left");
            history.RightCostumeHistory = FilmsSlot<CostumeHistory>(history.gameObject, "Right");
            return history;
        }

        // The card of a crew member or a set, with its own parts.
        private static GameObject FilmsMiniPlanePrefab(GameObject prefabs)
        {
            GameObject go = Resources.Load<GameObject>("Mini plane");
            go.transform.SetParent(prefabs.transform, false);
            UniversalMiniPlane plane = go.GetComponent<UniversalMiniPlane>();
            plane.staff = null;
            FilmsAdopt(plane);
            plane.skillStars = FilmsStars(go, "Skill stars");
            return go;
        }

        // Five crew slots (director, cameraman, three actors), a slot per scene, and the set card
        // whose "addDecoration" button the menu reacts to.
        private static void FilmsShootMenu(PopUpShootNewFilmMenu menu, GameObject miniPlane, GameObject prefabs)
        {
            menu.UniversalPlanePrefab = miniPlane;
            menu.DirectorPlane = FilmsSlot<CharacterPlaneForFilmShooting>(menu.gameObject, "Director");
            menu.CameramanPlane = FilmsSlot<CharacterPlaneForFilmShooting>(menu.gameObject, "Cameraman");
            menu.Actor1Plane = FilmsSlot<CharacterPlaneForFilmShooting>(menu.gameObject, "Actor 1");
            menu.Actor2Plane = FilmsSlot<CharacterPlaneForFilmShooting>(menu.gameObject, "Actor 2");
            menu.Actor3Plane = FilmsSlot<CharacterPlaneForFilmShooting>(menu.gameObject, "Actor 3");
            for (int i = 0; i < FilmsScenePlanesCount; i++)
            {
                menu.DecorationPlanes.Add(FilmsSlot<DecorationPlaneForFilmShooting>(menu.gameObject, "Scene " + (i + 1)));
            }

            GameObject card = Resources.Load<GameObject>("Set card");
            card.transform.SetParent(prefabs.transform, false);
            SettingButton setting = card.GetComponent<SettingButton>();
            setting.decor = null;
            FilmsAdopt(setting);
            card.transform.FindChild("addDecoration");
            menu.DecorationPrefab = card;
        }

        private static GameObject FilmsPart(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        private static T FilmsSlot<T>(GameObject parent, string name) where T : Component
        {
            return FilmsPart(parent, name).AddComponent<T>();
        }

        private static ProgressBarStars FilmsStars(GameObject parent, string name)
        {
            ProgressBarStars stars = FilmsSlot<ProgressBarStars>(parent, name);
            for (int i = 0; i < 5; i++)
            {
                stars.stars.Add(FilmsSlot<tk2dSprite>(stars.gameObject, "Star " + i));
            }
            return stars;
        }

        // The parts that the stand-in handed the component each in a group of its own become parts of
        // its object, so that a copy of the prefab gets copies of them.
        private static void FilmsAdopt(Component owner)
        {
            foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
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
