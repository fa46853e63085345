using UnityEngine;

/// <summary>
/// Asks the player to sign in to play with friends; the sign-in button is a LoginComponent on the
/// window. It closes on its exit button or its background.
/// </summary>
public class PopUpLoginInGame : PopUpBase
{
    public GameObject ExitButton;

    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
    }
}
