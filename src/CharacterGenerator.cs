/*
 * Editor-only debug menu for creating staff. Update toggles a flag on Ctrl/Cmd+G. While the flag
 * is set, OnGUI draws the form every frame and writes the chosen values into fields. GenerateStaff
 * reads those fields to spawn, configure, register and save one new regular staff member. A second
 * button creates premium staff, using a counter that advances through the premium parameter list.
 */
using UnityEngine;

public class CharacterGenerator : MonoBehaviour {
	CharacterType staffType = CharacterType.actor;
	int staffGender;
	int lvl = 1;
	int exp;
	int freeSkillPoints = 1;
	FilmGenres genre1 = FilmGenres.None;
	int skillValue1 = 1;
	FilmGenres genre2 = FilmGenres.None;
	int skillValue2 = 1;
	int visuals = 1;
	
	bool showMenu = false;
	
	string[] typesStrings = {"camera", "director", "actor", "producer", "scripter", "vfx" };
	string[] genresStrings = {"Drama", "Comedy", "Action", "Romance", "Scifi", "Horror" };
	string[] genders = {"female", "male" };
	
	/// <summary>
	/// Selected cells of the three selection grids. They must live in fields between OnGUI calls
	/// because GUI.SelectionGrid takes the previous selection and returns the new one.
	/// </summary>
	int typeGridbarIndex, genre1GridbarIndex, genre2GridbarIndex;

	/// <summary>
	/// One-based counter passed to CreateNewPremiumStaff. It rises after a press only while
	/// premiumStaffParams.Count exceeds it, so with 3 entries it goes 1, 2, 3 and then stays at 3.
	/// </summary>
	int k = 1;

