/*
 * Crew filter pop-up: the player picks a genre or VFX filter, confirms a price, and pays to apply
 * it in the shop. OnEnable subscribes CheckTap to tap messages and resets the static filter. A tap
 * on a filter button goes through ProceedPayment, which checks affordability, stores the filter
 * and bumps a counter. CheckTap then shows the confirmation panel. Accept deducts the stored
 * price, tells the shop to apply the filter, switches the shop to its crew state and saves.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PopUps.Shop {
    public class CrewFilterPopUp : MonoBehaviour {
        /// <summary>
        /// Price of the last affordable button tapped; set in CheckTap and deducted on Accept.
        /// </summary>
        private int _price = 0;
        public GameObject ChosenGenrePlaceholder;
        public List<GameObject> GenresList;
        public GameObject VfxIcon;
        public tk2dTextMesh GenreText;
        /// <summary>
        /// Static, so shared by all instances and kept between openings; only vfxCounter is
        /// incremented in this class.
        /// </summary>
        public static int dramaCounter;
        public static int actionCounter;
        public static int comedyCounter = 0;
        public static int sciFiCounter;
        public static int horrorCounter;
        public static int romanceCounter;
        public static int vfxCounter;

        #region UI elements
        public GameObject ComedyButton;
        public GameObject DramaButton;
        public GameObject ActionButton;
        public GameObject SciFiButton;
        public GameObject HorrorButton;
        public GameObject RomanceButton;
        public GameObject VfxButton;
        public GameObject closeButton;
        public GameObject backButton;
        public GameObject AcceptButton;
        public tk2dTextMesh AcceptButtonText;
        public GameObject CancelButton;
        #endregion
        /// <summary>
        /// Reset on every OnEnable and set by ProceedPayment as soon as an affordable button is
        /// tapped, before Accept.
        /// </summary>
        public static FilmGenres filter;
        public static bool isVFXfilter = false;

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable limits tap handling to while the
            // pop-up is active.
            Messenger<GameObject>.AddListener("Tap on target", CheckTap);
            filter = FilmGenres.None;
            isVFXfilter = false;
        }

        private void OnDisable()
        {
            Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
        }

        /// <summary>
        /// The tapped object is a child of the button, so the CrewFilterButton is looked up on the
        /// parent; a missing parent or component returns false.
        /// </summary>
        private bool ProceedPayment(GameObject go)
        {
            if (go.transform.parent == null)
            {
                return false;
            }

            CrewFilterButton button = go.transform.parent.gameObject.GetComponent<CrewFilterButton>();
            if (button == null)
            {
                return false;
            }

            button.CheckAvailableToBuy();
            if (button.availableToBuy)
            {
                filter = button.Genre;
                isVFXfilter = button.isVFX;
                if (button.isVFX)
                {
                    this.IncreaseCounter(FilmGenres.None, true);
                }
                else
                {
                    this.IncreaseCounter(button.Genre);
                }

                return true;
            }
            else
            {
                // Passes the shortfall, e.g. price 500 with money 200 asks for 300.
                GlobalVars.Instance.popUpNeedMoreMoney.ShowMenuMoney((int)button.price - (int)GlobalVars.Instance.money, button.EnableButton.gameObject);
                return false;
            }
        }

        /// <summary>
        /// VFX uses this class's static counter; genres are delegated to CrewFilterButton with the
        /// increase flag set.
        /// </summary>
        private void IncreaseCounter(FilmGenres genre, bool isVFX = false)
        {
            if (isVFX)
            {
                vfxCounter++;
            }
            else
            {
                CrewFilterButton.GetCounterOrIncreaseByGenre(genre, true);
            }
        }

        private void CheckTap(GameObject go)
        {
            // The pop-up's own object counts as a close target.
            if (go == closeButton || go == gameObject || go == backButton)
            {
                this.ClosePopup();
            }
            else if (this.ProceedPayment(go) && gameObject.activeSelf)
            {
                // ProceedPayment runs before the Accept and Cancel checks, so those branches are
                // reached only when it returns false for the tapped object.
                CrewFilterButton button = go.transform.parent.gameObject.GetComponent<CrewFilterButton>();
                foreach (var genre in GenresList)
                {
                    // Relies on GenresList sharing the order of Utils.GetAllGenres(); a genre at
                    // index 2 shows only GenresList[2].
                    genre.SetActive(GenresList.IndexOf(genre) == Utils.GetAllGenres().IndexOf(button.Genre));
                }
                VfxIcon.SetActive(button.isVFX);
                this._price= ((int)button.price);
                GenreText.text = Utils.FindTextInLocKit("menu_store_resume_hh_done", 0);
                // For a genre, the key is built from its lower-cased name, e.g. Drama gives
                // "global_genres_drama".
                GenreText.text = GenreText.text.Replace("%skillName%", button.isVFX ? Utils.FindTextInLocKit("menu_mh_vfx", 0) : Utils.FindTextInLocKit("global_genres_" + button.Genre.ToString().ToLower(), 0));
                ChosenGenrePlaceholder.SetActive(true);
                AcceptButtonText.text = Utils.ToNumberWithSpaces(this._price.ToString());
            }
            else if (go == AcceptButton)
            {
                this.ChosenGenrePlaceholder.SetActive(false);
                // Deducts _price, which may be 0 if no filter button was tapped since the pop-up
                // was created.
                Utils.ChangeMoney(-this._price);
                GlobalVars.Instance.popUpShop.ApplyFilter();
                this.ClosePopup();
                GlobalVars.Instance.popUpShop.SwitchState(PopUpShopStates.crew);
                NewSaveManager.SaveGameInfosByEvents(false);
            }
            else if (go == CancelButton || go==ChosenGenrePlaceholder)
            {
                // Closing triggers OnDisable; the filter is reset on the next OnEnable.
                this.ChosenGenrePlaceholder.SetActive(false);
                this.ClosePopup();
            }
           
           
        }

        public void ShowPopUp()
        {
            this.gameObject.SetActive(true);
        }

        private void ClosePopup()
        {
            this.gameObject.SetActive(false);
        }
    }
}
