// Data format: the bundle at ShortServerUrl + "/assets/localization/v{version}/localizationassetbundle"
// holds one text file per kit (LocKits: main, tutorial, decorations, quests, sales) and language, named
// "{kit}_{Language}.txt", e.g. main_English.txt (Language as in PlayerPrefs "localizationLanguage":
// English or Russian; a kit missing in that language is taken from English). One text per line: the
// key, a tab, the text. In a text "\n" stands for a line break and "|" separates the variants that
// FindTextInLocKit(key, index) picks by index. Empty lines are skipped. Some texts are found by key
// prefix: quests "qdialog_qid{id}_" (a quest's dialog; its lines "qdialog_qid{id}_pnumber{n}_charid{c}...");
// main "cinema_audience_{start|good|bad|neutral}_..." and "cinema_costume_{costume name}_{category}_..."
// (a random one is shown), "movie_name_first_..." and "movie_name_second_..." (the words of random film
// names). Main "time_days", "time_hours", "time_minutes", "time_seconds" are the time unit suffixes.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Game.scripts.GameInitialization
{
    /// <summary>
    /// Singleton that downloads the localization bundle for a version and keeps the texts of every
    /// kit for the chosen language.
    /// </summary>
    public class LocalizationInfoLoader
    {
        private const string BundleUrlTemplate = "/assets/localization/v{0}/localizationassetbundle";
        private const string LanguageKey = "localizationLanguage";
        private const string DefaultLanguage = "English";
        private static readonly string[] Languages = { "English", "Russian" };

        public static LocalizationInfoLoader Instance { get; private set; }

        public bool LocalizationInfoLoaded { get; private set; }

        // Language -> kit index -> lines in file order.
        private readonly Dictionary<string, List<ImportedString>[]> _linesByLanguage = new Dictionary<string, List<ImportedString>[]>();
        private readonly List<ImportedString>[] _lines = new List<ImportedString>[KitsCount];
        private readonly Dictionary<string, string>[] _texts = new Dictionary<string, string>[KitsCount];

        private static int KitsCount
        {
            get { return System.Enum.GetValues(typeof(LocKits)).Length; }
        }

        static LocalizationInfoLoader()
        {
            Instance = new LocalizationInfoLoader();
        }

        private LocalizationInfoLoader()
        {
            LocalizationInfoLoaded = false;
            for (int i = 0; i < KitsCount; i++)
            {
                _lines[i] = new List<ImportedString>();
                _texts[i] = new Dictionary<string, string>();
            }
        }

        public void InitializeLocalizationsFromBundleVersion(int bundleVersion)
        {
            Coroutiner.StartCoroutine(LoadLocalizationsFromBundle(bundleVersion));
        }

        /// <summary>
        /// Switches every kit to the language and tells the text labels to refresh.
        /// </summary>
        public void LanguageWasChanged(string language)
        {
            ApplyLanguage(language);
            Messenger.Broadcast(Constants.TextCommandConstants.RefreshGetTextFromFile);
        }

        /// <summary>
        /// The text of the key, or null when the kit has no such key.
        /// </summary>
        public string GetText(LocKits kit, string key)
        {
            string text;
            return key != null && _texts[(int)kit].TryGetValue(key, out text) ? text : null;
        }

        public List<ImportedString> GetLines(LocKits kit)
        {
            return _lines[(int)kit];
        }

        private IEnumerator LoadLocalizationsFromBundle(int bundleVersion)
        {
            string bundleUrl = SettingsManager.Instance.ShortServerUrl + string.Format(BundleUrlTemplate, bundleVersion);
            using (WWW www = WWW.LoadFromCacheOrDownload(bundleUrl, bundleVersion))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("LoadLocalizationsFromBundle error: " + www.error);
                    GlobalVars.Instance.popUpSystemMessages.Show(true);
                    yield break;
                }

                AssetBundle assetBundle = www.assetBundle;
                _linesByLanguage.Clear();
                foreach (string language in Languages)
                {
                    var kits = new List<ImportedString>[KitsCount];
                    for (int i = 0; i < KitsCount; i++)
                    {
                        TextAsset asset = Utils.GetTextAssetByName(assetBundle, ((LocKits)i) + "_" + language + ".txt");
                        kits[i] = asset != null ? ParseLines(asset.text) : null;
                    }
                    _linesByLanguage[language] = kits;
                }
                assetBundle.Unload(true);

                ApplyLanguage(PlayerPrefs.GetString(LanguageKey, DefaultLanguage));
                LocalizationInfoLoaded = true;
                Messenger.Broadcast(Constants.TextCommandConstants.RefreshGetTextFromFile);
            }
        }

        private static List<ImportedString> ParseLines(string fileText)
        {
            var lines = new List<ImportedString>();
            foreach (string line in fileText.Replace("\r", string.Empty).Split('\n'))
            {
                int tab = line.IndexOf('\t');
                if (tab <= 0)
                {
                    continue;
                }
                lines.Add(new ImportedString(line.Substring(0, tab), line.Substring(tab + 1).Replace("\\n", "\n")));
            }
            return lines;
        }

        private void ApplyLanguage(string language)
        {
            List<ImportedString>[] kits;
            List<ImportedString>[] defaultKits;
            _linesByLanguage.TryGetValue(language ?? DefaultLanguage, out kits);
            _linesByLanguage.TryGetValue(DefaultLanguage, out defaultKits);
            for (int i = 0; i < KitsCount; i++)
            {
                List<ImportedString> lines = kits != null && kits[i] != null ? kits[i]
                    : defaultKits != null && defaultKits[i] != null ? defaultKits[i] : new List<ImportedString>();
                _lines[i] = lines;
                _texts[i] = new Dictionary<string, string>();
                foreach (ImportedString line in lines)
                {
                    _texts[i][line.key] = line.text;
                }
            }

            Textes.mi_ui_lines = _lines[(int)LocKits.main].ToArray();
            Textes.quests_lines = _lines[(int)LocKits.quests].ToArray();
            Textes.tutorialLocalization = _lines[(int)LocKits.tutorial];
            Textes.decorationsLocalization = _lines[(int)LocKits.decorations];
            Textes.salesLocalization = _lines[(int)LocKits.sales];
            Textes.firstWordFilmName = TextsWithPrefix(LocKits.main, "movie_name_first_");
            Textes.secondWordFilmName = TextsWithPrefix(LocKits.main, "movie_name_second_");
            Textes.namesMale = TextsWithPrefix(LocKits.main, "name_male_");
            Textes.namesFemale = TextsWithPrefix(LocKits.main, "name_female_");
            Textes.lastNames = TextsWithPrefix(LocKits.main, "name_last_");
            Textes.timeLoc = new TimeLocalization(
                GetText(LocKits.main, "time_days") ?? "d",
                GetText(LocKits.main, "time_hours") ?? "h",
                GetText(LocKits.main, "time_minutes") ?? "m",
                GetText(LocKits.main, "time_seconds") ?? "s");
        }

        private List<string> TextsWithPrefix(LocKits kit, string prefix)
        {
            return _lines[(int)kit].Where(t => t.key.StartsWith(prefix)).Select(t => t.text).ToList();
        }
    }
}
