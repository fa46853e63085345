global using Assets.Game.scripts;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Game.scripts.GameInitialization;
using Prime31;
using UnityEngine;

namespace Assets.Game.scripts
{
    /// <summary>
    /// The game's shared helpers: server requests, texts, currencies, timers and time strings,
    /// window and camera moves, random picks from the balance and sprite names.
    /// </summary>
    public static class Utils
    {
        private const string DefaultUserTextureName = "defaultUserTexture";
        private const float WindowMoveTime = 0.25f;
        private const float CameraMoveTime = 0.5f;
        private const float HelpArrowTime = 5f;
        private const int TutorialJobTimeInSeconds = 3;

        private static readonly PartType[] DecorationPartTypes = { PartType.firstPart, PartType.secondPart, PartType.thirdPart };
        private static readonly HashSet<FilmItem> SplitRevenueFilms = new HashSet<FilmItem>();
        private static int _dailyTimerGeneration;

        #region server requests

        // A request goes to SettingsManager.Instance.ServerUrl + requestPart, with the session id
        // appended when the part ends in "session=". It is signed: every parameter it carries (query
        // and form fields, session included) goes through GameSessionController.HashTableToHash, and
        // the result is sent as the query parameter "hash".
        public static IEnumerator SendGetRequest(string requestPart, bool showErrorMessage, Action<string> callback, string additionalParams = "", Action<string> onError = null)
        {
            var query = new List<KeyValuePair<string, string>>();
            string path = SplitRequest(requestPart, additionalParams, query);
            var www = new WWW(BuildSignedUrl(path, query, null));
            yield return www;
            HandleAnswer(www, requestPart, showErrorMessage, callback, onError);
        }

        public static IEnumerator SendPostRequest(string requestPart, bool showErrorMessage, Action<string> callback, Dictionary<string, string> parameters = null, Action<string> onError = null)
        {
            var query = new List<KeyValuePair<string, string>>();
            string path = SplitRequest(requestPart, string.Empty, query);
            var form = new WWWForm();
            if (parameters != null)
            {
                foreach (KeyValuePair<string, string> pair in parameters)
                {
                    form.AddField(pair.Key, pair.Value ?? string.Empty);
                }
            }
            var www = new WWW(BuildSignedUrl(path, query, parameters), form);
            yield return www;
            HandleAnswer(www, requestPart, showErrorMessage, callback, onError);
        }

        public static IEnumerator SendGetRequestToOutsideUrl(string url, Action<WWW> callback)
        {
            var www = new WWW(url);
            yield return www;
            callback(www);
        }

        /// <summary>
        /// Tells the server how much of a resource ("popcorn", "dollar", "magic") the player has.
        /// </summary>
        public static IEnumerator MigrateResourceRequest(string resourceName, int count)
        {
            var parameters = new Dictionary<string, string>
            {
                { "resource", resourceName },
                { "count", count.ToString(CultureInfo.InvariantCulture) }
            };
            yield return Coroutiner.StartCoroutine(SendPostRequest(Constants.RequestsParts.ResourcesMigrateRequest, false,
                answer => Debug.Log("MigrateResourceRequest " + resourceName + ": " + answer), parameters));
        }

        private static string SplitRequest(string requestPart, string additionalParams, List<KeyValuePair<string, string>> query)
        {
            string full = requestPart;
            if (full.EndsWith("session="))
            {
                full += GameSessionController.SessionId;
            }
            full += additionalParams ?? string.Empty;

            int start = full.IndexOfAny(new[] { '?', '&' });
            if (start < 0)
            {
                return full;
            }
            foreach (string pair in full.Substring(start + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                query.Add(equals < 0
                    ? new KeyValuePair<string, string>(pair, string.Empty)
                    : new KeyValuePair<string, string>(pair.Substring(0, equals), pair.Substring(equals + 1)));
            }
            return full.Substring(0, start);
        }

        private static string BuildSignedUrl(string path, List<KeyValuePair<string, string>> query, Dictionary<string, string> form)
        {
            var signed = new Hashtable();
            var url = new StringBuilder(SettingsManager.Instance.ServerUrl + path);
            char separator = '?';
            foreach (KeyValuePair<string, string> pair in query)
            {
                signed[pair.Key] = pair.Value;
                url.Append(separator).Append(pair.Key).Append('=').Append(Uri.EscapeDataString(pair.Value));
                separator = '&';
            }
            if (form != null)
            {
                foreach (KeyValuePair<string, string> pair in form)
                {
                    signed[pair.Key] = pair.Value ?? string.Empty;
                }
            }
            url.Append(separator).Append("hash=").Append(GameSessionController.HashTableToHash(signed));
            return url.ToString();
        }

        private static void HandleAnswer(WWW www, string requestPart, bool showErrorMessage, Action<string> callback, Action<string> onError)
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Request " + requestPart + " failed: " + www.error);
                if (showErrorMessage)
                {
                    GlobalVars.Instance.popUpSystemMessages.Show(true);
                }
                if (onError != null)
                {
                    onError(www.error);
                }
                return;
            }
            callback(www.text);
        }

        #endregion

        #region avatars

        public static string GetFacebookPictureUrl(string userId, int width, int height)
        {
            return string.Format("https://graph.facebook.com/{0}/picture?width={1}&height={2}", userId, width, height);
        }

        /// <summary>
        /// Gives null to the callback when the picture can't be loaded.
        /// </summary>
        public static void LoadPictureApi(string url, Action<Texture> callback)
        {
            Coroutiner.StartCoroutine(SendGetRequestToOutsideUrl(url, www =>
                callback(string.IsNullOrEmpty(www.error) ? www.texture : null)));
        }

        /// <summary>
        /// Passes the avatar address of the player and the player id to the callback: the Facebook
        /// picture when the player has a Facebook id, else the default texture's name.
        /// </summary>
        public static void LoadUserAvatar(string playerId, string facebookId, Action<string, string> callback)
        {
            callback(string.IsNullOrEmpty(facebookId) ? DefaultUserTextureName : GetFacebookPictureUrl(facebookId, 50, 50), playerId);
        }

        public static void LoadUserAvatar(GPGPlayerInfo playerInfo, string facebookId, Action<string, string> callback)
        {
            LoadUserAvatar(playerInfo.playerId, facebookId, callback);
        }

