/*
 * A notice whose OK button hides it and opens the shop's crew page, or the tutorial error popup
 * when the tutorial blocks the shop; exit or a backdrop tap closes it. ShowMenu saves the camera
 * state and CloseMenu restores it, but the OK path hides through SetActive and does not restore
 * it.
 */
using UnityEngine;

public class PopUpNoFreeStaff : PopUpBase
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
      if (!GlobalVars.Instance.BlockShopByTutorial)
        GlobalVars.Instance.popUpShop.ShowMenuCrew();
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
