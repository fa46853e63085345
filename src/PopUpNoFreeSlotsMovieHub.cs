/*
 * A notice whose OK button hides it and opens the movie hub, or the tutorial error popup when the
 * tutorial blocks the hub; exit or a backdrop tap closes it. The camera state saved in ShowMenu is
 * restored only by CloseMenu, which the OK path bypasses by calling SetActive directly.
 */
using UnityEngine;

public class PopUpNoFreeSlotsMovieHub : PopUpBase
{
  private CameraStates _cameraState;
  public GameObject OkButton;
  public GameObject ExitButton;

  public override void ShowMenu()
  {
    this._cameraState = GlobalVars.Instance.cameraStates;
    base.ShowMenu();
  }

  protected override void CheckTap(GameObject go)
  {
    if ((Object) go == (Object) this.OkButton)
    {
      Messenger<string>.Broadcast("Make a noise", "acceptButton");
      this.gameObject.SetActive(false);
      if (!GlobalVars.Instance.BlockMovieHubByTutorial)
        GlobalVars.Instance.popUpMovieHub.ShowMenu((FilmItem) null, false);
      else
        GlobalVars.Instance.popUpTutorError.ShowMenu(new CameraStates?(CameraStates.normal), false);
    }
    else
    {
      if (!((Object) go == (Object) this.ExitButton) && !((Object) go == (Object) this.gameObject))
        return;
      Messenger<string>.Broadcast("Make a noise", "acceptButton");
      this.CloseMenu();
    }
  }

  public override void CloseMenu()
  {
    base.CloseMenu();
    GlobalVars.Instance.cameraStates = this._cameraState;
  }
}
