/*
 * Drives one movie-hub panel that shows a single production slot: locked, empty, scripting, script
 * ready to cast, filming, post-production, finished stages, or a finished or released film.
 * Outside code calls one of the public Set methods, and each one toggles the child objects and
 * records planeState and the building it shows. While a timed stage runs, SetTimers binds that
 * building, and Update polls it every frame through ProcessTimer to refresh the countdown and the
 * speed-up price. Taps arrive through the "Tap on target" message while the component is enabled.
 * SpeedUp uses planeState to pick which bound building to complete, so the state and building
 * fields must come from the same Set call.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Debug = UnityEngine.Debug;

using System.Linq;
public class MovieHubPlane : MonoBehaviour
{
    public GameObject scriptPart;
    public GameObject filmPart;
    public GameObject closePart;
    public GameObject finishPart;
    public GameObject sellButton;
    public GameObject finishScriptingPart;
    public GameObject finishFilmingPart;
    public GameObject finishVfxPart;
    public GameObject filmWithoutVfx;
    public GameObject filmWithVfx;
    public GameObject filmReleased;
    /// <summary>
    /// Shows premPrice, the star cost of finishing the current stage at once.
    /// </summary>
    public tk2dTextMesh premMesh;
    /// <summary>
    /// Countdown text; code shows and hides its parent object to toggle the whole timer block.
    /// </summary>
    public tk2dTextMesh timer;
    public tk2dTextMesh nameMesh;
    public tk2dTextMesh genreMesh;
    public tk2dTextMesh budgetMesh;
    public tk2dTextMesh boxOffice;
    public tk2dTextMesh eventTitle;
    public tk2dTextMesh eventFinishingTitle;
    public tk2dTextMesh requiredMesh;
    public tk2dTextMesh actorsCountTextMesh;
    public tk2dTextMesh timeToShootTextMesh;
    /// <summary>
    /// Filled in Update only for released films; Update checks it for null before use.
    /// </summary>
    public tk2dUIProgressBar splitRevenueProgressBar;
    public tk2dTextMesh splitRevenueText;

    public tk2dTextMesh demandValueText;
    public tk2dTextMesh demandIncreaseText;
    public GameObject demand;
    public GameObject speedUpButton;
    public GameObject startScripting;
    public GameObject finishScriptingButton;
    public GameObject finishFilmingButton;
    public GameObject finishVfxButton;
    public GameObject startCasting;
    public GameObject startVFX;
    public GameObject startVFXInactiveSprite;
    public GameObject startMarketing;
    public GameObject startMarketingInactiveSprite;
    public GameObject release;
    public GameObject released;
    public GameObject doneVFX;
    public GameObject donePR;
    public TapOnElement increaseDemand;

    public ProgressBarStars scriptStoryBar;
    public ProgressBarStars storyBar;
    public ProgressBarStars actingBar;
    public ProgressBarStars directionBar;
    public ProgressBarStars cameraBar;

    /// <summary>
    /// scriptOffice, hangar and vfxOffice are the buildings this panel currently shows; SpeedUp and
    /// the three finish buttons act on them.
    /// </summary>
    public ScriptersOfficeStage scriptOffice;
    public FilmMaking hangar;
    public PostProdOfficeStage vfxOffice;
    /// <summary>
    /// Timer sources set by SetTimers; ProcessTimer reads the first non-null one in the order
    /// filming, post-production, scripting.
    /// </summary>
    private FilmMaking _filmMaking;
    private PostProdOfficeStage _postProdOfficeStage;
    private ScriptersOfficeStage _scriptersOfficeStage;

    public Scenario scenario;
    public FilmItem filmItem;

    /// <summary>
    /// Chooses which branch SpeedUp runs; only makingScript, makingFilm and makingVFX complete a
    /// building there.
    /// </summary>
    public MovieHubStates planeState;

    /// <summary>
    /// Recomputed every frame by ProcessTimer with a floor of 1, charged in CheckTap and reported
    /// to analytics in SpeedUp.
    /// </summary>
    private int premPrice;

    public PopUpSelectBuilding selectBuilding;

    /// <summary>
    /// Entry index matches the int value of FilmTier; SetFilm activates only the matching entry.
    /// </summary>
    public List<GameObject> TiersList;

    void Start()
    {

    }

    void OnEnable()
    {
        // Subscribing on enable and unsubscribing on disable means a hidden panel reacts to no
        // taps.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    /// <summary>
    /// Every enabled panel receives every tap, so each compares g against its own buttons and only
    /// the owner of the tapped object reacts. The first group is one else-if chain; the three
    /// finish buttons are checked separately after it.
    /// </summary>
    private void CheckTap(GameObject g)
    {
        if (g == speedUpButton)
        {
            // The stars are checked, then deducted, before SpeedUp runs, using the price computed
            // in the most recent ProcessTimer frame.
            if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(premPrice, g))
            {
                Utils.ChangeStars(-premPrice);
                SpeedUp();
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
            }
        }
        else if (g == sellButton)
        {
            // Selling a script opens the delete popup for the scenario shown here.
            GlobalVars.Instance.popUpMovieHub.popUpDeleteScript.SetParams(scenario);
        }

        else if (g == startCasting)
        {
            // Casting opens the building picker for hangars, passing this scenario.
            selectBuilding.SetParams(BuildingType.hangar, scenario, null);
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
        }
        else if (g == startVFX)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // With no postproduction building of any level or state, an info popup is shown
            // instead of the picker.
            if (!GlobalVars.Instance.allConstructs.Any(t => t.type == BuildingType.postproduction))
            {
                GlobalVars.Instance.popUpMovieHub.ShowNoVfxBuildingsInfo();
            }
            else
            {
                selectBuilding.SetParams(BuildingType.postproduction, null, filmItem);
            }
        }
        else if (g == release)
        {
            // The cinema mini-game has to be done first; otherwise its popup opens with Release
            // passed as the callback to run afterwards.
            if ((bool) filmItem.cinemaMiniGameDone)
            {
                Release();
            }
            else
            {
                GlobalVars.Instance.popUpMiniGameCinema.ShowMenu(filmItem, Release);
            }
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
        }
        else if (g == startScripting)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            selectBuilding.SetParams(BuildingType.scriptWrittersOffice, null, null);
        }
        else if (g == startMarketing)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // A tutorial flag can block marketing, in which case only a tutorial error popup
            // appears.
            if (!GlobalVars.Instance.BlockMarketingMovieHubMenuByTutorial)
            {
                GlobalVars.Instance.popUpCardDeck.ShowMenu(filmItem, true);
                // The movie hub is hidden while the card deck is shown.
                GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
            }
            else
            {
                GlobalVars.Instance.popUpTutorError.ShowMenu();	
            }
        }
        else if (g == doneVFX)
        {
            GlobalVars.Instance.popUpMovieHub.popUpMovieHubFilmInfo.SetParamsForVfx(filmItem);
        }
        else if (g == donePR)
        {
            GlobalVars.Instance.popUpMovieHub.popUpMovieHubFilmInfo.SetParamsForMarketing(filmItem);
        }
        else if (g == increaseDemand.gameObject)
        {
            // The demand boost costs DemandBoostPopcornCost stars, truncated to int both for the
            // check and for the deduction.
            if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot((int) GlobalVars.Instance.globalVarsBalanceParams.DemandBoostPopcornCost,
                    increaseDemand.gameObject))
            {
                Utils.ChangeStars(-(int)GlobalVars.Instance.globalVarsBalanceParams.DemandBoostPopcornCost);
                // Single-genre films boost their one genre; multigenre films pass the whole list.
                if (filmItem.multigenres.Count== 0)
                {
                    DemandManager.Instance.IncreaseDemand(filmItem.genre);
				}
                else
                {
				DemandManager.Instance.IncreaseDemand(filmItem.multigenres);
                }
               
                // Redraws the active planes so the new demand value appears.
                GlobalVars.Instance.popUpMovieHub.RefreshActivePlanes();
            }
        }
        // Each finish button hides the movie hub first and then tells its bound building to finish
        // the work.
        if (g == finishScriptingButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
            scriptOffice.DoFinishWorkAfterClickMark();
        }
		if (g == finishFilmingButton)
		{
		    Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
            hangar.DoFinishWorkAfterClickMark();
		}
		if (g == finishVfxButton)
		{
		    Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
            vfxOffice.DoFinishWorkAfterClickMark();
		}
    }

    /// <summary>
    /// Builds a localisation key as "global_genres_" plus the lowercased enum name; for example, a
    /// genre named Comedy looks up "global_genres_comedy". A non-empty multigenre list is read at
    /// indexes 0 and 1 and shown as "first, second", so it needs at least two entries; the single
    /// genre is then ignored.
    /// </summary>
    private void SetGenre(FilmGenres genre, List<FilmGenres> multigenres)
    {
        if (multigenres.Count > 0)
        {
			genreMesh.text = Utils.FindTextInLocKit("global_genres_" + multigenres[0].ToString().ToLower());
            genreMesh.text += ", " + Utils.FindTextInLocKit("global_genres_" + multigenres[1].ToString().ToLower());
		}
        else
        {
		    genreMesh.text = Utils.FindTextInLocKit("global_genres_" + genre.ToString().ToLower());
		}
    }

    /// <summary>
    /// A null office means an empty slot: state becomes clear and only the start-scripting button
    /// is offered. Otherwise the panel shows the running script with a timer and speed-up button.
    /// </summary>
    public void SetScriptingStart(ScriptersOfficeStage inScriptOffice)
    {
        sellButton.SetActive(false);
        // Set here to makingScript and overwritten with clear below when there is no office.
        planeState = MovieHubStates.makingScript;
        scriptOffice = inScriptOffice;
        scriptPart.SetActive(true);
        filmPart.SetActive(false);
		closePart.SetActive(false);
		startCasting.SetActive(false);
        finishPart.SetActive(false);
        demand.SetActive(false);
        scriptStoryBar.gameObject.SetActive(false);
        increaseDemand.SetActiveTo(false);

	    finishScriptingPart.SetActive(false);
	    finishVfxPart.SetActive(false);
	    finishFilmingPart.SetActive(false);

        if (scriptOffice == null)
        {
            planeState = MovieHubStates.clear;
            startScripting.SetActive(true);
            nameMesh.text = Utils.FindTextInLocKit("menu_mh_newfilm");
            genreMesh.text = string.Empty;
            timer.transform.parent.gameObject.SetActive(false);
            speedUpButton.SetActive(false);
        }
        else
        {
            startScripting.SetActive(false);
            speedUpButton.SetActive(true);
            nameMesh.text = Utils.RemoveSpecialCharacters(scriptOffice.makingScript.name);
            SetGenre(scriptOffice.genre, scriptOffice.multigenres);
            planeState = MovieHubStates.makingScript;

            // If the script time has already run out, SpeedUp completes it at once and the panel
            // switches to the finished view instead of showing a zero timer.
            if ((float) scriptOffice.time > 0)
            {
                // The named argument binds only the script office; the other two timer sources
                // become null.
                SetTimers(scriptersOfficeStage: scriptOffice);                
                timer.transform.parent.gameObject.SetActive(true);
                eventTitle.text = Utils.FindTextInLocKit("menu_mh_scripting");
            }
            else
            {
                SpeedUp();
            }
         
        }
    }

    /// <summary>
    /// Shows a completed script waiting for the player, with finishScriptingButton inside
    /// finishScriptingPart and no timer or speed-up.
    /// </summary>
    public void SetScriptingFinish(ScriptersOfficeStage inScriptOffice)
    {
        sellButton.SetActive(false);
        planeState = MovieHubStates.finishScript;
        scriptOffice = inScriptOffice;
        scriptPart.SetActive(true);
        filmPart.SetActive(false);
        closePart.SetActive(false);
        startCasting.SetActive(false);
        finishPart.SetActive(false);
        demand.SetActive(false);
        scriptStoryBar.gameObject.SetActive(false);
        increaseDemand.SetActiveTo(false);

		finishScriptingPart.SetActive(true);
		finishVfxPart.SetActive(false);
		finishFilmingPart.SetActive(false);

        startScripting.SetActive(false);
        nameMesh.text = Utils.RemoveSpecialCharacters(scriptOffice.makingScript.name);
        timer.transform.parent.gameObject.SetActive(false);
        speedUpButton.SetActive(false);
        SetGenre(scriptOffice.genre, scriptOffice.multigenres);
    }

    /// <summary>
    /// Clears scriptOffice and takes the hangar from the scenario. With a hangar, the script is
    /// being filmed and the panel shows the filming timer, or the finished view when time is up.
    /// Without one, the script is ready to cast, so the sell and casting buttons and story stars
    /// are shown.
    /// </summary>
    public void SetScript(Scenario inScenario)
    {
        scriptOffice = null;

        scenario = inScenario;

		hangar = scenario.hangar;

        scriptPart.SetActive(true);
        filmPart.SetActive(false);
        closePart.SetActive(false);
        startScripting.SetActive(false);
        finishPart.SetActive(false);
        demand.SetActive(false);
        nameMesh.text = Utils.RemoveSpecialCharacters(scenario.name);
        actorsCountTextMesh.text = scenario.actorsCount.ToString();
	    timeToShootTextMesh.text = Utils.FormatIntToUsualTimeString(Utils.GetScriptingOrFilmingTime(scenario.shootTimeInSeconds), 2);
        SetGenre(scenario.genre, scenario.multigenres);
        scriptStoryBar.gameObject.SetActive(true);
        finishScriptingPart.SetActive(false);
        finishVfxPart.SetActive(false);
        finishFilmingPart.SetActive(false);
        increaseDemand.SetActiveTo(false);
        if (scenario.hangar != null)
        {
            sellButton.SetActive(false);
            startCasting.SetActive(false);
            scriptStoryBar.gameObject.SetActive(false);
            planeState = MovieHubStates.makingFilm;
            if ((float) hangar.time > 0)
            {
			    timer.transform.parent.gameObject.SetActive(true);
                speedUpButton.SetActive(true);
                SetTimers(hangar);
                eventTitle.text = Utils.FindTextInLocKit("menu_mh_shooting");    
            }
		    else
		    {
				// Filming time is over, so the finished-filming view is shown and the camera state
				// is set to menu.
				SetFilmingFinish(hangar);
	            GlobalVars.Instance.cameraStates = CameraStates.menu;
            }
        }
        else
        {
            sellButton.SetActive(true);
            startScripting.SetActive(false);
            startCasting.SetActive(true);
            planeState = MovieHubStates.readytoCast;
            timer.transform.parent.gameObject.SetActive(false);
            speedUpButton.SetActive(false);

            //story
            var negativeInteger = 1f;
            if (scenario.multigenres.Count > 0)
            {
                negativeInteger = 0.5f;
                
            }
            scriptStoryBar.SetStars((int)(negativeInteger * scenario.story));

			scriptStoryBar.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// Shows finished filming for filmMaking, which also replaces hangar so the finish button and
	/// SpeedUp act on it.
	/// </summary>
	public void SetFilmingFinish(FilmMaking filmMaking)
	{
		sellButton.SetActive(false);
		planeState = MovieHubStates.finishFilm;
		hangar = filmMaking;

		scriptPart.SetActive(true);
		filmPart.SetActive(false);
		closePart.SetActive(false);
		startCasting.SetActive(false);
		finishPart.SetActive(false);
		demand.SetActive(false);
		scriptStoryBar.gameObject.SetActive(false);
		increaseDemand.SetActiveTo(false);

		finishScriptingPart.SetActive(false);
		finishVfxPart.SetActive(false);
		finishFilmingPart.SetActive(true);

		startScripting.SetActive(false);
		nameMesh.text = Utils.RemoveSpecialCharacters(hangar.script.name);
		timer.transform.parent.gameObject.SetActive(false);
		speedUpButton.SetActive(false);
		SetGenre(hangar.script.genre, hangar.script.multigenres);
	}

    /// <summary>
    /// Shows finished post-production for office, which also replaces vfxOffice so the finish
    /// button acts on it.
    /// </summary>
    public void SetVfxFinish(PostProdOfficeStage office)
    {
        sellButton.SetActive(false);
        planeState = MovieHubStates.finishVfx;
        vfxOffice = office;

        scriptPart.SetActive(true);
        filmPart.SetActive(false);
        closePart.SetActive(false);
        startCasting.SetActive(false);
        finishPart.SetActive(false);
        demand.SetActive(false);
        scriptStoryBar.gameObject.SetActive(false);
        increaseDemand.SetActiveTo(false);

	    finishScriptingPart.SetActive(false);
	    finishVfxPart.SetActive(true);
	    finishFilmingPart.SetActive(false);

        startScripting.SetActive(false);
        nameMesh.text = Utils.RemoveSpecialCharacters(vfxOffice.film.name);
        timer.transform.parent.gameObject.SetActive(false);
        speedUpButton.SetActive(false);
        SetGenre(vfxOffice.film.genre, vfxOffice.film.multigenres);
    }

    /// <summary>
    /// A null film leaves the panel unchanged. Otherwise the film is either in post-production,
    /// with a timer, or ready to release, with VFX, marketing and stat bars; demand is then shown
    /// for films that are neither busy nor released, and released films get the box office and
    /// split revenue.
    /// </summary>
    public void SetFilm(FilmItem film)
    {
        if (film == null)
            return;
        sellButton.SetActive(false);
        filmPart.SetActive(true);
	    if (film.doneVFX)
	    {
		    filmWithoutVfx.SetActive(false);
		    filmWithVfx.SetActive(true);
			
	    }
	    else if(!film.doneVFX)
	    {
		    filmWithoutVfx.SetActive(true);
		    filmWithVfx.SetActive(false);
	    }

	    scriptPart.SetActive(false);
        closePart.SetActive(false);
        finishPart.SetActive(false);
        finishScriptingPart.SetActive(false);
        finishVfxPart.SetActive(false);
        finishFilmingPart.SetActive(false);

        filmItem = film;

        foreach (var tierGo in TiersList)
        {
            // With FilmTier 2, only the third object in TiersList stays active.
            tierGo.gameObject.SetActive(TiersList.IndexOf(tierGo) == (int) film.FilmTier);
        }

        nameMesh.text = Utils.RemoveSpecialCharacters(film.name);
        startScripting.SetActive(false);
        SetGenre(filmItem.genre, filmItem.multigenres);
        demand.SetActive(false);
        increaseDemand.SetActiveTo(false);
        
        // Single-genre films advertise the full DemandBoostCoeff; multigenre films get half using
        // integer division, so a coeff of 15 shows "+7%".
        if (filmItem.multigenres.Count == 0)
        {
            demandIncreaseText.text = Utils.FindTextInLocKit("menu_screen_demand") + " +" + GlobalVars.Instance.globalVarsBalanceParams.DemandBoostCoeff + "%";
        }
        else
        {
            demandIncreaseText.text = Utils.FindTextInLocKit("menu_screen_demand") + " +" + (int)GlobalVars.Instance.globalVarsBalanceParams.DemandBoostCoeff / 2 + "%";
        }
        
		// A film in post-production is marked busy here, which also keeps the demand block hidden
		// further down in this call.
		if (film.vfxOffice != null)
        {
            filmItem.busy = true;
            planeState = MovieHubStates.makingVFX;
            vfxOffice = film.vfxOffice;
            storyBar.transform.parent.gameObject.SetActive(false);
            // As with scripting, a timer that has already reached zero is completed at once
            // through SpeedUp.
            if (vfxOffice.time > 0)
            {
                eventTitle.text = Utils.FindTextInLocKit("menu_mh_vfx");
                SetTimers(ppo: vfxOffice);
                speedUpButton.SetActive(true);
                timer.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("SpeedUp");
                SpeedUp();
            }
        }
        else
        {
            // No post-production is running, so the film can be released, and the VFX and
            // marketing buttons show either their start or their done form.
            planeState = MovieHubStates.readyToRelease;
            if (film.doneVFX)
            {
                startVFX.SetActive(false);
                doneVFX.SetActive(true);
            }
            else
            {
                startVFX.SetActive(true);
                doneVFX.SetActive(false);
            }
            if (film.doneMarketing)
            {
                startMarketing.SetActive(false);
                donePR.SetActive(true);
            }
            else
            {
                startMarketing.SetActive(true);
                donePR.SetActive(false);
            }
            // Marketing stays tappable only while marketing cards exist; the same test runs again
            // below together with its inactive sprite.
            startMarketing.GetComponent<TapOnElement>().SetActiveTo(GlobalVars.Instance.popUpCardDeck.MarketingCardsList.Count > 0);

            // VFX is offered when a postproduction building is either first level and built, or
            // above first level, and at least one post-production worker is on staff.
            bool isVfxBuildingExists =
                GlobalVars.Instance.allConstructs.Any(
                    t =>
                        t.type == BuildingType.postproduction &&
                        ((t.buildingLvl == BuildingLevel.First && t.state == Construct.States.builded) || t.buildingLvl > BuildingLevel.First)) &&
                GlobalVars.Instance.allStaff.Any(t => t.type == CharacterType.postProdWorker);

            startVFX.GetComponent<TapOnElement>().SetActiveTo(isVfxBuildingExists);
            startVFXInactiveSprite.SetActive(!isVfxBuildingExists);

            bool isMarketingCardsExists = GlobalVars.Instance.popUpCardDeck.MarketingCardsList.Count > 0;
            startMarketing.GetComponent<TapOnElement>().SetActiveTo(isMarketingCardsExists);
            startMarketingInactiveSprite.SetActive(!isMarketingCardsExists);

            release.SetActive(true);
            released.SetActive(false);
            speedUpButton.SetActive(false);
            budgetMesh.text = Utils.ToNumberWithSpaces(film.budget.ToString());

            storyBar.transform.parent.gameObject.SetActive(true);

            //story
            var negativeInteger = 1f;
            if (filmItem.multigenres.Count > 0)
            {
                negativeInteger = 0.5f;

            }
            storyBar.SetStars((int)(negativeInteger * (int)filmItem.story));
            actingBar.SetStars((int)(negativeInteger * (int)filmItem.acting));
            directionBar.SetStars((int)(negativeInteger * (int)filmItem.direction));
            cameraBar.SetStars((int)(negativeInteger * (int)filmItem.cinematography));

            timer.transform.parent.gameObject.SetActive(false);
        }

        // The demand block is shown only for films that are neither busy nor released.
        if (!filmItem.busy && !filmItem.released)
        {
            demand.SetActive(true);

            int demandValue = 0;
            if (filmItem.multigenres.Count == 0)
            {
			    demandValue=DemandManager.Instance.GetDemandValue(filmItem.genre);
            }
            else
            {
			    demandValue =DemandManager.Instance.GetDemandValueForMultigenres(filmItem.multigenres);
            }

            demandValueText.text = demandValue + "%";

            // Colour bands: 100 and above green, 80 to 99 white, 60 to 79 yellow, below 60 red; a
            // demand of 85 shows white.
            if (demandValue >= 100)
            {
                demandValueText.color = Constants.ColorConstants.DemandGreenColor;
            }
            else if (demandValue >= 80)
            {
                demandValueText.color = Constants.ColorConstants.WhiteColor;
            }
            else if (demandValue >= 60)
            {
                demandValueText.color = Constants.ColorConstants.DemandYellowColor;
            }
            else
            {
                demandValueText.color = Constants.ColorConstants.DemandRedColor;
            }

            // The boost button is offered only while demand is below 100%.
            if (demandValue < 100)
            {
                increaseDemand.SetActiveTo(true);
            }

        }
        else
        {
            demand.SetActive(false);
        }

        // Released films show their box office from budgetTaken and swap the release button for
        // the released marker.
        if (filmItem.released)
        {
            demand.SetActive(false);
            startVFX.SetActive(false);
            startMarketing.SetActive(false);
            boxOffice.text = Utils.ToNumberWithSpaces(film.budgetTaken.ToString());
            boxOffice.transform.parent.gameObject.SetActive(true);
            release.SetActive(false);
            released.SetActive(true);
            increaseDemand.gameObject.SetActive(false);

            // Split revenue is paid by a coroutine only while some of its time remains.
            if ((int)filmItem.splitRevenueTimeInSecondsRemaining > 0)
            {
                Coroutiner.StartCoroutine(Utils.AddSplitRevenueToPlayerCoroutine(filmItem));
            }
        }
    }

    /// <summary>
    /// Shows a locked slot; lvl replaces the %mainOfficeLVL% placeholder in the localised unlock
    /// text.
    /// </summary>
    public void SetClosePlane(int lvl)
    {

        filmPart.SetActive(false);
        scriptPart.SetActive(false);
        finishPart.SetActive(false);
        closePart.SetActive(true);
        requiredMesh.text = Utils.FindTextInLocKit("menu_mh_unlock_card").Replace("%mainOfficeLVL%", lvl.ToString());
        nameMesh.text = string.Empty;
        genreMesh.text = string.Empty;
        speedUpButton.SetActive(false);
        timer.transform.parent.gameObject.SetActive(false);
        demand.SetActive(false);
        increaseDemand.SetActiveTo(false);
        finishScriptingPart.SetActive(false);
        finishVfxPart.SetActive(false);
        finishFilmingPart.SetActive(false);
    }

	#region timerProcessing


	/// <summary>
	/// Binds one building as the countdown source and clears _timerMustStop so ProcessTimer resumes
	/// on the next frame.
	/// </summary>
	private void SetTimers(FilmMaking fm = null, PostProdOfficeStage ppo = null, ScriptersOfficeStage scriptersOfficeStage = null)
	{
		_filmMaking = fm;
		_postProdOfficeStage = ppo;
        _scriptersOfficeStage = scriptersOfficeStage;
		_timerTime = 0;
	    _timerMustStop = false;
	}

    private float _timerTime = 0f;
	private bool _timerMustStop = false;

	/// <summary>
	/// Runs every frame from Update. It stops once _timerMustStop is set and does nothing when no
	/// source is bound. Otherwise it copies the bound building's remaining time into the text and
	/// the speed-up price.
	/// </summary>
	private void ProcessTimer()
	{
		if(_timerMustStop)
			return;

		if (_filmMaking != null)
		{
			_timerTime = _filmMaking.time; 
		}
		else if (_postProdOfficeStage != null)
		{
			_timerTime = _postProdOfficeStage.time;
		}
        else if (_scriptersOfficeStage != null)
        {
            _timerTime = _scriptersOfficeStage.time;
        }
        else
        {
            return;
        }

		timer.text = Utils.FormatIntToUsualTimeString((int) _timerTime);
		premPrice = Utils.CalculateSpeedUpPrice((int)_timerTime);
		// A computed price of 0 or less is raised to 1, so a speed-up always costs at least one
		// star.
		if (premPrice <= 0)
		{
			premPrice = 1;
		}
		premMesh.text = Utils.ToNumberWithSpaces(premPrice.ToString());

		// end of production
		if (_timerTime <= 0)
		{
			SpeedUp();
			_timerMustStop = true;
		}
	}

	/// <summary>
	/// Stops the countdown, tells the bound building to complete its stage, and switches to the
	/// matching finished view. For the three running states, it also reports premPrice to analytics
	/// and saves the game. Other states skip all of this but still broadcast.
	/// </summary>
	private void SpeedUp()
	{
		_timerMustStop = true;
	    
        switch (planeState)
		{
			case MovieHubStates.makingScript:
			    
			    scriptOffice.BreakScripting();
                SetScriptingFinish(scriptOffice);
			    AnalyticsManager.Instance.HcSpentOnScreenwritingSpeedup(premPrice);
			    NewSaveManager.SaveGameInfosByEvents();
                break;
		    case MovieHubStates.makingFilm:
                hangar.SpeedUpFilmMaking(true);
                SetFilmingFinish(hangar);
                AnalyticsManager.Instance.HcSpentOnShootingSpeedup(premPrice);
                NewSaveManager.SaveGameInfosByEvents();
                break;
            case MovieHubStates.makingVFX:
                vfxOffice.SpeedUpVfx();
                SetVfxFinish(vfxOffice);
                AnalyticsManager.Instance.HcSpentOnVfxSpeedUp(premPrice);
			    NewSaveManager.SaveGameInfosByEvents();
                break;
		}

		// "speedUpAction" is broadcast in every state, including ones that completed nothing.
		Messenger.Broadcast("speedUpAction");
	}

	private void FinishIt()
	{
		switch (planeState)
		{
			case MovieHubStates.finishingScript:
				GlobalVars.Instance.popUpHireForScript.SetParamsForFinish(scriptOffice);
				break;
			case MovieHubStates.finishingCast:
				break;
			case MovieHubStates.finishingVFX:
				break;
		}

		GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
	}

	private void CallCastingMenu()
	{
		GlobalVars.Instance.cameraStates = CameraStates.normal;
		FilmMaking filmMaking = null;
		for (int i = 0; i < GlobalVars.Instance.allConstructs.Count; i++)
		{
			filmMaking = GlobalVars.Instance.allConstructs[i].GetComponentInChildren<FilmMaking>();
			if ((filmMaking != null) && (filmMaking.busy == false))
			{
				GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
				return;
			}
		}

		GlobalVars.Instance.popUpMovieHub.ActivateErrorPlane("There is no free hangars.");
	}

	/// <summary>
	/// Clears this panel's state and computes the film's final revenue before handing the film to
	/// the chart. Revenue is budgetToTake × budgetToTakeModificator × decoration multiplier ×
	/// demand coefficient, rounded up. MapMenu.FilmRevenueBoost percent is then added, truncated.
	/// For example, 1000 × 1 × 1.2 × 0.9 = 1080, and a 10% boost adds 108 for 1188.
	/// </summary>
	public void Release(bool closeMovieHubAfterReleasingFilm = false)
	{
        filmItem.released = false;

        planeState = MovieHubStates.clear;
        scriptOffice = null;
        scenario = null;
        vfxOffice = null;
        timer.transform.parent.gameObject.SetActive(false);
        float multiplier = 1;
        // The multiplier starts at 1 and gains the RevenueBoost of each active decoration whose
        // balance entry is for the film's main genre; multigenres are not checked here.
        foreach (KeyValuePair<StudioDecorationType, ObscuredInt> decorationId in GlobalVars.Instance.ActiveStudioDecorations)
        {
            // Balance entries are matched by comparing their Id with the decoration's value as
            // ints, taking the first match.
            var studioDecorationBalance = GlobalVars.Instance.StudioDecorationBalances.FirstOrDefault(d => (int) d.Id == (int) decorationId.Value);
            if (studioDecorationBalance != null && studioDecorationBalance.Genre == filmItem.genre)
            {
                multiplier += studioDecorationBalance.RevenueBoost.GetDecryptedValue();
            }
        }

        filmItem.budgetToTake = (ObscuredInt) Math.Ceiling(filmItem.budgetToTake * filmItem.budgetToTakeModificator * multiplier *
            DemandManager.Instance.GetDemandCoef(filmItem.genre, filmItem.multigenres));
        filmItem.budgetToTake += (int)(filmItem.budgetToTake * GlobalVars.Instance.MapMenu.FilmRevenueBoost / 100f);
	    // budgetTaken keeps the plain value that SetFilm later shows as box office.
	    filmItem.budgetTaken = filmItem.budgetToTake.GetDecryptedValue();

	    filmItem.name = Utils.RemoveSpecialCharacters(filmItem.name);
        GlobalVars.Instance.MapMenu.AddFilmToChart(filmItem, filmItem.budgetToTake, closeMovieHubAfterReleasingFilm);

        // filmItem is cleared last because the lines above still read it; afterwards Update no
        // longer draws split revenue for this panel.
        filmItem = null;
	}

	#endregion

	#region standardMethods
	/// <summary>
	/// Each frame, this colours the speed-up price by whether the player can afford premPrice,
	/// advances the timer, and updates split revenue for a released film.
	/// </summary>
	void Update ()
	{
	    var checkValue = premPrice;
	    if(Utils.CheckResources(0, checkValue, 0))
            premMesh.color = Constants.ColorConstants.ButtonEnoughValueColor;
        else
            premMesh.color = Constants.ColorConstants.ButtonNotEnoughValueColor;


		ProcessTimer();

        if (filmItem != null && filmItem.released && splitRevenueProgressBar != null)
        {
            splitRevenueProgressBar.transform.parent.gameObject.SetActive(true);
            // Progress is elapsed time over total, capped at 1: a total of 3600 with 900 remaining
            // gives 0.75, and a SplitRevenue of 2000 then shows 1500.
            float progressValue = 1f * ((int)filmItem.SplitRevenueTimeInSeconds -  (int)filmItem.splitRevenueTimeInSecondsRemaining) / (float)filmItem.SplitRevenueTimeInSeconds;
            if (progressValue > 1f)
            {
                progressValue = 1f;
            }
            splitRevenueProgressBar.Value = progressValue;
            splitRevenueText.text = Helper.GetCostView((int)(filmItem.SplitRevenue * progressValue));
        }
    }
	#endregion
}
