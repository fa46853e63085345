using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The small card used across the casting, finish and assignment menus. It shows either a crew
/// member (avatar, name, level, tier, experience and the skill for the film's genres) or a set
/// (picture, name, how it fits the genres and its wear). The finish views animate the experience a
/// crew member gains: the experience is really added to the staff as the bar fills.
/// </summary>
public class UniversalMiniPlane : MonoBehaviour
{
    public FilmStaff staff;

    public GameObject staffPart;
    public Transform avatarPlace;
    public tk2dTextMesh characterName;
    public tk2dTextMesh lvlMesh;
    public GameObject lvlParent;
    public List<GameObject> TiersList = new List<GameObject>();
    public tk2dTextMesh expValueMesh;
    public tk2dUIProgressBar expBar;
    public ProgressBarStars skillStars;

    public GameObject busyInfo;
    public tk2dTextMesh busyTimeText;

    public GameObject gainedExpPart;
    public tk2dTextMesh gainedExpText;

    public GameObject decorationPart;
    public tk2dSprite decorationSprite;
    public tk2dTextMesh decorationName;
    public tk2dTextMesh wearText;
    public GameObject brokenMark;
    public GameObject goodFitMark;
    public GameObject neutralFitMark;
    public GameObject badFitMark;

    private const float GainingExpTime = 1f;

    private bool _isGainingExp;
    private int _expToGain;
    private float _expPerSecond;
    private float _expFraction;
    private Action _onEndGainingExp;

    private void Update()
    {
        if (busyInfo.activeSelf && staff != null && staff.getBusyTime != null)
        {
            busyTimeText.text = staff.getBusyTime();
        }
        if (_isGainingExp)
        {
            GainExp();
        }
    }

    /// <summary>A crew member picked for the film.</summary>
    public void SetParamsForStartStartCasting(FilmStaff fs)
    {
        SetStaff(fs);
        skillStars.gameObject.SetActive(false);
    }

    /// <summary>A crew member with the skill that counts for the film's genres.</summary>
    public void SetParamsForCasting(FilmStaff fs, FilmGenres genre, List<FilmGenres> multigenres)
    {
        SetStaff(fs);
        skillStars.gameObject.SetActive(true);
        skillStars.SetStars(GetSkill(fs, genre, multigenres));
    }

    /// <summary>A set picked for a scene.</summary>
    public void SetParamsForCasting(DecorationItem item, FilmGenres genre, List<FilmGenres> multigenres)
    {
        SetDecoration((int)item.decor_id, genre, multigenres);
        wearText.gameObject.SetActive(false);
        brokenMark.SetActive(false);
    }

    /// <summary>
    /// A set used in a film: wearPercent is the wear its scenes took (20 per scene), isBroken says
    /// that no copy of it is left in working order.
    /// </summary>
    public void SetParamsForCasting(DecorationParams info, FilmGenres genre, List<FilmGenres> multigenres, int wearPercent, bool isBroken)
    {
        SetDecoration((int)info.decorId, genre, multigenres);
        wearText.gameObject.SetActive(true);
        wearText.text = "-" + wearPercent + "%";
        brokenMark.SetActive(isBroken);
    }

    public void SetLevel()
    {
        lvlMesh.text = ((int)staff.lvl).ToString();
        Utils.SetLevelStarSprite((int)staff.lvl, lvlParent.GetComponent<tk2dSprite>());
    }

    /// <summary>Only the entry of the staff's tier stays shown.</summary>
    public void SetTierImage()
    {
        int tier = (int)staff.CharacterTier;
        for (int i = 0; i < TiersList.Count; i++)
        {
            TiersList[i].SetActive(i == tier);
        }
    }

    public void ShowBusyInfo(FilmStaff fs)
    {
        staff = fs;
        busyInfo.SetActive(true);
        busyTimeText.text = fs.getBusyTime != null ? fs.getBusyTime() : string.Empty;
    }

    public void SetFinishScriptView(int exp, Action onEnd = null)
    {
        StartGainingExp(exp, onEnd);
    }

    public void SetFinishFilmView(int exp, Action onEnd)
    {
        StartGainingExp(exp, onEnd);
    }

    public void SetFinishVfxView(int exp, Action onEnd)
    {
        StartGainingExp(exp, onEnd);
    }

    /// <summary>Stops the gain where it is; the caller sets the final experience itself.</summary>
    public void StopGainingExpAnimation()
    {
        _isGainingExp = false;
        _onEndGainingExp = null;
    }

