using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Crew helpers shared by the menus: premium staff from the premium_staff balance, sorting of staff
/// cards for the picking lists, and putting the cards back after a menu closes.
/// </summary>
public static class StaffManagment
{
    /// <summary>
    /// Hires the premium character with this id (premiumStaffParams.id) for free: it joins the studio
    /// with the balance's level and skills, and the reward pop-up shows it.
    /// </summary>
    public static void CreateNewPremiumStaff(int premiumId)
    {
        PremiumStaffParams premium = GlobalVars.Instance.premiumStaffParams.First(t => t.id == premiumId);

        GameObject person = Object.Instantiate(GlobalVars.Instance.commonPersonPrefab);
        person.tag = premium.staffType.ToString();
        person.transform.position = new Vector3(Random.Range(-500f, 500f), -105, -100);
        PersonController pc = person.GetComponent<PersonController>();
        pc.isPremium = true;
        string name = GlobalVars.Instance.language == SystemLanguage.Russian ? premium.nameRu : premium.nameEng;
        // A premium character's looks are its own prefab, premiumStaffPrefabs[id - 1], so the id
        // stands for the look indices.
        pc.InstantiateUsualPerson(premium.staffType, NewSaveManager.GetId(), premium.gender, name, premium.id, premium.id, premium.id);
        person.SetActive(true);

        FilmStaff fs = person.GetComponent<FilmStaff>();
        List<StaffSkills> skills = fs.GetMainSkills();
        skills[0].genre = premium.genre1;
        skills[0].skill = premium.genre1Skill;
        skills[1].genre = premium.genre2;
        skills[1].skill = premium.genre2Skill;
        fs.lvl = premium.charLvl;
        fs.SetExp(0);
        fs.visuals = premium.visuals;
        fs.icon.GetComponent<CharInfo>().SetParams(fs);

        GlobalVars.Instance.allStaff.Add(pc);
        GlobalVars.Instance.popUpRewardItem.SetPremiumStaff(pc);
        Messenger<FilmStaff>.Broadcast("actionWithCharacter", fs);
    }

    /// <summary>The sprite name of a premium character's picture.</summary>
    public static string GetPremiumStaffName(int premiumId)
    {
        return GlobalVars.Instance.premiumStaffPrefabs[premiumId - 1].GetComponent<tk2dSprite>().CurrentSprite.name;
    }

    /// <summary>Free staff first, then by level, highest first.</summary>
    public static List<FilmStaff> SortStaffCards(List<FilmStaff> staff)
    {
        return staff.OrderBy(t => t.IsCharacterBusy).ThenByDescending(t => (int)t.lvl).ToList();
    }

    /// <summary>Free staff first, then by skill in the genre, then by level.</summary>
    public static List<FilmStaff> SortStaffCards(List<FilmStaff> staff, FilmGenres genre)
    {
        return SortStaffCards(staff, new List<FilmGenres> { genre });
    }

    /// <summary>Free staff first, then by the sum of their skills in these genres, then by level.</summary>
    public static List<FilmStaff> SortStaffCards(List<FilmStaff> staff, List<FilmGenres> genres)
    {
        return staff.OrderBy(t => t.IsCharacterBusy)
            .ThenByDescending(t => t.GetMainSkills().Where(s => genres.Contains(s.genre)).Sum(s => (int)s.skill))
            .ThenByDescending(t => (int)t.lvl)
            .ToList();
    }

    /// <summary>Puts each staff card back under its own person and hides it.</summary>
    public static void CharInfoToParent(List<FilmStaff> staff)
    {
        foreach (FilmStaff fs in staff)
        {
            fs.icon.transform.parent = fs.transform;
            fs.icon.SetActive(false);
        }
    }
}
