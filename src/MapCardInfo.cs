/*
 * Drives one map card in the research lab popup, much like the crew training card but with no
 * effect label. Start fills the time and cost labels from the balance row, UpdateCardState shows
 * or hides the card by lab level and researched ids, and a tap on its select button hands the card
 * to the lab popup. Its effect object comes from the Utils factory for the Map type.
 */
using System.Linq;
using UnityEngine;

public class MapCardInfo : MonoBehaviour
{
    public ResearchCardState ResearchCardState;
    public int CardId;
    public GameObject Selected;
    public GameObject SelectButton;
    public tk2dTextMesh TimeText;
    public tk2dTextMesh MovieMagicText;

    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        // Only the select button counts as a tap. It hides itself while the card is selected, and
        // Unselect brings it back.
        if (go == SelectButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Selected.SetActive(true);
            SelectButton.SetActive(false);
            GlobalVars.Instance.popUpResearchLab.SelectMapCard(this);
        }
    }

    public void Start()
    {
        ScienceBalanceParams scienceBalanceParam = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == CardId);
        // Minutes are multiplied by 60 for the formatter, so 30 minutes passes 1800.
        TimeText.text = Utils.FormatIntToUsualTimeString((int)scienceBalanceParam.TimeMin*60, 2);
        MovieMagicText.text = scienceBalanceParam.CostMm.ToString();
    }

    public void Unselect()
    {
        Selected.SetActive(false);
        SelectButton.SetActive(true);
    }

    public IResearchCardEffect GetEffect()
    {
        return Utils.CreateResearchedCardEffect(ResearchCardsType.Map, CardId);
    }

    public int GetTimeToResearchCardEffectInMinutes()
    {
        ScienceBalanceParams scienceBalanceParam = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == CardId);
        return scienceBalanceParam.TimeMin;
    }

    public int GetMovieMagicCost()
    {
        ScienceBalanceParams scienceBalanceParam = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == CardId);
        return scienceBalanceParam.CostMm;
    }

    public void UpdateCardState(ResearchLabStage researchLabStage)
    {
        ScienceBalanceParams scienceBalanceParam = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == CardId);
        // Order matters: lab level comes first, then a researched card is hidden as Used, then
        // ReqId 0 or a researched prerequisite opens the card; anything else stays Closed.
        if (researchLabStage.lvl < scienceBalanceParam.LvlLab)
        {
            gameObject.SetActive(false);
            ResearchCardState = ResearchCardState.Closed;
        }
        else if (GlobalVars.Instance.researchedCardIdsDictionary.ContainsKey(CardId))
        {
            gameObject.SetActive(false);
            ResearchCardState = ResearchCardState.Used;
        }
        else if (scienceBalanceParam.ReqId == 0)
        {
            gameObject.SetActive(true);
            ResearchCardState = ResearchCardState.Opened;
        }
        else if (GlobalVars.Instance.researchedCardIdsDictionary.ContainsKey(scienceBalanceParam.ReqId))
        {
            gameObject.SetActive(true);
            ResearchCardState = ResearchCardState.Opened;
        }
        else
        {
            gameObject.SetActive(false);
            ResearchCardState = ResearchCardState.Closed;
        }
    }
}
