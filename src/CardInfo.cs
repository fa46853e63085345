/*
 * A UI card for one VFX effect in the post-production office, showing its name, sprite, stars,
 * required genre and bonus percentages. Whether the card gives full or half effect comes from
 * matching its randomly rolled genre against the selected film's main genre or multigenres.
 * SetFilmGenre or SetStateFromContract configure the card, its genre match and its open or locked
 * state. GetCardEffect snapshots the current strength into a CardEffect and then rerolls the
 * genre. The _fullCardEffect flag is the shared state read by UpdateEffectText and GetCardEffect.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardInfo : MonoBehaviour
{
    public int CardId;
    public UniversalMiniPlane StaffPlane;
    public GameObject AssignButton;
    public tk2dTextMesh FilmGenreText;
    public tk2dTextMesh EffectText;
    public tk2dTextMesh ExtraEffectText;
    public GameObject ExtraText;
    public GameObject BlockedCard;
    public GameObject OpenedPlane;
    public GameObject ClosedPlane;
    public tk2dTextMesh ClosedPlaneText;
    public GameObject ErrorPlane;
    public tk2dTextMesh ErrorPlaneText;
    public tk2dTextMesh VfxNameText;
    public tk2dSprite VfxSprite;
    public tk2dTextMesh VfxDescriptionText;
    public ProgressBarStars Stars;

    /// <summary>
    /// True when the rolled genre matches the film's genre or one of its multigenres; selects full
    /// versus halved percentages and green versus white text.
    /// </summary>
    private bool _fullCardEffect;
    /// <summary>
    /// Genre this card asks for; None until rolled by GenerateFilmGenreIfNeed or
    /// GenerateNewFilmGenre.
    /// </summary>
    private FilmGenres _currentFilmGenre = FilmGenres.None;
    /// <summary>
    /// Film genres kept from SetFilmGenre so GenerateNewFilmGenre can re-check the match after a
    /// reroll.
    /// </summary>
    private FilmGenres _selectedFilmGenre = FilmGenres.None;
    private List<FilmGenres> _selectedFilmMultigenres = new List<FilmGenres>();
    private ObscuredBool _opened;
    private ObscuredBool _unlockedByBuildingLevel;
    private PostProdOfficeStage _office;
    /// <summary>
    /// Last text UpdateEffectText wrote; Update compares against it to detect an outside change.
    /// </summary>
    private string _prevEffectText;

    public FilmGenres CurrentFilmGenre
    {
        get { return _currentFilmGenre; }
        set { _currentFilmGenre = value; }
    }

    public void Start()
    {
        UpdateEffectText();
        _prevEffectText = EffectText.text;
    }

    public void Update()
    {
        // If anything replaced the text since the last format, the percentage text is rebuilt.
        if (_prevEffectText != EffectText.text)
        {
            UpdateEffectText();
        }
    }

    public void SetParams(int cardId, int vfxTier, int cardNumberInTier, int level)
    {
        CardId = cardId;
        // Name and description share a localisation key built from the card id, while the sprite
        // name is built from tier and position.
        VfxNameText.text = Utils.FindTextInLocKit("menu_vfx_id" + CardId);
        VfxSprite.SetSprite("vfx_" + vfxTier + "_" + cardNumberInTier);
        VfxDescriptionText.text = Utils.FindTextInLocKit("menu_vfx_id" + CardId + "_description");
        Stars.SetStars(level, false);
    }

    private void UpdateEffectText()
    {
        var balanceParams = GlobalVars.Instance.vfxBalanceParams.First(t => t.Id == CardId);
        // The "#" placeholder is filled later once full or half value is known; money takes the
        // main line when present, movie magic otherwise.
        if (balanceParams.RevDoll != 0)
        {
            EffectText.text = "+#% " + Utils.FindTextInLocKit("menu_vfx_effect_money");
        }
        else
        {
            EffectText.text = "+#% " + Utils.FindTextInLocKit("menu_vfx_effect_mm");
        }

        // With both bonuses, movie magic goes on the extra line and the two lines are spread to y
        // = 10 and y = -10.
        if (balanceParams.RevDoll != 0 && balanceParams.RevMovieMagic != 0)
        {
            ExtraEffectText.text = "+#% " + Utils.FindTextInLocKit("menu_vfx_effect_mm");
            EffectText.transform.localPosition = new Vector3(EffectText.transform.localPosition.x, 10, EffectText.transform.localPosition.z);
            ExtraEffectText.transform.localPosition = new Vector3(ExtraEffectText.transform.localPosition.x, -10, ExtraEffectText.transform.localPosition.z);
        }
        else
        {
            ExtraEffectText.gameObject.SetActive(false);
        }

        if (balanceParams.RevDoll != 0)
        {
            // Half effect shows half the value, e.g. RevDoll 30 is shown as 15.
            EffectText.text = EffectText.text.Replace("#",
                _fullCardEffect 
                ? balanceParams.RevDoll.ToString()
                : (balanceParams.RevDoll / 2).ToString());
        }

        if (balanceParams.RevMovieMagic != 0)
        {
            if (balanceParams.RevDoll != 0)
            {
                ExtraEffectText.text = ExtraEffectText.text.Replace("#", 
                    _fullCardEffect 
                    ? balanceParams.RevMovieMagic.ToString() 
                    : (balanceParams.RevMovieMagic / 2).ToString());
                Debug.Log(ExtraEffectText.text);
            }
            else
            {
                EffectText.text = EffectText.text.Replace("#", 
                    _fullCardEffect 
                    ? balanceParams.RevMovieMagic.ToString() 
                    : (balanceParams.RevMovieMagic / 2).ToString());
            }
        }

        // Green marks full effect, white marks half.
        EffectText.color = _fullCardEffect
            ? Constants.ColorConstants.VfxCardsGreenColor
            : Constants.ColorConstants.VfxCardsWhiteColor;

        if (ExtraEffectText != null)
        {
            ExtraEffectText.color = _fullCardEffect
                ? Constants.ColorConstants.VfxCardsGreenColor
                : Constants.ColorConstants.VfxCardsWhiteColor;
        }

        _prevEffectText = EffectText.text;
    }

    public void GenerateFilmGenreIfNeed()
    {
        // Rolls a genre only once; later calls keep the existing one.
        if (_currentFilmGenre == FilmGenres.None)
        {
            _currentFilmGenre = GetRandomFilmGenres(FilmGenres.None);
        }
    }

    public void SetFilmGenre(FilmGenres filmGenre, List<FilmGenres> multigenres,
        PostProdOfficeStage office)
    {
        _office = office;
        _selectedFilmGenre = filmGenre;
        // The list is copied so the reroll checks use the genres given here.
        _selectedFilmMultigenres.Clear();
        _selectedFilmMultigenres.AddRange(multigenres);
        
        GenerateFilmGenreIfNeed();
        // Matching either any multigenre or the main genre grants full effect.
        if (multigenres.Exists(t => t == _currentFilmGenre))
        {
            _fullCardEffect = true;
            FilmGenreText.color = Constants.ColorConstants.VfxCardsGreenColor;
        }
        else if (filmGenre == _currentFilmGenre)
        {
            _fullCardEffect = true;
            FilmGenreText.color = Constants.ColorConstants.VfxCardsGreenColor;
        }
        else
        {
            FilmGenreText.color = Constants.ColorConstants.VfxCardsWhiteColor;
            _fullCardEffect = false;
        }

        UpdateEffectText();
        UpdateFilmGenre();

        // Card 1 always counts as opened; others must be in the list of researched VFX ids.
        if (CardId == 1)
        {
            _opened = true;
        }
        else
        {
            _opened = GlobalVars.Instance.OpenVfxIdsList.Contains(CardId);
        }
        var balanceParams = GlobalVars.Instance.vfxBalanceParams.First(t => t.Id == CardId);
        // An opened card is still blocked while the office level is below the card's required
        // level, e.g. level 3 with BuildLevelToOpenCard 5 shows the error text with "%lvl%"
        // replaced by 5.
        _unlockedByBuildingLevel = _office.lvl >= balanceParams.BuildLevelToOpenCard;

        // Views are reset first, then one of the three branches below shows the unlocked,
        // level-locked or unresearched state.
        AssignButton.GetComponent<TapOnElement>().SetActiveTo(true);
        OpenedPlane.SetActive(true);
        ErrorPlane.SetActive(false);
        BlockedCard.SetActive(false);

        if (!_unlockedByBuildingLevel)
        {
            ErrorPlane.SetActive(true);
            ErrorPlaneText.text = Utils.FindTextInLocKit("menu_vfx_error_card");
            ErrorPlaneText.text = ErrorPlaneText.text.Replace("%lvl%", balanceParams.BuildLevelToOpenCard.ToString());
            AssignButton.SetActive(false);
        }
        else if (_opened)
        {
            AssignButton.SetActive(true);
            StaffPlane.gameObject.SetActive(false);
        }
        else
        {
            AssignButton.SetActive(false);
            ErrorPlane.SetActive(true);
            ErrorPlaneText.text = Utils.FindTextInLocKit("menu_vfx_noresearch_card");
            StaffPlane.gameObject.SetActive(false);
        }
    }

    public void SetStateFromContract(PostProdOfficeStage office, int contractCardId)
    {
        _office = office;
        GenerateFilmGenreIfNeed();
        // Contract cards always count as full effect and opened, whatever the genre or research.
        _fullCardEffect = true;
        FilmGenreText.color = Constants.ColorConstants.VfxCardsGreenColor;
        UpdateEffectText();
        UpdateFilmGenre();
        _opened = true;
        var balanceParams = GlobalVars.Instance.vfxBalanceParams.First(t => t.Id == CardId);
        _unlockedByBuildingLevel = _office.lvl >= balanceParams.BuildLevelToOpenCard;
        ErrorPlane.SetActive(false);
        if (!_unlockedByBuildingLevel)
        {
            OpenedPlane.SetActive(false);
        }
        else
        {
            OpenedPlane.SetActive(true);
            AssignButton.SetActive(true);
            // The assign button is shown on every unlocked card but is only tappable on the one
            // the contract names.
            AssignButton.GetComponent<TapOnElement>().SetActiveTo(contractCardId == CardId);
            ExtraText.SetActive(true);
            StaffPlane.gameObject.SetActive(false);
            BlockedCard.SetActive(false);
        }
    }

    public CardEffect GetCardEffect()
    {
        // The effect is captured before the reroll, so it uses the genre the player saw.
        var cardEffect = new CardEffect(CardId, _fullCardEffect);
        GenerateNewFilmGenre();
        UpdateFilmGenre();
        return cardEffect;
    }

    public void GenerateNewFilmGenre()
    {
        // Passing the current genre excludes it from the pick, so a reroll does not repeat while
        // another genre is available.
        _currentFilmGenre = GetRandomFilmGenres(_currentFilmGenre);
        if (_selectedFilmGenre == _currentFilmGenre)
        {
            _fullCardEffect = true;
            FilmGenreText.color = Constants.ColorConstants.VfxCardsGreenColor;
        }
        else if (_selectedFilmMultigenres.Contains(_currentFilmGenre))
        {
            _fullCardEffect = true;
            FilmGenreText.color = Constants.ColorConstants.VfxCardsGreenColor;
        }
        else
        {
            FilmGenreText.color = Constants.ColorConstants.VfxCardsWhiteColor;
            _fullCardEffect = false;
        }

        UpdateEffectText();
        UpdateFilmGenre();
    }

    private FilmGenres GetRandomFilmGenres(FilmGenres filmGenre)
    {
        var genres = Utils.GetAvailableGenres();

        // E.g. available Action and Drama with current Action: Action is removed and Drama is
        // returned; with a single genre it stays eligible.
        if (filmGenre != FilmGenres.None && genres.Count > 1)
        {
            genres.Remove(filmGenre);
        }

        // The integer Random.Range excludes its upper bound, so the index lies in 0 to Count - 1.
        return genres[Random.Range(0, genres.Count())];
    }

    private void UpdateFilmGenre()
    {
        var textFromFile = FilmGenreText.GetComponent<GetTextFromFile>();
        // The caption key is built from the lowercase enum name.
        textFromFile.caption = "global_genres_" + _currentFilmGenre.ToString().ToLower();
        textFromFile.UpdateText();
    }
}
