using UnityEngine;

/// <summary>
/// The blocking system message: either a connection error (the server could not be reached or
/// answered wrongly) or the notice that the player was away too long. Either way the game can only
/// be reloaded from it.
/// </summary>
public class PopUpSystemMessages : MonoBehaviour
{
    public GameObject connectionErrorMessage;
    public GameObject inactivityMessage;
    public GameObject reloadButton;

    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    /// <summary>isError: true for a connection error, false for the inactivity notice.</summary>
    public void Show(bool isError)
    {
        gameObject.SetActive(true);
        connectionErrorMessage.SetActive(isError);
        inactivityMessage.SetActive(!isError);
    }

    private void CheckTap(GameObject go)
    {
        if (go == reloadButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            gameObject.SetActive(false);
            Utils.ReloadGame();
        }
    }
}
