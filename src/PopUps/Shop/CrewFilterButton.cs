/*
 * One head-hunter filter button, either for a genre or for VFX. Each time it is enabled,
 * UpdateState prices it from GlobalVars headHunterFilterPrices using purchase counters held as
 * statics on CrewFilterPopUp, writes the price to CoinsText and decides whether the open or the
 * locked button shows. Every frame, Update re-checks whether resources cover the price and
 * recolors CoinsText. GetCounterOrIncreaseByGenre is the shared reader of those per-genre
 * counters, and with increase set it also advances one.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace PopUps.Shop
{
    public class CrewFilterButton : MonoBehaviour
    {
        public bool isVFX = false;
        public FilmGenres Genre;
        public GameObject EnableButton;
        public GameObject ClosedButton;
        /// <summary>
        /// Refreshed every frame from price and read back through a bool cast.
        /// </summary>
        public ObscuredBool availableToBuy;
        public tk2dTextMesh CoinsText;
        public tk2dTextMesh ClosedFilterText;
        /// <summary>
        /// Holds the last price computed by UpdateState, and keeps its previous value if no price
        /// entry matches.
        /// </summary>
        public ObscuredInt price = 0;

        void OnEnable()
        {
            UpdateState();
        }

        /// <summary>
        /// Runs each frame so that the color follows balance changes while the popup is open.
        /// </summary>
        void Update()
        {
            CheckAvailableToBuy();
            if ((bool)availableToBuy)
            {
                CoinsText.color = Constants.ColorConstants.ButtonEnoughValueColor;
            }
            else
            {
                CoinsText.color = Constants.ColorConstants.ButtonNotEnoughValueColor;
            }
        }

        public void CheckAvailableToBuy()
        {
            availableToBuy = Utils.CheckResources((int)price);
        }

        void UpdateState()
        {
            // Both buttons start hidden, and at most one of them is turned back on below.
            EnableButton.SetActive(false);
            ClosedButton.SetActive(false);
            List<HeadHunterFilterPrice> FilterPrice = GlobalVars.Instance.headHunterFilterPrices;
            if (isVFX)
            {
                // Each matching entry overwrites price and CoinsText, so the last VFX entry wins.
                foreach (var FilterObj in FilterPrice.Where(t => t.isVfx))
                {
                    if (GameUIManager.tutorialController.gameObject.activeInHierarchy &&
                        GameUIManager.tutorialController.currentTutorialQuest.name == "Trigger Hire Vfx")
                        price = 0;
                    // With no post-production worker on staff the VFX filter is free. Otherwise
                    // vfxCounter indexes the price list with clamping: for example, 3 prices and
                    // counter 5 give index 2, the last price.
                    if (GlobalVars.Instance.allStaff.All(t => t.type != CharacterType.postProdWorker))
                        price = 0;
                    else
                        price = FilterObj.prices[Mathf.Clamp(CrewFilterPopUp.vfxCounter, 0, FilterObj.prices.Count - 1)];
                    CoinsText.text = Utils.ToNumberWithSpaces(price.ToString());
                }

                // Any post-production building turns on the VFX button, and without one neither
                // button is shown.
                foreach (Construct construct in GlobalVars.Instance.allConstructs.Where(t => t.type == BuildingType.postproduction))
                {
                    EnableButton.SetActive(true);
                }
            }
            else
            {
                foreach (var FilterObj in FilterPrice.Where(t => t.genre == Genre))
                {
                    // During the QuestAndHiring tutorial genre filters cost 0. Otherwise the
                    // genre's counter picks the price, clamped to the last entry.
                    if (GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted &&
                        GameUIManager.tutorialController.currentTutorial == Tutorials.QuestAndHiring)
                        price = 0;
                    else
                        price = FilterObj.prices[Mathf.Clamp(GetCounterOrIncreaseByGenre(Genre), 0, FilterObj.prices.Count - 1)];
                    CoinsText.text = Utils.ToNumberWithSpaces(price.ToString());
                }

                Construct developOfficeConstruct = null;
                // Keeps the highest-level script writers office, and on a tie keeps the first one
                // found.
                foreach (var construct in GlobalVars.Instance.allConstructs.Where(t => t.type == BuildingType.scriptWrittersOffice))
                {
                    if (developOfficeConstruct == null || construct.buildingLvl > developOfficeConstruct.buildingLvl)
                        developOfficeConstruct = construct;
                }
                // also checking availability by level.Looking for DevelopOffice
                if (developOfficeConstruct != null && Utils.GetAvailableGenres((int)developOfficeConstruct.buildingLvl).Contains(Genre))
                {
                    EnableButton.SetActive(true);
                }
                else
                {
                    // The level shown is the genre's position in GetAllGenres plus one, so the
                    // third genre shows Lvl 3.
                    ClosedButton.SetActive(true);

                    // For example "Locked Genre by ^6 Scenario department^0  Lvl 1"
                    ClosedFilterText.text = Utils.FindTextInLocKit("menu_screen_lockedgenre") + " ^6" + Utils.FindTextInLocKit("menu_store_scenariooffice") + "^0 " + 
                        Utils.FindTextInLocKit("menu_contract_lvl")+" " + (Utils.GetAllGenres().IndexOf(Genre) + 1);
                }
            }
        }

        /// <summary>
        /// Returns the popup's counter for the genre. With increase true it post-increments, so
        /// comedyCounter 2 returns 2 and leaves 3. Genres that are not listed return 0 and change
        /// nothing.
        /// </summary>
        public static int GetCounterOrIncreaseByGenre(FilmGenres genre, bool increase=false)
        {
            int result = 0;
            switch (genre)
            {
                //for each type of genre for trainings counter its no need ot increase value(setting to true)
                //only for heads hunter filter its need to increase - that why turning on if
                case FilmGenres.Comedy:
                    result = (increase ? CrewFilterPopUp.comedyCounter++ : CrewFilterPopUp.comedyCounter);
                    break;
                case FilmGenres.Drama:
                    result = (increase ? CrewFilterPopUp.dramaCounter++ : CrewFilterPopUp.dramaCounter);
                    break;
                case FilmGenres.Action:
                    result = (increase ? CrewFilterPopUp.actionCounter++ : CrewFilterPopUp.actionCounter);
                    break;
                case FilmGenres.Scifi:
                    result = (increase ? CrewFilterPopUp.sciFiCounter++ : CrewFilterPopUp.sciFiCounter);
                    break;
                case FilmGenres.Horror:
                    result = (increase ? CrewFilterPopUp.horrorCounter++ : CrewFilterPopUp.horrorCounter);
                    break;
                case FilmGenres.Romance:
                    result = (increase ? CrewFilterPopUp.romanceCounter++ : CrewFilterPopUp.romanceCounter);
                    break;
            }
            return result;
        }
    }
}
