/*
 * Counts pending items in the game state held by GlobalVars.Instance and shows them as badge
 * objects with number texts. Update runs every frame. It computes the crew counts once, after the
 * staff list first has entries. It recomputes the minimap and contractor badges on every frame. It
 * recomputes the craft badge only when the number of craft decoration parts changes. The movie hub
 * counter is driven only from outside through IncreaseMovieHubValue and ClearMovieHubValue. The
 * crew and map badges also have public refresh methods that other code must call when their data
 * changes.
 */
using System;
using System.Linq;
using UnityEngine;

internal class NotificationManager : MonoBehaviour
{
    /// <summary>
    /// Set once the first crew count has run and never reset, so later crew changes show only when
    /// UpdateCrewHubValue is called from outside.
    /// </summary>
    private bool _startCheck;
    /// <summary>
    /// Grows by one for each IncreaseMovieHubValue call until ClearMovieHubValue sets it back to
    /// zero.
    /// </summary>
    private int _movieHubValue;
    private int _crewScriptersHubValue;
    private int _crewActorsHubValue;
    private int _crewCameramanHubValue;
    private int _crewDirectorHubValue;
    private int _crewPostProdWorkerHubValue;
    private int _crewHubValue;
    /// <summary>
    /// Last seen number of craft decoration parts; it starts at 0, so while the count stays 0 the
    /// craft badge keeps the state it has in the scene.
    /// </summary>
    private int _itemsCount;

    public tk2dTextMesh MovieHubNotificationText;
    public tk2dTextMesh CrewHubNotificationText;
    public tk2dTextMesh SmallMiniMapNotificationText;
    public tk2dTextMesh FullMiniMapNotificationText;
    public GameObject MovieHubNotification;
    public GameObject CrewHubNotification;
    public GameObject SmallMiniMapNotification;
    public GameObject FullMiniMapNotification;

    public tk2dTextMesh ScriptersCrewHubNotificationText;
    public GameObject ScriptersCrewHubNotification;

    public tk2dTextMesh ActorsCrewHubNotificationText;
    public GameObject ActorsCrewHubNotification;

    public tk2dTextMesh CameramanCrewHubNotificationText;
    public GameObject CameramanCrewHubNotification;

    public tk2dTextMesh DirectorCrewHubNotificationText;
    public GameObject DirectorCrewHubNotification;

    public tk2dTextMesh PostProdWorkerCrewHubNotificationText;
    public GameObject PostProdWorkerCrewHubNotification;

    public tk2dTextMesh MapNotificationText;
    public GameObject MapNotification;

    public tk2dTextMesh CraftNotificationText;
    public GameObject CraftNotification;

    public GameObject ContractersNotification;

    /// <summary>
    /// Static reference assigned in Awake; with several instances the last one to wake wins.
    /// </summary>
    public static NotificationManager Instance { get; private set; }

    public void Awake()
    {
        Instance = this;
    }

    public void Update()
    {
        // Waits for allStaff to have entries so the first crew count is not run on an empty list.
        if (!_startCheck && GlobalVars.Instance.allStaff.Count > 0)
        {
            UpdateCrewHubValue();
            _startCheck = true;
        }

        UpdateMiniMapValue();
        // Enumerates the inventory's craft decoration parts on every frame to detect a change in
        // their number.
        var itemsCount = GlobalVars.Instance.inventory.GetCraftDecorationParts().Count();

        if (itemsCount != _itemsCount)
        {
            UpdateCraftValue();
            _itemsCount = itemsCount;
        }

        UpdateContractersValue();
    }

    public void IncreaseMovieHubValue()
    {
        // Shows the badge before counting, so three calls display "3".
        MovieHubNotification.SetActive(true);
        _movieHubValue++;
        UpdateMovieHubTextValue();
    }

    public void ClearMovieHubValue()
    {
        // Hides the badge and zeroes the counter but leaves the old text; the next increase
        // overwrites it with "1".
        MovieHubNotification.SetActive(false);
        _movieHubValue = 0;
    }

    private void UpdateMovieHubTextValue()
    {
        MovieHubNotificationText.text = _movieHubValue.ToString();
    }

