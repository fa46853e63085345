using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The card of one crew member (FilmStaff.icon): name, level, skills, the busy line, and the
/// hire/assign buttons and price that the picking menus (casting, script writing, VFX) use.
/// </summary>
public class CharInfo : MonoBehaviour
{
    public FilmStaff staff;
    public Transform avatar;

    public tk2dTextMesh nameMesh;
    public tk2dTextMesh lvlMesh;
    public tk2dTextMesh firstSkillMesh;
    public tk2dTextMesh secondSkillMesh;
    public tk2dTextMesh priceMesh;
    public tk2dTextMesh timeMesh;
    public tk2dTextMesh busyMesh;

    /// <summary>"14. Button hire": picks the staff in casting and script writing.</summary>
    public GameObject buttonPrice;
    /// <summary>"15. AssignButton": assigns the staff to a contract.</summary>
    public GameObject assignButton;
    public GameObject busyInfo;
    public GameObject pickedMark;
    /// <summary>Shown when the staff fits the genre being picked for.</summary>
    public GameObject smile;
    /// <summary>Shown when an actor gains no experience for lack of a fitting trailer.</summary>
    public tk2dSprite smileActorTrailer;

    private bool _educationCardSkipped;

    public bool CanAssignForContract { get; private set; }

    private void Awake()
    {
        // The menus recognise these buttons by name under the card.
        buttonPrice.name = "14. Button hire";
        buttonPrice.transform.parent = transform;
        assignButton.name = "15. AssignButton";
        assignButton.transform.parent = transform;
    }

    /// <summary>Makes this the card of fs: its avatar is redrawn from the person's looks.</summary>
    public void SetParams(FilmStaff fs)
    {
        staff = fs;
        GetComponent<EducationCard>().targetStaff = fs;
        for (int i = avatar.childCount - 1; i >= 0; i--)
        {
            Destroy(avatar.GetChild(i).gameObject);
        }
        HelperManager.CreateCharacter(fs.pc, avatar);
        Refresh(false);
    }

    /// <summary>
    /// Redraws the card from the staff and hides the picking controls; the menus then call
    /// SetPricePerUseWithButton, SetContractInfo or CheckGoodGenre for what they need.
    /// forHire/forCasting: the card is listed in the script-writing or casting menu, where the
    /// trailer smile matters only for casting; otherwise it is the crew card with its training part.
    /// </summary>
    public void Refresh(bool forHire, bool forCasting = false)
    {
        _educationCardSkipped = false;
        RefreshStats();

        buttonPrice.SetActive(false);
        assignButton.SetActive(false);
        pickedMark.SetActive(false);
        smile.SetActive(false);
        CanAssignForContract = false;

        if (forCasting)
        {
            CheckTrailerSmile();
        }
        else
        {
            smileActorTrailer.gameObject.SetActive(false);
        }

        if (!forHire && !forCasting)
        {
            GetComponent<EducationCard>().enabled = true;
        }
    }

    /// <summary>Redraws name, level, skills and the busy line, leaving the picking controls as they are.</summary>
    public void RefreshStats()
    {
        nameMesh.text = staff.name;
        lvlMesh.text = staff.lvl.ToString();
        if (staff.Type == CharacterType.postProdWorker)
        {
            firstSkillMesh.text = Utils.FindTextInLocKit("global_movie_visuals") + " " + staff.visuals;
            secondSkillMesh.text = string.Empty;
        }
        else
        {
            List<StaffSkills> skills = staff.GetMainSkills();
            firstSkillMesh.text = SkillText(skills[0]);
            secondSkillMesh.text = SkillText(skills[1]);
        }

        busyInfo.SetActive(staff.IsCharacterBusy);
        busyMesh.text = staff.IsCharacterBusy && staff.getBusyTime != null ? staff.getBusyTime() : string.Empty;
    }

    private static string SkillText(StaffSkills skill)
    {
        if (skill.genre == FilmGenres.None)
        {
            return string.Empty;
        }
        return Utils.FindTextInLocKit("global_genres_" + skill.genre.ToString().ToLower()) + " " + skill.skill;
    }

    /// <summary>Lets a finished training end now, unless the card is listed with its training part off.</summary>
    public void CheckIfNeedToFinishEducation(bool afterBusyState)
    {
        if (_educationCardSkipped)
        {
            return;
        }
        GetComponent<EducationCard>().CheckEducationProgress(afterBusyState);
    }

    public void SkipEducationCardCheck()
    {
        _educationCardSkipped = true;
    }

    /// <summary>
    /// One genre: the staff has it among its main skills. A mix: it has every genre of the mix.
    /// </summary>
    public void CheckGoodGenre(FilmGenres genre, List<FilmGenres> genres)
    {
        List<FilmGenres> staffGenres = staff.GetMainSkills().Where(t => t.skill > 0).Select(t => t.genre).ToList();
        bool good = genres.Count > 0 ? genres.All(staffGenres.Contains) : staffGenres.Contains(genre);
        smile.SetActive(good);
    }

    public void CheckTrailerSmile()
    {
        smileActorTrailer.gameObject.SetActive(!staff.CanGetExp());
    }

    /// <summary>
    /// Salary for one use at the staff's level (characters_salary row), by profession; a mix of
    /// genres costs MultiGenreSalaryK times as much.
    /// </summary>
    public int GetPrice(List<FilmGenres> genres)
    {
        SalaryParams salary = SalaryRow();
        int price;
        switch (staff.Type)
        {
            case CharacterType.scripter:
                price = salary.ScreenwriterPrice;
                break;
            case CharacterType.actor:
                price = salary.ActorPrice;
                break;
            case CharacterType.director:
                price = salary.DirectorPrice;
                break;
            case CharacterType.cameraman:
                price = salary.CameraPrice;
                break;
            default:
                price = salary.VfxPrice;
                break;
        }
        if (genres.Count > 1)
        {
            price = (int)(price * (float)GlobalVars.Instance.globalVarsBalanceParams.MultiGenreSalaryK);
        }
        return price;
    }

    /// <summary>The VFX salary at the staff's level times the coefficient of the film's tier.</summary>
    public int GetVFXPrice(FilmOrCharacterTier filmTier)
    {
        MovieVfxSalaryQuality quality = GlobalVars.Instance.movieVfxSalaryQualityParams.First(t => t.FilmTier == filmTier);
        return (int)(SalaryRow().VfxPrice * (float)quality.SalaryCoef);
    }

    private SalaryParams SalaryRow()
    {
        return GlobalVars.Instance.salaryBalanceParams.First(t => t.CharacterLevel == staff.lvl);
    }

    /// <summary>Shows the hire button with the price for these genres, and the time it adds when given.</summary>
    public void SetPricePerUseWithButton(List<FilmGenres> genres, int time)
    {
        buttonPrice.SetActive(true);
        priceMesh.text = Helper.GetCostView(GetPrice(genres));
        timeMesh.text = time > 0 ? Utils.FormatIntToUsualTimeString(time) : string.Empty;
    }

    /// <summary>A contract needs a free screenwriter with at least `stars` skill in its genre.</summary>
    public void SetContractInfo(int stars, FilmGenres genre)
    {
        StaffSkills skill = staff.GetMainSkills().FirstOrDefault(t => t.genre == genre);
        CanAssignForContract = !staff.IsCharacterBusy && skill != null && skill.skill >= stars;
        assignButton.SetActive(true);
        smile.SetActive(CanAssignForContract);
    }

    public void SetForScenario(bool picked)
    {
        pickedMark.SetActive(picked);
    }

    public void SetForContract(bool picked)
    {
        pickedMark.SetActive(picked);
    }
}
