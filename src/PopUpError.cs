/*
 * Shows an error popup whose message is either set directly or passed through the text mesh's
 * GetTextFromFile component, and hides it with a sound when the exit button, OK button or popup
 * itself is tapped.
 */
using UnityEngine;

public class PopUpError : PopUpBase {
    public UnityEngine.GameObject ExitButton;
    public UnityEngine.GameObject OkButton;
    public tk2dTextMesh ErrorTextMesh;

    protected override void CheckTap(GameObject go) {
        if (go == ExitButton || go==this.gameObject || go == OkButton) {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
    }

    public void ShowMenu(string errorText, bool needToTranslate = false) {
        GetTextFromFile textField = ErrorTextMesh.GetComponent<GetTextFromFile>();

        if (needToTranslate) {
            textField.enabled = true;
            // With translation, the string goes into the component's caption before UpdateText
            // runs, rather than onto the mesh.
            textField.caption = errorText;
            textField.UpdateText();
        } else {
            textField.enabled = false;
            ErrorTextMesh.text = errorText;
        }

        this.gameObject.SetActive(true);
    }

    public override void CloseMenu() {
        this.gameObject.SetActive(false);
    }
}