    /// <summary>
    /// Recounts from zero over every non-worker staff member who has free skill points and can use
    /// them per Utils.CanCharacterUseFreePoints. Each match adds to the total and to its role
    /// counter, while other types add to the total only. For example, an actor with 2 points and a
    /// director with 0 give total 1, actors 1, directors 0.
    /// </summary>
    public void UpdateCrewHubValue()
    {
        _crewHubValue = 0;
        _crewScriptersHubValue = 0;
        _crewActorsHubValue = 0;
        _crewCameramanHubValue = 0;
        _crewDirectorHubValue = 0;
        _crewPostProdWorkerHubValue = 0;

        foreach (
            var p in
                GlobalVars.Instance.allStaff.Where(t => t.type != CharacterType.worker))
        {
            // Every non-worker is expected to carry a FilmStaff component.
            var film = p.GetComponent<FilmStaff>();

            if (film.freeSkillPoints > 0 &&
                Utils.CanCharacterUseFreePoints(film))
            {
                _crewHubValue++;
            }

            if (p.type == CharacterType.actor &&
                film.freeSkillPoints > 0 &&
                Utils.CanCharacterUseFreePoints(film))
            {
                _crewActorsHubValue++;
            }

            if (p.type == CharacterType.cameraman &&
                film.freeSkillPoints > 0 &&
                Utils.CanCharacterUseFreePoints(film))
            {
                _crewCameramanHubValue++;
            }
            if (p.type == CharacterType.director &&
                film.freeSkillPoints > 0 &&
                Utils.CanCharacterUseFreePoints(film))
            {
                _crewDirectorHubValue++;
            }
            if (p.type == CharacterType.postProdWorker &&
                film.freeSkillPoints > 0 &&
                Utils.CanCharacterUseFreePoints(film))
            {
                _crewPostProdWorkerHubValue++;
            }
            if (p.type == CharacterType.scripter && 
                film.freeSkillPoints > 0 &&
                Utils.CanCharacterUseFreePoints(film))
            {
                _crewScriptersHubValue++;
            }
        }
        
        // Each badge is shown only for a count above zero, but every text is rewritten afterwards,
        // zeros included.
        if (_crewHubValue > 0)
        {
            CrewHubNotification.SetActive(true);
        }
        else
        {
            CrewHubNotification.SetActive(false);
        }

        if (_crewScriptersHubValue > 0)
        {
            ScriptersCrewHubNotification.SetActive(true);
        }
        else
        {
            ScriptersCrewHubNotification.SetActive(false);
        }

        if (_crewActorsHubValue > 0)
        {
            ActorsCrewHubNotification.SetActive(true);
        }
        else
        {
            ActorsCrewHubNotification.SetActive(false);
        }

        if (_crewCameramanHubValue > 0)
        {
            CameramanCrewHubNotification.SetActive(true);
        }
        else
        {
            CameramanCrewHubNotification.SetActive(false);
        }

        if (_crewDirectorHubValue > 0)
        {
            DirectorCrewHubNotification.SetActive(true);
        }
        else
        {
            DirectorCrewHubNotification.SetActive(false);
        }

        if (_crewPostProdWorkerHubValue > 0)
        {
            PostProdWorkerCrewHubNotification.SetActive(true);
        }
        else
        {
            PostProdWorkerCrewHubNotification.SetActive(false);
        }

        UpdateCrewHubTextValue();
    }

    private void UpdateCrewHubTextValue()
    {
        CrewHubNotificationText.text = _crewHubValue.ToString();
        ScriptersCrewHubNotificationText.text = _crewScriptersHubValue.ToString();
        ActorsCrewHubNotificationText.text = _crewActorsHubValue.ToString();
        CameramanCrewHubNotificationText.text = _crewCameramanHubValue.ToString();
        DirectorCrewHubNotificationText.text = _crewDirectorHubValue.ToString();
        PostProdWorkerCrewHubNotificationText.text = _crewPostProdWorkerHubValue.ToString();
    }

    /// <summary>
    /// Not called from Update here, so callers must invoke it whenever the map's ready order count
    /// changes.
    /// </summary>
    public void UpdateMapNotificationValue()
    {
        var value = GlobalVars.Instance.MapMenu.ReadyOrdersCount;
        MapNotification.SetActive(value > 0);
        MapNotificationText.text = value.ToString();
    }

    /// <summary>
    /// Sums constructs whose build or production timer has run out while that action is in process,
    /// plus completed contracts from the hangar, scenario and VFX lists. For example, one finished
    /// build and two completed hangar contracts show "3" on both minimap badges.
    /// </summary>
    private void UpdateMiniMapValue()
    {
        var value = 0;
        foreach (var construct in GlobalVars.Instance.allConstructs)
        {
            // Because of the OR, a construct with both a finished build and a finished production
            // counts once.
            if ((construct.AnyBuildActionInProcess && construct.timeToBuild <= 0) ||
                (construct.AnyProductionActionInProcess && construct.ActionTime <= 0))
            {
                value++;
            }
        }
        
        foreach (var contract in GlobalVars.Instance.ContractersInHangarList)
        {
            if (contract.currContract.isComplete == true)
            {
                value++;
            }
        }

        foreach (var contract in GlobalVars.Instance.ContractersInScenarioList)
        {
            if (contract.IsContractCompleted == true)
            {
                value++;
            }
        }

        foreach (var contract in GlobalVars.Instance.ContractersInVfxList)
        {
            if (contract.IsContractCompleted == true)
            {
                value++;
            }
        }

        SmallMiniMapNotification.SetActive(value > 0);
        FullMiniMapNotification.SetActive(value > 0);
        SmallMiniMapNotificationText.text = value.ToString();
        FullMiniMapNotificationText.text = value.ToString();
    }

    private void UpdateCraftValue()
    {
        // Counts decoration entries for which Utils.GetItemsCountForDecorationCraft returns
        // exactly 4.
        var value = GlobalVars.Instance.decorParams.Count(t => Utils.GetItemsCountForDecorationCraft((int)t.decorId) == 4);
 
        CraftNotification.SetActive(value > 0);
        CraftNotificationText.text = value.ToString();
    }

    private void UpdateContractersValue()
    {
        // Only a shown/hidden flag with no number; hangar entries count here when their
        // ContractDone object is active in the hierarchy, not by currContract.isComplete.
        ContractersNotification.SetActive(GlobalVars.Instance.ContractersInScenarioList.Any(t => t.IsContractCompleted) || GlobalVars.Instance.ContractersInVfxList.Any(t => t.IsContractCompleted) || GlobalVars.Instance.ContractersInHangarList.Any(t => t.ContractDone.activeInHierarchy));
    }
}
