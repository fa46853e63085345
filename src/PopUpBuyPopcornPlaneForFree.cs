/*
 * Free popcorn tile that opens the offerwall. Its button is turned off while a request is pending
 * and turned back on when the offerwall callback runs or the tile is enabled again. Guests get the
 * shop's login notice instead.
 */
using UnityEngine;

public class PopUpBuyPopcornPlaneForFree : MonoBehaviour
{
    public GameObject GetForFreeButton;
    private TapOnElement _tapOnElementComponent;

    void Awake()
    {
        _tapOnElementComponent = GetForFreeButton.GetComponent<TapOnElement>();
    }

    void OnEnable()
    {
        // Turns the button back on each time the tile is shown, in case a request was left pending
        // when it was hidden.
        _tapOnElementComponent.SetActiveTo(true);
        Messenger<GameObject>.AddListener(EventNames.TapOnTarget, CheckTapOnGUI);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener(EventNames.TapOnTarget, CheckTapOnGUI);
    }

    private void CheckTapOnGUI(GameObject go)
    {
        if (go != GetForFreeButton)
        {
            return;   
        }
        Messenger<string>.Broadcast(EventNames.MakeNoise, Constants.SoundNames.AcceptButton);
        if (GlobalVars.Instance.SocialNetworkConnector.IsGuest)
        {
            GlobalVars.Instance.popUpBuyPopcorn.HolderGuestLogin.SetActive(true);
            return;
        }
        // Turned off before the request so repeated taps can't open the offerwall again until
        // OnOfferwallRequested runs.
        _tapOnElementComponent.SetActiveTo(false);
        AnalyticsManager.Instance.TjShowOfferWall(OnOfferwallRequested);
    }

    private void OnOfferwallRequested()
    {
        _tapOnElementComponent.SetActiveTo(true);
    }
}
