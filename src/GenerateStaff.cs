/*
 * Creates three staff candidates of one character type, each with up to two main genres picked at
 * random from the genres open to that type. SetParamsAndStart chooses the genre list and calls
 * SetParamsForStaff three times with different skill offsets and icon positions. SetParamsForStaff
 * creates a person from the shared prefab, resets its level and experience, sets the genre skills
 * and places its icon. Start runs it once for non-premium actors.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class GenerateStaff : MonoBehaviour
{
	public int count;

    // Use this for initialization
    void Start() 
	{
		SetParamsAndStart(CharacterType.actor, false);
	}
	
	public void SetParamsAndStart(CharacterType type, bool isPremium)
	{
		List<AvailableGenre> availableGenres = new List<AvailableGenre>();

		// Character types not listed here keep the empty list, so their candidates get no main
		// skills.
		switch (type)
		{
		case CharacterType.actor:
			availableGenres = GlobalVars.Instance.actorsGenres;
			break;
		case CharacterType.cameraman:
			availableGenres = GlobalVars.Instance.cameramansGenres;
			break;
		case CharacterType.director:
			availableGenres = GlobalVars.Instance.directorsGenres;
			break;
		case CharacterType.scripter:
			availableGenres = GlobalVars.Instance.scriptersGenres;
			break;
		}

		List<FilmStaff> generatedStaff = new List<FilmStaff>();	
		
		// The first candidate is 8 and 16 below the genre maximum, and the others are 16 and 20
		// below. Their icons sit at x = -220, 200 and 620.
		for (int i = 0; i < 3; i++)
		{
			if (i == 0)
			{
				GameObject person;
                SetParamsForStaff(type, availableGenres, out person, isPremium, 8, 16, new Vector3(-220 + i * 420, 0, 0));
				generatedStaff.Add(person.GetComponent<FilmStaff>());
			}
			else
			{
				GameObject person;
                SetParamsForStaff(type, availableGenres, out person, isPremium, 16, 20, new Vector3(-220 + i * 420, 0, 0));
				generatedStaff.Add(person.GetComponent<FilmStaff>());
			}
		}
	}
	
	void SetParamsForStaff(CharacterType ct, List<AvailableGenre> ag, out GameObject go, bool isPremium, int first, int second, Vector3 pos)
	{
		go = (GameObject)Instantiate(GlobalVars.Instance.commonPersonPrefab);
		
		// Each person gets this generator's tag.
		go.tag = tag;
		go.GetComponent<PersonController>().InstantiateUsualPerson(ct);
		go.SetActive(true);
		
		FilmStaff fs = go.GetComponent<FilmStaff>();

		fs.exp = 0;
		fs.lvl = 0;

		// Picks are removed from a copy, so the GlobalVars list is left unchanged.
		List<AvailableGenre> temp = new List<AvailableGenre>();
		foreach (AvailableGenre genre in ag)
		{
			temp.Add(genre);
		}
		
		if (temp.Count > 0)
		{
			int pickedIndex = Random.Range(0, temp.Count);
			
			StaffSkills mainSkill = new StaffSkills();
			mainSkill.genre = temp[pickedIndex].genre;
			// For example, a genre maximum of 50 with first = 8 gives a skill of 42, in both the
			// main skill and the matching genre skill.
			mainSkill.skill = temp[pickedIndex].max - first;
			fs.mainSkill.Add(mainSkill);
			foreach (FilmSkills skill in fs.skills)
			{
				// The indexes 0 and 1 assume mainSkill starts empty on the prefab.
				if (skill.genre == fs.mainSkill[0].genre)
				{
					skill.skill = temp[pickedIndex].max - first;
				}
			}
			
			// Removing the first pick makes the second main genre different from it.
			temp.Remove(temp[pickedIndex]);
		}
		
		if (temp.Count > 0) 
		{
			int pickedIndex = Random.Range(0, temp.Count);
			
			StaffSkills mainSkill = new StaffSkills();
			mainSkill.genre = temp[pickedIndex].genre;
			// The second main skill records max - first, while the matching genre skill below gets
			// max - second. With a maximum of 40 on the first candidate, that is 32 and 24.
			mainSkill.skill = temp[pickedIndex].max - first;
			fs.mainSkill.Add(mainSkill);
			foreach (FilmSkills skill in fs.skills)
			{
				if (skill.genre == fs.mainSkill[1].genre)
				{
					skill.skill = temp[pickedIndex].max - second;
				}
			}
		}
		
		fs.icon.GetComponent<CharInfo>().SetParams(fs);
		// The icon gets its data and is hidden before Refresh runs.
		fs.icon.SetActive(false);
		fs.icon.GetComponent<CharInfo>().Refresh(false, false);
		
		fs.icon.transform.localPosition = pos;
		fs.icon.transform.localScale = Vector3.one;
		
		go.SetActive(true);
		
		go.transform.localPosition = new Vector3(0, -150, -100);
	}
	
	void Update()
	{
		
	}
}
