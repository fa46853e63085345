using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The working side of a crew member, on the same object as its PersonController: level and
/// experience, genre skills (or visuals for VFX staff), the trailer an actor lives in and the card
/// (icon) that menus show for it.
/// </summary>
public class FilmStaff : MonoBehaviour
{
    private const int MaxLevel = 25;

    /// <summary>The staff card; it carries CharInfo and EducationCard.</summary>
    public GameObject icon;
    /// <summary>The marker shown over the person in the studio.</summary>
    public Renderer mark;

    public ObscuredInt lvl = 1;
    /// <summary>Experience gathered inside the current level.</summary>
    public ObscuredInt exp;
    public ObscuredInt freeSkillPoints;
    /// <summary>The VFX worker's skill; genre staff use mainSkill instead.</summary>
    public ObscuredInt visuals;
    public List<StaffSkills> mainSkill = new List<StaffSkills>();
    public List<FilmSkills> skills = new List<FilmSkills>();

    /// <summary>False while the staff is away, e.g. in training.</summary>
    public bool canBeUsed = true;
    /// <summary>Text of the time left while busy; set by whoever makes the staff busy.</summary>
    public Func<string> getBusyTime;

    /// <summary>The trailer (a Construct) an actor is settled in, or null.</summary>
    public Construct trailer;

    public PersonController pc
    {
        get { return GetComponent<PersonController>(); }
    }

    public CharacterType Type
    {
        get { return pc.type; }
    }

    public bool IsCharacterBusy
    {
        get { return !canBeUsed; }
    }

    /// <summary>The tier row whose level range holds the staff level; the lowest tier when none does.</summary>
    public FilmOrCharacterTier CharacterTier
    {
        get
        {
            CharacterTierParams tier = GlobalVars.Instance.characterTiersParams.FirstOrDefault(t => lvl >= t.MinLevel && lvl <= t.MaxLevel);
            return tier != null ? tier.CharacterTier : FilmOrCharacterTier.Short;
        }
    }

    /// <summary>The two main skills, made present first so callers can index 0 and 1.</summary>
    public List<StaffSkills> GetMainSkills()
    {
        while (mainSkill.Count < 2)
        {
            mainSkill.Add(new StaffSkills { genre = FilmGenres.None });
        }
        return mainSkill;
    }

    public void SetExp(int value)
    {
        exp = value;
    }

    /// <summary>
    /// Turns gathered experience into levels: each level costs its CharacterLevelsBalanceParams
    /// row and gives free skill points (2 for genre staff, 1 for VFX staff, as hiring gives).
    /// </summary>
    public void SetLvl()
    {
        List<CharacterLevelsParams> levels = GlobalVars.Instance.CharacterLevelsBalanceParams;
        while (lvl < MaxLevel && lvl < levels.Count && levels[lvl].Exp > 0 && exp >= levels[lvl].Exp)
        {
            exp -= levels[lvl].Exp;
            lvl++;
            freeSkillPoints += Type == CharacterType.postProdWorker ? 1 : 2;
            Messenger<FilmStaff>.Broadcast("actionWithCharacterLevelUp", this);
        }
    }

    public void CheckLvl()
    {
        SetLvl();
        icon.GetComponent<CharInfo>().RefreshStats();
    }

    /// <summary>The bonus items in the staff's inventory changed; the card shows the new state.</summary>
    public void ChangeBonuses()
    {
        icon.GetComponent<CharInfo>().RefreshStats();
    }

    /// <summary>
    /// The trailer level an actor of this level needs: the last actorsTrailersBalanceParams row the
    /// level has reached, 0 when none.
    /// </summary>
    public int NeededTrailerLevel()
    {
        int needed = 0;
        foreach (ActorsTrailersParams row in GlobalVars.Instance.actorsTrailersBalanceParams)
        {
            if (lvl >= row.ActorLevel)
            {
                needed = row.TrailerLevel;
            }
        }
        return needed;
    }

    public bool NeedGetTrailer()
    {
        return Type == CharacterType.actor && NeededTrailerLevel() > 0;
    }

    /// <summary>An actor who needs a trailer gains experience only when settled in one of the needed level.</summary>
    public bool CanGetExp()
    {
        if (!NeedGetTrailer())
        {
            return true;
        }
        return trailer != null && trailer.buildingLvl >= NeededTrailerLevel();
    }

    public void SettleToTrailer(Construct newTrailer)
    {
        trailer = newTrailer;
    }

    public void RemoveFromTrailer()
    {
        trailer = null;
    }

    /// <summary>Puts the card into the screenwriter list of the write-script menu.</summary>
    public void HireForScenarioCard(FilmGenres genre, Transform parent, Vector3 localPosition, Vector3 localScale)
    {
        icon.transform.parent = parent;
        icon.transform.localPosition = localPosition;
        icon.transform.localScale = localScale;
        icon.SetActive(true);
        icon.GetComponent<CharInfo>().Refresh(true);
    }
}
