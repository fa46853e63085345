// The research lab's parts that the scene and its prefabs hold: the lab building that the buildings
// buffer hands out when a lab is built or loaded, and the pages and cards of the lab's pop-up.
using UnityEngine;

namespace Player
{
    public static partial class GameScene
    {
        // The pop-up's cards by group, with the research ids of the balance that they show.
        private static readonly int[] VfxCardIds = { 1, 2, 3, 4, 5, 6, 7, 8 };
        private static readonly int[] CrewCardIds = { 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34 };
        private static readonly int[] MapCardIds = { 35, 36, 37, 38, 39, 40, 41 };
        private static readonly int[] SpecialCardIds = { 42, 43 };

        static void SetUpResearchPrefabs(GlobalVars vars)
        {
            // The lab: one object per level, each with its lab stage; the check mark and the timer
            // show only while a research runs.
            var lab = new GameObject("ResearchLab");
            lab.SetActive(false);
            Construct construct = lab.AddComponent<Construct>();
            construct.type = BuildingType.researchLab;
            foreach (GameObject part in new[] { construct.underConstruction, construct.checkMark, construct.timer })
            {
                part.SetActive(false);
            }
            for (int level = 1; level <= 4; level++)
            {
                GameObject levelObject = Resources.Load<GameObject>("Level " + level);
                levelObject.transform.SetParent(lab.transform, false);
                levelObject.SetActive(false);
                ResearchLabStage stage = levelObject.AddComponent<ResearchLabStage>();
                stage.checkMark.SetActive(false);
                stage.timer.SetActive(false);
                construct.buildingLvls.Add(levelObject);
            }
            BuildingsBuffer buffer = vars.popUpShop.placeBuilding.GetComponent<PlaceBuilding>().buildingsBuffer;
            buffer.AddParent(BuildingType.researchLab, lab);
            buffer.AddPreview(BuildingType.researchLab, new GameObject("ResearchLab preview"));

            // The pop-up holds its pages, each page its cards; notices and accept buttons start hidden.
            PopUpResearchLab popUp = vars.popUpResearchLab;
            foreach (GameObject page in new[] { popUp.Main, popUp.Map, popUp.Crew, popUp.Vfx, popUp.Special })
            {
                page.transform.SetParent(popUp.transform, false);
            }
            popUp.MapCardsParent.transform.SetParent(popUp.Map.transform, false);
            popUp.CrewCardsParent.transform.SetParent(popUp.Crew.transform, false);
            popUp.VfxCardsParent.transform.SetParent(popUp.Vfx.transform, false);
            popUp.SpecialParent.transform.SetParent(popUp.Special.transform, false);
            foreach (GameObject hidden in new[] { popUp.HolderNeedUpgradeBuilding, popUp.HolderFullResearch, popUp.MapAcceptButton,
                popUp.CrewTrainingAcceptButton, popUp.VfxOpenAcceptButton, popUp.SpecialAcceptButton })
            {
                hidden.SetActive(false);
            }
            foreach (int id in MapCardIds)
            {
                MapCardInfo card = Card<MapCardInfo>(popUp.MapCardsParent, id);
                card.CardId = id;
                card.Selected.SetActive(false);
            }
            foreach (int id in CrewCardIds)
            {
                CrewTrainingCardInfo card = Card<CrewTrainingCardInfo>(popUp.CrewCardsParent, id);
                card.CardId = id;
                card.Selected.SetActive(false);
            }
            foreach (int id in VfxCardIds)
            {
                VfxOpenCardInfo card = Card<VfxOpenCardInfo>(popUp.VfxCardsParent, id);
                card.CardId = id;
                card.Selected.SetActive(false);
            }
            foreach (int id in SpecialCardIds)
            {
                SpecialCardInfo card = Card<SpecialCardInfo>(popUp.SpecialParent, id);
                card.CardId = id;
                card.Selected.SetActive(false);
            }
        }

        // A card of a group page, named so that the page lays its cards out in the order of their ids.
        private static T Card<T>(GameObject page, int id) where T : Component
        {
            GameObject card = Resources.Load<GameObject>("Card " + id.ToString("D2"));
            card.transform.SetParent(page.transform, false);
            card.SetActive(false);
            return card.AddComponent<T>();
        }
    }
}
