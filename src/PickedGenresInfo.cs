/*
 * Shows the name, demand percentage and matching image for the selected film genres. When exactly
 * two are given, a coroutine alternates between them about every three seconds; otherwise the
 * first genre is shown once. SetParams copies the list and SetGenreInfo reads it by index, so the
 * coroutine always sees the latest selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PickedGenresInfo : MonoBehaviour {

	private readonly List<FilmGenres> _selectedGenresList = new List<FilmGenres>();

	public tk2dTextMesh GenreNameText;
	public tk2dTextMesh DemandText;
	public List<GameObject> GenreImagesList;

	private Coroutine _coroutine;
	/// <summary>
	/// Bumped on each restart; a running SwitchGenres loop exits once its captured copy differs.
	/// </summary>
	private int _switchVersion;



	public void SetParams (IEnumerable<FilmGenres> selectedGenresList)
	{
		_selectedGenresList.Clear();
		_selectedGenresList.AddRange(selectedGenresList);

		if (_selectedGenresList.Count == 2)
		{
			if (_coroutine != null)
			{
				StopCoroutine(_coroutine);
			}
			_switchVersion++;
			_coroutine = Coroutiner.StartCoroutine(SwitchGenres());
		}
		else
		{
			SetGenreInfo();
		}
	}




	private void SetGenreInfo(bool firstGenre = true)
	{
		FilmGenres genre = firstGenre ? _selectedGenresList[0] : _selectedGenresList[1];
		GenreNameText.text = Utils.FindTextInLocKit("global_genres_" + genre.ToString().ToLower());

		int demand = DemandManager.Instance.GetDemandValue(genre);
		DemandText.text = Utils.FindTextInLocKit("menu_screen_demand") + " " + demand + "%";

		// Colour bands: 100 and up is green, 80–99 white, 60–79 yellow, below 60 red; for example,
		// 75 gives yellow.
		if (demand >= 100)
		{
			DemandText.color = Constants.ColorConstants.DemandGreenColor;
		}
		else
		{
			if (demand >= 80)
			{
				DemandText.color = Constants.ColorConstants.WhiteColor;
			}
			else
			{
				if (demand >= 60)
				{
					DemandText.color = Constants.ColorConstants.DemandYellowColor;
				}
				else
				{
					DemandText.color = Constants.ColorConstants.DemandRedColor;
				}
			}
		}

		foreach (var image in GenreImagesList)
		{
			// Only the image whose list position equals the genre's position in all genres stays
			// active.
			image.SetActive(Utils.GetAllGenres().IndexOf(genre) == GenreImagesList.IndexOf(image));
		}
	}

	private IEnumerator SwitchGenres()
	{
		float timeToSwitch = 0f;
		bool firstGenre = true;
		int version = _switchVersion;
		SetGenreInfo(true);

		while (true)
		{
			if (version != _switchVersion)
			{
				yield break;
			}

			if (timeToSwitch > 3f)
			{
				if (_selectedGenresList.Count != 2)
				{
					yield break;
				}

				timeToSwitch = 0f;
				firstGenre = !firstGenre;
				SetGenreInfo(firstGenre);
			}

			timeToSwitch += Time.deltaTime;
			yield return 0;
		}
	}
}
