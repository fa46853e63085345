/*
 * Holds the game's localized text as static arrays and lists that are filled elsewhere, and turns
 * values into display strings. The genre and setting methods map each enum value to a loc-kit key
 * and look it up through Utils.FindTextInLocKit with index 0. GetRussianFilmName builds a random
 * film title from russianFilmNames, so that list must be loaded and non-empty before it is called,
 * or the indexer throws.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class Textes
{
    public static string[] shopTextes;
    public static string[] filmGenres;
    public static string[] staffProfessions;
    public static string[] hireStaffTextes;
    public static string[] settings;

    public static List<string> namesMale = new List<string>();
    public static List<string> namesFemale = new List<string>();
    public static List<string> lastNames = new List<string>();
    public static List<string> firstWordFilmName = new List<string>();
    public static List<string> secondWordFilmName = new List<string>();
    /// <summary>
    /// Each entry holds matching adjective and noun forms in male, female and neuter gender, and
    /// GetRussianFilmName picks between these forms.
    /// </summary>
    public static List<RussianFilmNames> russianFilmNames = new List<RussianFilmNames>();
    public static List<ImportedString> decorationsLocalization = new List<ImportedString>();
    public static List<ImportedString> tutorialLocalization = new List<ImportedString>();

    public static List<ImportedString> salesLocalization = new List<ImportedString>();
    public static List<CinemaMiniGameCostumes> cinemaMiniGameCostumesLocalization = new List<CinemaMiniGameCostumes>();
    public static List<ImportedString> cinemaMiniGameAudienceLocalization = new List<ImportedString>();

    public static ImportedString[] mi_ui_lines;
    public static ImportedString[] quests_lines;

    public static TimeLocalization timeLoc;
  
	/// <summary>
	/// Any genre without a case here is looked up with string.Empty as its key.
	/// </summary>
	public static string GenreToLocalizedText(FilmGenres genre) {
		string localizedGenre = string.Empty;
		switch(genre) {
			case FilmGenres.Action:
			localizedGenre = "global_genres_action";
			break;
			case FilmGenres.Comedy:
			localizedGenre = "global_genres_comedy";
			break;
			case FilmGenres.Drama:
			localizedGenre = "global_genres_drama";
			break;
			case FilmGenres.Horror:
			localizedGenre = "global_genres_horror";
			break;
			case FilmGenres.Scifi:
			localizedGenre = "global_genres_scifi";
			break;
			case FilmGenres.Romance:
			localizedGenre = "global_genres_romance";
			break;
		}
		return Utils.FindTextInLocKit(localizedGenre, 0);
	}

	/// <summary>
	/// Works like GenreToLocalizedText, with its own key set; an unlisted setting is looked up with
	/// string.Empty.
	/// </summary>
	public static string SettingToLocalizedText(Setting setting) {
		string settingLocalization = string.Empty;
		switch(setting) {
			case Setting.Adventure:
			settingLocalization = "global_settings_adv";
			break;
			case Setting.Fantasy:
			settingLocalization = "global_settings_fntsy";
			break;
			case Setting.Historical:
			settingLocalization = "global_settings_hist";
			break;
			case Setting.Modern:
			settingLocalization = "global_settings_modern";
			break;
			case Setting.Space:
			settingLocalization = "global_settings_spc";
			break;
			case Setting.War:
			settingLocalization = "global_settings_war";
			break;
		}
		return Utils.FindTextInLocKit(settingLocalization, 0);

	}

	public static string GetRussianFilmName() {
		string filmName = string.Empty;
		// The int overload excludes the upper bound, so this yields 1 to 100; values 1 to 65 pass
		// the check below, giving about a 65% chance of an adjective-plus-noun title.
		int probability = UnityEngine.Random.Range(1,101);
		if(probability < 66) {
			// Picks one gender (0 male, 1 female, 2 neuter) so the adjective and noun agree, even
			// though each word comes from a separately chosen random entry.
			int ending = UnityEngine.Random.Range(0,3);
			switch(ending) {
				case 0:
				filmName = Textes.russianFilmNames[UnityEngine.Random.Range(0,Textes.russianFilmNames.Count)].adj_male;
				filmName += " " + Textes.russianFilmNames[UnityEngine.Random.Range(0,Textes.russianFilmNames.Count)].noun_male;
				break;
				case 1:
				filmName = Textes.russianFilmNames[UnityEngine.Random.Range(0,Textes.russianFilmNames.Count)].adj_fem;
				filmName += " " + Textes.russianFilmNames[UnityEngine.Random.Range(0,Textes.russianFilmNames.Count)].noun_fem;
				break;
				case 2:
				filmName = Textes.russianFilmNames[UnityEngine.Random.Range(0,Textes.russianFilmNames.Count)].adj_mid;
				filmName += " " + Textes.russianFilmNames[UnityEngine.Random.Range(0,Textes.russianFilmNames.Count)].noun_mid;
				break;
			}
		} else {
			int ending = UnityEngine.Random.Range(0,3);
			switch(ending) {
				case 0:
				filmName = Textes.russianFilmNames[UnityEngine.Random.Range(0,Textes.russianFilmNames.Count)].noun_male;
				break;
				case 1:
				filmName = Textes.russianFilmNames[UnityEngine.Random.Range(0,Textes.russianFilmNames.Count)].noun_fem;
				break;
				case 2:
				filmName = Textes.russianFilmNames[UnityEngine.Random.Range(0,Textes.russianFilmNames.Count)].noun_mid;
				break;
			}
			// A fresh roll, so the second noun's gender does not depend on the first.
			ending = UnityEngine.Random.Range(0,3);
			switch(ending) {
				case 0:
				// The joining word comes from the loc kit, not from the name list, so the
				// localization can supply the conjunction.
				filmName += " "+Utils.FindTextInLocKit("movie_name_rus_and", 0)+" "+Textes.russianFilmNames[UnityEngine.Random.Range(0,Textes.russianFilmNames.Count)].noun_male;
				break;
				case 1:
				filmName += " "+Utils.FindTextInLocKit("movie_name_rus_and", 0)+" "+Textes.russianFilmNames[UnityEngine.Random.Range(0,Textes.russianFilmNames.Count)].noun_fem;
				break;
				case 2:
				filmName += " "+Utils.FindTextInLocKit("movie_name_rus_and", 0)+" "+Textes.russianFilmNames[UnityEngine.Random.Range(0,Textes.russianFilmNames.Count)].noun_mid;
				break;
			}
		}
		return filmName;
	}
}