	// Update is called once per frame
	void Update () {
		// showMenu is only set here, so outside the editor the menu can never open.
		if (!Application.isEditor)
			return;
		if (Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.LeftCommand)) {
			if (Input.GetKeyDown (KeyCode.G) && SettingsManager.Instance.ShowGenerateCharactersMenuButton) {
				showMenu = !showMenu;
				// Closing the menu gives the camera back. Opening needs no step here because OnGUI
				// sets the menu camera state on every frame while the menu is open.
				if (!showMenu) {
					GlobalVars.Instance.cameraStates = CameraStates.normal;	
				}	
			}
		}
	}
	
	void OnGUI () {
		if (!Application.isEditor)
			return;
		if (showMenu) {
			GlobalVars.Instance.cameraStates = CameraStates.menu;
			
			typeGridbarIndex = GUI.SelectionGrid(new Rect(Screen.width / 2 - 100, Screen.height / 3 - 210, 200, 60), typeGridbarIndex, typesStrings, 3);
			// The cast applies before the addition, so grid index 0 maps to CharacterType value 1,
			// index 1 to value 2, and so on. Enum value 0 is never chosen here.
			staffType = (CharacterType)typeGridbarIndex+1;
			
			staffGender = GUI.Toolbar(new Rect(Screen.width / 2 - 100, Screen.height / 3 - 140, 200, 30), staffGender, genders);
			
			GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 3 - 110, 200, 30), "Level: " + lvl.ToString());
			// Casting the float slider value to int truncates, so a value only rises once the
			// thumb reaches the next whole number, for example 3.9 still gives level 3.
			lvl = (int)GUI.HorizontalSlider(new Rect(Screen.width / 2 - 100, Screen.height / 3 - 80, 200, 30), lvl, 1, 25);
			
			GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 3 - 50, 200, 30), "Free skill points: " + freeSkillPoints.ToString());
			freeSkillPoints = (int)GUI.HorizontalSlider(new Rect(Screen.width / 2 - 100, Screen.height / 3 - 20, 200, 30), freeSkillPoints, 1, 25);
			
			GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 3 + 10, 200, 30), "Expirience: " + exp.ToString());
			exp = (int)GUI.HorizontalSlider(new Rect(Screen.width / 2 - 100, Screen.height / 3 + 40, 200, 30), exp, 1, 25);
			
			genre1GridbarIndex = GUI.SelectionGrid(new Rect(Screen.width / 2 - 100, Screen.height / 3 + 70, 200, 60), genre1GridbarIndex, genresStrings, 3);
			// The genre grids map their index straight onto FilmGenres with no offset, unlike the
			// type grid.
			genre1 = (FilmGenres)genre1GridbarIndex;
			GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 3 + 130, 200, 30), genre1.ToString() + " skill value: " + skillValue1.ToString());
			skillValue1 = (int)GUI.HorizontalSlider(new Rect(Screen.width / 2 - 100, Screen.height / 3 + 160, 200, 30), skillValue1, 1, 25);
			
			genre2GridbarIndex = GUI.SelectionGrid(new Rect(Screen.width / 2 - 100, Screen.height / 3 + 190, 200, 60), genre2GridbarIndex, genresStrings, 3);
			genre2 = (FilmGenres)genre2GridbarIndex;
			GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 3 + 250, 200, 30), genre2.ToString() + " skill value: " + skillValue2.ToString());
			skillValue2 = (int)GUI.HorizontalSlider(new Rect(Screen.width / 2 - 100, Screen.height / 3 + 280, 200, 30), skillValue2, 1, 25);
			
			GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 3 + 310, 200, 30), "Visuals: " + visuals.ToString());
			visuals = (int)GUI.HorizontalSlider(new Rect(Screen.width / 2 - 100, Screen.height / 3 + 340, 200, 30), visuals, 1, 25);
			
			if(GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height / 3 + 370, 200, 30), "Generate character!"))
				GenerateStaff();
			if (GUI.Button (new Rect (Screen.width / 2 - 100, Screen.height / 3 + 430, 200, 30), "Generate premuim!")) {
				StaffManagment.CreateNewPremiumStaff(k);
				if (GlobalVars.Instance.premiumStaffParams.Count > k)
					k++;
			}
		}		
	}	
	
	void GenerateStaff() {
		GameObject staff = Instantiate(GlobalVars.Instance.commonPersonPrefab) as GameObject;
		staff.tag = staffType.ToString();
		staff.transform.position = new Vector3(Random.Range(-500f, 500f), -105, -100);
		staff.GetComponent<PersonController>().isPremium = false;
		
		int ind = 0;
		// Keeps the last template whose personType matches. If none matches, ind stays 0 and the
		// first template is used.
		for (int i = 0; i < GlobalVars.Instance.characters.Length; i++)
		{
			if (GlobalVars.Instance.characters[i].personType == staffType) ind = i;
		}
		
		// Random.Range with int bounds excludes the upper bound, so each index lies in 0 to Length
		// minus 1.
		int headInd = Random.Range(0, GlobalVars.Instance.characters[ind].genders[staffGender].heads.Length);
		int mouthInd = Random.Range(0, GlobalVars.Instance.characters[ind].genders[staffGender].heads.Length);
		int eyesInd = Random.Range(0, GlobalVars.Instance.characters[ind].genders[staffGender].heads.Length);
		
		staff.GetComponent<PersonController>().InstantiateUsualPerson(staffType, NewSaveManager.GetId(), staffGender, "sdf", headInd, mouthInd, eyesInd);
		staff.SetActive(true);
		
		// Skills, level, experience and visuals are written after InstantiateUsualPerson. The
		// icon's CharInfo is refreshed only after all of them are set.
		FilmStaff controller = staff.GetComponent<FilmStaff>();
		controller.GetMainSkills()[0].genre = genre1;
		controller.GetMainSkills()[0].skill = skillValue1;
		controller.GetMainSkills()[1].genre = genre2;
		controller.GetMainSkills()[1].skill = skillValue2;
		controller.lvl = lvl;
		controller.SetExp(exp);
		controller.visuals = visuals;
		controller.icon.GetComponent<CharInfo>().SetParams(controller);
		
		
		// The new person is added to allStaff before the save call.
		GlobalVars.Instance.allStaff.Add(staff.GetComponent<PersonController>());
		NewSaveManager.SaveGameInfosByEvents (false);
	}
}
