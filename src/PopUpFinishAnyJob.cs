using UnityEngine;

/// <summary>
/// The window about a job in progress. When a hangar's job is finished (its rewards are spawned and
/// the hangar opens its own finish window) this window closes, so it never stays over the result.
/// </summary>
public class PopUpFinishAnyJob : PopUpBase
{
    public GameObject ExitButton;

    public void Finish(FilmMaking hangar)
    {
        if (gameObject.activeSelf)
        {
            CloseMenu();
        }
    }

    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
    }
}
