/*
 * Drives one crew training card in the research lab popup. Start fills the time, cost and effect
 * labels from the card's balance row, and UpdateCardState decides from the lab level and the
 * researched ids whether the card is shown. A tap on the card marks it selected and hands it to
 * the lab popup, which can then ask it for its cost, its duration and an effect object.
 */
using System.Linq;
using UnityEngine;

public class CrewTrainingCardInfo : MonoBehaviour
{
    public ResearchCardState ResearchCardState;
    public int CardId;
    public GameObject Selected;
    public tk2dTextMesh TimeText;
    public tk2dTextMesh MovieMagicText;
    public tk2dTextMesh EffectText;

    private void OnEnable()
    {
        // The listener exists only while the card is enabled, so cards hidden by UpdateCardState
        // ignore taps.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        // A tap anywhere on the card's own object selects it; Unselect hides the highlight again.
        if (go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Selected.SetActive(true);
            GlobalVars.Instance.popUpResearchLab.SelectCrewTrainingCard(this);
        }
    }

    public void Start()
    {
        ScienceBalanceParams scienceBalanceParam = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == CardId);
        // Minutes are multiplied by 60 for the formatter, so 15 minutes passes 900.
        TimeText.text = Utils.FormatIntToUsualTimeString((int)scienceBalanceParam.TimeMin*60, 2);
        MovieMagicText.text = scienceBalanceParam.CostMm.ToString();
        // The text is refreshed once and its GetTextFromFile component is then switched off before
        // the placeholders in it are replaced.
        EffectText.GetComponent<GetTextFromFile>().UpdateText();
        EffectText.GetComponent<GetTextFromFile>().enabled = false;
        // Each placeholder becomes a signed percentage: BoostA 10 turns "%_boost_a" into "+10%".
        EffectText.text = EffectText.text.Replace("%_boost_a", "+" + scienceBalanceParam.BoostA + "%");
        EffectText.text = EffectText.text.Replace("%_boost_d", "+" + scienceBalanceParam.BoostD + "%");
        EffectText.text = EffectText.text.Replace("%_boost_s", "+" + scienceBalanceParam.BoostS + "%");
        EffectText.text = EffectText.text.Replace("%_boost_c", "+" + scienceBalanceParam.BoostC + "%");
        EffectText.text = EffectText.text.Replace("%_boost_v", "+" + scienceBalanceParam.BoostV + "%");
    }

    public void Unselect()
    {
        Selected.SetActive(false);
    }

    public IResearchCardEffect GetEffect()
    {
        return new CrewTrainingCardEffect(CardId);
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
        // The checks run in order, so a card needing a higher lab level stays Closed even if it or
        // its prerequisite is researched. With LvlLab 3 and lab lvl 2 the card is Closed; at lvl
        // 3, an unresearched card whose ReqId 5 is researched becomes Opened.
        if (researchLabStage.lvl < scienceBalanceParam.LvlLab)
        {
            gameObject.SetActive(false);
            ResearchCardState = ResearchCardState.Closed;
        }
        else if (GlobalVars.Instance.researchedCardIdsDictionary.ContainsKey(CardId))
        {
            // A card already researched is hidden and marked Used.
            gameObject.SetActive(false);
            ResearchCardState = ResearchCardState.Used;
        }
        else if (scienceBalanceParam.ReqId == 0)
        {
            // ReqId 0 stands for no prerequisite, so the card opens as soon as the lab level
            // allows.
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
