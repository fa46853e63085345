// The release's parts that the scene and its prefabs hold: the movie hub's film plane, the film result's
// crew slots and newspaper, the daily league reward's rows, the HUD's chart position with its league
// icons and the weekly winner's airship (both shown), the camera that takes screenshots, the cinema
// mini-game's phrases, a billboard of the studio's street, the charts' tabs, league icons and band
// divider row, and the costumes that go with each set.
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        // The sets of the game (decorations 1 to 41) each have a male and a female costume.
        private const int ReleaseDecorationsCount = 41;
        private const int ReleaseLeaguesCount = 5;

        static void SetUpReleasePrefabs(GlobalVars vars)
        {
            GameObject scene = vars.transform.parent.gameObject;
            ReleaseOwnParts(vars.popUpMovieHub.PlanePrefab);

            // The film result sits in the scene's UI, where the money and movie magic it gives fly out to.
            PopUpFilmResult result = vars.popUpFilmResult;
            result.transform.SetParent(Child(scene, "Film result UI").transform, false);
            for (int i = result.PopUpFilmResultCharacterInfoList.Count; i < 4; i++)
            {
                result.PopUpFilmResultCharacterInfoList.Add(Child(result.gameObject, "Crew " + i).AddComponent<PopUpFilmResultCharacterInfo>());
            }
            // The review's text key is named after the paper it is printed in: the scene holds one.
            if (result.NewspapersParent.transform.childCount == 0)
            {
                Child(result.NewspapersParent, "Gazette");
            }

            // The chart position polls the server once the game data is loaded, which a fresh scene hasn't.
            NewSaveManager.GameDataWasLoaded = false;
            PlayerChartPositionComponent position = vars.playerChartPositionComponent;
            for (int league = position.LeagueImagesList.Count + 1; league <= ReleaseLeaguesCount; league++)
            {
                position.LeagueImagesList.Add(Child(position.gameObject, "League " + league));
            }
            position.gameObject.SetActive(true);
            vars.weeklyWinnerInfoController.gameObject.SetActive(true);

            PopUpInfoAboutDailyRewards rewards = vars.popUpInfoAboutDailyRewards;
            for (int i = rewards.RewardInfoPlanes.Count; i < 3; i++)
            {
                rewards.RewardInfoPlanes.Add(Child(rewards.gameObject, "Reward " + i).AddComponent<DailyRewardInfoPlane>());
            }

            // The film result is shared with a screenshot that the camera takes after it renders.
            var camera = new GameObject("Camera");
            camera.transform.SetParent(scene.transform, false);
            camera.AddComponent<Camera>();
            camera.AddComponent<ScreenshotTaker>();

            PopUpMiniGameCinema cinema = vars.popUpMiniGameCinema;
            for (int i = cinema.PhrasesList.Count; i < 3; i++)
            {
                cinema.PhrasesList.Add(Child(cinema.gameObject, "Phrase " + i).GetComponent<tk2dTextMesh>());
            }

            Billboard billboard = Child(scene, "Billboard").AddComponent<Billboard>();
            billboard.CostumesParentsList.Add(Child(billboard.gameObject, "Costume"));
            vars.billboardsList.Add(billboard);

            PopUpGlobalFilmsChart chart = vars.popUpGlobalFilmsChart;
            chart.HolderGuestLogin.SetActive(false);
            // The chart's tabs are buttons of their own; the daily tab is the open one.
            chart.LocalChartOffButton = Child(chart.gameObject, "Friends tab").GetComponent<TapOnElement>();
            chart.DailyChartOffButton = Child(chart.gameObject, "Daily tab").GetComponent<TapOnElement>();
            chart.WeeklyChartOffButton = Child(chart.gameObject, "Weekly tab").GetComponent<TapOnElement>();
            chart.DailyChartOffButton.ChangeActive(false);
            var divider = new GameObject("Divider row");
            divider.SetActive(false);
            ReleaseOwnParts(divider.AddComponent<DailyChartDividerPlane>());
            chart.DailyChartPlaneDividerPrefab = divider;
            for (int league = chart.LeagueImagesList.Count + 1; league <= ReleaseLeaguesCount; league++)
            {
                LeagueImageComponent image = Child(chart.gameObject, "League " + league).AddComponent<LeagueImageComponent>();
                image.LeagueNumber = league;
                chart.LeagueImagesList.Add(image);
            }

            if (vars.costumes.Count == 0)
            {
                var costumes = new GameObject("Costumes");
                costumes.SetActive(false);
                for (int id = 1; id <= ReleaseDecorationsCount; id++)
                {
                    vars.costumes.Add(new Costumes
                    {
                        decor_id = id,
                        male = new[] { Child(costumes, "Costume " + id + " male") },
                        female = new[] { Child(costumes, "Costume " + id + " female") }
                    });
                }
            }
        }

        // A prefab's parts, which the stand-in handed it each in a blank group of its own (its star rows
        // and buttons alone), become shown parts of the prefab in their groups, so that each copy gets its
        // own and hiding a part's group hides that part only. What the code links it to stays outside.
        private static void ReleaseOwnParts(Component prefab)
        {
            foreach (FieldInfo field in prefab.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object value = field.GetValue(prefab);
                Transform part = value is GameObject go ? go.transform : value is Component c ? c.transform : null;
                bool owned = part != null && part.parent != null && (part.parent == prefab.transform || part.parent.parent == prefab.transform);
                if (part == null || owned || (part.parent == null && !(value is ProgressBarStars || value is TapOnElement)))
                {
                    continue;
                }
                if (part.parent == null)
                {
                    var group = new GameObject(part.name + " group");
                    part.SetParent(group.transform, false);
                    part.gameObject.SetActive(true);
                }
                if (part.parent.parent == null && part.parent.name.EndsWith(" group"))
                {
                    part.parent.SetParent(prefab.transform, false);
                }
            }
        }
    }
}
