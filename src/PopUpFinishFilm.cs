/*
 * Runs the popup shown when a film finishes shooting. It fills in the film's name, tier, genre
 * icons and star ratings, lays out one mini plane per crew member and per distinct decoration, and
 * animates the crew gaining experience. Each crew plane reports back through OnEndGainingExp; when
 * all have reported, or when the clapper animation ends with experience already granted, the exit
 * and follow-up buttons are shown. A follow-up tap first grants the experience through
 * SetFullExpToCharacter, which flags the hangar so the grant happens once. Finish then hides the
 * popup and tells the hangar that shooting is over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpFinishFilm : PopUpBase
{
	private FilmItem _film;
	private FilmMaking _hangar;
	public GameObject UniversalPlanePrefab;
	public GameObject ExitButton;
	public FinishScriptGenreSwitcherComponent Switcher;
	public List<GameObject> TiersList;
	public List<GameObject> GenresList;
	public GameObject TopClap;
	public tk2dTextMesh FilmNameText;
	public ProgressBarStars Story;
	public ProgressBarStars Acting;
	public ProgressBarStars Direction;
	public ProgressBarStars Camera;
	public GameObject ReleaseButton;
	public GameObject VfxButton;
	public GameObject VfxButtonInactiveSprite;
	public GameObject MarketingButton;
	public GameObject MarketingButtonInactiveSprite;
	public PopUpSelectBuilding PopUpSelectBuilding;
	public GameObject NoVfxBuildingsPlaceholder;
	public tk2dUIScrollableArea DecorationsScrollArea;
    public Transform DecorationsScrollParent;
	public tk2dUIScrollableArea CrewScrollArea;
	public Transform CrewScrollParent;

	private int _charactersCount;
	private int _expAddedCount;

	private Vector3 _startClapAngles;

    /// <summary>
    /// These are parallel lists filled together in CreateCrewPlanes: entry i holds the plane, the
    /// staff member's starting exp, the exp to gain and the starting level, all for the same
    /// member.
    /// </summary>
    private List<UniversalMiniPlane> _characterPlanesList = new List<UniversalMiniPlane>();
    private List<int> _characterExpsList = new List<int>();
    private List<int> _characterGainingExpsList = new List<int>();
    private List<int> _characterLevelsList = new List<int>();

	private void Awake()
	{
		_startClapAngles = TopClap.transform.localEulerAngles;
	}

	/// <summary>
	/// Each branch is tested on its own rather than as else-if. A tap on the popup itself counts as
	/// exit, but only while the exit button is active.
	/// </summary>
	protected override void CheckTap(GameObject go)
	{
		if (ExitButton.activeInHierarchy)
		{
            if (go == ExitButton || go == gameObject)
			{
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                SetFullExpToCharacter();
				Finish();
				CloseMenu();
			}
		}
        if (go == ReleaseButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			SetFullExpToCharacter();
			Finish();
            GlobalVars.Instance.popUpMovieHub.ShowMenu(_film, true);
		}
        if (go == NoVfxBuildingsPlaceholder)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            NoVfxBuildingsPlaceholder.SetActive(false);
        }
        if (go == VfxButton)
	    {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            // This looser test only asks whether any postproduction building exists, whatever its
            // state. Without one, a placeholder is shown instead of the building selector.
            bool hasConstructs = GlobalVars.Instance.allConstructs.Any(t => t.type == BuildingType.postproduction);

            if (!hasConstructs)
            {
                NoVfxBuildingsPlaceholder.SetActive(true);
                return;
            }
            
            SetFullExpToCharacter();
            PopUpSelectBuilding.SetParams(BuildingType.postproduction, null, _film);
	    }
        if (go == MarketingButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            SetFullExpToCharacter();
	        Finish();
	        GlobalVars.Instance.popUpCardDeck.ShowMenu(_film, false);
        }
	}

	public void ShowMenu(FilmMaking hangar, FilmItem film)
	{
		base.ShowMenu();
	    
	    // The tutorial event is sent only after the mini game trigger was shown and before the
	    // release trigger was.
	    if (GameUIManager.tutorialController.MiniGameTriggerShowed && !GameUIManager.tutorialController.MiniGameReleaseTriggerShowed)
	    {
	        AnalyticsManager.Instance.SendTutorialEventInfoToLeanPlum(Constants.LeanPlumTutorialEventNamesConstants.TutorialMovie2ShootingComplete);
	    }

		_hangar = hangar;
		_film = film;
	    _charactersCount = hangar.staff.Count;
		_expAddedCount = 0;

        _characterPlanesList.Clear();
        _characterExpsList.Clear();
        _characterGainingExpsList.Clear();
        _characterLevelsList.Clear();

		StartCoroutine(ShowTopClapAnimation());

        ExitButton.SetActive(false);
        ReleaseButton.SetActive(false);
        VfxButton.SetActive(false);
        MarketingButton.SetActive(false);
		
		ExitButton.SetActive(true);
		ReleaseButton.SetActive(true);
        VfxButton.SetActive(true);
        MarketingButton.SetActive(true);

		
		// VFX needs a postproduction building that is either built at the first level or already
		// above it, plus at least one postproduction worker on staff.
		bool vfxEnabled = GlobalVars.Instance.allConstructs.Any(t => t.type == BuildingType.postproduction && ((t.buildingLvl == BuildingLevel.First && t.state == Construct.States.builded) || t.buildingLvl > BuildingLevel.First));
		vfxEnabled = vfxEnabled && GlobalVars.Instance.allStaff.Any(t => t.type == CharacterType.postProdWorker);
		VfxButton.GetComponent<TapOnElement>().SetActiveTo(vfxEnabled);
		VfxButtonInactiveSprite.SetActive(!vfxEnabled);

        var marketingEnabled = GlobalVars.Instance.popUpCardDeck.MarketingCardsList.Count > 0;
        MarketingButton.GetComponent<TapOnElement>().SetActiveTo(marketingEnabled);
        MarketingButtonInactiveSprite.SetActive(!marketingEnabled);

	    // A single-genre film shows the icon whose position in GenresList equals the genre's enum
	    // value. A multi-genre film alternates between icons instead.
	    if (film.multigenres.Count == 0)
	    {
	        Switcher.HideSwitcher();
            foreach (var genreItem in GenresList)
	        {
                genreItem.gameObject.SetActive(GenresList.IndexOf(genreItem) == (int)film.genre);
	        }
	    }
	    else
	    {
	        StartCoroutine(SwitchGenres(film));
	    }

        foreach (var tierItem in TiersList)
	    {
            tierItem.gameObject.SetActive(TiersList.IndexOf(tierItem) == (int)film.FilmTier);
	    }

		FilmNameText.text = film.name;

		// Multi-genre films show half the stars, truncated: a story value of 5 becomes (int)(0.5 *
		// 5) = 2.
		var multiplier = 1f;

		if (film.multigenres.Count > 0)
		{
			multiplier = 0.5f;
		}

		Story.SetStars((int) (multiplier * (int) film.story), true);
		Acting.SetStars((int) (multiplier * (int) film.acting), true);
		Direction.SetStars((int) (multiplier * (int) film.direction), true);
		Camera.SetStars((int) (multiplier * (int) film.cinematography), true);

		CreateCrewPlanes(hangar, _film);
        CreateDecorationsPlanes(_film);
    }

	public void Finish()
	{
		// The active check makes a second call do nothing, so ShootingFinished runs once per
		// showing even if several taps reach here.
		if (gameObject.activeInHierarchy)
		{
			gameObject.SetActive(false);
			_hangar.ShootingFinished();
		}
	}

	/// <summary>
	/// Swings the clapper from its resting angle to z = -4.4 over one second, then back over
	/// another second, and stops. If experience was granted before the popup opened, no plane calls
	/// OnEndGainingExp, so the buttons are shown here instead.
	/// </summary>
	private IEnumerator ShowTopClapAnimation()
	{
        var timeToSwitch = 0f;
		var maxTimeToSwitch = 1f;

		var downAnimation = true;
		var startAngles = _startClapAngles;
        var startRotation = startAngles;
        var endRotation = new Vector3(_startClapAngles.x, _startClapAngles.y, -4.4f);

		while (true)
		{
			if (timeToSwitch > maxTimeToSwitch)
			{
				timeToSwitch = 0f;
				downAnimation = !downAnimation;

				// The old start becomes the new target, so the second swing returns to the resting
				// angle.
				endRotation = new Vector3(startRotation.x, startRotation.y, startRotation.z);
				// Unity reports angles in the range 0 to 360, so a current z of 355.6 becomes
				// -4.4. This keeps Lerp from rotating the long way round.
				startRotation = new Vector3(TopClap.transform.localEulerAngles.x, TopClap.transform.localEulerAngles.y, TopClap.transform.localEulerAngles.z > 0 ? TopClap.transform.localEulerAngles.z - 360 : TopClap.transform.localEulerAngles.z);

				Debug.Log(endRotation.z + " " + startRotation.z);

				// downAnimation starts true and flips at each swing's end, so it is true again
				// only after both swings.
				if (downAnimation)
				{
					if (_hangar.ExpForFilmAddedToCharacters)
					{
						ExpAddedFinished();
					}

					yield break;
				}
			}

			timeToSwitch += Time.deltaTime;

	        TopClap.transform.localEulerAngles = Vector3.Lerp(startRotation, endRotation, timeToSwitch / maxTimeToSwitch);

			yield return 0;
		}
	}

    /// <summary>
    /// Shows the first genre at once and flips to the other every three seconds until the coroutine
    /// is stopped. SwitchGenre reads entries 0 and 1, so the film needs at least two genres.
    /// </summary>
    private IEnumerator SwitchGenres(FilmItem film)
	{
		var timeToSwitch = 0f;
		var firstGenre = true;
		
        SwitchGenre(film, firstGenre);

		while (true)
		{
			if (timeToSwitch > 3f)
			{
				timeToSwitch = 0f;
				firstGenre = !firstGenre;
               
                SwitchGenre(film, firstGenre);
			}

			timeToSwitch += Time.deltaTime;
			
			yield return 0;
		}
	}

    private void SwitchGenre(FilmItem film, bool firstGenre)
	{
		var genre = firstGenre ? film.multigenres[0] : film.multigenres[1];
        
        foreach (var genreItem in GenresList)
        {
            genreItem.gameObject.SetActive(GenresList.IndexOf(genreItem) == (int)genre);
        }

		Switcher.ShowSwitcher(firstGenre);
	}

    private void CreateDecorationsPlanes(FilmItem film)
    {
        var scenesList = new List<Transform>();

        for (var i = 0; i < DecorationsScrollParent.transform.childCount; i++)
        {
            Transform miniPlane = DecorationsScrollParent.transform.GetChild(i);
            scenesList.Add(miniPlane);
        }

        // Removes the planes left from an earlier showing. Unity defers Destroy to the end of the
        // frame, so the new planes sit beside the old ones until then.
        scenesList.ForEach(t => Destroy(t.gameObject));
        
        // Repeated decor ids collapse into one plane, passed the count times 20. For example,
        // scenes [3, 3, 5] give a plane for decor 3 with 40 and one for decor 5 with 20.
        var groupedList = film.scenesToCast.GroupBy(t => t);
        var count = 0;

        foreach (var scenesInfo in groupedList)
        {
            var scene = GlobalVars.Instance.decorParams.First(t => (int)t.decorId == scenesInfo.Key);
            GameObject miniPlane = (GameObject)Instantiate(UniversalPlanePrefab);

            miniPlane.transform.parent = DecorationsScrollParent;
            miniPlane.transform.localPosition = new Vector3(-23 + (226*count), 0, -1);
            miniPlane.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

            var script = miniPlane.GetComponent<UniversalMiniPlane>();
            
            // A decoration counts as broken when no inventory item with that id has maintenance
            // above zero.
            var isBroken = !GlobalVars.Instance.inventory.GetDecorationItems().Any(t=> (int)t.decor_id == scenesInfo.Key && (int)t.maintenance > 0);
            
            script.SetParamsForCasting(scene, film.genre, film.multigenres, scenesInfo.Count()*20, isBroken);

            count++;
        }

        if (count > 2)
        {
            // Three planes give a content length of 165, and each further plane adds 226, so four
            // give 391. Two or fewer get 1, so nothing scrolls.
            DecorationsScrollArea.ContentLength = 165 + (count-3)*226;
        }
        else
        {
            DecorationsScrollArea.ContentLength = 1;
        }
    }

	private void CreateCrewPlanes(FilmMaking hangar, FilmItem film)
	{
	    var planesList = new List<Transform>();

        for (var i = 0; i < CrewScrollParent.transform.childCount; i++)
        {
            Transform miniPlane = CrewScrollParent.transform.GetChild(i);
            planesList.Add(miniPlane);
        }

        planesList.ForEach(t => Destroy(t.gameObject));
        
	    var scenesInfo = 0;
        
	    // Base experience is summed per scene by the rarity of its fit. Scene ids are 1-based,
	    // hence scene - 1. For example, one common and one rare scene give SceneExpCommon +
	    // SceneExpRare.
	    foreach (var scene in hangar.scenesToCast)
		{
			if(GlobalVars.Instance.fits[scene-1].rarity == RarityLevel.common)
				scenesInfo += (int) GlobalVars.Instance.globalVarsBalanceParams.SceneExpCommon;
			if(GlobalVars.Instance.fits[scene-1].rarity == RarityLevel.rare)
				scenesInfo += (int) GlobalVars.Instance.globalVarsBalanceParams.SceneExpRare;
			if(GlobalVars.Instance.fits[scene-1].rarity == RarityLevel.unique)
				scenesInfo += (int) GlobalVars.Instance.globalVarsBalanceParams.SceneExpUnique;
		}

        var count = 0;

	    var actor1 = 0;
	    var actor2 = 0;
	    var actor3 = 0;
	    var director = 0;
	    var camerman = 0;

        foreach (var member in hangar.staff)
        {
            var newExp = 0f;
            var bonusTable =
				GlobalVars.Instance.characterToMovieExpQualityParams.First(
					t => t.CharacterTier == member.CharacterTier);
            
            // The member's tier picks the bonus table row, and the film's tier picks which
            // multiplier from that row applies on top of the base.
            if (hangar.script.FilmTier == FilmOrCharacterTier.Short)
            {
                newExp = bonusTable.FirstFilmTierQuality;
            }
            if (hangar.script.FilmTier == FilmOrCharacterTier.Indie)
            {
                newExp = bonusTable.SecondFilmTierQuality;
            }
            if (hangar.script.FilmTier == FilmOrCharacterTier.BMovie)
            {
                newExp = bonusTable.ThirdFilmTierQuality;
            }
            if (hangar.script.FilmTier == FilmOrCharacterTier.Mainstream)
            {
                newExp = bonusTable.FourthFilmTierQuality;
            }
            if (hangar.script.FilmTier == FilmOrCharacterTier.Blockbuster)
            {
                newExp = bonusTable.FifthFilmTierQuality;
            }

            // For example, a base of 100 and a bonus of 0.25 give 100 + (int)25 = 125. Actors then
            // add the per-scene experience for finishing without a trailer.
            var fullExp = scenesInfo + (int) (scenesInfo*newExp);
		    var expForTrailerFinish =
				film.scenesToCast.Count*(int) GlobalVars.Instance.globalVarsBalanceParams.SceneExpForActorsWithoutTrailer;

		    if (member.Type == CharacterType.actor)
		    {
                fullExp += expForTrailerFinish;
		    }

            // These values are for analytics only. Actors fill three slots in order, with a slot
            // holding 0 counting as free. The director and cameraman each keep the last value
            // seen.
            switch (member.Type)
            {
                case CharacterType.actor:
                    if (actor1 == 0)
                    {
                        actor1 = fullExp;
                    }
                    else if (actor2 == 0)
                    {
                        actor2 = fullExp;
                    }
                    else if (actor3 == 0)
                    {
                        actor3 = fullExp;
                    }
                    else
                    {
                        Debug.LogError("There is more than 3 actors in film. Can not report statistics for more than 3.");
                    }
                    break;
                case CharacterType.director:
                    director = fullExp;
                    break;
                case CharacterType.cameraman:
                    camerman = fullExp;
                    break;
            }

            GameObject miniPlane = (GameObject)Instantiate(UniversalPlanePrefab);
            
            miniPlane.transform.parent = CrewScrollParent;
            miniPlane.transform.localPosition = new Vector3(-23+(226*count), 0, -1);
            miniPlane.transform.localScale = new Vector3(0.8f, 0.8f, 1f);

            var script = miniPlane.GetComponent<UniversalMiniPlane>();
            
            script.SetParamsForCasting(member, film.genre, film.multigenres);

            // When experience was already granted, planes show 0 and get no callback. Otherwise,
            // an actor who cannot gain experience is shown only the trailer experience.
            if (_hangar.ExpForFilmAddedToCharacters)
            {
				script.SetFinishFilmView(0, null);
            }
			else
            {
                if (member.Type == CharacterType.actor)
                {
                    script.SetFinishFilmView(member.CanGetExp() ? fullExp : expForTrailerFinish, OnEndGainingExp);
                }
                else
                {
                    script.SetFinishFilmView(fullExp, OnEndGainingExp);
                }
            }
            
            count++;

            _characterPlanesList.Add(script);
            _characterExpsList.Add(member.exp);
            // The stored gain is fullExp when the member can gain experience and the trailer
            // experience otherwise.
            _characterGainingExpsList.Add(member.CanGetExp() ? fullExp : expForTrailerFinish);
            _characterLevelsList.Add(member.lvl);
        }
        
        var genre1 = film.multigenres.Count > 0 ? film.multigenres[0].ToString() : film.genre.ToString();
        // A multi-genre list is read at index 1, so it must hold two entries. A single-genre film
        // reports an empty second genre.
        var genre2 = film.multigenres.Count > 0 ? film.multigenres[1].ToString() : string.Empty;

        AnalyticsManager.Instance.ShootingCompletion(
            (int) film.id,
            (int) film.budget,
            hangar.fullTime,
            actor1,
            actor2,
            actor3,
            director,
            camerman,
		    Utils.GetExpForAnyAction(hangar.fullTime),
            genre1, 
            genre2);
        
        if (count > 2)
        {
            CrewScrollArea.ContentLength = 165 + (count - 3) * 226;
        }
        else
        {
            CrewScrollArea.ContentLength = 1;
        }
    }

    /// <summary>
    /// Stops every plane's animation first, even when experience was already granted, so no
    /// animation keeps running after a tap.
    /// </summary>
    private void SetFullExpToCharacter()
	{
        foreach (var miniPlane in _characterPlanesList)
        {
            miniPlane.StopGainingExpAnimation();
        }

        if (_hangar.ExpForFilmAddedToCharacters)
		{
			return;
		}

        foreach (var miniPlane in _characterPlanesList)
        {
            var index = _characterPlanesList.IndexOf(miniPlane);
            var startExp = _characterExpsList[index];

            // The level is reset to its recorded start, and exp is set to start plus gain, before
            // CheckLvl re-derives the level. The grant is therefore computed from the starting
            // values, not from whatever the staff member holds now.
            miniPlane.staff.lvl = _characterLevelsList[index];
            miniPlane.staff.SetExp(startExp + _characterGainingExpsList[index]);
            miniPlane.staff.CheckLvl();
            miniPlane.SetFinishFilmView(0, null);
        }

		// Setting the flag and saving keeps a later tap, or a reopened popup, from granting the
		// same experience again.
		_hangar.ExpForFilmAddedToCharacters = true;
		NewSaveManager.SaveGameInfosByEvents(false);
	}

	private void OnEndGainingExp()
	{
		// Runs when a crew plane's experience animation ends. When the count reaches the staff
		// count taken in ShowMenu, the buttons are shown.
		_expAddedCount += 1;
		
		if (_expAddedCount == _charactersCount)
		{
			ExpAddedFinished();
		}
	}

	private void ExpAddedFinished()
	{
		ExitButton.SetActive(true);
		ReleaseButton.SetActive(true);
        VfxButton.SetActive(true);
        MarketingButton.SetActive(true);
		_hangar.ExpForFilmAddedToCharacters = true;
	}

	private void OnApplicationQuit()
	{
		StopAllCoroutines();
	}

    #region Tutor
    /// <summary>
    /// Checks each frame whether the VFX or marketing button is active while the camera is in menu
    /// state and the main tutorial is done. When one is, its one-time trigger starts, its flag is
    /// set so it fires only once, and the game is saved.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (!GameUIManager.tutorialController.VfxIsAvailableTriggerShowed &&
            GlobalVars.Instance.cameraStates == CameraStates.menu && 
            VfxButton.GetComponent<TapOnElement>().GetActiveState() &&
            GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger VfxIsAvailable");
            GameUIManager.tutorialController.VfxIsAvailableTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }

        if (!GameUIManager.tutorialController.MarketingIsAvailableTriggerShowed &&
            GlobalVars.Instance.cameraStates == CameraStates.menu &&
            MarketingButton.GetComponent<TapOnElement>().GetActiveState() &&
            GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger MarketingIsAvailable");
            GameUIManager.tutorialController.MarketingIsAvailableTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }
    }
    #endregion
}
