/*
 * Shows a confirmation popup and reports the player's answer through the callback given to
 * ShowMenu. OK passes true, while the exit button or a tap on the popup's own object passes false.
 */
using System;
using UnityEngine;

public class PopUpDeleteMapUpgrade : PopUpBase
{
  public GameObject OkButton;
  public GameObject ExitButton;
  private Action<bool> _onResult;

  public void ShowMenu(Action<bool> onResult)
  {
    this.gameObject.SetActive(true);
    this._onResult = onResult;
  }

  protected override void CheckTap(GameObject go)
  {
    if ((UnityEngine.Object) go == (UnityEngine.Object) this.OkButton)
    {
      Messenger<string>.Broadcast("Make a noise", "acceptButton");
      this.CloseMenu(true);
    }
    else
    {
      if (!((UnityEngine.Object) go == (UnityEngine.Object) this.ExitButton) && !((UnityEngine.Object) go == (UnityEngine.Object) this.gameObject))
        return;
      Messenger<string>.Broadcast("Make a noise", "acceptButton");
      this.CloseMenu(false);
    }
  }

  private void CloseMenu(bool result = false)
  {
    // The popup is hidden before the callback runs, so a callback that calls ShowMenu again leaves
    // it visible.
    this.gameObject.SetActive(false);
    this._onResult(result);
  }
}
