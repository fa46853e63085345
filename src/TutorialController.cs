/*
 * Runs the game's guided tutorial. It holds the pending tutorial quest objects and starts them
 * either by name or from the head of the list. When a quest reports completion, it removes that
 * quest, records its name, and calls a stage method. The stage method resets every "need" flag,
 * sets the feature-block switches on GlobalVars.Instance, moves currentTutorial forward, saves,
 * and often starts the next quest by name. That forms the chain StartTutorials, shooting film,
 * scriptwriters office, quests and hiring, scripting, and then TutorialCompleted. Other UI code
 * calls the Set... methods to plug runtime objects into quest steps at fixed step indices.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Action = System.Action;

/// <summary>
/// Start publishes this instance as GameUIManager.tutorialController. QuestIsComplete calls its
/// stage methods back through that static reference.
/// </summary>
public class TutorialController : MonoBehaviour
{
	/// <summary>
	/// Starts with an empty handler so it can be raised without a null check. QuestIsComplete
	/// raises it once per completed quest, before the quest leaves the list.
	/// </summary>
	public event Action OnTriggerExit = () => {};

	/// <summary>
	/// Every Complete... method first sets these flags (all but the shooting-film one) back to
	/// false. It then turns on at most one of them, so only the last stage method called decides
	/// which flag stays on.
	/// </summary>
	bool _needShowTutorialArrowsAfterFirstQuest = false;
	bool _needSkipFirstScenarioContractCount = false;
	/// <summary>
	/// The only place that sets this to true is CompleteQuestsAndHiringTutorial, after its reset
	/// block.
	/// </summary>
	bool _needWaitUserTakeRewardAfterFirstScenarioContract = false;
	/// <summary>
	/// SetUsedMakeContractsFasterIfFirstScenarioContract clears this once its counter reaches zero.
	/// </summary>
	bool _needMakeContractFasterIfFirstScenarioContract = false;
	/// <summary>
	/// The decoration, demand, vfx, research-map and level-up flags are one-shot: each Start...
	/// method in the post-trigger region starts its quest and then clears the flag.
	/// </summary>
	bool _needShowDecorationsTrigger = false;
	bool _needShowDemandTrigger = false;
	bool _needShowVfxTrigger = false;
	bool _needShowResearchMapTutorial = false;
	bool _needShowLevelUpTrigger = false;
	bool _needShowScriptingTutorial = false;
	bool _needShowUpgradingTutorial = false;
	bool _needShowCraftingTutorial = false;
	bool _needShowMapTutorial = false;
	/// <summary>
	/// StartTutorials sets this to true, and none of the Complete... methods in this class sets it
	/// back to false.
	/// </summary>
	bool _needShowShootingFilmTutorial = false;
	/// <summary>
	/// Stage marker. Most Set... methods for the first four stages compare it with
	/// Tutorials.TutorialCompleted and do nothing once the tutorial has finished.
	/// </summary>
	public Tutorials currentTutorial;

	/// <summary>
	/// Holds the names of finished quests. QuestIsComplete and AddTutorialPartFinished both append
	/// to it without checking for duplicates.
	/// </summary>
	List<string> _finishedTutorialQuestsNamesList = new List<string>();
	/// <summary>
	/// Toggled together with this GameObject's active state by the two ...ScenarioContracter
	/// methods.
	/// </summary>
	bool _waitingForClickOnScenarioContracter = false;

	/// <summary>
	/// An obscured counter that starts at 1. The first
	/// SetUsedMakeContractsFasterIfFirstScenarioContract call brings it to 0 and clears the
	/// matching flag.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _makeContractsFasterIfFirstScenarioContract = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)1;

	public bool WaitingForClickOnScenarioContracter { get { return this._waitingForClickOnScenarioContracter; } }
	public bool NeedMakeContractFasterIfFirstScenarioContract { get { return this._needMakeContractFasterIfFirstScenarioContract; } }
	public bool NeedShowTutorialArrowsAfterFirstQuest { get { return this._needShowTutorialArrowsAfterFirstQuest; } }
	public bool NeedSkipFirstScenarioContractCount { get { return this._needSkipFirstScenarioContractCount; } }
	public bool NeedWaitUserTakeRewardAfterFirstScenarioContract { get { return this._needWaitUserTakeRewardAfterFirstScenarioContract; } }

	/// <summary>
	/// Quests still pending. QuestIsComplete removes each finished quest, and index 0 is the head
	/// that StartNextQuest("") and the fourth-tutorial setters use.
	/// </summary>
	public List<TutorialQuestController> tutorialQuests = new List<TutorialQuestController>();

	/// <summary>
	/// GetAvailableScrollAreaList hands out this list only while the tutorial is unfinished.
	/// </summary>
	public List<tk2dUIScrollableArea> TutorialScrollableAreaList = new List<tk2dUIScrollableArea>();
	/// <summary>
	/// Assigned by StartNextQuest and not cleared when that quest completes, so it keeps pointing
	/// at the last quest started.
	/// </summary>
	public TutorialQuestController currentTutorialQuest;

	/// <summary>
	/// DisableArrows hides this object.
	/// </summary>
	public GameObject tutHelper;
	/// <summary>
	/// CompleteScriptingScenarioTutorial frees this object together with IntroCollections.
	/// </summary>
	public GameObject ShootingFilmTutorial;
	public List<tk2dSpriteCollectionData> IntroCollections =new List<tk2dSpriteCollectionData>();

	/// <summary>
	/// TryRemoveQuest and CompleteScriptingScenarioTutorial remove these two objects from
	/// tutorialQuests and free them with TutorialInfoHelpersCollection.
	/// </summary>
	public GameObject LvlUpMenuTriggerTutorial;
	public GameObject CrafftTriggerTutorial;
	public tk2dSpriteCollectionData TutorialInfoHelpersCollection;

	/// <summary>
	/// DisableArrows deactivates every entry.
	/// </summary>
	public List<GameObject> ArrowsList = new List<GameObject>();

	public GameObject StoreArrow;

	#region Tutorials ended with triggers are automaticly showes once
	/// <summary>
	/// Public markers, one per trigger tutorial. This class reads only CraftTriggerShowed and
	/// LvlUpMenuTriggerShowed.
	/// </summary>
	public bool DemandTriggerShowed = false;
	public bool LabMenuTriggerShowed = false;
	public bool VfxMenuTriggerShowed = false;
	public bool LvlUpMenuTriggerShowed = false;
	public bool DailyRewardTriggerShowed = false;
	public bool ExpandStudioTriggerShowed = false;
	public bool TransmuteTriggerShowed = false;
	public bool MultigenreTriggerShowed = false;
	public bool MapTriggerShowed = false;
	public bool BuildingUpgdareTriggerShowed = false;
	public bool GachaTriggerShowed = false;
	public bool MainOfficeTriggerShowed = false;
	public bool MarketingTriggerShowed = false;
	public bool LeaguesTriggerShowed = false;
	public bool CraftTriggerShowed = false;
	public bool AaronTriggerShowed = false;
	public bool DocTriggerShowed = false;
	public bool OliviaTriggerShowed = false;
	public bool TristanTriggerShowed = false;
	public bool SocialTriggerShowed = false;
	public bool Actor5TriggerShowed = false;
	public bool Demand70TriggerShowed = false;
	public bool ExpandPopcornTriggerShowed = false;
	public bool Crew5TriggerShowed = false;
	public bool ActorNeedsTrailerTriggerShowed = false;
	public bool ContractsTriggerShowed = false;
	public bool FirstLevelUpTriggerShowed = false;
	public bool SecondLevelUpTriggerShowed = false;
	public bool MiniGameTriggerShowed = false;
	public bool ContractsMenuTriggerShowed = false;
	public bool HireVfxTriggerShowed = false;
	public bool MiniGameReleaseTriggerShowed = false;
	public bool MiniMapTriggerShowed = false;
	public bool GoodFitTriggerShowed = false;
	public bool TrailerTriggerShowed = false;
	public bool DailyQuestsTriggerShowed = false;
	public bool TrainCharactersTriggerShowed = false;
	public bool SpeedUpActionTriggerShowed = false;
	public bool ReleasedFilmsMenuTriggerShowed = false;
	public bool VfxIsAvailableTriggerShowed = false;
	public bool MarketingIsAvailableTriggerShowed = false;
	public bool HeadhunterTriggerShowed = false;
	public bool DramaSetTriggerShowed = false;
	public bool ScenarioFinishTriggerShowed = false;
	public bool FirstDecorationPartShowed = false;
	public bool VanityFirstOpenShowed = false;
	#endregion


	/// <summary>
	/// Needs to run before anything calls GameUIManager.tutorialController, because QuestIsComplete
	/// routes its stage calls through that reference.
	/// </summary>
	void Start()
	{
		GameUIManager.tutorialController = this;
		// Integer division: a 1080-pixel-high screen gives 540, and a 1081-pixel one also gives
		// 540. An orthographic size of half the pixel height makes one world unit equal one screen
		// pixel on these cameras.
		int sh = Screen.height;
		GameUIManager.guiTutorCamera.orthographicSize = (sh / 2);
		GameUIManager.worldTutorCamera.orthographicSize = (sh / 2);
	}

	#region Starting Quests
	/// <summary>
	/// With an empty name it starts the head of tutorialQuests; otherwise it starts the quest with
	/// that GameObject name. On success it shows the tutorial cameras, activates this object, runs
	/// per-quest camera or text setup, switches the camera state to learning and notifies
	/// QuestManager.
	/// </summary>
	public void StartNextQuest(string questName = "")
	{
		// While visiting another studio nothing happens, not even the popup check below.
		if (GameSessionController.IsVisitingAnotherStudio())
			return;

		// This check runs before the name is validated, so it fires even if the named quest is no
		// longer pending.
		if (questName == "Quest And Hiring Tutorial Quest" || questName == "Scripting Tutorial Quest")
			GlobalVars.Instance.popUpQuestList.CheckForTutorial();

		// The name check runs before any visible state changes. An unknown name returns here,
		// while the default empty name goes on to start the head of the list. Cameras and the
		// current quest stay untouched.
		if (questName != string.Empty && !tutorialQuests.Exists(t => t.name == questName))
			return;

		// Hides the previous quest's object before the new one starts.
		if (currentTutorialQuest != null && currentTutorialQuest.gameObject.activeInHierarchy)
			currentTutorialQuest.gameObject.SetActive(false);

		// The cameras are switched on before the empty-list check, so an empty list still leaves
		// them active.
		GameUIManager.guiTutorCamera.gameObject.SetActive(true);
		GameUIManager.worldTutorCamera.gameObject.SetActive(true);

		if (tutorialQuests.Count == 0)
			return;

		if (questName == string.Empty)
		{
			// These four quests never start from the head by default. StartResearchMapTutorial and
			// the decoration, demand and vfx trigger starters start them by name.
			if (tutorialQuests[0].name == "9 tutorial quest" || tutorialQuests[0].name == "Decorations trigger" || tutorialQuests[0].name == "Demand trigger" || tutorialQuests[0].name == "Vfx trigger")
				return;
		}

		if (questName != string.Empty)
		{
			// There is no break here. If two pending quests share a name, both get StartQuest and
			// the later one becomes current.
			foreach (var t in tutorialQuests)
			{
				if (t.name == questName)
				{
					t.StartQuest();
					currentTutorialQuest = t;
				}
			}
		}
		else
		{
			tutorialQuests[0].StartQuest();
			currentTutorialQuest = tutorialQuests[0];
		}

		// QuestIsComplete deactivates this object again.
		gameObject.SetActive(true);

        if (questName == "Trigger Demand70")
        {
            // Expects step 0 of the Demand70 quest to have a bubbleFrame/bubbleText child carrying
            // a tk2dTextMesh.
            tk2dTextMesh textMesh = currentTutorialQuest.tutorialSteps[0].stepObj.transform.FindChild("bubbleFrame").FindChild("bubbleText").GetComponent<tk2dTextMesh>();
            FilmGenres genre = FilmGenres.None;
            // Each entry below 70 overwrites genre, so the last qualifying entry in dictionary
            // enumeration order wins. If none qualifies, genre stays FilmGenres.None and the key
            // ends in "none".
            foreach (var fg in GlobalVars.Instance.demandsDictionary)
            {
                if (fg.Value < 70)
                    genre = fg.Key;
            }
            // The key is the lowercased enum name; for example, Comedy gives
            // "global_genres_comedy".
            string genreText = Utils.FindTextInLocKit("global_genres_" + genre.ToString().ToLower());
            textMesh.text = Utils.FindTextInTutorialLocKit("t_trigger_demand70");
            // Puts the localized genre name into the %genre% placeholder of the localized bubble
            // text.
            textMesh.text = textMesh.text.Replace("%genre%", genreText);
        }

        if (questName == "Trigger Contracts")
        {
            // Requires a hangar in allConstructs, because the result of Find is dereferenced
            // straight away.
            Transform hangarTransform = (GlobalVars.Instance.allConstructs.Find(t => t.type == BuildingType.hangar)).transform;
            // The scroll axis is set even when the camera check below bails out.
            CustomInput.SetAxis("Mouse ScrollWheel", 460f);

            // Returning here, or at the level-up returns below, skips the cameraStates change and
            // QuestManager.OnTutorialPartStart at the end of this method.
            if (Camera.main == null)
				return;

			Camera.main.orthographicSize = 460f;
			Vector3 camPos = Camera.main.transform.position;
			// Keeps the current z. For example, a hangar at x = 1000 gives the target (800, 140,
			// z).
			camPos.x = hangarTransform.transform.position.x - 200;
			camPos.y = 140f;
			Action action = ShowArrowForContractsTutorial;
            // This is the only MoveCameraTo call in the class that passes the extra arguments and
            // a completion callback.
            Coroutiner.StartCoroutine(Utils.MoveCameraTo(Camera.main.transform.position, camPos, CameraStates.learning, true, 0f, action));
		}

		if (questName == "Trigger First LevelUp" || questName == "Trigger Second LevelUp")
        {
			// Takes the first staff member whose FilmStaff has more than zero free skill points.
			// If there is none, the method returns before the camera move and the final two steps.
			PersonController personFromStaffToLevelUp = GlobalVars.Instance.allStaff.FirstOrDefault(t => (int)t.GetComponent<FilmStaff>().freeSkillPoints > 0);
			if (personFromStaffToLevelUp == null)
				return;
			
			var personTransform = personFromStaffToLevelUp.transform;
			CustomInput.SetAxis("Mouse ScrollWheel", 460f);

			if (Camera.main == null)
				return;

			Camera.main.orthographicSize = 460f;
			Vector3 camPos = Camera.main.transform.position;
			camPos.x = personTransform.position.x;
			camPos.y = 140f;
			Coroutiner.StartCoroutine(Utils.MoveCameraTo(Camera.main.transform.position, camPos, CameraStates.learning));
		}

		// Reached only when no early return was taken.
		GlobalVars.Instance.cameraStates = CameraStates.learning;

		QuestManager.Instance.OnTutorialPartStart();
	}

	#endregion

	#region Completes Methods

	/// <summary>
	/// Called when a quest finishes. It removes the quest and records it, then dispatches on the
	/// quest name to the matching stage method, several of which immediately start the next quest.
	/// </summary>
	public void QuestIsComplete(TutorialQuestController quest)
	{
		OnTriggerExit();

		// Deactivates the quest only if it is still pending. Remove does nothing when it is
		// absent, but the name is still recorded below.
		if (tutorialQuests.Exists(t => t == quest))
			tutorialQuests.Find(t => t == quest).gameObject.SetActive(false);

		tutorialQuests.Remove(quest);

		Debug.Log("Quest " + quest.name + " completed");
		// This object stays off until StartNextQuest activates it again. A chained stage call
		// below can reactivate it within this same call.
		gameObject.SetActive(false);
		quest.enabled = false;
		_finishedTutorialQuestsNamesList.Add(quest.name);

		QuestManager.Instance.OnTutorialPartFinish();

		// These stage calls run synchronously. For example, CompleteShootingFilmTutorial saves and
		// starts "Build Scriptwriters Office Tutorial Quest" before this method reaches its own
		// save.
		if (quest.name == "Shooting Film Tutorial Quest")
			GameUIManager.tutorialController.CompleteShootingFilmTutorial();

		if (quest.name == "Build Scriptwriters Office Tutorial Quest")
			GameUIManager.tutorialController.CompleteBuildScriptwritersOfficeTutorial();

		if (quest.name == "Quest And Hiring Tutorial Quest")
			GameUIManager.tutorialController.CompleteQuestsAndHiringTutorial();

		if (quest.name == "Hangar Contracts Tutorial Quest")
			GameUIManager.tutorialController.CompleteHangarContractsTutorial();

		// Day notifications are sent before CompleteScriptingScenarioTutorial runs.
		if (quest.name == "Scripting Tutorial Quest")
		{
			LocalNotificationsManager.Instance.SendDaysNotifications();
			GameUIManager.tutorialController.CompleteScriptingScenarioTutorial();
		}

		if (quest.name == "Trigger Craft")
			GlobalVars.Instance.cameraStates = CameraStates.menu;

        if (quest.name == "Upgrading tutorial quest")
            gameObject.SetActive(false);

        if (quest.name == "Crafting tutorial quest")
            gameObject.SetActive(false);

        // Besides the stage change, the world tutorial camera is switched off for the map quest.
        if (quest.name == "Map tutorial quest")
        {
            CompleteMapTutorial();
            GameUIManager.worldTutorCamera.gameObject.SetActive(false);
        }

        // Runs last, after any chained stage method has already done its own save.
        NewSaveManager.SaveGameInfosByEvents(false);
	}

	/// <summary>
	/// Removes and frees the craft trigger quest object only after both the craft and level-up
	/// triggers have been shown and the object is still assigned.
	/// </summary>
	public void TryRemoveQuest(TutorialQuestController quest)
	{
		if (quest.name == "Trigger Craft" || quest.name == "Trigger Craft")
		{
			if (CraftTriggerShowed && LvlUpMenuTriggerShowed && CrafftTriggerTutorial != null)
			{
				tutorialQuests.Remove(CrafftTriggerTutorial.GetComponent<TutorialQuestController>());
				Utils.FreeMemory(CrafftTriggerTutorial, TutorialInfoHelpersCollection);
			}
		}
    }
	#endregion

	/// <summary>
	/// Targets the hangar's right edge. The x is the hangar x plus half the collider's local width,
	/// so a hangar at x = 1000 with size.x = 600 gives 1300 at y = 140.
	/// </summary>
	public void CenterCameraOnRightPartOfHangar()
	{
		Transform hangarTransform = (GlobalVars.Instance.allConstructs.Find(t => t.type == BuildingType.hangar)).transform;
		// The axis is set even if there is no main camera. The collider lookup below requires the
		// hangar to have a BoxCollider.
		CustomInput.SetAxis("Mouse ScrollWheel", 460f);

		if (Camera.main == null)
			return;

		BoxCollider hangarCollider= hangarTransform.GetComponent<BoxCollider>();
		Camera.main.orthographicSize = 460f;
		Vector3 camPos = Camera.main.transform.position;
		camPos.x = hangarTransform.position.x + hangarCollider.size.x / 2;
		camPos.y = 140f;
		Coroutiner.StartCoroutine(Utils.MoveCameraTo(Camera.main.transform.position, camPos, CameraStates.learning));
	}

	/// <summary>
	/// Requires a hangar in allConstructs. With instant the camera jumps at once; otherwise the
	/// move is animated by the coroutine and the camera state is set to learning.
	/// </summary>
	public void CenterCameraOnHangar(bool instant = false)
	{
		Transform hangarTransform = (GlobalVars.Instance.allConstructs.Find(t => t.type == BuildingType.hangar)).transform;
		CustomInput.SetAxis("Mouse ScrollWheel", 460f);

		if (Camera.main == null)
			return;

		Camera.main.orthographicSize = 460f;
		Vector3 camPos = Camera.main.transform.position;
		camPos.x = hangarTransform.position.x;
		camPos.y = 140f;

		if (instant)
			Camera.main.transform.position = camPos;
		else
			Coroutiner.StartCoroutine(Utils.MoveCameraTo(Camera.main.transform.position, camPos, CameraStates.learning));
	}

	/// <summary>
	/// Does the same as CenterCameraOnHangar, but targets the first construct of type
	/// scriptWrittersOffice.
	/// </summary>
	public void CenterCameraOnScriptwritersOffice(bool instant = false)
	{
		Transform scriptwriterOffice = (GlobalVars.Instance.allConstructs.Find(t => t.type == BuildingType.scriptWrittersOffice)).transform;
		CustomInput.SetAxis("Mouse ScrollWheel", 460f);

		if (Camera.main == null)
			return;

		Camera.main.orthographicSize = 460f;
		Vector3 camPos = Camera.main.transform.position;
		camPos.x = scriptwriterOffice.position.x;
		camPos.y = 140f;

		if (instant)
			Camera.main.transform.position = camPos;
		else
			Coroutiner.StartCoroutine(Utils.MoveCameraTo(Camera.main.transform.position, camPos, CameraStates.learning));
	}
	#region TutorialController parts

	/// <summary>
	/// Entry point of the chain. It clears the flags, turns on only the shooting-film flag, blocks
	/// most features, sets the stage to ShootFilm and moves the camera to the hangar.
	/// BlockShopHireCrewByTutorial and BlockShopByTutorial are left as they were.
	/// </summary>
	public void StartTutorials()
	{
		_needShowTutorialArrowsAfterFirstQuest = false;
		_needSkipFirstScenarioContractCount = false;
		_needWaitUserTakeRewardAfterFirstScenarioContract = false;
		_needMakeContractFasterIfFirstScenarioContract = false;
		_needShowDecorationsTrigger = false;
		_needShowDemandTrigger = false;
		_needShowVfxTrigger = false;
		_needShowResearchMapTutorial = false;
		_needShowLevelUpTrigger = false;
		_needShowScriptingTutorial = false;
		_needShowUpgradingTutorial = false;
		_needShowCraftingTutorial = false;
		_needShowMapTutorial = false;
		_needShowShootingFilmTutorial = true;

		GlobalVars.Instance.BlockMapByTutorial = true;
		GlobalVars.Instance.BlockCraftByTutorial = true;
		GlobalVars.Instance.BlockMovieHubByTutorial = true;
		GlobalVars.Instance.BlockMarketingMovieHubMenuByTutorial = true;
		GlobalVars.Instance.BlockCrewMenuMenuByTutorial = true;
		GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial = true;
		GlobalVars.Instance.BlockContractsByTutorial = true;
		GlobalVars.Instance.BlockWritingScenarioByTutorial = true;
		GlobalVars.Instance.BlockHangarRadialMenuByTutorial = true;

		currentTutorial = Tutorials.ShootFilm;
		// Of the four arrow markers, only buildCompleted starts as true.
		GlobalVars.Instance.arrowsController.contractCompleted = false;
		GlobalVars.Instance.arrowsController.buildCompleted = true;
		GlobalVars.Instance.arrowsController.scriptCompleted = false;
		GlobalVars.Instance.arrowsController.hangarCompleted = false;
		CenterCameraOnHangar();
		// Guarantees the inventory holds at least one scenario for the first stage. An existing
		// scenario is kept, and no starter one is added.
		if (!GlobalVars.Instance.inventory.GetScenarios().Any())
		{
			// The clone is renamed with a random script name, kept inactive and given a price of
			// 1000 before it is filled in.
			var go = Instantiate(GlobalVars.Instance.scenarioPref);
			go.transform.position = new Vector3(0, -10000, 0);
			go.name = Utils.GetRandomScriptName();
			go.GetComponent<Scenario>().price = 1000;
			go.SetActive(false);
			Scenario temp = go.GetComponent<Scenario>();
			#region Atributes setting
			// Takes a fresh id from the save manager, so the created scenario can be saved
			// alongside the player's other items.
			temp.id = NewSaveManager.GetId();
			temp.transform.position = new Vector3(0, -10000, 0);
			// Parenting to the inventory transform keeps the scenario object with the other
			// inventory items in the hierarchy.
			temp.transform.parent = GlobalVars.Instance.inventory.transform;
			temp.numberOfScriptWritters = 1;
			temp.genre = FilmGenres.Comedy;
			temp.price = 1000;
			temp.budgetToTake = 1000;
			temp.story = 5;
			// A single scene with a single actor and a 5-second shoot time, using the Comedy
			// genre.
			temp.numberOfScenes = 1;
			temp.actorsCount = 1;
			temp.shootTimeInSeconds = 5;
			#endregion
			GlobalVars.Instance.inventory.AddItem(temp);
		}
		GlobalVars.Instance.menuController.HideAllButtonsForFirstTutorial();
	}

	/// <summary>
	/// Unblocks every feature, moves the stage to BuildScriptwritersOffice, saves, then pans to the
	/// hangar's right side and starts the next quest.
	/// </summary>
	public void CompleteShootingFilmTutorial()
	{
		_needShowTutorialArrowsAfterFirstQuest = false;
		_needSkipFirstScenarioContractCount = false;
		_needWaitUserTakeRewardAfterFirstScenarioContract = false;
		_needMakeContractFasterIfFirstScenarioContract = false;
		_needShowDecorationsTrigger = false;
		_needShowDemandTrigger = false;
		_needShowVfxTrigger = false;
		_needShowResearchMapTutorial = false;
		_needShowLevelUpTrigger = false;
		_needShowScriptingTutorial = false;
		_needShowUpgradingTutorial = false;
		_needShowCraftingTutorial = false;
		_needShowMapTutorial = false;

		GlobalVars.Instance.BlockMapByTutorial = false;
		GlobalVars.Instance.BlockShopHireCrewByTutorial = false;
		GlobalVars.Instance.BlockCraftByTutorial = false;
		GlobalVars.Instance.BlockMovieHubByTutorial = false;
		GlobalVars.Instance.BlockMarketingMovieHubMenuByTutorial = false;
		GlobalVars.Instance.BlockCrewMenuMenuByTutorial = false;
		GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial = false;
		GlobalVars.Instance.BlockContractsByTutorial = false;
		GlobalVars.Instance.BlockWritingScenarioByTutorial = false;
		GlobalVars.Instance.BlockShopByTutorial = false;
		GlobalVars.Instance.BlockHangarRadialMenuByTutorial = false;
		
		currentTutorial = Tutorials.BuildScriptwritersOffice;
		// Hiding everything first means ShowButtonsForSecondTutorial starts from a known button
		// set.
		GlobalVars.Instance.menuController.HideAllButtonsForFirstTutorial();
		GlobalVars.Instance.menuController.ShowButtonsForSecondTutorial();

		NewSaveManager.SaveGameInfosByEvents(true);

		// The camera move is started here because StartNextQuest has no camera branch for this
		// quest name.
		CenterCameraOnRightPartOfHangar();
		StartNextQuest("Build Scriptwriters Office Tutorial Quest");

	}

	/// <summary>
	/// Unblocks everything, advances to QuestAndHiring, shows the third-stage buttons, saves, and
	/// starts the quest-and-hiring quest.
	/// </summary>
	public void CompleteBuildScriptwritersOfficeTutorial()
	{
		_needShowTutorialArrowsAfterFirstQuest = false;
		_needSkipFirstScenarioContractCount = false;
		_needWaitUserTakeRewardAfterFirstScenarioContract = false;
		_needMakeContractFasterIfFirstScenarioContract = false;
		_needShowDecorationsTrigger = false;
		_needShowDemandTrigger = false;
		_needShowVfxTrigger = false;
		_needShowResearchMapTutorial = false;
		_needShowLevelUpTrigger = false;
		_needShowScriptingTutorial = false;
		_needShowUpgradingTutorial = false;
		_needShowCraftingTutorial = false;
		_needShowMapTutorial = false;

		GlobalVars.Instance.BlockMapByTutorial = false;
		GlobalVars.Instance.BlockShopHireCrewByTutorial = false;
		GlobalVars.Instance.BlockCraftByTutorial = false;
		GlobalVars.Instance.BlockMovieHubByTutorial = false;
		GlobalVars.Instance.BlockMarketingMovieHubMenuByTutorial = false;
		GlobalVars.Instance.BlockCrewMenuMenuByTutorial = false;
		GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial = false;
		GlobalVars.Instance.BlockContractsByTutorial = false;
		GlobalVars.Instance.BlockWritingScenarioByTutorial = false;
		GlobalVars.Instance.BlockShopByTutorial = false;
		GlobalVars.Instance.BlockHangarRadialMenuByTutorial = false;

		currentTutorial = Tutorials.QuestAndHiring;
		GlobalVars.Instance.menuController.HideAllButtonsForFirstTutorial();
		GlobalVars.Instance.menuController.ShowButtonsForThirdTutorial();

		NewSaveManager.SaveGameInfosByEvents(true);

        StartNextQuest("Quest And Hiring Tutorial Quest");
	}

    /// <summary>
    /// Unblocks everything, advances to ScriptingScenario, saves, pans to the scriptwriters office
    /// and starts the scripting quest.
    /// </summary>
    public void CompleteQuestsAndHiringTutorial()
    {
		_needShowTutorialArrowsAfterFirstQuest = false;
		_needSkipFirstScenarioContractCount = false;
		_needWaitUserTakeRewardAfterFirstScenarioContract = false;
		_needMakeContractFasterIfFirstScenarioContract = false;
		_needShowDecorationsTrigger = false;
		_needShowDemandTrigger = false;
		_needShowVfxTrigger = false;
		_needShowResearchMapTutorial = false;
		_needShowLevelUpTrigger = false;
		_needShowScriptingTutorial = false;
		_needShowUpgradingTutorial = false;
		_needShowCraftingTutorial = false;
		_needShowMapTutorial = false;

		GlobalVars.Instance.BlockMapByTutorial = false;
		GlobalVars.Instance.BlockShopHireCrewByTutorial = false;
		GlobalVars.Instance.BlockCraftByTutorial = false;
		GlobalVars.Instance.BlockMovieHubByTutorial = false;
		GlobalVars.Instance.BlockMarketingMovieHubMenuByTutorial = false;
		GlobalVars.Instance.BlockCrewMenuMenuByTutorial = false;
		GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial = false;
		GlobalVars.Instance.BlockContractsByTutorial = false;
		GlobalVars.Instance.BlockWritingScenarioByTutorial = false;
		GlobalVars.Instance.BlockShopByTutorial = false;
		GlobalVars.Instance.BlockHangarRadialMenuByTutorial = false;

        GlobalVars.Instance.menuController.HideAllButtonsForFirstTutorial();
		GlobalVars.Instance.menuController.ShowButtonsForFourthTutorial();


		currentTutorial = Tutorials.ScriptingScenario;

		// Must come after the reset block above, which would otherwise overwrite it with false.
		_needWaitUserTakeRewardAfterFirstScenarioContract = true;

		NewSaveManager.SaveGameInfosByEvents(true);
        CenterCameraOnScriptwritersOffice();
        StartNextQuest("Scripting Tutorial Quest");
    }

    /// <summary>
    /// Final stage of the main chain. It unblocks and shows everything, marks the tutorial
    /// completed, saves, refreshes the chart position, frees intro assets and the shown level-up
    /// trigger, and clears local notifications.
    /// </summary>
    public void CompleteScriptingScenarioTutorial()
    {
		_needShowTutorialArrowsAfterFirstQuest = false;
		_needSkipFirstScenarioContractCount = false;
		_needWaitUserTakeRewardAfterFirstScenarioContract = false;
		_needMakeContractFasterIfFirstScenarioContract = false;
		_needShowDecorationsTrigger = false;
		_needShowDemandTrigger = false;
		_needShowVfxTrigger = false;
		_needShowResearchMapTutorial = false;
		_needShowLevelUpTrigger = false;
		_needShowScriptingTutorial = false;
		_needShowUpgradingTutorial = false;
		_needShowCraftingTutorial = false;
		_needShowMapTutorial = false;

		GlobalVars.Instance.BlockMapByTutorial = false;
		GlobalVars.Instance.BlockShopHireCrewByTutorial = false;
		GlobalVars.Instance.BlockCraftByTutorial = false;
		GlobalVars.Instance.BlockMovieHubByTutorial = false;
		GlobalVars.Instance.BlockMarketingMovieHubMenuByTutorial = false;
		GlobalVars.Instance.BlockCrewMenuMenuByTutorial = false;
		GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial = false;
		GlobalVars.Instance.BlockContractsByTutorial = false;
		GlobalVars.Instance.BlockWritingScenarioByTutorial = false;
		GlobalVars.Instance.BlockShopByTutorial = false;
		GlobalVars.Instance.BlockHangarRadialMenuByTutorial = false;

		currentTutorial = Tutorials.TutorialCompleted;
		GlobalVars.Instance.menuController.HideAllButtonsForFirstTutorial();
		GlobalVars.Instance.menuController.ShowAllButtons();
		// When reached through QuestIsComplete, this is the second OnTutorialPartFinish call made
		// for the scripting quest.
		QuestManager.Instance.OnTutorialPartFinish();
		NewSaveManager.SaveGameInfosByEvents(true);
		GlobalVars.Instance.popUpFilmResult.PlayerChartPositionComponent.ForceUpdate();
		// Each free is guarded, so the method can run when the objects are already unassigned.
		if(ShootingFilmTutorial != null)
			Utils.FreeMemory(ShootingFilmTutorial, IntroCollections);
		if (LvlUpMenuTriggerTutorial != null && LvlUpMenuTriggerShowed)
		{
			tutorialQuests.Remove(LvlUpMenuTriggerTutorial.GetComponent<TutorialQuestController>());
			Utils.FreeMemory(LvlUpMenuTriggerTutorial, TutorialInfoHelpersCollection);
		}
		LocalNotificationsManager.Instance.ClearAll();
	}

	/// <summary>
	/// Advances the current quest by one step; currentTutorialQuest must be set.
	/// </summary>
	public void ContinueThirdTutorial()
	{
		currentTutorialQuest.MakeStep();
	}
    #endregion

	#region New Reworked Tutorial procedures
	/// <summary>
	/// Unblocks everything and marks the tutorial completed. Unlike the main chain, it starts no
	/// further quest.
	/// </summary>
	public void CompleteHangarContractsTutorial()
	{
		_needShowTutorialArrowsAfterFirstQuest = false;
		_needSkipFirstScenarioContractCount = false;
		_needWaitUserTakeRewardAfterFirstScenarioContract = false;
		_needMakeContractFasterIfFirstScenarioContract = false;
		_needShowDecorationsTrigger = false;
		_needShowDemandTrigger = false;
		_needShowVfxTrigger = false;
		_needShowResearchMapTutorial = false;
		_needShowLevelUpTrigger = false;
		_needShowScriptingTutorial = false;
		_needShowUpgradingTutorial = false;
		_needShowCraftingTutorial = false;
		_needShowMapTutorial = false;

		GlobalVars.Instance.BlockMapByTutorial = false;
		GlobalVars.Instance.BlockShopHireCrewByTutorial = false;
		GlobalVars.Instance.BlockCraftByTutorial = false;
		GlobalVars.Instance.BlockMovieHubByTutorial = false;
		GlobalVars.Instance.BlockMarketingMovieHubMenuByTutorial = false;
		GlobalVars.Instance.BlockCrewMenuMenuByTutorial = false;
		GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial = false;
		GlobalVars.Instance.BlockContractsByTutorial = false;
		GlobalVars.Instance.BlockWritingScenarioByTutorial = false;
		GlobalVars.Instance.BlockShopByTutorial = false;
		GlobalVars.Instance.BlockHangarRadialMenuByTutorial = false;
		
		currentTutorial = Tutorials.TutorialCompleted;
		GlobalVars.Instance.menuController.HideAllButtonsForFirstTutorial();
		GlobalVars.Instance.menuController.ShowAllButtons();
		NewSaveManager.SaveGameInfosByEvents(true);
		GlobalVars.Instance.popUpFilmResult.PlayerChartPositionComponent.ForceUpdate();
	}

	/// <summary>
	/// Blocks every feature except contracts, resets all four arrow markers, and pans to the
	/// scriptwriters office.
	/// </summary>
	public void CompleteContractsTutorial()
	{
		_needShowTutorialArrowsAfterFirstQuest = false;
		_needSkipFirstScenarioContractCount = false;
		_needWaitUserTakeRewardAfterFirstScenarioContract = false;
		_needMakeContractFasterIfFirstScenarioContract = false;
		_needShowDecorationsTrigger = false;
		_needShowDemandTrigger = false;
		_needShowVfxTrigger = false;
		_needShowResearchMapTutorial = false;
		_needShowLevelUpTrigger = false;
		_needShowScriptingTutorial = false;
		_needShowUpgradingTutorial = false;
		_needShowCraftingTutorial = false;
		_needShowMapTutorial = false;

		GlobalVars.Instance.BlockMapByTutorial = true;
		GlobalVars.Instance.BlockShopHireCrewByTutorial = true;
		GlobalVars.Instance.BlockCraftByTutorial = true;
		GlobalVars.Instance.BlockMovieHubByTutorial = true;
		GlobalVars.Instance.BlockMarketingMovieHubMenuByTutorial = true;
		GlobalVars.Instance.BlockCrewMenuMenuByTutorial = true;
		GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial = true;
		GlobalVars.Instance.BlockContractsByTutorial = false;
		GlobalVars.Instance.BlockWritingScenarioByTutorial = true;
		GlobalVars.Instance.BlockShopByTutorial = true;
		GlobalVars.Instance.BlockHangarRadialMenuByTutorial = true;

		GlobalVars.Instance.arrowsController.contractCompleted = false;
		GlobalVars.Instance.arrowsController.buildCompleted = false;
		GlobalVars.Instance.arrowsController.scriptCompleted = false;
		GlobalVars.Instance.arrowsController.hangarCompleted = false;
		Transform scriptwriterOffice = (GlobalVars.Instance.allConstructs.Find(t => t.type == BuildingType.scriptWrittersOffice)).transform;
		// Unlike CenterCameraOnScriptwritersOffice, this version has no main-camera check, so it
		// requires both Camera.main and a scriptwriters office.
		CustomInput.SetAxis("Mouse ScrollWheel", 460f);
		Camera.main.orthographicSize = 460f;
		Vector3 camPos = Camera.main.transform.position;
		camPos.x = scriptwriterOffice.position.x;
		camPos.y = 140f;
		Coroutiner.StartCoroutine(Utils.MoveCameraTo(Camera.main.transform.position, camPos, CameraStates.learning));
	}

	/// <summary>
	/// Unblocks contracts, scenario writing, the shop and the hangar radial menu, marks three arrow
	/// steps done leaving hangar open, and pans to the hangar. It also requires Camera.main.
	/// </summary>
	public void CompleteScriptingTutorial()
	{
		_needShowTutorialArrowsAfterFirstQuest = false;
		_needSkipFirstScenarioContractCount = false;
		_needWaitUserTakeRewardAfterFirstScenarioContract = false;
		_needMakeContractFasterIfFirstScenarioContract = false;
		_needShowDecorationsTrigger = false;
		_needShowDemandTrigger = false;
		_needShowVfxTrigger = false;
		_needShowResearchMapTutorial = false;
		_needShowLevelUpTrigger = false;
		_needShowScriptingTutorial = false;
		_needShowUpgradingTutorial = false;
		_needShowCraftingTutorial = false;
		_needShowMapTutorial = false;

		GlobalVars.Instance.BlockMapByTutorial = true;
		GlobalVars.Instance.BlockShopHireCrewByTutorial = true;
		GlobalVars.Instance.BlockCraftByTutorial = true;
		GlobalVars.Instance.BlockMovieHubByTutorial = true;
		GlobalVars.Instance.BlockMarketingMovieHubMenuByTutorial = true;
		GlobalVars.Instance.BlockCrewMenuMenuByTutorial = true;
		GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial = true;
		GlobalVars.Instance.BlockContractsByTutorial = false;
		GlobalVars.Instance.BlockWritingScenarioByTutorial = false;
		GlobalVars.Instance.BlockShopByTutorial = false;
		GlobalVars.Instance.BlockHangarRadialMenuByTutorial = false;

		GlobalVars.Instance.arrowsController.contractCompleted = true;
		GlobalVars.Instance.arrowsController.buildCompleted = true;
		GlobalVars.Instance.arrowsController.scriptCompleted = true;
		GlobalVars.Instance.arrowsController.hangarCompleted = false;
		Transform hangarTransform = (GlobalVars.Instance.allConstructs.Find(t => t.type == BuildingType.hangar)).transform;
		CustomInput.SetAxis("Mouse ScrollWheel", 460f);
		Camera.main.orthographicSize = 460f;
		Vector3 camPos = Camera.main.transform.position;
		camPos.x = hangarTransform.position.x;
		camPos.y = 140f;
		Coroutiner.StartCoroutine(Utils.MoveCameraTo(Camera.main.transform.position, camPos, CameraStates.learning));
	}

	/// <summary>
	/// Turns on the crafting flag, unblocks crafting, the movie hub, the main office upgrade,
	/// contracts, writing, the shop and the hangar radial menu, and moves the stage to Craft.
	/// </summary>
	public void CompleteUpgradingTutorial()
	{
		_needShowTutorialArrowsAfterFirstQuest = false;
		_needSkipFirstScenarioContractCount = false;
		_needWaitUserTakeRewardAfterFirstScenarioContract = false;
		_needMakeContractFasterIfFirstScenarioContract = false;
		_needShowDecorationsTrigger = false;
		_needShowDemandTrigger = false;
		_needShowVfxTrigger = false;
		_needShowResearchMapTutorial = false;
		_needShowLevelUpTrigger = false;
		_needShowScriptingTutorial = false;
		_needShowUpgradingTutorial = false;
        _needShowCraftingTutorial = true;
        _needShowMapTutorial = false;

        GlobalVars.Instance.BlockMapByTutorial = true;
        GlobalVars.Instance.BlockShopHireCrewByTutorial = true;
        GlobalVars.Instance.BlockCraftByTutorial = false;
        GlobalVars.Instance.BlockMovieHubByTutorial = false;
        GlobalVars.Instance.BlockMarketingMovieHubMenuByTutorial = true;
        GlobalVars.Instance.BlockCrewMenuMenuByTutorial = true;
		GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial = false;
        GlobalVars.Instance.BlockContractsByTutorial = false;
        GlobalVars.Instance.BlockWritingScenarioByTutorial = false;
        GlobalVars.Instance.BlockShopByTutorial = false;
		GlobalVars.Instance.BlockHangarRadialMenuByTutorial = false;

		currentTutorial = Tutorials.Craft;
        NewSaveManager.SaveGameInfosByEvents(false);
	}

	/// <summary>
	/// Turns on the map flag, unblocks every feature and moves the stage to Map, without saving.
	/// </summary>
	public void CompleteCraftingTutorial()
	{
		_needShowTutorialArrowsAfterFirstQuest = false;
		_needSkipFirstScenarioContractCount = false;
		_needWaitUserTakeRewardAfterFirstScenarioContract = false;
		_needMakeContractFasterIfFirstScenarioContract = false;
		_needShowDecorationsTrigger = false;
		_needShowDemandTrigger = false;
		_needShowVfxTrigger = false;
		_needShowResearchMapTutorial = false;
		_needShowLevelUpTrigger = false;
		_needShowScriptingTutorial = false;
		_needShowUpgradingTutorial = false;
		_needShowCraftingTutorial = false;
        _needShowMapTutorial = true;
        
		GlobalVars.Instance.BlockMapByTutorial = false;
		GlobalVars.Instance.BlockShopHireCrewByTutorial = false;
		GlobalVars.Instance.BlockCraftByTutorial = false;
		GlobalVars.Instance.BlockMovieHubByTutorial = false;
		GlobalVars.Instance.BlockMarketingMovieHubMenuByTutorial = false;
		GlobalVars.Instance.BlockCrewMenuMenuByTutorial = false;
		GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial = false;
		GlobalVars.Instance.BlockContractsByTutorial = false;
		GlobalVars.Instance.BlockWritingScenarioByTutorial = false;
		GlobalVars.Instance.BlockShopByTutorial = false;
		GlobalVars.Instance.BlockHangarRadialMenuByTutorial = false;

		currentTutorial = Tutorials.Map;
    }

    /// <summary>
    /// QuestIsComplete calls this for the map quest. It clears every flag, unblocks everything and
    /// marks the tutorial completed.
    /// </summary>
    public void CompleteMapTutorial()
    {
		_needShowTutorialArrowsAfterFirstQuest = false;
		_needSkipFirstScenarioContractCount = false;
		_needWaitUserTakeRewardAfterFirstScenarioContract = false;
		_needMakeContractFasterIfFirstScenarioContract = false;
		_needShowDecorationsTrigger = false;
		_needShowDemandTrigger = false;
		_needShowVfxTrigger = false;
		_needShowResearchMapTutorial = false;
		_needShowLevelUpTrigger = false;
		_needShowScriptingTutorial = false;
		_needShowUpgradingTutorial = false;
		_needShowCraftingTutorial = false;
        _needShowMapTutorial = false;

        GlobalVars.Instance.BlockMapByTutorial = false;
        GlobalVars.Instance.BlockShopHireCrewByTutorial = false;
        GlobalVars.Instance.BlockCraftByTutorial = false;
        GlobalVars.Instance.BlockMovieHubByTutorial = false;
        GlobalVars.Instance.BlockMarketingMovieHubMenuByTutorial = false;
        GlobalVars.Instance.BlockCrewMenuMenuByTutorial = false;
		GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial = false;
        GlobalVars.Instance.BlockContractsByTutorial = false;
        GlobalVars.Instance.BlockWritingScenarioByTutorial = false;
        GlobalVars.Instance.BlockShopByTutorial = false;
		GlobalVars.Instance.BlockHangarRadialMenuByTutorial = false;

		currentTutorial = Tutorials.TutorialCompleted;
	}
    #endregion

	#region Update

	/// <summary>
	/// Every frame, while a main camera exists, this overrides the half-screen size Start gave the
	/// world tutorial camera. It stops while this GameObject is inactive.
	/// </summary>
	void Update()
	{
		if (Camera.main != null)
			GameUIManager.worldTutorCamera.orthographicSize = 460f;
	}

	#endregion

	/// <summary>
	/// Uses an exact, case-sensitive name match against the finished list.
	/// </summary>
	public bool IsTutorialPartFinished(string partName)
	{
		return _finishedTutorialQuestsNamesList.Contains(partName);
	}

	/// <summary>
	/// Lets other code mark a part finished without running QuestIsComplete. Repeated calls add
	/// duplicate entries.
	/// </summary>
	public void AddTutorialPartFinished(string partName)
	{
		_finishedTutorialQuestsNamesList.Add(partName);
	}

	/// <summary>
	/// Because currentTutorialQuest is not cleared on completion, this stays true for a finished
	/// quest until another quest starts.
	/// </summary>
	public bool IsTutorialPartInProcess(string partName)
	{
		return currentTutorialQuest != null && currentTutorialQuest.name == partName;
	}

	#region Post trigger tutorials

	public bool NeedShowResearchMapTutorial { get { return _needShowResearchMapTutorial; } }
	public bool NeedShowLevelUpTrigger { get { return _needShowLevelUpTrigger; } }
	public bool NeedShowDecorationsTrigger { get { return _needShowDecorationsTrigger; } }
	public bool NeedShowDemandTrigger { get { return _needShowDemandTrigger; } }
	public bool NeedShowVfxTrigger { get { return _needShowVfxTrigger; } }

	/// <summary>
	/// One-shot. The money, movie magic and stars are granted and the flag is cleared even when
	/// StartNextQuest returned early, for example while visiting another studio.
	/// </summary>
	public void StartResearchMapTutorial()
	{
		if (NeedShowResearchMapTutorial)
		{
			StartNextQuest("9 tutorial quest");
			Utils.ChangeMoney(50000);
			Utils.ChangeMovieMagic(750);
			Utils.ChangeStars(1000);
			_needShowResearchMapTutorial = false;
		}
	}

	/// <summary>
	/// The flag is cleared even if no pending quest has this name.
	/// </summary>
	public void StartLevelUpTrigger()
	{
		if (NeedShowLevelUpTrigger)
		{
			StartNextQuest("Level up trigger");
			_needShowLevelUpTrigger = false;
		}
	}

	/// <summary>
	/// Clearing the flag here means a later call does nothing until a stage method sets the flag
	/// again.
	/// </summary>
	public void StartDecorationsTrigger()
	{
		if (NeedShowDecorationsTrigger)
		{
			StartNextQuest("Decorations trigger");
			_needShowDecorationsTrigger = false;
		}
	}

	/// <summary>
	/// Follows the same one-shot pattern as StartDecorationsTrigger.
	/// </summary>
	public void StartDemandTrigger()
	{
		if (NeedShowDemandTrigger)
		{
			StartNextQuest("Demand trigger");
			_needShowDemandTrigger = false;
		}
	}

	/// <summary>
	/// Follows the same one-shot pattern as StartDecorationsTrigger.
	/// </summary>
	public void StartVfxTrigger()
	{
		if (NeedShowVfxTrigger)
		{
			StartNextQuest("Vfx trigger");
			_needShowVfxTrigger = false;
		}
	}

	#endregion

	/// <summary>
	/// Requires tutHelper to be assigned; each arrow in ArrowsList is then deactivated.
	/// </summary>
	public void DisableArrows()
	{
		tutHelper.SetActive(false);
		foreach (var arrow in ArrowsList)
			arrow.SetActive(false);
		_needShowTutorialArrowsAfterFirstQuest = false;
	}

	/// <summary>
	/// Deactivating this object also pauses Update until
	/// ContinueTutorialAfterClickOnScenarioContracter turns it back on.
	/// </summary>
	public void SetWaitingForClickOnScenarioContracter()
	{
		_waitingForClickOnScenarioContracter = true;
		gameObject.SetActive(false);
	}

	public void ContinueTutorialAfterClickOnScenarioContracter()
	{
		_waitingForClickOnScenarioContracter = false;
		gameObject.SetActive(true);
	}

	public void SetUsedNeedSkipFirstScenarioContractCount()
	{
		_needSkipFirstScenarioContractCount = false;
	}

	/// <summary>
	/// Starting from 1, the first call reaches 0 and clears the flag. Later calls take the counter
	/// below zero and leave the flag as it is.
	/// </summary>
	public void SetUsedMakeContractsFasterIfFirstScenarioContract()
	{
		_makeContractsFasterIfFirstScenarioContract--;
		if (_makeContractsFasterIfFirstScenarioContract == 0)
			_needMakeContractFasterIfFirstScenarioContract = false;
	}

	/// <summary>
	/// These plain getters let other systems ask whether a stage's tutorial is pending. Only stage
	/// methods change the answers.
	/// </summary>
	public bool NeedToShowScriptingTutorial()
	{
		return _needShowScriptingTutorial;
	}

	public bool NeedToShowFilmShootingTutorial()
	{
		return _needShowShootingFilmTutorial;
	}

	public bool NeedToShowUpgradingTutorial()
	{
        return _needShowUpgradingTutorial;
	}

    public bool NeedToShowCraftingTutorial()
    {
        return _needShowCraftingTutorial;
    }

	public bool NeedToShowMapTutorial()
	{
		return _needShowMapTutorial;
	}

	#region Methods to dynamicly set triggers

	/// <summary>
	/// The setters in this region patch steps by fixed indices, so reordering a quest's steps means
	/// updating the indices here. This one adds each new object once to step 5 of the current
	/// quest.
	/// </summary>
	public void SetCharPlanesForFirstTutorial(GameObject go)
	{
		if (currentTutorial != Tutorials.TutorialCompleted && !currentTutorialQuest.tutorialSteps[5].manyObjectToSwitchLayer.Contains(go))
			currentTutorialQuest.tutorialSteps[5].manyObjectToSwitchLayer.Add(go);
	}

	public void SetDecorationPlanesForFirstTutorial(GameObject go)
	{
		// Returns as soon as step 13 already holds one object, so only the first object is
		// registered. The tap target becomes its "addDecoration" child.
		if (currentTutorial == Tutorials.TutorialCompleted || currentTutorialQuest.tutorialSteps[13].manyObjectToSwitchLayer.Count == 1)
			return;
		if (!currentTutorialQuest.tutorialSteps[13].manyObjectToSwitchLayer.Contains(go))
		{
			currentTutorialQuest.tutorialSteps[13].manyObjectToSwitchLayer.Add(go);
			currentTutorialQuest.tutorialSteps[13].objToTap = go.transform.FindChild("addDecoration").gameObject;
		}
	}

	public void SetBoostIconForFirstTutorial(GameObject go)
	{
		// Each call overwrites step 16's target, so the last object passed wins.
		if (currentTutorial != Tutorials.TutorialCompleted)
			currentTutorialQuest.tutorialSteps[16].objToTap = go;
	}

	/// <summary>
	/// Returns the stored list itself while the tutorial runs, so callers share it. After
	/// completion each call gets a new empty list.
	/// </summary>
	public List<tk2dUIScrollableArea> GetAvailableScrollAreaList()
	{
		if (currentTutorial != Tutorials.TutorialCompleted)
			return TutorialScrollableAreaList;
		else
			return new List<tk2dUIScrollableArea>();
	}

	/// <summary>
	/// Each call overwrites step 7's target, so the last object passed wins.
	/// </summary>
	public void SetBoostIconForSecondTutorial(GameObject go)
	{
		if (currentTutorial != Tutorials.TutorialCompleted)
			currentTutorialQuest.tutorialSteps[7].objToTap = go;
	}

	/// <summary>
	/// Finds the quest by name rather than using currentTutorialQuest, so this works before that
	/// quest starts. Steps 1 and 10 both tap the same object.
	/// </summary>
	public void SetQuestObjectToTapForThirdTutorial(GameObject go)
	{
		if (currentTutorial == Tutorials.TutorialCompleted)
			return;
		TutorialQuestController tempTutQC = tutorialQuests.FirstOrDefault(t => t.name == "Quest And Hiring Tutorial Quest");
		if(tempTutQC != null)
		{
			tempTutQC.tutorialSteps[1].objToTap = go;
			tempTutQC.tutorialSteps[10].objToTap = go;
		}
	}

	public void SetDoButtonObjectToTapForThirdTutorial(GameObject go)
	{
	}

	/// <summary>
	/// Each new object is added to step 7 once, together with its "15. AssignButton" child as an
	/// extra tap target.
	/// </summary>
	public void SetStaffToTapForThirdTutorial(GameObject go)
	{
		if (currentTutorial == Tutorials.TutorialCompleted)
			return;
		if (!currentTutorialQuest.tutorialSteps[7].manyObjectToSwitchLayer.Contains(go))
		{
			currentTutorialQuest.tutorialSteps[7].manyObjectToSwitchLayer.Add(go);
			currentTutorialQuest.tutorialSteps[7].manyObjectsToTap.Add(go.transform.FindChild("15. AssignButton").gameObject);
		}
	}

	/// <summary>
	/// Writes to the head of tutorialQuests rather than to the current quest, so the list must not
	/// be empty.
	/// </summary>
	public void SetQuestObjectToTapForFourthTutorial(GameObject go)
	{
		if (currentTutorial == Tutorials.TutorialCompleted)
			return;
		tutorialQuests[0].tutorialSteps[4].objToTap = go;
	}

	/// <summary>
	/// Only the first object passed sticks; later calls see step 5 already filled.
	/// </summary>
	public void SetDoButtonObjectToTapForFourthTutorial(GameObject go)
	{
		if (currentTutorial == Tutorials.TutorialCompleted)
			return;
		if (tutorialQuests[0].tutorialSteps[5].objToTap == null)
			tutorialQuests[0].tutorialSteps[5].objToTap = go;
	}

	/// <summary>
	/// Each call overwrites step 14's target, so the last object passed wins.
	/// </summary>
	public void SetBoostIconForFourthTutorial(GameObject go)
	{
		if (currentTutorial != Tutorials.TutorialCompleted)
			currentTutorialQuest.tutorialSteps[14].objToTap = go;
	}

	#region Trigger objecs to tap dynamic setting

	/// <summary>
	/// The trigger setters below look up their quest by name and do nothing once it has completed
	/// and been removed. Most of them add to lists without a duplicate check.
	/// </summary>
	public void SetCrewObjectToTapForCrew5Tutorial(GameObject go)
	{
		TutorialQuestController tempTutQC = tutorialQuests.FirstOrDefault(t => t.name == "Trigger Crew5");
		if(tempTutQC != null)
			tempTutQC.tutorialSteps[0].manyObjectToSwitchLayer.Add(go);
	}

	public void SetCrewObjectToTapForActorNeedsTrailerTutorial(GameObject go)
	{
		TutorialQuestController tempTutQC = tutorialQuests.FirstOrDefault(t => t.name == "Trigger Actor Needs Trailer");
		if(tempTutQC != null)
			tempTutQC.tutorialSteps[0].manyObjectToSwitchLayer.Add(go);
	}

	/// <summary>
	/// Only the first clicking object is kept for step 1.
	/// </summary>
	public void SetDecorationToTapForCraftTutorial(GameObject goForSwitchingLayer, GameObject goForClicking)
	{
		TutorialQuestController tempTutQC = tutorialQuests.FirstOrDefault(t => t.name == "Trigger Craft");
		if (tempTutQC != null && tempTutQC.tutorialSteps[1].objToTap == null)
			tempTutQC.tutorialSteps[1].objToTap = goForClicking; }

	/// <summary>
	/// Step 1 taps the object itself. Steps 2 to 5 bring goForSwitchingLayer forward, and steps 3
	/// to 5 each accept either button.
	/// </summary>
	public void SetMiniGameDataToTapForMiniGameTutorial(GameObject goForClicking, GameObject goForSwitchingLayer, GameObject leftButtonForClicking,GameObject rightButtonForClicking)
	{
		TutorialQuestController tempTutQC = tutorialQuests.FirstOrDefault(t => t.name == "Trigger MiniGame");
		if (tempTutQC != null)
		{
			tempTutQC.tutorialSteps[1].objToTap = goForClicking;

			tempTutQC.tutorialSteps[2].manyObjectToSwitchLayer.Add(goForSwitchingLayer);
			tempTutQC.tutorialSteps[3].manyObjectToSwitchLayer.Add(goForSwitchingLayer);
			tempTutQC.tutorialSteps[4].manyObjectToSwitchLayer.Add(goForSwitchingLayer);
			tempTutQC.tutorialSteps[5].manyObjectToSwitchLayer.Add(goForSwitchingLayer);

			tempTutQC.tutorialSteps[3].manyObjectsToTap.Add(leftButtonForClicking);
			tempTutQC.tutorialSteps[3].manyObjectsToTap.Add(rightButtonForClicking);

			tempTutQC.tutorialSteps[4].manyObjectsToTap.Add(leftButtonForClicking);
			tempTutQC.tutorialSteps[4].manyObjectsToTap.Add(rightButtonForClicking);

			tempTutQC.tutorialSteps[5].manyObjectsToTap.Add(leftButtonForClicking);
			tempTutQC.tutorialSteps[5].manyObjectsToTap.Add(rightButtonForClicking);
		}
	}

	/// <summary>
	/// Sets the tap target of step 0.
	/// </summary>
	public void SetDoButtonObjectToTapForHireVfxTutorial(GameObject go)
	{
		TutorialQuestController tempTutQC = tutorialQuests.FirstOrDefault(t => t.name == "Trigger Hire Vfx");
		if (tempTutQC != null)
			tempTutQC.tutorialSteps[0].objToTap = go;
	}

	/// <summary>
	/// The Contains check keeps a phrase from being added twice to step 2.
	/// </summary>
	public void SetPhraseObjectToTapForMiniGameReleaseTutorial(GameObject go)
	{
		TutorialQuestController tempTutQC = tutorialQuests.FirstOrDefault(t => t.name == "Trigger MiniGame Release");
		if (tempTutQC != null && !tempTutQC.tutorialSteps[2].manyObjectsToTap.Contains(go))
			tempTutQC.tutorialSteps[2].manyObjectsToTap.Add(go);
	}

	void ShowArrowForContractsTutorial()
	{
	}

	/// <summary>
	/// Step 1 taps the given actor.
	/// </summary>
	public void SetActorToTapForTrailerTutorial(GameObject go)
	{
		TutorialQuestController tempTutQC = tutorialQuests.FirstOrDefault(t => t.name == "Trigger Trailer");
		if (tempTutQC != null)
			tempTutQC.tutorialSteps[1].objToTap = go;
	}

	/// <summary>
	/// Step 0 taps the train button. Steps 1 and 2 bring the education card forward, step 2 taps
	/// start training, step 3 shows the experience bar and step 4 shows the skill-up button.
	/// </summary>
	public void SetObjectsToTapForTrainCharacterTutorial(GameObject trainButton,GameObject educationCard,GameObject startTrainingButton, GameObject expBar,GameObject skillUpButton)
	{
		TutorialQuestController tempTutQC = tutorialQuests.FirstOrDefault(t => t.name == "Trigger Train Characters");
		if (tempTutQC != null)
		{
			tempTutQC.tutorialSteps[0].objToTap = trainButton;

			tempTutQC.tutorialSteps[1].manyObjectToSwitchLayer.Add(educationCard);
			tempTutQC.tutorialSteps[2].manyObjectToSwitchLayer.Add(educationCard);
			tempTutQC.tutorialSteps[2].objToTap = startTrainingButton;
			tempTutQC.tutorialSteps[3].manyObjectToSwitchLayer.Add(expBar);
			tempTutQC.tutorialSteps[4].manyObjectToSwitchLayer.Add(skillUpButton);
		}
	}
	

	/// <summary>
	/// Brings the decoration forward in step 0.
	/// </summary>
	public void SetDecorationForGoodFitTutorial(GameObject goForSwitchingLayer)
	{
		TutorialQuestController tempQC = tutorialQuests.FirstOrDefault(t => t.name == "Trigger Good Fit");
		if (tempQC != null)
			tempQC.tutorialSteps[0].manyObjectToSwitchLayer.Add(goForSwitchingLayer);
	}

	/// <summary>
	/// This method and the next both fill the same vanity quest, at steps 2 and 4.
	/// </summary>
	public void SetStudioDecorationVanityObject(GameObject buttonForTap)
	{
		TutorialQuestController tempQC = tutorialQuests.FirstOrDefault(t => t.name == "Trigger Vanity First Open");
		if (tempQC != null)
			tempQC.tutorialSteps[2].objToTap = buttonForTap;
	}
	public void SetStudioDecorationBackgroundComedyObject(GameObject buttonForTap)
	{
		TutorialQuestController tempQC = tutorialQuests.FirstOrDefault(t => t.name == "Trigger Vanity First Open");
		if (tempQC != null)
			tempQC.tutorialSteps[4].objToTap = buttonForTap;
	}
	#endregion

	#endregion
}
