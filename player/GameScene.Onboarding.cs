// The onboarding's tutorial quests that the scene holds under the tutorial controller: each step a talk
// bubble, with what it points at (a button, a building, a crew member) or the building it has placed.
// Targets made while the game runs are found by the quest's FindObjForTutorialStep parts or handed in
// by the game's own Set...Tutorial calls (the quest rows, the set cards, the goal's button).
using System.Linq;
using PopUps.Shop;
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        static void SetUpOnboardingPrefabs(GlobalVars vars)
        {
            TutorialController tutorial = GameUIManager.tutorialController;
            PopUpShop shop = vars.popUpShop;
            FilmMaking hangar = Object.FindObjectOfType<FilmMaking>();
            // The scene's helper that shows the new quest rows one after another.
            Child(vars.transform.parent.gameObject, "HelperManager").AddComponent<HelperManager>();
            // The two lines of in-game notices at the top of the screen, hidden until a notice comes.
            InGameNotificationManager notices = Child(vars.transform.parent.gameObject, "InGameNotificationManager").AddComponent<InGameNotificationManager>();
            notices.textMeshes = new[] { Child(notices.gameObject, "Notice 0"), Child(notices.gameObject, "Notice 1") }.Select(t => t.GetComponent<tk2dTextMesh>()).ToArray();
            foreach (tk2dTextMesh line in notices.textMeshes)
            {
                line.gameObject.SetActive(false);
            }
            // The badges that only events show start hidden.
            NotificationManager.Instance.MovieHubNotification.SetActive(false);
            NotificationManager.Instance.MapNotification.SetActive(false);

            // The first film: the hangar, the actor (the director and cameraman come hired), a set,
            // the start, the finished shooting, its release and the release's result.
            TutorialQuestController shooting = OnboardingQuest(tutorial, "Shooting Film Tutorial Quest", 19);
            OnboardingBuilding(shooting, 2, BuildingType.hangar);
            OnboardingCrew(shooting, 5, CharacterType.actor);
            OnboardingTap(shooting, 13, null);
            OnboardingTap(shooting, 14, vars.popUpShootNewFilmMenu.StartButton);
            OnboardingTap(shooting, 16, hangar.checkMark);
            OnboardingTap(shooting, 17, vars.popUpFinishFilm.ReleaseButton);
            OnboardingTap(shooting, 18, vars.popUpFilmResult.CollectButton);

            // The scriptwriters' office: the shop's card, placing it, and its finished building.
            TutorialQuestController office = OnboardingQuest(tutorial, "Build Scriptwriters Office Tutorial Quest", 8);
            OnboardingTap(office, 1, vars.menuController.buttonBuildWeb);
            OnboardingTap(office, 2, shop.tabBuild);
            OnboardingTap(office, 3, shop.BuildingsShopElementsList.Single(t => t.buildingType == BuildingType.scriptWrittersOffice).buyButton);
            office.tutorialSteps[4].type = TutorialStepTypes.placeBuild;
            OnboardingTap(office, 7, null);
            FindObjForTutorialStep checkMark = office.gameObject.AddComponent<FindObjForTutorialStep>();
            checkMark.stepIndex = 7;
            checkMark.isConstruct = true;
            checkMark.isConstructButton = true;
            checkMark.buildingType = BuildingType.scriptWrittersOffice;

            // The first quest (a screenwriter to hire): its row, the shop's crew tab, a comedy
            // head-hunt, the hire, and the quest's reward.
            TutorialQuestController hiring = OnboardingQuest(tutorial, "Quest And Hiring Tutorial Quest", 12);
            OnboardingTap(hiring, 1, null);
            OnboardingTap(hiring, 3, vars.popUpQuestInfo.ExitButton);
            OnboardingTap(hiring, 4, vars.menuController.buttonBuildWeb);
            OnboardingTap(hiring, 5, shop.tabCrewButton);
            CrewFilterPopUp filter = shop.crewTabWindow.crewFilterPopUp;
            OnboardingTap(hiring, 6, filter.GetComponentsInChildren<CrewFilterButton>(true).Single(t => t.Genre == FilmGenres.Comedy && !t.isVFX).EnableButton);
            OnboardingTap(hiring, 7, filter.AcceptButton);
            OnboardingTap(hiring, 8, shop.staffCards[0].buttonBuy);
            OnboardingTap(hiring, 9, shop.buttonClose);
            OnboardingTap(hiring, 10, null);
            OnboardingTap(hiring, 11, vars.popUpQuestInfo.OkButton);

            // The first script: the quest's row and goal, the office it points to, a comedy, its
            // name, the screenwriter, the finished script at the office (any of the offices the
            // studio may place), and the script taken.
            TutorialQuestController scripting = OnboardingQuest(tutorial, "Scripting Tutorial Quest", 15);
            PopUpWriteNewScript write = vars.popUpWriteNewScript;
            OnboardingTap(scripting, 4, null);
            OnboardingTap(scripting, 5, null);
            OnboardingBuilding(scripting, 6, BuildingType.scriptWrittersOffice);
            OnboardingTap(scripting, 7, write.GenresButtonsList.Single(t => t.Genre == FilmGenres.Comedy).GenreButton);
            OnboardingTap(scripting, 8, write.ConfirmNameScriptButton);
            OnboardingCrew(scripting, 9, CharacterType.scripter);
            OnboardingTap(scripting, 10, write.AcceptButton);
            BuildingsBuffer buffer = shop.placeBuilding.GetComponent<PlaceBuilding>().buildingsBuffer;
            OnboardingTap(scripting, 11, null);
            scripting.tutorialSteps[11].manyObjectsToTap.AddRange(buffer.GetComponentsInChildren<ScriptersOfficeStage>(true).Select(t => t.checkMark));
            OnboardingTap(scripting, 12, vars.popUpFinishScript.ExitButton);
        }

        // A quest of count steps, each a talk bubble (tapped to go on) until a step is given a target.
        private static TutorialQuestController OnboardingQuest(TutorialController tutorial, string name, int count)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(tutorial.transform, false);
            TutorialQuestController quest = go.AddComponent<TutorialQuestController>();
            for (int i = 0; i < count; i++)
            {
                var bubble = new GameObject("Step " + i);
                bubble.transform.SetParent(go.transform, false);
                quest.tutorialSteps.Add(new TutorialStep { type = TutorialStepTypes.justMessage, stepObj = bubble });
            }
            tutorial.tutorialQuests.Add(quest);
            return quest;
        }

        private static void OnboardingTap(TutorialQuestController quest, int step, GameObject target)
        {
            quest.tutorialSteps[step].type = TutorialStepTypes.tapOnElement;
            quest.tutorialSteps[step].objToTap = target;
        }

        private static void OnboardingBuilding(TutorialQuestController quest, int step, BuildingType type)
        {
            OnboardingTap(quest, step, null);
            FindObjForTutorialStep find = quest.gameObject.AddComponent<FindObjForTutorialStep>();
            find.stepIndex = step;
            find.isObjBuilding = true;
            find.buildingType = type;
        }

        // The price button of the crew member's card.
        private static void OnboardingCrew(TutorialQuestController quest, int step, CharacterType type)
        {
            OnboardingTap(quest, step, null);
            FindObjForTutorialStep find = quest.gameObject.AddComponent<FindObjForTutorialStep>();
            find.stepIndex = step;
            find.isObjCharacter = true;
            find.isCharacterWithCost = true;
            find.characterType = type;
        }
    }
}