    private void SetStaff(FilmStaff fs)
    {
        staff = fs;
        staffPart.SetActive(true);
        decorationPart.SetActive(false);
        busyInfo.SetActive(false);
        gainedExpPart.SetActive(false);

        // An earlier avatar goes; children named "bricks" are the frame of the place and stay.
        for (int i = 0; i < avatarPlace.childCount; i++)
        {
            Transform child = avatarPlace.GetChild(i);
            if (!child.name.Contains("bricks"))
            {
                Destroy(child.gameObject);
            }
        }
        GameObject avatar = Instantiate(fs.icon.GetComponent<CharInfo>().avatar.gameObject);
        Utils.SetLayer(avatar, avatarPlace.gameObject.layer);
        avatar.transform.parent = avatarPlace;
        avatar.transform.localPosition = Vector3.one;
        avatar.transform.localScale = Vector3.one;

        // Each word of the name on its own line, as the other crew cards show it.
        string text = string.Empty;
        foreach (string word in fs.name.Split(' '))
        {
            text += word + "\n";
        }
        characterName.text = text;

        SetLevel();
        SetTierImage();
        ShowExp();
    }

    private void SetDecoration(int decorId, FilmGenres genre, List<FilmGenres> multigenres)
    {
        staff = null;
        staffPart.SetActive(false);
        decorationPart.SetActive(true);
        busyInfo.SetActive(false);
        gainedExpPart.SetActive(false);
        decorationSprite.SetSprite(Utils.GetDecorationSpriteCode(decorId));
        decorationName.text = Utils.GetDecorationName(decorId);

        // The best fit among the film's genres: 1 good, 0 neutral, below 0 bad.
        int fit = -1;
        MainFit fits = GlobalVars.Instance.fits.FirstOrDefault(t => (int)t.decorId == decorId);
        if (fits != null)
        {
            foreach (FilmGenres filmGenre in FilmGenresOf(genre, multigenres))
            {
                SubFit subFit = fits.genres.FirstOrDefault(t => t.genre == filmGenre);
                if (subFit != null && subFit.fit > fit)
                {
                    fit = subFit.fit;
                }
            }
        }
        goodFitMark.SetActive(fit > 0);
        neutralFitMark.SetActive(fit == 0);
        badFitMark.SetActive(fit < 0);
    }

    private static List<FilmGenres> FilmGenresOf(FilmGenres genre, List<FilmGenres> multigenres)
    {
        return multigenres != null && multigenres.Count > 0 ? multigenres : new List<FilmGenres> { genre };
    }

    /// <summary>VFX staff count their visuals; the others their best main skill in the film's genres.</summary>
    private static int GetSkill(FilmStaff fs, FilmGenres genre, List<FilmGenres> multigenres)
    {
        if (fs.Type == CharacterType.postProdWorker)
        {
            return fs.visuals;
        }
        int skill = 0;
        foreach (FilmGenres filmGenre in FilmGenresOf(genre, multigenres))
        {
            StaffSkills staffSkill = fs.mainSkill.FirstOrDefault(t => t.genre == filmGenre);
            if (staffSkill != null && staffSkill.skill > skill)
            {
                skill = staffSkill.skill;
            }
        }
        return skill;
    }

    private void ShowExp()
    {
        List<CharacterLevelsParams> levels = GlobalVars.Instance.CharacterLevelsBalanceParams;
        int lvl = staff.lvl;
        int needed = lvl < levels.Count ? (int)levels[lvl].Exp : 0;
        expValueMesh.text = (int)staff.exp + " / " + needed;
        expBar.Value = needed > 0 ? (float)staff.exp / needed : 1f;
        lvlMesh.text = lvl.ToString();
    }

    private void StartGainingExp(int exp, Action onEnd)
    {
        gainedExpPart.SetActive(true);
        gainedExpText.text = "+" + exp;
        _expToGain = exp;
        _expPerSecond = exp / GainingExpTime;
        _expFraction = 0f;
        _onEndGainingExp = onEnd;
        _isGainingExp = true;
        ShowExp();
    }

    private void GainExp()
    {
        _expFraction += _expPerSecond * Time.deltaTime;
        int step = Mathf.Min((int)_expFraction, _expToGain);
        if (step > 0)
        {
            _expFraction -= step;
            _expToGain -= step;
            staff.SetExp(staff.exp + step);
            staff.CheckLvl();
            SetLevel();
            SetTierImage();
            ShowExp();
        }
        if (_expToGain <= 0)
        {
            _isGainingExp = false;
            Action onEnd = _onEndGainingExp;
            _onEndGainingExp = null;
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }
}
