/*
 * Offers to open an office in one map town. ShowMenu keeps the MapTown, slides the window in and
 * shows the town's name, image and cost, plus the revenue-boost line for a small or a big town.
 * Taps arrive through "Tap on target" while the popup is active. The exit button or the popup's
 * own object closes it. The buy button asks the MapTown whether the office can be bought, then
 * buys it, broadcasts "openTown" and "openOfficeInTown", closes the window and saves. Update reads
 * _mapTown every frame, so the popup should only be opened through ShowMenu.
 */
using System.Linq;
using UnityEngine;

public class PopUpOpenNewOffice : MonoBehaviour
{
    /// <summary>
    /// Set by ShowMenu and read by CheckTap and by Update each frame.
    /// </summary>
    private MapTown _mapTown;
    public GameObject ExitButton;
    public GameObject BuyButton;
    public tk2dTextMesh NameText;
    public tk2dTextMesh CostText;
    public GameObject SmallTownTextGameObject;
    public GameObject BigTownTextGameObject;
    public tk2dSprite ImageSprite;

    public void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    public void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    public void ShowMenu(string townId, string townName, bool isBigTown, int getCost, MapTown mapTown)
    {
        gameObject.SetActive(true);
        // Slides the window from local x=600, y=-22.5 to the local origin and keeps its current z.
        Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(600f, -22.5f, transform.localPosition.z), new Vector3(0f, 0f, transform.localPosition.z), true, 0f));

        NameText.text = townName;
        // Both the small-town and big-town texts are filled, but only the one matching isBigTown
        // is active. "%revenue%" in the localized string becomes "+" plus the balance value, so a
        // boost of 5 reads "+5".
        SmallTownTextGameObject.SetActive(!isBigTown);
        SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text = Utils.FindTextInLocKit("map_boost_revenue");
        SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text = SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text.Replace("%revenue%", "+" + GlobalVars.Instance.globalVarsBalanceParams.MapSmallCityBoost);

        BigTownTextGameObject.SetActive(isBigTown);
        BigTownTextGameObject.GetComponent<tk2dTextMesh>().text = Utils.FindTextInLocKit("map_boost_revenue");
        BigTownTextGameObject.GetComponent<tk2dTextMesh>().text = BigTownTextGameObject.GetComponent<tk2dTextMesh>().text.Replace("%revenue%", "+" + GlobalVars.Instance.globalVarsBalanceParams.MapBigCityBoost);

        CostText.text = Helper.GetCostView(getCost);
        _mapTown = mapTown;
        ImageSprite.SetSprite(ResourceInfoDefiner.GetResourceName(townId + "_town"));
    }

    private void CheckTap(GameObject go)
    {
        if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            gameObject.SetActive(false);
        }
        else if (go == BuyButton)
        {
            // When the check fails nothing happens and the popup stays open.
            if (_mapTown.CanBuyOffice(BuyButton))
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                _mapTown.BuyOffice(BuyButton);
                Messenger<string>.Broadcast("openTown", _mapTown.Name);
                // The number of towns with WasOfficeOpened is counted after BuyOffice has run.
                Messenger<int>.Broadcast("openOfficeInTown", GlobalVars.Instance.MapMenu.Towns.Count(t => t.WasOfficeOpened));
                gameObject.SetActive(false);

                // Saving comes last, after the purchase and the broadcasts.
                NewSaveManager.SaveGameInfosByEvents();
            }
        }
    }

    void Update()
    {
        // Only the colour of the cost text depends on whether resources cover OfficeCost. The buy
        // itself is gated by CanBuyOffice.
        if (Utils.CheckResources(_mapTown.OfficeCost, 0, 0))
        {
            CostText.color = Constants.ColorConstants.ButtonEnoughValueColor;
        }
        else
        {
            CostText.color = Constants.ColorConstants.ButtonNotEnoughValueColor;
        }
    }
}
