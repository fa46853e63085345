/*
 * Holds the prefabs used for reward and completion effects and turns each kind of finished job
 * (scenario, film, VFX, contract, film making, building, research) into one call. Each public
 * method adds a new FinishScenarioOrFilm component to this same GameObject and passes it the
 * matching prefabs, the caller's parent object and the reward values. Callers reach the manager
 * through Instance, which Awake sets, so nothing may call it before this object has woken. This
 * manager never removes the components it adds; it only creates them and hands over the work.
 */
using UnityEngine;

class FinishScenarioOrFilmManager : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this, so it is null until then, and if two managers exist the one that wakes
    /// last wins.
    /// </summary>
    public static FinishScenarioOrFilmManager Instance { get; private set; }

    /// <summary>
    /// These prefab slots must be filled in the inspector; each Finish method forwards only the
    /// ones its kind of reward needs, for example FinishBuilding uses only StudioExp.
    /// </summary>
    public GameObject Film; 
    public GameObject FilmWithVfx; 
    public GameObject Scenario; 
    public GameObject Exp; 
    public GameObject MovieMagic; 
    public GameObject Dollar;
    public GameObject Item;
    public GameObject StudioExp;

    public void Awake()
    {
        Instance = this;
    }

    public void FinishScenario(GameObject parent, ScriptersOfficeStage scriptersOfficeStage)
    {
        // A separate component per call lets several completions run at once without sharing
        // state.
        FinishScenarioOrFilm finishScenarioOrFilmResources = gameObject.AddComponent<FinishScenarioOrFilm>();
        finishScenarioOrFilmResources.FinishScenario(Scenario, StudioExp, parent, scriptersOfficeStage, scriptersOfficeStage.StudioExp);
    }

    /// <summary>
    /// The itemId and partType defaults of 0 are forwarded unchanged when the contract carries no
    /// item.
    /// </summary>
    public void FinishScenarioContract(int dollars, int movieMagic, int exp, GameObject parent, ScriptersOfficeStage scriptersOfficeStage, int itemId = 0, int partType = 0)
    {
        FinishScenarioOrFilm finishScenarioOrFilmResources = gameObject.AddComponent<FinishScenarioOrFilm>();
        finishScenarioOrFilmResources.FinishScenarioContract(Dollar, MovieMagic, Item, StudioExp, parent, dollars, movieMagic, exp, itemId, partType);
    }

    public void FinishFilm(GameObject parent, FilmMaking hangar)
    {
        FinishScenarioOrFilm finishScenarioOrFilmResources = gameObject.AddComponent<FinishScenarioOrFilm>();
        // The experience amount comes from the hangar itself, while the parent only decides where
        // the effect is shown.
        finishScenarioOrFilmResources.FinishFilm(Film, StudioExp, parent, hangar, hangar.StudioExp);
    }

    public void FinishFilmContract(int rewardDoll, int rewardMm, int exp, GameObject parent, FilmMaking hangarStage, int itemId = 0, int partType = 0)
    {
        FinishScenarioOrFilm finishScenarioOrFilmResources = gameObject.AddComponent<FinishScenarioOrFilm>();
        // The movie magic amount is passed before the dollar amount here, unlike in the other two
        // contract methods.
        finishScenarioOrFilmResources.FinishFilmContract(Dollar, MovieMagic, Item, StudioExp, parent, rewardMm, rewardDoll, exp, itemId, partType);
    }

    public void FinishVfx(GameObject parent, PostProdOfficeStage office)
    {
        FinishScenarioOrFilm finishScenarioOrFilmResources = gameObject.AddComponent<FinishScenarioOrFilm>();
        finishScenarioOrFilmResources.FinishVfx(FilmWithVfx, StudioExp, parent, office.StudioExp);
    }

    public void FinishVfxContract(int rewardDollarTotal, int rewardMovieMagicTotal, int exp, GameObject parent, PostProdOfficeStage postProdOfficeStage, int itemId = 0, int partType = 0)
    {
        FinishScenarioOrFilm finishScenarioOrFilmResources = gameObject.AddComponent<FinishScenarioOrFilm>();
        finishScenarioOrFilmResources.FinishVfxContract(Dollar, MovieMagic, Item, StudioExp, parent, rewardDollarTotal, rewardMovieMagicTotal, exp, itemId, partType);
    }

    public void FinishMakingFilm(GameObject parent, FilmItem film)
    {
        FinishScenarioOrFilm finishScenarioOrFilmResources = gameObject.AddComponent<FinishScenarioOrFilm>();
        // The dollar and movie magic amounts come from the budget and movie magic the film item is
        // set to take.
        finishScenarioOrFilmResources.FinishMakingFilm(Dollar, MovieMagic, parent, film.budgetToTake, film.movieMagicToTake);
    }

    public void FinishBuilding(GameObject parent, Construct construct)
    {
        FinishScenarioOrFilm finishScenarioOrFilmResources = gameObject.AddComponent<FinishScenarioOrFilm>();
        // Only studio experience is granted for a building, using the amount stored on the
        // construct.
        finishScenarioOrFilmResources.FinishBuilding(StudioExp, parent, construct.ExpForBuilding);
    }

    public void FinishResearch(GameObject parent, int exp)
    {
        FinishScenarioOrFilm finishScenarioOrFilmResources = gameObject.AddComponent<FinishScenarioOrFilm>();
        // Research passes the caller's exp value straight through with no lookup.
        finishScenarioOrFilmResources.FinishResearch(StudioExp, parent, exp);
    }
}
