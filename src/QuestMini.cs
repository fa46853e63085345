/*
 * Drives one quest entry widget. Show binds it to a QuestObserver fetched from QuestManager by
 * quest id, sets the character sprite, and turns on the icon that matches the quest's first job
 * type. While enabled, it listens for the global "Tap on target" message; a tap on this object
 * opens the quest info popup and clears the quest's new flag. Each frame, Update rewrites the
 * completed/total job counter and hides the new-quest marker once the flag is off. When the
 * observer raises OnCompleteJobs, the widget plays the done animation and reports the quest id
 * through the callback given to Show.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Update, CheckTap and OnDestroy all dereference _questObserver, so Show has to run before any
/// frame, tap or destroy reaches them.
/// </summary>
public class QuestMini : MonoBehaviour
{
    /// <summary>
    /// Portrait of the quest giver, set in Show from a resource name built from the character id.
    /// </summary>
    public tk2dSprite CharacterSprite;
    /// <summary>
    /// Marker for a quest that still has the new status. Update and Show deactivate it once
    /// HasNewStatus is false, and nothing in this class turns it back on.
    /// </summary>
    public tk2dSprite NewQuestSprite;
    public tk2dSprite NewQuestOldBackgroundSprite;
    /// <summary>
    /// Both background sprites follow Quest.DialogWasShown in Show, so they appear together or not
    /// at all.
    /// </summary>
    public tk2dSprite NewQuestBackgroundSprite;
    public tk2dSprite NewQuestBackgroundTappedSprite;
    public tk2dSprite CompletedQuestSprite;
    /// <summary>
    /// Job-type icons from here to GetAchievementReward. Show hides all of them first, then enables
    /// only the ones that match the first job's type.
    /// </summary>
    public GameObject FilmImage;
    public GameObject ScenarioImage;
    public GameObject VfxImage;
    public GameObject BuildingImage;
    /// <summary>
    /// Its children are one icon per character type, in the order cameraman, director, actor,
    /// scripter, postProdWorker, because Show indexes them that way.
    /// </summary>
    public GameObject CharactersImageParent;
    public GameObject TownImage;
    public GameObject BuildingContractImage;
    public GameObject DecorationImage;
    public GameObject ResearchImage;
    public GameObject OpenRegionImage;
    public GameObject JoinGuildImage;
    public GameObject BuyNewTerritory;
    public GameObject OrderDelivery;
    public GameObject OpenResumeSlot;
    public GameObject GetAchievementReward;
    /// <summary>
    /// Activated only by OnCompleteJobs, and only when the quest id is -21.
    /// </summary>
    public GameObject DoneTutorialQuestArrow;
    /// <summary>
    /// Shows the completed and total job counts; Update refreshes it every frame.
    /// </summary>
    public tk2dTextMesh JobsInfoText;
    
    /// <summary>
    /// Stored as an ObscuredInt from the CodeStage anti-cheat library; QuestId converts it back to
    /// int implicitly.
    /// </summary>
    private ObscuredInt _questId;
    private int _characterId;
    /// <summary>
    /// Becomes true after a tap or once the quest no longer has the new status; exposed through
    /// Reviewed.
    /// </summary>
    private bool _reviewed;
    private QuestObserver _questObserver;
    /// <summary>
    /// Callback supplied to Show and invoked with the quest id when all jobs finish. It is called
    /// without a null check, so Show needs a non-null delegate.
    /// </summary>
    private Action<int> _onCompleteJob;

    public int QuestId { get { return _questId; } }
    public QuestObserver QuestObserver { get { return _questObserver; } }
    public bool Reviewed { get { return _reviewed;} }
    /// <summary>
    /// Because it listens only while enabled, a disabled widget ignores taps; OnDisable removes the
    /// same handler.
    /// </summary>
    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }
    
    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }
    
    /// <summary>
    /// Every subscribed widget receives every tap broadcast, so the reference comparison keeps only
    /// taps on this object. A match plays the accept sound, opens the popup for this quest, and
    /// clears the new flag so Update hides the marker.
    /// </summary>
    void CheckTap(GameObject go)
    {
        if (go == this.gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.popUpQuestInfo.ShowMenu(_questId);
            _questObserver.Quest.HasNewStatus = false;
            _reviewed = true; ;
        }
    }

    /// <summary>
    /// Unsubscribes so that a later completion does not call OnCompleteJobs on a destroyed widget.
    /// </summary>
    public void OnDestroy()
    {
        _questObserver.OnCompleteJobs -= OnCompleteJobs;
    }

    /// <summary>
    /// The counter counts job observers whose QuestJobCompleted is true against the list size; for
    /// example, two of three done gives "2/3". Once HasNewStatus is false, whether from a tap, a
    /// completion or elsewhere, the marker is hidden and the quest counts as reviewed.
    /// </summary>
    public void Update()
    {
        if (!_questObserver.Quest.HasNewStatus)
        {
            NewQuestSprite.gameObject.SetActive(false);
        }
        JobsInfoText.text = _questObserver.QuestJobObserversList.Count(t => t.QuestJobCompleted) + "/" +
                _questObserver.QuestJobObserversList.Count;

        if (!_questObserver.Quest.HasNewStatus)
        {
            _reviewed = true;
            NewQuestSprite.gameObject.SetActive(false);
        }
    }

    public void Show(int questId, int characterId, Action<int> onCompleteJob)
    {
        _questId = questId;
        _characterId = characterId;
        _onCompleteJob = onCompleteJob;
        CharacterSprite.SetSprite(ResourceInfoDefiner.GetResourceName(_characterId + "_character"));
        // The observer comes from QuestManager by id. The subscription on the next line is removed
        // again in OnDestroy.
        _questObserver = QuestManager.Instance.GetQuestObserver(questId);
        _questObserver.OnCompleteJobs += OnCompleteJobs;

        // Resets every icon first, so only the icon chosen below stays visible.
        FilmImage.SetActive(false);
        ScenarioImage.SetActive(false);
        VfxImage.SetActive(false);
        BuildingImage.SetActive(false);
        CharactersImageParent.SetActive(false);
        TownImage.SetActive(false);
        BuildingContractImage.SetActive(false);
        DecorationImage.SetActive(false);
        ResearchImage.SetActive(false);
        OpenRegionImage.SetActive(false);
        JoinGuildImage.SetActive(false);
        BuyNewTerritory.SetActive(false);
        OrderDelivery.SetActive(false);
        OpenResumeSlot.SetActive(false);
        GetAchievementReward.SetActive(false);

        NewQuestBackgroundSprite.gameObject.SetActive(_questObserver.Quest.DialogWasShown);
        NewQuestBackgroundTappedSprite.gameObject.SetActive(_questObserver.Quest.DialogWasShown);

            // Only the first job decides the icon, so a multi-job quest shows its first job's
            // type. Film and RunFilm share FilmImage, and ActionWithTown and OpenOfficeInTown
            // share TownImage; a type with no check here leaves every icon off.
            SecuredQuestJob questJob = _questObserver.QuestJobObserversList[0].QuestJob;
            if (questJob.JobType == QuestJobType.Film)
            {
                FilmImage.SetActive(true);
            }
            if (questJob.JobType == QuestJobType.RunFilm)
            {
                FilmImage.SetActive(true);
            }
            if (questJob.JobType == QuestJobType.Scenario)
            {
                ScenarioImage.SetActive(true);
            }
            if (questJob.JobType == QuestJobType.Vfx)
            {
                VfxImage.SetActive(true);
            }
            if (questJob.JobType == QuestJobType.Research)
            {
                ResearchImage.SetActive(true);
            }
            if (questJob.JobType == QuestJobType.Building)
            {
                BuildingImage.SetActive(true);
            }

            if (questJob.JobType == QuestJobType.ActionWithCharacter)
            {
                CharactersImageParent.SetActive(true);
                // For this job type, CreateSecuredQuestData builds a
                // SecuredQuestJobDescriptionRequirementActionWithCharacter, which is the type this
                // cast expects.
                SecuredQuestJobDescriptionRequirementActionWithCharacter characterQuestParams =
                    questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementActionWithCharacter;
                // Maps the character type to a child index; a type not listed keeps index 0. For
                // example, director gives 1, so only the second child is shown.
                int characterIndex = 0;
                if (characterQuestParams.CharacterType == CharacterType.cameraman)
                {
                    characterIndex = 0;
                }
                if (characterQuestParams.CharacterType == CharacterType.director)
                {
                    characterIndex = 1;
                }
                if (characterQuestParams.CharacterType == CharacterType.actor)
                {
                    characterIndex = 2;
                }
                if (characterQuestParams.CharacterType == CharacterType.scripter)
                {
                    characterIndex = 3;
                }
                if (characterQuestParams.CharacterType == CharacterType.postProdWorker)
                {
                    characterIndex = 4;
                }
                // Hides every character child before showing the selected one, so a single
                // portrait is visible.
                for (int i = 0; i < CharactersImageParent.transform.childCount; i++)
                {
                    CharactersImageParent.transform.GetChild(i).gameObject.SetActive(false);
                }
                Transform questImage = CharactersImageParent.transform.GetChild(characterIndex);
                questImage.gameObject.SetActive(true);
            }
            if (questJob.JobType == QuestJobType.ActionWithTown)
            {
                TownImage.SetActive(true);
            }
            if (questJob.JobType == QuestJobType.BuildingContract)
            {
                BuildingContractImage.SetActive(true);
            }

            if (questJob.JobType == QuestJobType.CreateDecoration)
            {
                DecorationImage.SetActive(true);
            }

            if (questJob.JobType == QuestJobType.OpenRegion)
            {
                OpenRegionImage.SetActive(true);
            }

            if (questJob.JobType == QuestJobType.JoinGuild)
            {
                JoinGuildImage.SetActive(true);
            }

            if (questJob.JobType == QuestJobType.BuyNewTerritory)
            {
                BuyNewTerritory.SetActive(true);
            }

            if (questJob.JobType == QuestJobType.OrderDelivery)
            {
                OrderDelivery.SetActive(true);
            }

            if (questJob.JobType == QuestJobType.OpenResumeSlot)
            {
                OpenResumeSlot.SetActive(true);
            }

            if (questJob.JobType == QuestJobType.GetAchievementReward)
            {
                GetAchievementReward.SetActive(true);
            }

            if (questJob.JobType == QuestJobType.OpenOfficeInTown)
            {
                TownImage.SetActive(true);
            }

        // Applies the same hiding rule as Update immediately, instead of waiting for the first
        // frame.
        if (!_questObserver.Quest.HasNewStatus)
        {
            _reviewed = true;
            NewQuestSprite.gameObject.SetActive(false);
        }
        
        // QuestObserver raises OnCompleteJobs only on the transition to all jobs done, so a widget
        // shown for an already finished quest would never get that event. This branch plays the
        // done animation directly, without invoking the callback.
        if (_questObserver.AllQuestJobsCompleted)
        {
            _questObserver.Quest.HasNewStatus = false;
            Coroutiner.StartCoroutine(HelperManager.ShowDoneQuestSymbolAnimation(gameObject));
        }
    }

    /// <summary>
    /// Handler for the observer's completion event: it clears the new flag, starts the done
    /// animation through Coroutiner, and reports the quest id to the callback from Show.
    /// </summary>
    void OnCompleteJobs()
    {
        _questObserver.Quest.HasNewStatus = false;
        Coroutiner.StartCoroutine(HelperManager.ShowDoneQuestSymbolAnimation(gameObject));
        _onCompleteJob(_questObserver.Quest.QuestId);
        if (_questObserver.Quest.QuestId == -21)
        {
            DoneTutorialQuestArrow.SetActive(true);
        }
    }
}
