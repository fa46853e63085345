// Data format: the bundle at ShortServerUrl + "/assets/quests/v{version}/questsassetbundle" holds one
// text file, Quests.txt: an XML document of QuestData (src/Quests.cs) as XmlSerializer writes it:
//   <QuestData xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><Quests><Quest>
//     <QuestId>1</QuestId><DescriptionCode>q1</DescriptionCode> ... <JobList><QuestJob>
//       <JobType>Film</JobType><Count>1</Count>
//       <JobDescriptionRequirement xsi:type="QuestJobDescriptionRequirementFilm">...</JobDescriptionRequirement>
//     </QuestJob></JobList> ... </Quest></Quests></QuestData>
// Element names are the field names of Quest, QuestJob, QuestRequirement, QuestReward...; enums by name.
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Game.scripts.GameInitialization
{
    using System.Collections;

    /// <summary>
    /// Singleton that downloads the quests bundle for a version and puts its quests into
    /// GlobalVars.Instance.questData.
    /// </summary>
    public class QuestsInfoLoader
    {
        private const string BundleUrlTemplate = "/assets/quests/v{0}/questsassetbundle";
        private const string QuestsFilename = "Quests.txt";

        public static QuestsInfoLoader Instance { get; private set; }

        public bool QuestsLoaded { get; private set; }

        static QuestsInfoLoader()
        {
            Instance = new QuestsInfoLoader();
        }

        private QuestsInfoLoader()
        {
            QuestsLoaded = false;
        }

        public void LoadQuestsVersion(int bundleVersion)
        {
            Coroutiner.StartCoroutine(LoadQuestsFromBundle(bundleVersion));
        }

        private IEnumerator LoadQuestsFromBundle(int bundleVersion)
        {
            string bundleUrl = SettingsManager.Instance.ShortServerUrl + string.Format(BundleUrlTemplate, bundleVersion);
            using (WWW www = WWW.LoadFromCacheOrDownload(bundleUrl, bundleVersion))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("LoadQuestsFromBundle error: " + www.error);
                    GlobalVars.Instance.popUpSystemMessages.Show(true);
                    yield break;
                }

                AssetBundle assetBundle = www.assetBundle;
                TextAsset questsTextAsset = Utils.GetTextAssetByName(assetBundle, QuestsFilename);
                var serializer = new XmlSerializer(typeof(QuestData));
                QuestData questData;
                using (var reader = new StringReader(questsTextAsset.text))
                {
                    questData = (QuestData)serializer.Deserialize(reader);
                }
                GlobalVars.Instance.questData = SecuredQuestData.CreateSecuredQuestData(questData);
                assetBundle.Unload(true);

                QuestsLoaded = true;
            }
        }
    }
}
