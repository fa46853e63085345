/*
 * Popup for viewing studio staff by type. Opened with no type, it slides in a row of type tabs.
 * Tapping a tab, or opening with a type, slides the tabs away, and FillStaffList lays that type's
 * icon cards into a scroll area and keeps them in staff. Back or close passes those cards to
 * StaffManagment.CharInfoToParent and clears the list. While cards are listed, Update checks the
 * first card to start one-time tutorial quests.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class PopUpHireStaff : PopUpBase
{
    /// <summary>
    /// Card to scroll to when the list opens; null means keep the default scroll position.
    /// </summary>
    private FilmStaff _filmStaff;

    public GameObject buttonClose;
    public GameObject buttonBack;
	public GameObject buttonSwitchState;
    public tk2dTextMesh captionSwitchState;


    public Transform helperAvatar;
    public Transform parentTabs;

    public tk2dUIScrollableArea staffScroll;

    /// <summary>
    /// Each plane's name must be a CharacterType member name, because CheckTap parses it with
    /// Enum.Parse, which throws on any other name.
    /// </summary>
    public GameObject[] typePlanes;

    public List<GameObject> premiumPersons;

    /// <summary>
    /// Cards shown in the scroll right now; FillStaffList refills it and Update reads its first
    /// entry.
    /// </summary>
    public List<FilmStaff> staff;

    /// <summary>
    /// Picks the switch caption; it is set back to true on every ShowMenu and FillStaffList.
    /// </summary>
    public bool isEducationState;


    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// The type-plane loop runs after the button checks whatever matched, so a tapped plane always
    /// switches state.
    /// </summary>
    protected override void CheckTap(GameObject go)
    {
        if (go == buttonBack)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            SwitchState(CharacterType.worker);
        } else if (go == buttonClose || go.name == "shadow")
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();

        }
        else
			if (go == buttonSwitchState)
			{
				SetSwitchStateButton(!isEducationState);
			}

        foreach (var type in typePlanes)
        {
            if (type == go)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
				SwitchState((CharacterType)Enum.Parse(typeof(CharacterType), type.name));
            }
        }

    
    }
		
	/// <summary>
	/// With no characterType the tab view opens. With a type and animation it goes through
	/// SwitchState. Without animation it fills the list at once and sets the tabs and avatar
	/// straight to their hidden positions.
	/// </summary>
	public void ShowMenu(CharacterType? characterType = null, bool withAnimation = true, FilmStaff filmstaff = null)
    {

        base.ShowMenu();
        buttonBack.SetActive(false);

		_filmStaff = filmstaff;

        // The reset component stays on only when no particular card is to be focused.
        staffScroll.GetComponent<ResetScrollOnShow>().enabled = _filmStaff == null;

        if (characterType == null)
        {
            Coroutiner.StartCoroutine(Utils.SlideX(parentTabs, new Vector3(-338, 0, -30), -850, -338, -338, 0.2f, 0.1f));
            Coroutiner.StartCoroutine(Utils.SlideX(helperAvatar, new Vector3(-434, 0, -10), 530, -490, -434, 0.2f, 0.1f));
            staffScroll.transform.localPosition = new Vector3(530, 0, 0);
        }
        else
        {
            if (withAnimation)
            {
                Coroutiner.StartCoroutine(Utils.SlideX(helperAvatar, new Vector3(-434, 0, -10), 530, -490, -434, 0.1f, 0.2f));
                SwitchState((CharacterType)characterType);
            }
            else
            {
                FillStaffList(characterType.ToString());
                buttonBack.SetActive(true);
            }
            helperAvatar.localPosition = new Vector3(530f, 0f, 0f);
            parentTabs.localPosition = new Vector3(-850, 0, 0);
        }

        // Runs on every path, after the chosen view is set up.
        NotificationManager.Instance.UpdateCrewHubValue();
		SetSwitchStateButton(true);

    }

    public override void CloseMenu()
    {
		
		base.CloseMenu();
		// Hands the listed cards over before the list is cleared.
		StaffManagment.CharInfoToParent(staff);
		staff.Clear();
     

    }

    /// <summary>
    /// Every hiring type runs the same two slides and fills the list with the enum name as the tag.
    /// Scripter only differs in the tabs' start z of 0 instead of -30. Worker is the return to tab
    /// view.
    /// </summary>
    void SwitchState(CharacterType charType)
    {
        buttonBack.SetActive(true);
        switch (charType)
        {
            case CharacterType.actor:
                {
                    Coroutiner.StartCoroutine(Utils.SlideX(parentTabs, new Vector3(-338, 0, -30), -338, -338, -850, 0.2f, 0.1f));
                    Coroutiner.StartCoroutine(Utils.SlideX(helperAvatar, new Vector3(-434, 0, -10), -434, -490, 530, 0.1f, 0.2f, staffScroll.transform));
                    FillStaffList("actor");
                    break;
                }
            case CharacterType.cameraman:
                {
                    Coroutiner.StartCoroutine(Utils.SlideX(parentTabs, new Vector3(-338, 0, -30), -338, -338, -850, 0.2f, 0.1f));
                    Coroutiner.StartCoroutine(Utils.SlideX(helperAvatar, new Vector3(-434, 0, -10), -434, -490, 530, 0.1f, 0.2f, staffScroll.transform));
                    FillStaffList("cameraman");
                    break;
                }
            case CharacterType.director:
                {
                    Coroutiner.StartCoroutine(Utils.SlideX(parentTabs, new Vector3(-338, 0, -30), -338, -338, -850, 0.2f, 0.1f));
                    Coroutiner.StartCoroutine(Utils.SlideX(helperAvatar, new Vector3(-434, 0, -10), -434, -490, 530, 0.1f, 0.2f, staffScroll.transform));
                    FillStaffList("director");
                   
                    break;
                }
            case CharacterType.postProdWorker:
                {
                    Coroutiner.StartCoroutine(Utils.SlideX(parentTabs, new Vector3(-338, 0, -30), -338, -338, -850, 0.2f, 0.1f));
                    Coroutiner.StartCoroutine(Utils.SlideX(helperAvatar, new Vector3(-434, 0, -10), -434, -490, 530, 0.1f, 0.2f, staffScroll.transform));
                    FillStaffList("postProdWorker");
                    break;
                }
            case CharacterType.scripter:
                {
                    Coroutiner.StartCoroutine(Utils.SlideX(parentTabs, new Vector3(-338, 0, 0), -338, -338, -850, 0.2f, 0.1f));
                    Coroutiner.StartCoroutine(Utils.SlideX(helperAvatar, new Vector3(-434, 0, -10), -434, -490, 530, 0.1f, 0.2f, staffScroll.transform));
                    FillStaffList("scripter");
                    break;
                }
            case CharacterType.worker:
                {
                    Coroutiner.StartCoroutine(Utils.SlideX(staffScroll.transform, new Vector3(-434, 0, -15), -434, -490, 530, 0.1f, 0.2f, helperAvatar));
                    Coroutiner.StartCoroutine(Utils.SlideX(parentTabs, new Vector3(-338, 0, -30), -850, -338, -338, 0.2f, 0.1f));

					// Returns the listed cards the same way CloseMenu does, so nothing stays in
					// staff while the tabs show.
					StaffManagment.CharInfoToParent(staff);
					staff.Clear();

                    buttonBack.SetActive(false);
                    break;
                }
        }
    }
		
	void SetSwitchStateButton(bool b)
	{
		isEducationState = b;
		if (isEducationState)
		{
			captionSwitchState.text = Utils.FindTextInLocKit("menu_char_fire_switch");
		} else
		{
			captionSwitchState.text = Utils.FindTextInLocKit("menu_char_lvlup_switch");
		}
	}

    /// <summary>
    /// Tag is matched against each staff entry's type as a string, so it must equal a CharacterType
    /// name.
    /// </summary>
    void FillStaffList(string tag)
    {
        var staffFound = GlobalVars.Instance.allStaff.Where(t => t.type.ToString() == tag).Select(t => t.GetComponent<FilmStaff>()).ToList();
        staff.Clear();
        staffFound = StaffManagment.SortStaffCards(staffFound);
        for (int i = 0; i < staffFound.Count; i++)
        {
            var go = staffFound[i].GetComponent<FilmStaff>().icon.transform;
            go.parent = staffScroll.contentContainer.transform;
            // Cards sit 400 units apart from x = 175, so the third card (i = 2) lands at x = 975.
            go.localPosition = new Vector3(175f + i * 400, 15f, -4f);
            go.localScale = new Vector3(0.98f, 0.98f, 1f);
            go.gameObject.SetActive(true);
            go.GetComponent<CharInfo>().Refresh(false,false);
            staffFound[i].mark.enabled = false;
            // The trailer marker shows on cards that cannot gain experience.
            if (!staffFound[i].GetComponent<FilmStaff>().CanGetExp())
            {
                go.GetComponent<CharInfo>().smileActorTrailer.gameObject.SetActive(true);
            } else
            {
                go.GetComponent<CharInfo>().smileActorTrailer.gameObject.SetActive(false);
            } 
            go.GetComponent<CharInfo>().smile.SetActive(false);
            staff.Add(staffFound[i].GetComponent<FilmStaff>());
        }

        if (staff.Count > 2)
        {
            // Room is added only past the first two cards, e.g. 5 cards give (5-2)*400+40 = 1240;
            // two or fewer use a fixed 176.
            staffScroll.ContentLength = (staff.Count - 2) * 400 + 40;
        }
        else
        {
            staffScroll.ContentLength = (float) 176;
        }


        if (_filmStaff != null)
        {
            for (int i = 0; i < staffFound.Count; i++)
            {
                if (staffFound[i].GetComponent<FilmStaff>() != null)
                {
                    var currStaffCard = staffFound[i].GetComponent<FilmStaff>();
                    if (currStaffCard == _filmStaff)
                    {
                        // The first two cards scroll to the start and the last two to the end, and
                        // the start test wins in short lists. Any other card maps to
                        // (index+1)/count, e.g. index 3 of 8 gives 0.5.
                        if (staffFound.IndexOf(currStaffCard) == 0 ||
                            staffFound.IndexOf(currStaffCard) == 1)
                        {
                            staffScroll.Value = 0;
                        }
                        else if (staffFound.IndexOf(currStaffCard) == staffFound.Count - 1 ||
                                 staffFound.IndexOf(currStaffCard) == staffFound.Count - 2)
                        {
                            staffScroll.Value = 1;
                        }
                        else
                        {
                            staffScroll.Value = 1f*(staffFound.IndexOf(currStaffCard) + 1)/staffFound.Count;
                        }
                    }
                }
            }
        }
		
		SetSwitchStateButton(true);
	
    }

    /// <summary>
    /// Checks three tutorial triggers against the first listed card. Each one fires once: its flag
    /// on tutorialController is set and the game is saved right after it starts its quest.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (staff.Count != 0)
        {
            // Only fires while no tutorial is on screen and this trigger has not yet been shown.
            if (!GameUIManager.tutorialController.gameObject.activeInHierarchy && !GameUIManager.tutorialController.TrainCharactersTriggerShowed)
            {
                if (GlobalVars.Instance.allConstructs.Any(t => t.type == BuildingType.academy))
                {
                    var trainButton = staff[0].icon.GetComponent<EducationCard>().transform.FindChild("19. Educate").gameObject;
                    // Fires when the first card is 15 exp or less from the threshold in
                    // CharacterLevelsBalanceParams for its level, e.g. a threshold of 100 with 86
                    // exp leaves 14. The child names passed below must match the card's children
                    // exactly.
                    if (trainButton.activeInHierarchy && GlobalVars.Instance.CharacterLevelsBalanceParams[(int)staff[0].lvl].Exp - staff[0].exp <= 15)
                    {
                        GameUIManager.tutorialController.SetObjectsToTapForTrainCharacterTutorial(
                            staff[0].icon.GetComponent<EducationCard>().transform.FindChild("19. Educate").gameObject,
                            staff[0].icon.GetComponent<EducationCard>().transform.FindChild("18. Educate staff").gameObject,
                            staff[0].icon.GetComponent<EducationCard>().transform.FindChild("18. Educate staff").transform.FindChild("3. Button educate for premium curr").gameObject,
                            staff[0].icon.GetComponent<CharInfo>().transform.FindChild("3. Lvl progressbar").gameObject,
                            staff[0].icon.GetComponent<CharInfo>().transform.FindChild("13. ButtonLvlUp").gameObject);
                        GameUIManager.tutorialController.StartNextQuest("Trigger Train Characters");
                        GameUIManager.tutorialController.TrainCharactersTriggerShowed = true;
                        NewSaveManager.SaveGameInfosByEvents();
                    }
                }
            }

            // Needs a first card at level 10 or above, no academy at building level 2 or higher,
            // and that card's academy error showing.
            if (!GameUIManager.tutorialController.Crew5TriggerShowed && staff.Count > 0 && (int)staff[0].lvl >= 10)
            {
                if (!GlobalVars.Instance.allConstructs.Any(t => t.type == BuildingType.academy && t.buildingLvl >= 2)
                    && staff[0].icon.GetComponent<EducationCard>().IsStaffNeedAcademyErrorActive)
                {
                    GameUIManager.tutorialController.SetCrewObjectToTapForCrew5Tutorial(staff[0].icon.gameObject);
                    GameUIManager.tutorialController.StartNextQuest("Trigger Crew5");
                    GameUIManager.tutorialController.Crew5TriggerShowed = true;
                    NewSaveManager.SaveGameInfosByEvents();
                }
            }

            // Fires as soon as the first card shows its trailer-needed error.
            if (!GameUIManager.tutorialController.ActorNeedsTrailerTriggerShowed && staff.Count > 0 && staff[0].icon.GetComponent<EducationCard>().IsStaffNeedTrailerErrorActive)
            {
                GameUIManager.tutorialController.SetCrewObjectToTapForActorNeedsTrailerTutorial(staff[0].icon.gameObject);
                GameUIManager.tutorialController.StartNextQuest("Trigger Actor Needs Trailer");
                GameUIManager.tutorialController.ActorNeedsTrailerTriggerShowed = true;
                NewSaveManager.SaveGameInfosByEvents();
            }
        }
    }
}
