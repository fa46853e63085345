/*
 * Modal notice that holds the camera in menu state while it is active, with Update forcing that
 * state back every frame. Only a tap on the active Holder dismisses it. CloseMenu then restores
 * the state chosen in ShowMenu.
 */
using UnityEngine;

public class PopUpTutorError : PopUpBase
{
  public GameObject Holder;
  public GameObject Blackout;
  private CameraStates _prevCameraStates;

  public void ShowMenu(CameraStates? after = null, bool needShowBlackout = false)
  {
    this.gameObject.SetActive(true);
    // A caller-supplied state wins; with null, the current state is kept and comes back on close.
    this._prevCameraStates = after ?? GlobalVars.Instance.cameraStates;
    GlobalVars.Instance.cameraStates = CameraStates.menu;
    this.Holder.SetActive(true);
    this.Blackout.SetActive(needShowBlackout);
  }

  protected override void Update()
  {
    base.Update();
    if (GlobalVars.Instance.cameraStates == CameraStates.menu)
      return;
    GlobalVars.Instance.cameraStates = CameraStates.menu;
  }

  protected override void CheckTap(GameObject go)
  {
    if (!this.Holder.activeSelf || !((Object) go == (Object) this.Holder))
      return;
    Messenger<string>.Broadcast("Make a noise", "acceptButton");
    this.CloseMenu();
  }

  /// <summary>
  /// Does not call base.CloseMenu; it restores the camera state itself and then hides Holder, the
  /// popup and Blackout.
  /// </summary>
  public override void CloseMenu()
  {
    GlobalVars.Instance.cameraStates = this._prevCameraStates;
    this.Holder.SetActive(false);
    this.gameObject.SetActive(false);
    this.Blackout.SetActive(false);
  }
}
