/*
 * Finds the scene object a tutorial step should make the player tap and gives it to the
 * TutorialQuestController on the same GameObject. Update routes by isObjCharacter, isObjBuilding
 * or isConstruct, in that priority, and searches GlobalVars' staff or construct lists each frame.
 * Once obj is found, it is written to tutorialSteps[stepIndex] and the component disables itself;
 * otherwise the search repeats next frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class FindObjForTutorialStep : MonoBehaviour
{
	public int stepIndex;

	public bool isObjCharacter;
	public bool isCharacterWithCost;
	public bool isCharacterWithAssignButton;
	public CharacterType characterType;
	public bool isObjBuilding;
	public BuildingType buildingType;
	public bool isConstruct;
	public bool isConstructButton;


	/// <summary>
	/// Kept across frames; within one search each later match overwrites it.
	/// </summary>
	private GameObject obj;

	void Update()
	{

		if(isObjCharacter)
		{
			SetCharacter();
		}
		else if(isObjBuilding)
		{
			SetOffice();
		}
		else if(isConstruct)
		{
			SetConstruct();
		}

	}

	/// <summary>
	/// For each staff member of characterType, obj becomes the assign button when
	/// isCharacterWithAssignButton is set. Otherwise it becomes the icon, which is replaced by the
	/// price button when isCharacterWithCost is set.
	/// </summary>
	void SetCharacter()
	{
		List<GameObject> object_list = new List<GameObject>();
		for(int i = 0; i < GlobalVars.Instance.allStaff.Count; i++)
		{
			if(GlobalVars.Instance.allStaff[i].type == characterType)
			{
				if(isCharacterWithCost)
				{
					obj = GlobalVars.Instance.allStaff[i].GetComponent<FilmStaff>().icon.GetComponent<CharInfo>().buttonPrice;
				}
				if(isCharacterWithAssignButton)
				{
					obj = GlobalVars.Instance.allStaff[i].GetComponent<FilmStaff>().icon.GetComponent<CharInfo>().assignButton;
				}
				else
				{
					if(isObjCharacter)
					{
						obj = GlobalVars.Instance.allStaff[i].GetComponent<FilmStaff>().icon;
					}
					if(isObjCharacter && isCharacterWithCost)
					{
						obj = GlobalVars.Instance.allStaff[i].GetComponent<FilmStaff>().icon.GetComponent<CharInfo>().buttonPrice;
						// Priced staff also queue their icon for a layer switch and add the price
						// button to the list, so two matching staff give two buttons.
						GetComponent<TutorialQuestController>().tutorialSteps[stepIndex].manyObjectToSwitchLayer.Add(GlobalVars.Instance.allStaff[i].GetComponent<FilmStaff>().icon);
						object_list.Add(obj);
					}
				}
			}
		}

		if(obj == null)
		{
			return;
		}
		// Two or more buttons go to manyObjectsToTap; otherwise the last match becomes objToTap.
		if(object_list.Count > 1)
		{
			GetComponent<TutorialQuestController>().tutorialSteps[stepIndex].manyObjectsToTap.AddRange(object_list);
		}
		else
		{
			GetComponent<TutorialQuestController>().tutorialSteps[stepIndex].objToTap = obj;
		}
		enabled = false;
	}
	
	/// <summary>
	/// Takes the stage object of the last construct of buildingType; types outside these five cases
	/// leave obj null, so the search retries every frame.
	/// </summary>
	void SetOffice()
	{
		for(int i = 0; i < GlobalVars.Instance.allConstructs.Count; i++)
		{
			if(GlobalVars.Instance.allConstructs[i].type == buildingType)
			{
				switch (buildingType) 
				{
					case BuildingType.scriptWrittersOffice:
						obj = GlobalVars.Instance.allConstructs[i].GetComponentInChildren<ScriptersOfficeStage>().gameObject;
						break;
					case BuildingType.hangar:
						// Counting first leaves obj unchanged when that child component is absent.
						if(GlobalVars.Instance.allConstructs[i].GetComponentsInChildren<FilmMaking>().Length > 0)
							obj = GlobalVars.Instance.allConstructs[i].GetComponentInChildren<FilmMaking>().gameObject;
						break;
					case BuildingType.office:
						if(GlobalVars.Instance.allConstructs[i].GetComponentsInChildren<MarketingOfficeStage>().Length > 0)
							obj = GlobalVars.Instance.allConstructs[i].GetComponentInChildren<MarketingOfficeStage>().gameObject;
						break;
					case BuildingType.researchLab:
						if(GlobalVars.Instance.allConstructs[i].GetComponentsInChildren<ResearchLabStage>().Length > 0)
							obj = GlobalVars.Instance.allConstructs[i].GetComponentInChildren<ResearchLabStage>().gameObject;
						break;
					case BuildingType.craftOffice:
						if(GlobalVars.Instance.allConstructs[i].GetComponentsInChildren<BuildersHut>().Length > 0)
							obj = GlobalVars.Instance.allConstructs[i].GetComponentInChildren<BuildersHut>().gameObject;
						break;
				}

			}
		}
		if(obj == null)
		{
			return;
		}
		GetComponent<TutorialQuestController>().tutorialSteps[stepIndex].objToTap = obj;
		enabled = false;
	}

	/// <summary>
	/// Targets the speed-up menu of the last construct of buildingType, or its checkMark when
	/// isConstructButton is set.
	/// </summary>
	void SetConstruct()
	{
		for(int i = 0; i < GlobalVars.Instance.allConstructs.Count; i++)
		{
			if(GlobalVars.Instance.allConstructs[i].type == buildingType)
			{
				obj = GlobalVars.Instance.allConstructs[i].callSpeedUpMenu.gameObject;
				if(isConstructButton)
				{
					obj = GlobalVars.Instance.allConstructs[i].checkMark;
				}
			}
		}
		if(obj == null)
		{
			return;
		}
		GetComponent<TutorialQuestController>().tutorialSteps[stepIndex].objToTap = obj;
		enabled = false;
	}
}
