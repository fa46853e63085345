/*
 * Offers to unlock one map region. ShowMenu keeps the MapRegion, slides the window in and shows
 * the region's localized name, its cost and its image. A tap on the buy button unlocks the region
 * through CanUnlockRegion and UnlockRegion, hides the popup and broadcasts "openRegion". Update
 * colours the cost text each frame by whether resources cover the region's Cost.
 */
using UnityEngine;

public class PopUpOpenNewRegion : MonoBehaviour
{
    private MapRegion _mapRegion;
    public GameObject ExitButton;
    public GameObject BuyButton;
    public tk2dTextMesh NameText;
    public tk2dTextMesh CostText;
    public tk2dSlicedSprite ImageSprite;

    public void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    public void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    public void ShowMenu(string regionName, int regionCost, MapRegion mapRegion)
    {
        gameObject.SetActive(true);
        Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(600f, -22.5f, transform.localPosition.z), new Vector3(0f, 0f, transform.localPosition.z), true, 0f));

        // The localization key uses the lowercased name, so "North" gives "map_north". The sprite
        // name below uses the name unchanged plus "_region".
        NameText.text = Utils.FindTextInLocKit("map_" + regionName.ToLower());
        CostText.text = Helper.GetCostView(regionCost);
        _mapRegion = mapRegion;
        ImageSprite.SetSprite(ResourceInfoDefiner.GetResourceName(regionName + "_region"));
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
            // A failed check leaves the popup open and changes nothing.
            if (_mapRegion.CanUnlockRegion(BuyButton))
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                _mapRegion.UnlockRegion(BuyButton);
                gameObject.SetActive(false);
                // The popup is already hidden when "openRegion" goes out.
                Messenger<string>.Broadcast("openRegion", _mapRegion.Name);
            }
        }
    }

    private void Update()
    {
        if (Utils.CheckResources(_mapRegion.Cost, 0, 0))
        {
            CostText.color = Constants.ColorConstants.ButtonEnoughValueColor;
        }
        else
        {
            CostText.color = Constants.ColorConstants.ButtonNotEnoughValueColor;
        }
    }
}
