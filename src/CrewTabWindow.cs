using PopUps.Shop;
using UnityEngine;

/// <summary>
/// The crew (résumés) tab of the shop. It opens the genre filter and the paid refresh message; the
/// message closes on its close button or once the refresh is asked for.
/// </summary>
public class CrewTabWindow : MonoBehaviour
{
    public CrewFilterPopUp crewFilterPopUp;
    public GameObject crewRefreshMessagePopUp;
    public tk2dTextMesh crewRefreshPriceText;
    public GameObject crewRefreshCloseButton;
    public GameObject crewRefreshAcceptButton;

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
        if (crewRefreshMessagePopUp.activeSelf && (go == crewRefreshCloseButton || go == crewRefreshAcceptButton))
        {
            crewRefreshMessagePopUp.SetActive(false);
        }
    }

    public void ShowCrewFilterPopUp()
    {
        crewFilterPopUp.ShowPopUp();
    }

    public void ShowCrewRefreshMessagePopUp()
    {
        crewRefreshPriceText.text = Helper.GetCostView(GlobalVars.Instance.globalVarsBalanceParams.UpdateResumesPriceInPopcorn);
        crewRefreshMessagePopUp.SetActive(true);
    }
}