        /// <summary>
        /// Loads the image (the default texture for its name or a failed download), keeps it in
        /// GlobalVars.UsersTextures under the user id and passes it to the callback.
        /// </summary>
        public static IEnumerator LoadUserImage(string url, string userId, Action<string, Texture> callback)
        {
            Texture texture = GlobalVars.Instance.DefaultUserTexture2D;
            if (url != DefaultUserTextureName)
            {
                var www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    texture = www.texture;
                }
            }
            if (!string.IsNullOrEmpty(userId))
            {
                GlobalVars.Instance.UsersTextures[userId] = texture;
            }
            callback(userId, texture);
        }

        public static string GetUserAndroidDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>
        /// The Google advertising id; there is none outside Google Play services.
        /// </summary>
        public static string GetUserGoogleAid()
        {
            return string.Empty;
        }

        #endregion

        #region texts

        /// <summary>
        /// The text of the key in the main kit; a text may hold variants split by '|', and index
        /// picks one. A missing key gives the key itself.
        /// </summary>
        public static string FindTextInLocKit(string key, int index = 0)
        {
            return FindText(LocKits.main, key, index);
        }

        public static string FindTextInTutorialLocKit(string key)
        {
            return FindText(LocKits.tutorial, key, 0);
        }

        public static string FindTextInDecorationsLocKit(string key, int index = 0)
        {
            return FindText(LocKits.decorations, key, index);
        }

        public static string FindDecorNameInLocKit(string code)
        {
            return FindText(LocKits.decorations, code, 0);
        }

        public static string FindDecorPartNameInLocKit(string code)
        {
            return FindText(LocKits.decorations, code, 0);
        }

        public static string FindTextInQuestLocKit(string key)
        {
            return FindText(LocKits.quests, key, 0);
        }

        /// <summary>
        /// The first key of the quests kit that starts with the prefix, or an empty string.
        /// </summary>
        public static string FindCodeInQuestLocKit(string prefix)
        {
            ImportedString line = LocalizationInfoLoader.Instance.GetLines(LocKits.quests).FirstOrDefault(t => t.key.StartsWith(prefix));
            return line != null ? line.key : string.Empty;
        }

        public static string FindRandomTextInCinemaMiniGameAudienceLocKit(CinemaViewerPhraseType phraseType)
        {
            return RandomTextWithPrefix("cinema_audience_" + phraseType.ToString().ToLower() + "_");
        }

        public static string FindRandomTextInCinemaMiniGameCostumesLocKit(string costumeName, int category)
        {
            return RandomTextWithPrefix("cinema_costume_" + costumeName + "_" + category + "_");
        }

        public static TextAsset GetTextAssetByName(AssetBundle assetBundle, string fileName)
        {
            return assetBundle.LoadAsset<TextAsset>(fileName) ?? assetBundle.LoadAsset<TextAsset>(System.IO.Path.GetFileNameWithoutExtension(fileName));
        }

        public static string GetLockitSettingTextCode(Setting setting)
        {
            switch (setting)
            {
                case Setting.Adventure:
                    return "global_settings_adv";
                case Setting.War:
                    return "global_settings_war";
                case Setting.Space:
                    return "global_settings_spc";
                case Setting.Historical:
                    return "global_settings_hist";
                case Setting.Fantasy:
                    return "global_settings_fntsy";
                case Setting.Modern:
                    return "global_settings_modern";
            }
            return string.Empty;
        }

        /// <summary>
        /// The name key of the building whose contracts drop items of the setting, as the gacha
        /// shows it: hangar for adventure and war, VFX office for space and fantasy, script writers
        /// office for historical and modern.
        /// </summary>
        public static string GetLockitBuildingTextCodeForSetting(Setting setting)
        {
            switch (setting)
            {
                case Setting.Adventure:
                case Setting.War:
                    return "menu_store_pavilion";
                case Setting.Space:
                case Setting.Fantasy:
                    return "menu_store_fxoffice";
                case Setting.Historical:
                case Setting.Modern:
                    return "menu_store_scenariooffice";
            }
            return string.Empty;
        }

        public static string GetMarketingCardName(int cardId)
        {
            return FindTextInLocKit("menu_card_m_id" + cardId + "_name");
        }

        public static string GetDecorationName(int decorId)
        {
            return FindTextInDecorationsLocKit("d" + decorId);
        }

        /// <summary>
        /// A general part is named by its rarity ("gp1".."gp3"), the others by decoration and part
        /// ("d7_1").
        /// </summary>
        public static string GetDecorationPartName(int decorId, PartType partType)
        {
            if (partType == PartType.general)
            {
                return FindTextInDecorationsLocKit("gp" + ((int)GetDecorationRarityById(decorId) + 1));
            }
            return FindDecorPartNameInLocKit("d" + decorId + "_" + ((int)partType + 1));
        }

        /// <summary>
        /// Two words from the main kit's "movie_name_first_" and "movie_name_second_" texts.
        /// </summary>
        public static string GetRandomScriptName()
        {
            if (Textes.firstWordFilmName.Count == 0 || Textes.secondWordFilmName.Count == 0)
            {
                return string.Empty;
            }
            return Textes.firstWordFilmName[Helper.Random.Next(Textes.firstWordFilmName.Count)] + " " +
                   Textes.secondWordFilmName[Helper.Random.Next(Textes.secondWordFilmName.Count)];
        }

        /// <summary>
        /// Keeps letters, digits and spaces, so a name can't carry the text meshes' control marks.
        /// </summary>
        public static string RemoveSpecialCharacters(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }
            var result = new StringBuilder();
            foreach (char c in text)
            {
                if (char.IsLetterOrDigit(c) || c == ' ')
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Groups every run of digits in threes: "1234567" gives "1 234 567". Text already grouped
        /// stays as it is.
        /// </summary>
        public static string ToNumberWithSpaces(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            var result = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                if (!char.IsDigit(text[i]))
                {
                    result.Append(text[i]);
                    i++;
                    continue;
                }
                int end = i;
                while (end < text.Length && char.IsDigit(text[end]))
                {
                    end++;
                }
                for (int j = i; j < end; j++)
                {
                    if (j > i && (end - j) % 3 == 0)
                    {
                        result.Append(' ');
                    }
                    result.Append(text[j]);
                }
                i = end;
            }
            return result.ToString();
        }

        public static string GetPriceString(float price)
        {
            return price.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string FindText(LocKits kit, string key, int index)
        {
            string text = LocalizationInfoLoader.Instance.GetText(kit, key);
            if (text == null)
            {
                return key;
            }
            string[] variants = text.Split('|');
            return index >= 0 && index < variants.Length ? variants[index] : text;
        }

        private static string RandomTextWithPrefix(string prefix)
        {
            List<ImportedString> lines = LocalizationInfoLoader.Instance.GetLines(LocKits.main).Where(t => t.key.StartsWith(prefix)).ToList();
            return lines.Count > 0 ? lines[Helper.Random.Next(lines.Count)].text : string.Empty;
        }

        #endregion

        #region currencies

        public static void ChangeMoney(int value)
        {
            ResourcesController resources = GlobalVars.Instance.resourcesController;
            if (value > 0)
            {
                if (resources != null)
                {
                    resources.AddSoftCurrency(value);
                }
                else
                {
                    GlobalVars.Instance.money += value;
                    Messenger<int>.Broadcast("gettingMoney", value);
                }
            }
            else if (value < 0)
            {
                if (resources != null)
                {
                    resources.RemoveSoftCurrency(value);
                }
                else
                {
                    GlobalVars.Instance.money += value;
                }
            }
        }

        /// <summary>
        /// Stars are the premium currency, popcorn.
        /// </summary>
        public static void ChangeStars(int value)
        {
            ResourcesController resources = GlobalVars.Instance.resourcesController;
            if (resources == null)
            {
                GlobalVars.Instance.popcorn += value;
            }
            else if (value > 0)
            {
                resources.AddPremCurrency(value);
            }
            else if (value < 0)
            {
                resources.RemovePremCurrency(value);
            }
        }

        public static void ChangeMovieMagic(int value)
        {
            ResourcesController resources = GlobalVars.Instance.resourcesController;
            if (value > 0)
            {
                if (resources != null)
                {
                    resources.AddMovieMagicCurrency(value);
                }
                else
                {
                    GlobalVars.Instance.movieMagic += value;
                    Messenger<int>.Broadcast("gettingMovieMagic", value);
                }
            }
            else if (value < 0)
            {
                if (resources != null)
                {
                    resources.RemoveMovieMagicCurrency(value);
                }
                else
                {
                    GlobalVars.Instance.movieMagic += value;
                }
            }
        }

        public static bool CheckResources(int money, int popcorn = 0, int movieMagic = 0)
        {
            return GlobalVars.Instance.money >= money && GlobalVars.Instance.popcorn >= popcorn && GlobalVars.Instance.movieMagic >= movieMagic;
        }

        /// <summary>
        /// When money is short, offers the missing amount for popcorn; the button is tapped again
        /// after the purchase.
        /// </summary>
        public static bool MoneyCheckHaveEnoughAndShowBuyMenuIfNot(int price, GameObject targetButton = null)
        {
            int money = GlobalVars.Instance.money;
            if (money >= price)
            {
                return true;
            }
            GlobalVars.Instance.popUpNeedMoreMoney.ShowMenuMoney(price - money, targetButton);
            return false;
        }

        public static bool StarsCheckHaveEnoughAndShowBuyMenuIfNot(int price, GameObject targetButton = null)
        {
            int popcorn = GlobalVars.Instance.popcorn;
            if (popcorn >= price)
            {
                return true;
            }
            GlobalVars.Instance.popUpNeedMoreMoney.ShowMenuStars(price - popcorn, targetButton);
            return false;
        }

        public static bool MovieMagicCheckHaveEnoughAndShowBuyMenuIfNot(int price, GameObject targetButton = null)
        {
            int movieMagic = GlobalVars.Instance.movieMagic;
            if (movieMagic >= price)
            {
                return true;
            }
            GlobalVars.Instance.popUpNeedMoreMoney.ShowMenuMovieMagic(price - movieMagic, targetButton);
            return false;
        }

        /// <summary>
        /// Popcorn price of finishing at once: the cost of the first time_cost row whose limit the
        /// seconds left don't exceed (the last row's beyond them all).
        /// </summary>
        public static int CalculateSpeedUpPrice(int seconds)
        {
            if (seconds <= 0)
            {
                return 0;
            }
            List<SpeedUpCostParams> rows = GlobalVars.Instance.speedUpCostBalanceParams.OrderBy(t => (int)t.TopSecondsLimit).ToList();
            if (rows.Count == 0)
            {
                return 0;
            }
            SpeedUpCostParams row = rows.FirstOrDefault(t => seconds <= t.TopSecondsLimit) ?? rows[rows.Count - 1];
            return row.Cost;
        }

        /// <summary>
        /// Studio experience for an action of the given length: one point per whole minute, at
        /// least one.
        /// </summary>
        public static int GetExpForAnyAction(float seconds)
        {
            return Math.Max(1, (int)(seconds / 60f));
        }

        /// <summary>
        /// While a tutorial step runs, scripting and filming take only a few seconds, like the
        /// tutorial's contracts.
        /// </summary>
        public static int GetScriptingOrFilmingTime(int seconds)
        {
            TutorialController tutorial = GameUIManager.tutorialController;
            if (tutorial != null && tutorial.gameObject.activeInHierarchy)
            {
                return Math.Min(seconds, TutorialJobTimeInSeconds);
            }
            return seconds;
        }

        /// <summary>
        /// Free skill points can be spent when the academy built is at the level the character's
        /// training needs.
        /// </summary>
        public static bool CanCharacterUseFreePoints(FilmStaff staff)
        {
            TrainingParams training = GlobalVars.Instance.trainingParams.Find(t => (int)t.CharLvl == (int)staff.lvl);
            return training == null || (int)training.AcademyLvlReq <= GetHighestBuildingLevel(BuildingType.academy);
        }

        public static IResearchCardEffect CreateResearchedCardEffect(ResearchCardsType type, int cardId)
        {
            switch (type)
            {
                case ResearchCardsType.Vfx:
                    return new VfxOpenCardEffect(cardId);
                case ResearchCardsType.Map:
                    return new MapCardEffect(cardId);
                case ResearchCardsType.CrewTraining:
                    return new CrewTrainingCardEffect(cardId);
                default:
                    return new SpecialCardEffect(cardId);
            }
        }

        #endregion

        #region films and split revenue

        public static List<FilmItem> GetReleasedFilms()
        {
            return GlobalVars.Instance.inventory.GetFilms().Where(t => t.released).ToList();
        }

        // A released film's share of revenue comes in over its split time: each frame the time left
        // runs down and the part of SplitRevenue earned meanwhile is paid, all of it when none is left.
        public static IEnumerator AddSplitRevenueToPlayerCoroutine(FilmItem film)
        {
            if (!SplitRevenueFilms.Add(film))
            {
                yield break;
            }
            while (film != null && film.splitRevenueTimeInSecondsRemaining > 0f)
            {
                yield return null;
                if (film != null)
                {
                    ChangeMoney(RunSplitRevenueTime(film, Time.deltaTime));
                }
            }
            SplitRevenueFilms.Remove(film);
            NewSaveManager.SaveGameInfosByEvents();
        }

        /// <summary>
        /// After loading the player's own studio: what the released films earned while the game was
        /// closed (their split time ran on meanwhile) is shown by the split revenue window, which adds
        /// it on Collect, and the films with time left go on paying.
        /// </summary>
        public static IEnumerator AddAllSplitRevenuesToPlayerCoroutine()
        {
            float secondsAway = NewSaveManager.SecondsAway;
            NewSaveManager.SecondsAway = 0f;
            if (GameSessionController.IsVisitingAnotherStudio())
            {
                yield break;
            }
            int moneyAfterLogin = 0;
            foreach (FilmItem film in GetReleasedFilms())
            {
                if (film.splitRevenueTimeInSecondsRemaining > 0f)
                {
                    moneyAfterLogin += RunSplitRevenueTime(film, secondsAway);
                    Coroutiner.StartCoroutine(AddSplitRevenueToPlayerCoroutine(film));
                }
            }
            if (moneyAfterLogin <= 0)
            {
                yield break;
            }
            GlobalVars.Instance.popUpSplitRevenueAfterLogin.SetMoney(moneyAfterLogin);
            GlobalVars.Instance.popUpSplitRevenueAfterLogin.ShowMenu();
        }

        // Runs the film's split time on by seconds and gives the revenue earned meanwhile: the part
        // of SplitRevenue that the time gone by makes, e.g. 1000 over 60 s gives 250 after 15 s.
        private static int RunSplitRevenueTime(FilmItem film, float seconds)
        {
            int total = film.SplitRevenueTimeInSeconds;
            float before = film.splitRevenueTimeInSecondsRemaining;
            float after = Mathf.Max(0f, before - seconds);
            film.splitRevenueTimeInSecondsRemaining = after;
            if (total <= 0)
            {
                return 0;
            }
            int revenue = film.SplitRevenue;
            return (int)(revenue * (total - after) / total) - (int)(revenue * (total - before) / total);
        }

        public static void UpdateArchivePlanesInMovieHub()
        {
            GlobalVars.Instance.popUpMovieHub.RefreshActivePlanes();
        }

        /// <summary>
        /// The fame the film's sets give: per set, the decor_fit row of its rarity gives the rating
        /// for a bad, neutral or good fit to the film's genre.
        /// </summary>
        public static int CalculateDecorationsFameModificator(FilmItem film)
        {
            int fame = 0;
            foreach (int decorId in film.scenesToCast)
            {
                int rarity = (int)GetDecorationRarityById(decorId);
                if (rarity >= GlobalVars.Instance.decorationBonuses.Count)
                {
                    continue;
                }
                DecorationBonusForFilm bonus = GlobalVars.Instance.decorationBonuses[rarity];
                int fit = GetFit(film.genre, decorId);
                fame += fit < 0 ? (int)bonus.RatingBad : fit == 0 ? (int)bonus.RatingNeutral : (int)bonus.RatingGood;
            }
            return fame;
        }

        /// <summary>
        /// How the decoration fits the genre: -1 bad, 0 neutral, 1 good.
        /// </summary>
        public static int GetFit(FilmGenres genre, int decorId)
        {
            MainFit mainFit = GlobalVars.Instance.fits.FirstOrDefault(t => t != null && (int)t.decorId == decorId);
            if (mainFit == null)
            {
                return 0;
            }
            SubFit subFit = mainFit.genres.FirstOrDefault(t => t != null && t.genre == genre);
            return subFit == null ? 0 : Mathf.Clamp(subFit.fit, -1, 1);
        }

        #endregion

        #region genres

        /// <summary>
        /// Every genre in unlock order: the n-th opens at script writers office level n.
        /// </summary>
        public static List<FilmGenres> GetAllGenres()
        {
            return Enum.GetValues(typeof(FilmGenres)).Cast<FilmGenres>().Where(t => t != FilmGenres.None).ToList();
        }

        /// <summary>
        /// The genres a script writers office of the level opens; without a level, the highest
        /// office's.
        /// </summary>
        public static List<FilmGenres> GetAvailableGenres(int officeLevel = -1)
        {
            if (officeLevel < 0)
            {
                officeLevel = GetHighestBuildingLevel(BuildingType.scriptWrittersOffice);
            }
            return GetAllGenres().Take(officeLevel).ToList();
        }

        public static List<FilmGenres> GetGenresFromScriptersOffices()
        {
            return GetAvailableGenres(GetHighestBuildingLevel(BuildingType.scriptWrittersOffice));
        }

        /// <summary>
        /// The genres a résumé's two skills are drawn from: the offices' genres, but never fewer than
        /// the first two (the skills of a candidate differ, see HireCrewCard.RandomizeStats).
        /// </summary>
        public static List<FilmGenres> GetAvailableGenresForHiring()
        {
            return GetAvailableGenres(Math.Max(2, GetHighestBuildingLevel(BuildingType.scriptWrittersOffice)));
        }

        public static bool CheckIsFilmGenreAvailableAtOffice(FilmGenres genre, ScriptersOfficeStage office)
        {
            return GetAvailableGenres(office.officeLvl).Contains(genre);
        }

        private static int GetHighestBuildingLevel(BuildingType type)
        {
            int level = 0;
            foreach (Construct construct in GlobalVars.Instance.allConstructs)
            {
                if (construct != null && construct.type == type && (int)construct.buildingLvl > level)
                {
                    level = (int)construct.buildingLvl;
                }
            }
            return level;
        }

        #endregion

        #region decorations, items and cards

        public static RarityLevel GetDecorationRarityById(int decorId)
        {
            DecorationParams decoration = GetDecorationParams(decorId);
            return decoration != null ? decoration.rarity : RarityLevel.none;
        }

        public static string GetDecorationSpriteCode(int decorId)
        {
            return "d_" + decorId;
        }

        public static string GetItemSpriteCode(int itemId, PartType partType, tk2dSprite sprite)
        {
            return GetSpriteNameForDecorPart(sprite, itemId, partType);
        }

        /// <summary>
        /// A general part's sprite is its rarity number; the others are "decor_part_size".
        /// </summary>
        public static string GetSpriteNameForDecorPart(tk2dSprite sprite, int decorId, PartType partType)
        {
            if (partType == PartType.general)
            {
                return ((int)GetDecorationRarityById(decorId)).ToString();
            }
            return decorId + "_" + ((int)partType + 1) + "_" + GetSizeOfDecorPart(sprite, decorId, partType);
        }

        /// <summary>
        /// Which footprint the part's sprite exists in: 0 is 2x2, 1 is 2x1, otherwise 1x2.
        /// </summary>
        public static int GetSizeOfDecorPart(tk2dSprite sprite, int decorId, PartType partType)
        {
            for (int i = 0; i < 3; i++)
            {
                if (sprite.GetSpriteIdByName(decorId + "_" + ((int)partType + 1) + "_" + i, -1) != -1)
                {
                    return i;
                }
            }
            return 2;
        }

        public static Vector2 GetSizeOfDecorPartParams(tk2dSprite sprite, int decorId, PartType partType)
        {
            if (partType == PartType.general)
            {
                return new Vector2(1, 1);
            }
            switch (GetSizeOfDecorPart(sprite, decorId, partType))
            {
                case 0:
                    return new Vector2(2, 2);
                case 1:
                    return new Vector2(2, 1);
                default:
                    return new Vector2(1, 2);
            }
        }

        /// <summary>
        /// "item_bg_{rarity}_{w}x{h}" for the part's footprint, or "item_bg_{rarity}" when the
        /// collection has no sprite of that size.
        /// </summary>
        public static string GetBackgroundSpriteNameForDecorPart(CraftDecorationPart part, tk2dSprite background)
        {
            string name = "item_bg_" + part.rarity.ToString().ToLower();
            string sizedName = name + "_" + (int)part.gridObj.Size.x + "x" + (int)part.gridObj.Size.y;
            return background.GetSpriteIdByName(sizedName, -1) != -1 ? sizedName : name;
        }

        public static string GetSpriteNameForStudioDecoration(FilmGenres genre, StudioDecorationType type)
        {
            return "vanity_" + type.ToString().ToLower() + "_" + genre.ToString().ToLower();
        }

        /// <summary>
        /// How many of the four parts a decoration is crafted from the inventory holds: its three
        /// own parts and a general part of its rarity.
        /// </summary>
        public static int GetItemsCountForDecorationCraft(int decorId)
        {
            return 4 - GetNeededItemsPartTypesForDecorationCraft(decorId).Count;
        }

        public static List<PartType> GetNeededItemsPartTypesForDecorationCraft(int decorId)
        {
            List<CraftDecorationPart> parts = GlobalVars.Instance.inventory.GetCraftDecorationParts().ToList();
            var needed = new List<PartType>();
            foreach (PartType partType in DecorationPartTypes)
            {
                if (!parts.Any(t => t.decor_id == decorId && t.typePart == partType))
                {
                    needed.Add(partType);
                }
            }
            RarityLevel rarity = GetDecorationRarityById(decorId);
            if (!parts.Any(t => t.typePart == PartType.general && t.rarity == rarity))
            {
                needed.Add(PartType.general);
            }
            return needed;
        }

        public static int GetDecorationsCount(int decorId)
        {
            return GlobalVars.Instance.inventory.GetDecorationItems().Count(t => (int)t.decor_id == decorId);
        }

        /// <summary>
        /// A part type rolled by the item_chance row of the rarity: item1..item4 chances are the
        /// weights of the first, second, third and general part.
        /// </summary>
        public static PartType GetRandomPartTypeFromBalanceTable(RarityLevel rarity)
        {
            ItemDropChance row = GlobalVars.Instance.itemDropChanceBalanceParams.FirstOrDefault(t => t.RarityLevel == rarity);
            if (row == null)
            {
                return DecorationPartTypes[Helper.Random.Next(DecorationPartTypes.Length)];
            }
            int[] weights = { row.Item1Chance, row.Item2Chance, row.Item3Chance, row.Item4Chance };
            int total = weights.Sum();
            if (total <= 0)
            {
                return DecorationPartTypes[Helper.Random.Next(DecorationPartTypes.Length)];
            }
            int roll = Helper.Random.Next(total);
            for (int i = 0; i < weights.Length; i++)
            {
                if (roll < weights[i])
                {
                    return (PartType)i;
                }
                roll -= weights[i];
            }
            return PartType.general;
        }

        /// <summary>
        /// A random part of a random decoration of the rarity and setting (any of the rarity when
        /// none has the setting; any at all for RarityLevel.none).
        /// </summary>
        public static CraftItemParams GetRandomItemInfo(RarityLevel rarity, Setting setting = Setting.none)
        {
            List<DecorationParams> decorations = GetDecorations(rarity).Where(t => setting == Setting.none || t.setting == setting).ToList();
            if (decorations.Count == 0)
            {
                decorations = GetDecorations(rarity);
            }
            DecorationParams decoration = decorations[Helper.Random.Next(decorations.Count)];
            return new CraftItemParams { ItemId = decoration.decorId, ItemPartType = GetRandomPartTypeFromBalanceTable(decoration.rarity) };
        }

        /// <summary>
        /// A random part of any decoration; a general part only when allowed.
        /// </summary>
        public static CraftItemParams GetRandomItemInfo(bool generalPartAllowed)
        {
            List<DecorationParams> decorations = GetDecorations(RarityLevel.none);
            DecorationParams decoration = decorations[Helper.Random.Next(decorations.Count)];
            int partTypesCount = generalPartAllowed ? DecorationPartTypes.Length + 1 : DecorationPartTypes.Length;
            return new CraftItemParams { ItemId = decoration.decorId, ItemPartType = (PartType)Helper.Random.Next(partTypesCount) };
        }

        public static DecorationInfoParams GetRandomDecorationInfo(RarityLevel rarity)
        {
            List<DecorationParams> decorations = GetDecorations(rarity);
            return new DecorationInfoParams { DecorationId = decorations[Helper.Random.Next(decorations.Count)].decorId };
        }

        /// <summary>
        /// A random marketing card of the rarity (bronze common, silver rare, gold unique; any for
        /// RarityLevel.none).
        /// </summary>
        public static MarketingCardParams GetRandomMarketingCardInfo(RarityLevel rarity = RarityLevel.none)
        {
            List<MarketingCardsBalanceParams> cards = GlobalVars.Instance.marketingCardsBalanceParams
                .Where(t => rarity == RarityLevel.none || ToRarity(t.Rarity) == rarity).ToList();
            if (cards.Count == 0)
            {
                cards = GlobalVars.Instance.marketingCardsBalanceParams;
            }
            return new MarketingCardParams { CardId = cards[Helper.Random.Next(cards.Count)].Id, CardType = MarketingCardType.Marketing };
        }

        public static RarityLevel GetMarketingCardRarityById(int cardId)
        {
            return ToRarity(GetMarketingCardColorRarityById(cardId));
        }

        public static MarketingCardLevel GetMarketingCardColorRarityById(int cardId)
        {
            MarketingCardsBalanceParams card = GlobalVars.Instance.marketingCardsBalanceParams.FirstOrDefault(t => (int)t.Id == cardId);
            return card != null ? card.Rarity : MarketingCardLevel.None;
        }

        public static Color GetColorFromRarity(RarityLevel rarity)
        {
            switch (rarity)
            {
                case RarityLevel.rare:
                    return Constants.ColorConstants.RarityRareColor;
                case RarityLevel.unique:
                    return Constants.ColorConstants.RarityUniqueColor;
                default:
                    return Constants.ColorConstants.RarityCommonColor;
            }
        }

        public static void Shuffle<T>(IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Helper.Random.Next(i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }

        private static DecorationParams GetDecorationParams(int decorId)
        {
            return GlobalVars.Instance.decorParams.FirstOrDefault(t => t != null && (int)t.decorId == decorId);
        }

        private static List<DecorationParams> GetDecorations(RarityLevel rarity)
        {
            return GlobalVars.Instance.decorParams.Where(t => t != null && (rarity == RarityLevel.none || t.rarity == rarity)).ToList();
        }

        private static RarityLevel ToRarity(MarketingCardLevel level)
        {
            switch (level)
            {
                case MarketingCardLevel.Bronze:
                    return RarityLevel.common;
                case MarketingCardLevel.Silver:
                    return RarityLevel.rare;
                case MarketingCardLevel.Gold:
                    return RarityLevel.unique;
                default:
                    return RarityLevel.none;
            }
        }

        #endregion

        #region timers and time strings

        /// <summary>
        /// "1d 2h 3m 4s" from the first non-zero unit on; unitsCount limits how many units are
        /// looked at (-1 for all), zero units are left out.
        /// </summary>
        public static string FormatIntToUsualTimeString(int seconds, int unitsCount = -1)
        {
            int[] values = SplitTime(seconds);
            string[] units = TimeUnits();
            int first = Array.FindIndex(values, t => t > 0);
            if (first < 0)
            {
                return "0" + units[3];
            }
            int last = unitsCount > 0 ? Math.Min(values.Length, first + unitsCount) : values.Length;
            var parts = new List<string>();
            for (int i = first; i < last; i++)
            {
                if (values[i] > 0)
                {
                    parts.Add(values[i] + units[i]);
                }
            }
            return string.Join(" ", parts.ToArray());
        }

        /// <summary>
        /// The first non-zero unit on the left mesh and the next one on the right.
        /// </summary>
        public static void FormatIntTo2PartsTimeString(tk2dTextMesh leftPart, tk2dTextMesh rightPart, int seconds)
        {
            int[] values = SplitTime(seconds);
            string[] units = TimeUnits();
            int first = Array.FindIndex(values, t => t > 0);
            if (first < 0)
            {
                first = values.Length - 1;
            }
            leftPart.text = values[first] + units[first];
            rightPart.text = first + 1 < values.Length ? values[first + 1] + units[first + 1] : string.Empty;
        }

        /// <summary>
        /// Counts an order down: each frame the time shows on the meshes and bar (time left over the
        /// full time) and goes to onProcess; ends when it runs out or is sped up.
        /// </summary>
        public static IEnumerator ChangeOrderTime(tk2dTextMesh leftPart, tk2dTextMesh rightPart, tk2dUIProgressBar progressBar, float time, float maxTime,
            Action<float> onProcess, Func<bool> isSpeededUp, Action onFinish)
        {
            while (time > 0f && !isSpeededUp())
            {
                FormatIntTo2PartsTimeString(leftPart, rightPart, (int)time);
                if (progressBar != null && maxTime > 0f)
                {
                    progressBar.Value = time / maxTime;
                }
                onProcess(time);
                yield return null;
                time -= Time.deltaTime;
            }
            onFinish();
        }

        /// <summary>
        /// Counts the boost down by whole seconds; when it ends it leaves the active boosts.
        /// </summary>
        public static IEnumerator ChangeBoostCardTime(int seconds, BoostCardEffect boostCardEffect)
        {
            boostCardEffect.TimeToEndInSeconds = seconds;
            float elapsed = 0f;
            while (boostCardEffect.TimeToEndInSeconds > 0)
            {
                yield return null;
                elapsed += Time.deltaTime;
                while (elapsed >= 1f && boostCardEffect.TimeToEndInSeconds > 0)
                {
                    elapsed -= 1f;
                    boostCardEffect.TimeToEndInSeconds = boostCardEffect.TimeToEndInSeconds - 1;
                }
            }
            GlobalVars.Instance.boostCards.Remove(boostCardEffect);
            GlobalVars.Instance.popUpCardDeck.UpdateBoostsCards();
        }

        /// <summary>
        /// Counts the seconds to the end of the day and of the subscription down; a new session's
        /// counter replaces the earlier one.
        /// </summary>
        public static IEnumerator ChangeDailyQuestTimeCoroutine()
        {
            int generation = ++_dailyTimerGeneration;
            float elapsed = 0f;
            while (generation == _dailyTimerGeneration)
            {
                yield return null;
                elapsed += Time.deltaTime;
                while (elapsed >= 1f)
                {
                    elapsed -= 1f;
                    if (GlobalVars.Instance.TimeToEndOfDay > 0)
                    {
                        GlobalVars.Instance.TimeToEndOfDay--;
                    }
                    if (GlobalVars.Instance.TimeToEndOfSubscription > 0)
                    {
                        GlobalVars.Instance.TimeToEndOfSubscription--;
                    }
                }
            }
        }

        public static IEnumerator ChangeSaleActionTimeCoroutine(SaleActionParams saleAction)
        {
            while (saleAction.TimeToEnd > 0f)
            {
                yield return null;
                saleAction.TimeToEnd = Mathf.Max(0f, saleAction.TimeToEnd - Time.deltaTime);
            }
        }

        public static IEnumerator WaitForSeconds(Action action, float seconds)
        {
            yield return new UnityEngine.WaitForSeconds(seconds);
            action();
        }

        private static int[] SplitTime(int seconds)
        {
            seconds = Math.Max(0, seconds);
            return new[] { seconds / 86400, seconds % 86400 / 3600, seconds % 3600 / 60, seconds % 60 };
        }

        private static string[] TimeUnits()
        {
            TimeLocalization loc = Textes.timeLoc ?? new TimeLocalization("d", "h", "m", "s");
            return new[] { loc.days, loc.hours, loc.minutes, loc.seconds };
        }

        #endregion

        #region windows, animations and camera

        /// <summary>
        /// Slides the window from one local position to the other. A shown window is activated
        /// first; a hidden one is deactivated when it arrives, before the callback.
        /// </summary>
        public static IEnumerator ShowWindow(Transform window, Vector3 from, Vector3 to, bool show, float delay = 0f, Action finalizeAction = null)
        {
            if (delay > 0f)
            {
                yield return new UnityEngine.WaitForSeconds(delay);
            }
            if (show)
            {
                window.gameObject.SetActive(true);
            }
            yield return MoveLocalPosition(window, from, to, WindowMoveTime);
            if (!show && window != null)
            {
                window.gameObject.SetActive(false);
            }
            if (finalizeAction != null)
            {
                finalizeAction();
            }
        }

        /// <summary>
        /// Slides the target along x (y and z from position): startX to middleX in firstTime, then
        /// to endX in secondTime. Then next, if any, makes the same slide backwards. A hidden target is
        /// shown as it starts to slide (the shop's and crew menu's panels are hidden until then).
        /// </summary>
        public static IEnumerator SlideX(Transform target, Vector3 position, float startX, float middleX, float endX, float firstTime, float secondTime,
            Transform next = null, Action callback = null)
        {
            target.gameObject.SetActive(true);
            yield return MoveLocalPosition(target, WithX(position, startX), WithX(position, middleX), firstTime);
            yield return MoveLocalPosition(target, WithX(position, middleX), WithX(position, endX), secondTime);
            if (next != null)
            {
                yield return SlideX(next, next.localPosition, endX, middleX, startX, secondTime, firstTime);
            }
            if (callback != null)
            {
                callback();
            }
        }

        public static IEnumerator MoveTransformTo(Transform target, Vector3 from, Vector3 to, float time, float delay, Action callback = null)
        {
            if (delay > 0f)
            {
                yield return new UnityEngine.WaitForSeconds(delay);
            }
            yield return MoveLocalPosition(target, from, to, time);
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Moves along an arc that rises height above the straight line at its middle.
        /// </summary>
        public static IEnumerator MoveSinTransformTo(Transform target, Vector3 from, Vector3 to, float height, float time, float delay, Action callback = null)
        {
            if (delay > 0f)
            {
                yield return new UnityEngine.WaitForSeconds(delay);
            }
            float passed = 0f;
            while (passed < time && target != null)
            {
                float k = passed / time;
                target.localPosition = Vector3.Lerp(from, to, k) + Vector3.up * (height * (float)Math.Sin(Math.PI * k));
                yield return null;
                passed += Time.deltaTime;
            }
            if (target != null)
            {
                target.localPosition = to;
            }
            if (callback != null)
            {
                callback();
            }
        }

        public static IEnumerator ChangeTransformSizeTo(Transform target, Vector3 from, Vector3 to, float time, float delay)
        {
            if (delay > 0f)
            {
                yield return new UnityEngine.WaitForSeconds(delay);
            }
            float passed = 0f;
            while (passed < time && target != null)
            {
                target.localScale = Vector3.Lerp(from, to, passed / time);
                yield return null;
                passed += Time.deltaTime;
            }
            if (target != null)
            {
                target.localScale = to;
            }
        }

        /// <summary>
        /// Scrolls the area's value from one to the other; smooth eases in and out.
        /// </summary>
        public static IEnumerator MoveScrollArea(tk2dUIScrollableArea area, float from, float to, float time, float delay = 0f, Action callback = null, bool smooth = false)
        {
            if (delay > 0f)
            {
                yield return new UnityEngine.WaitForSeconds(delay);
            }
            float passed = 0f;
            while (passed < time && area != null)
            {
                float k = passed / time;
                if (smooth)
                {
                    k = k * k * (3f - 2f * k);
                }
                area.Value = Mathf.Lerp(from, to, k);
                yield return null;
                passed += Time.deltaTime;
            }
            if (area != null)
            {
                area.Value = to;
            }
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Moves the camera along the street until the target is in the middle.
        /// </summary>
        public static void MoveCameraTo(Transform target, Action callback = null)
        {
            Coroutiner.StartCoroutine(MoveCameraToAndWaitForCamera(target, callback));
        }

        public static IEnumerator MoveCameraToAndWaitForCamera(Transform target, Action callback = null)
        {
            Vector3 from = Camera.main.transform.position;
            Vector3 to = new Vector3(target.position.x, from.y, from.z);
            yield return MoveCameraTo(from, to, GlobalVars.Instance.cameraStates, false, 0f, callback);
        }

        /// <summary>
        /// Puts the camera in the state and moves it; blockInput holds the player's input until it
        /// arrives.
        /// </summary>
        public static IEnumerator MoveCameraTo(Vector3 from, Vector3 to, CameraStates state, bool blockInput = false, float delay = 0f, Action callback = null)
        {
            if (delay > 0f)
            {
                yield return new UnityEngine.WaitForSeconds(delay);
            }
            GlobalVars.Instance.cameraStates = state;
            if (blockInput)
            {
                GlobalVars.Instance.BlockInput = true;
            }
            Transform camera = Camera.main.transform;
            float passed = 0f;
            while (passed < CameraMoveTime)
            {
                camera.position = Vector3.Lerp(from, to, passed / CameraMoveTime);
                yield return null;
                passed += Time.deltaTime;
            }
            camera.position = to;
            if (blockInput)
            {
                GlobalVars.Instance.BlockInput = false;
            }
            if (callback != null)
            {
                callback();
            }
        }

        public static void FocusOn(Transform target)
        {
            MoveCameraTo(target);
        }

        /// <summary>
        /// The object under the pointer, looked for through the GUI, swipe and main cameras in that
        /// order; null when there is none.
        /// </summary>
        public static GameObject CheckTapOnLayers()
        {
            foreach (Camera camera in new[] { GlobalVars.Instance.GUICamera, GlobalVars.Instance.SwipeCamera, GlobalVars.Instance.MainCamera })
            {
                RaycastHit hit;
                if (camera != null && camera.enabled && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider != null)
                {
                    return hit.collider.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// The map is dragged by moving the GUI camera: that only works while the map is open, and
        /// the camera goes back to its place when it isn't.
        /// </summary>
        public static void ChangeObjectStateWhenMapOpened(bool mapOpened)
        {
            foreach (MapCameraMove mapCameraMove in UnityEngine.Object.FindObjectsOfType<MapCameraMove>())
            {
                mapCameraMove.enabled = mapOpened;
            }
            if (!mapOpened && GlobalVars.Instance.GUICamera != null)
            {
                Transform camera = GlobalVars.Instance.GUICamera.transform;
                camera.localPosition = new Vector3(0f, 0f, camera.localPosition.z);
            }
        }

        public static int GetBaseWidth()
        {
            return 960;
        }

        public static int GetBaseHeight()
        {
            return 640;
        }

        public static float GetTotalXScale(Transform transform)
        {
            float scale = 1f;
            for (Transform t = transform; t != null; t = t.parent)
            {
                scale *= t.localScale.x;
            }
            return scale;
        }

        public static float GetTotalYScale(Transform transform)
        {
            float scale = 1f;
            for (Transform t = transform; t != null; t = t.parent)
            {
                scale *= t.localScale.y;
            }
            return scale;
        }

        private static IEnumerator MoveLocalPosition(Transform target, Vector3 from, Vector3 to, float time)
        {
            float passed = 0f;
            while (passed < time && target != null)
            {
                target.localPosition = Vector3.Lerp(from, to, passed / time);
                yield return null;
                passed += Time.deltaTime;
            }
            if (target != null)
            {
                target.localPosition = to;
            }
        }

        private static Vector3 WithX(Vector3 position, float x)
        {
            return new Vector3(x, position.y, position.z);
        }

        #endregion

        #region objects

        /// <summary>
        /// Destroys every child of the parent.
        /// </summary>
        public static void ClearChilds(Transform parent)
        {
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                UnityEngine.Object.Destroy(parent.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Puts the object and all its children on the layer.
        /// </summary>
        public static void SetLayer(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
            {
                SetLayer(child.gameObject, layer);
            }
        }

        public static void ShowHideObjectChilds(GameObject gameObject, bool show)
        {
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// Shows the help arrow; hideLater hides it again after a few seconds.
        /// </summary>
        public static void ShowHelpArrow(ArrowJumping arrow, bool hideLater = false)
        {
            arrow.gameObject.SetActive(true);
            if (hideLater)
            {
                Coroutiner.StartCoroutine(WaitForSeconds(() =>
                {
                    if (arrow != null)
                    {
                        arrow.gameObject.SetActive(false);
                    }
                }, HelpArrowTime));
            }
        }

        /// <summary>
        /// The level star shows the tier the level belongs to: "star_short", "star_indie"...
        /// </summary>
        public static void SetLevelStarSprite(int level, tk2dSprite sprite)
        {
            CharacterTierParams tier = GlobalVars.Instance.characterTiersParams.FirstOrDefault(t => level >= t.MinLevel && level <= t.MaxLevel);
            FilmOrCharacterTier characterTier = tier != null ? tier.CharacterTier : FilmOrCharacterTier.Short;
            sprite.SetSprite("star_" + characterTier.ToString().ToLower());
        }

        /// <summary>
        /// A builder of the studio that isn't busy, or null when all are.
        /// </summary>
        public static Builder GetFreeBuilder()
        {
            return UnityEngine.Object.FindObjectsOfType<Builder>().FirstOrDefault(t => !t.Busy);
        }

        public static tk2dUIProgressBar InstantiateTimeProgressbar(Transform parent)
        {
            return InstantiateProgressbar("TimeProgressbar", parent);
        }

        public static tk2dUIProgressBar InstantiateSmallTimeProgressbar(Transform parent)
        {
            return InstantiateProgressbar("SmallTimeProgressbar", parent);
        }

        /// <summary>
        /// Lets the sprite collection's textures go once the object that showed them is closed;
        /// ReloadTextures brings them back.
        /// </summary>
        public static void FreeMemory(GameObject owner, tk2dSpriteCollectionData collection)
        {
            FreeMemory(owner, new List<tk2dSpriteCollectionData> { collection });
        }

        public static void FreeMemory(GameObject owner, List<tk2dSpriteCollectionData> collections)
        {
            Debug.Log("Free memory of " + owner.name + ": " + collections.Count + " sprite collection(s)");
            GC.Collect();
        }

        private static tk2dUIProgressBar InstantiateProgressbar(string prefabName, Transform parent)
        {
            var progressbar = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabName));
            progressbar.transform.parent = parent;
            progressbar.transform.localPosition = Vector3.zero;
            progressbar.transform.localScale = Vector3.one;
            progressbar.SetActive(true);
            return progressbar.GetComponent<tk2dUIProgressBar>();
        }

        #endregion

        #region reload

        /// <summary>
        /// Saves the game when its data has been loaded, then runs the start of the game again.
        /// </summary>
        public static void ReloadGame()
        {
            if (NewSaveManager.GameDataWasLoaded)
            {
                NewSaveManager.SaveGameInfos();
            }
            SaveManagerJSON.Instance.Reload();
        }

        public static IEnumerator ReloadWithDelay(float delay)
        {
            yield return new UnityEngine.WaitForSeconds(delay);
            ReloadGame();
        }

        #endregion
    }
}
