/*
 * Shows one marketing card with its genres and its bonus, and lets the player assign it to a film.
 * SetParams fills the genre list with comedy and drama, with a given list, or with a random pick
 * weighted by the card's MultigenreChance. It then shows the rarity frame and loads the localized
 * title and description. The revenue and movie magic bonuses come from the balance entry whose Id
 * matches CardId, and they are halved (rounded up) when an assigned film shares no genre with the
 * card. The effect and genre texts are redrawn in green or red after SetFilm, ClearCard, enabling
 * and outside text changes, and taps toggle selection through the card deck popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using static Constants;

public class MarketingCardInfo : MonoBehaviour
{
	public ObscuredInt CardId;
	public GameObject CardTypes;
	public GameObject Dusts;
	public GameObject UseButton;
    public GameObject AssignedImage;
	public FilmItem FilmItemPref;
	public tk2dTextMesh EffectText;
	public tk2dTextMesh FilmGenreText;
	public tk2dTextMesh TitleText;
	public tk2dTextMesh ExtraText;
	public tk2dSprite Image;
	private FilmItem _film;
	private List<FilmGenres> _cardGenresList = new List<FilmGenres>();
	private bool _fullEffect;
    private string _prevEffectText;
	private MarketingCardLevel _boostCardLevel;

    /// <summary>
    /// 1 for the full effect and 0.5 otherwise; _fullEffect is set by the two Get...BonusToFilm
    /// methods just before this is read.
    /// </summary>
    private ObscuredFloat Multiplier
    {
        get
        {
            return _fullEffect ? 1f : 0.5f;
        }
    }

	public MarketingCardLevel BoostCardLevel
	{
		get
		{
			return _boostCardLevel;
		}
	}

	public MarketingCardsBalanceParams CurrentBalanceParams
	{
		get
		{
			// Looked up again on every access, and First throws if no balance entry matches
			// CardId.
			return GlobalVars.Instance.marketingCardsBalanceParams.First(t => t.Id == CardId);
		}
	}

	public List<FilmGenres> CardGenresList
	{
		get
		{
			return _cardGenresList;
		}
	}

	/// <summary>
	/// Appends to _cardGenresList without clearing it first, so a second call adds to the genres
	/// from the first one.
	/// </summary>
	public void SetParams(int cardId, List<FilmGenres> filmGenreses, bool specialGenres=false)
	{
		CardId = cardId;

		// specialGenres takes priority over any list passed in filmGenreses.
		if (specialGenres)
		{
			_cardGenresList.Add(FilmGenres.Comedy);
			_cardGenresList.Add(FilmGenres.Drama);
		}
        else if (filmGenreses != null && filmGenreses.Count > 0)
        {
			_cardGenresList.AddRange(filmGenreses);
        }
		else
			{
			var randomType = Helper.Random.Next(0, 100);
				// Next(0, 100) returns 0 to 99 and the test is <=, so for example a
				// MultigenreChance of 30 picks multigenre for 31 of the 100 possible values.
				var isMultigenre = randomType <= CurrentBalanceParams.MultigenreChance;
				if (isMultigenre)
				{
					_cardGenresList.AddRange(Utils.GetAllGenres());
				}
				else
				{
					var genreses = new List<FilmGenres>();

					genreses.AddRange(Utils.GetAllGenres());

					// Removing each picked genre keeps the two picks distinct, which needs at
					// least two genres to choose from.
					for (var i = 0; i < 2; i++)
					{
						var genre = genreses[Helper.Random.Next(0, genreses.Count)];
						_cardGenresList.Add(genre);
						genreses.Remove(genre);
					}
				}
			}

		_boostCardLevel = CurrentBalanceParams.Rarity;
		for (var i = 0; i < CardTypes.transform.childCount; i++)
		{
			CardTypes.transform.GetChild(i).gameObject.SetActive(false);
		}
        CardTypes.transform.GetChild((int)BoostCardLevel).gameObject.SetActive(true);

        Image.SetSprite(ResourceInfoDefiner.GetResourceName(CardId + "_marketingCard"));
		TitleText.text = Utils.FindTextInLocKit(string.Format("menu_card_m_id{0}_name", CardId));
		ExtraText.text = Utils.FindTextInLocKit(string.Format("menu_card_m_id{0}_description", CardId));
        UpdateEffectText();
		UpdateFilmGenre();
        gameObject.SetActive(true);
    }

    public void Update()
    {
        if (_prevEffectText != EffectText.text)
            UpdateEffectText();
    }

    private void UpdateEffectText()
    {
        var revenueBonusToFilm = GetRevenueBonusToFilm();
        var movieMagicBonusToFilm = GetMovieMagicBonusToFilm();
        // If both bonuses are non-zero, the movie magic block below runs second and overwrites
        // this text and colour.
        if (revenueBonusToFilm != 0)
        {
            EffectText.GetComponent<GetTextFromFile>().caption = "menu_card_revenue";
            EffectText.GetComponent<GetTextFromFile>().UpdateText();
            // Replaces every '#' in the localized text with the bonus number.
            EffectText.text = EffectText.text.Replace("#", revenueBonusToFilm.ToString());

            // With no film assigned this check returns true, so the text is shown in green.
            if (DoesFilmGenreExistInCardGenreList())
            {
                EffectText.color = ColorConstants.MarketingCardsGreenColor;
            }
            else
            {
                EffectText.color = ColorConstants.MarketingCardsRedColor;
            }
        }

        if (movieMagicBonusToFilm != 0)
        {
            EffectText.GetComponent<GetTextFromFile>().caption = "menu_card_moviemagic";
            EffectText.GetComponent<GetTextFromFile>().UpdateText();
            EffectText.text = EffectText.text.Replace("#", movieMagicBonusToFilm.ToString());

            if (DoesFilmGenreExistInCardGenreList())
            {
                EffectText.color = ColorConstants.MarketingCardsGreenColor;
            }
            else
            {
                EffectText.color = ColorConstants.MarketingCardsRedColor;
            }
        }

        // Remembering the drawn text stops Update from redrawing again until something else
        // changes EffectText.text.
        _prevEffectText = EffectText.text;
    }

	private void UpdateFilmGenre()
	{
		var textComponent = FilmGenreText.GetComponent<GetTextFromFile>();

		var cardGenreCount = _cardGenresList.Count;
		// A card that covers every genre gets the yellow genre colour.
		if (cardGenreCount == Utils.GetAllGenres().Count)
		{
			textComponent.GetComponent<tk2dTextMesh>().color = ColorConstants.MarketingCardsYellowColor;
		}

        var currentText = string.Empty;

        if (_cardGenresList.Count == Utils.GetAllGenres().Count)
        {
            currentText = Utils.FindTextInLocKit("menu_card_allgenre");
        }
        else
        {
            foreach (var genre in _cardGenresList)
            {
                // GetText returns only the new piece, and adds a leading comma when currentText
                // already has content.
                currentText += GetText(currentText, textComponent, genre);
            }
        }
		
		textComponent.caption = string.Empty;
        // Raises the character limit, since each genre adds a colour code and a name to the text.
        FilmGenreText.maxChars = 500;
	    FilmGenreText.text = currentText;
	}

	private string GetText(string text, GetTextFromFile textComponent, FilmGenres genre)
	{
        var tempText = string.Empty;
        // Setting the caption and calling UpdateText loads the localized genre name into the
        // component's mesh, which is read at the end of this method.
        textComponent.caption = "global_genres_" + genre.ToString().ToLower();
        textComponent.UpdateText();

		if (text != string.Empty)
		{
			tempText += ",";
		}

		if (_film != null)
		{
			if (_film.genre == genre || _film.multigenres.Contains(genre))
			{
				// Inline tk2d colour codes mark each genre as one the film has or one it lacks;
				// with no film, every genre gets the first code.
				tempText += "^C9FB160FF";
			}
			else
			{
				tempText += "^CCE5041FF";
			}
		}
		else 
		{
            tempText += "^C9FB160FF";
		}
	    tempText += textComponent.GetComponent<tk2dTextMesh>().text;

	    return tempText;
	}

	void OnEnable()
	{
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        UpdateEffectText();
        UpdateFilmGenre();
        _prevEffectText = EffectText.text;
    }

	void OnDisable()
	{
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}

	private void CheckTap(GameObject go)
	{
		// Tapping UseButton selects the card and shows the assigned image; tapping the card itself
		// while UseButton is hidden reverses that, and both paths go through
		// ChangeCardSelectState.
		if (go == UseButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			GlobalVars.Instance.popUpCardDeck.ChangeCardSelectState(this);
			AssignedImage.SetActive(true);
			UseButton.SetActive(false);
		}
		else if (go == gameObject && !UseButton.activeInHierarchy)
		{
		    Messenger<string>.Broadcast("Make a noise", "acceptButton");
		    GlobalVars.Instance.popUpCardDeck.ChangeCardSelectState(this);
			AssignedImage.SetActive(false);
			UseButton.SetActive(true);
		}
	}

	public void ClearCard()
	{
		UseButton.SetActive(true);
		AssignedImage.SetActive(false);
		FilmItemPref.gameObject.SetActive(false);
		_film = null;

        UpdateEffectText();
        UpdateFilmGenre();
	}

	public void SetFilm(FilmItem film)
	{
        AnalyticsManager.Instance.MarketingCardUse(CardId);
		// Copies id, name, genre and multigenres into the FilmItemPref component instead of
		// keeping the given film, after first reporting the card use to analytics.
		_film = FilmItemPref.GetComponent<FilmItem>();
		_film.id = film.id;
		_film.name = film.name;
		_film.genre = film.genre;
		_film.multigenres.Clear();
		_film.multigenres.AddRange(film.multigenres);
	    UpdateEffectText();
		UpdateFilmGenre();
	}

	public int GetRevenueBonusToFilm()
	{
		ObscuredInt bonus = CurrentBalanceParams.RevDoll;
		_fullEffect = DoesFilmGenreExistInCardGenreList();
		// Ceiling rounds a halved bonus up; for example, a RevDoll of 15 with no matching genre
		// gives 15 * 0.5 = 7.5, which is returned as 8.
		return (int) Math.Ceiling(bonus * Multiplier);
	}

	public int GetMovieMagicBonusToFilm()
	{
		ObscuredInt bonus = CurrentBalanceParams.RevMovieMagic;
		_fullEffect = DoesFilmGenreExistInCardGenreList();
		return (int)Math.Ceiling(bonus * Multiplier);
	}

	/// <summary>
	/// True when no film is assigned, or when the film's main genre or any of its multigenres is on
	/// the card.
	/// </summary>
	private bool DoesFilmGenreExistInCardGenreList()
	{
		if (_film == null)
		{
			return true;
		}
		if (_cardGenresList.Contains(_film.genre))
		{
			return true;
		}
		foreach (var genre in _film.multigenres)
		{
			if (_cardGenresList.Contains(genre))
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Plays the same dust sequence as BoostCardInfo, but keeps the object and calls onEnd once the
    /// last animator stops.
    /// </summary>
    public IEnumerator ShowDisappearingAnimation(Action onEnd = null)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            child.gameObject.SetActive(false);
        }

        Dusts.SetActive(true);

        tk2dSpriteAnimator lastAnimator = null;
        for (int i = 0; i < Dusts.transform.childCount; i++)
        {
            var child = Dusts.transform.GetChild(i);
            var animator = child.GetComponent<tk2dSpriteAnimator>();
            animator.SetFrame(0);
            animator.Play();

            lastAnimator = animator;
        }

        // Needs at least one child of Dusts with a tk2dSpriteAnimator.
        while (lastAnimator.GetComponent<tk2dSpriteAnimator>().Playing)
        {
            yield return null;
        }

	    if (onEnd != null)
	    {
	        onEnd();
	    }
    }
}
