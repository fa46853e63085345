using System;
using UnityEngine;

/// <summary>
/// A message with one action button: the button runs the given action after closing the message.
/// The close button, when shown, only closes it.
/// </summary>
public class PopUpMessage : PopUpBase
{
    public tk2dTextMesh BodyText;
    public tk2dTextMesh ButtonText;
    public GameObject ActionButton;
    public GameObject ExitButton;

    private Action _onAction;

    /// <summary>
    /// With needToTranslate the texts are localization keys; withCloseButton offers closing
    /// without the action.
    /// </summary>
    public void ShowMenu(string bodyText, string buttonText, Action onAction, bool needToTranslate = false, bool withCloseButton = false)
    {
        BodyText.text = needToTranslate ? Utils.FindTextInLocKit(bodyText) : bodyText;
        ButtonText.text = needToTranslate ? Utils.FindTextInLocKit(buttonText) : buttonText;
        _onAction = onAction;
        ExitButton.SetActive(withCloseButton);
        ShowMenu();
    }

    protected override void CheckTap(GameObject go)
    {
        if (go == ActionButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Action action = _onAction;
            _onAction = null;
            CloseMenu();
            if (action != null)
            {
                action();
            }
        }
        else if (go == ExitButton && ExitButton.activeSelf)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            _onAction = null;
            CloseMenu();
        }
    }
}
