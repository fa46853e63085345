/*
 * ShowMenu fills the input with the current name and hides the exit button on the first naming. OK
 * trims the text, rejects an empty name, and starts SaveStudioName, which posts the name and waits
 * for the answer. On success the name is stored, a rename is flagged, the game is saved and the
 * window closes; on failure the error shows and the window stays open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Names the studio. The name is sent to the server and kept by GameSessionController. The first
/// naming is free; a rename (isFirstNaming false) is allowed once, after which
/// GlobalVars.StudioNameWasChangedSecondTime closes it.
/// </summary>
public class PopUpStudioRename : PopUpBase
{
    public tk2dUITextInput NameTextInput;
    public GameObject OkButton;
    public GameObject ExitButton;
    public GameObject ErrorText;

    private bool _isFirstNaming;
    private bool _isSending;

    public void ShowMenu(bool isFirstNaming)
    {
        _isFirstNaming = isFirstNaming;
        NameTextInput.Text = GameSessionController.StudioName ?? string.Empty;
        ErrorText.SetActive(false);
        // The first naming cannot be dismissed without a name.
        ExitButton.SetActive(!isFirstNaming);
        ShowMenu();
    }

    protected override void CheckTap(GameObject go)
    {
        // While a request is out, further OK taps are ignored, so the name is not sent twice.
        if (go == OkButton && !_isSending)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Spaces alone trim to an empty name and only show the error.
            string studioName = NameTextInput.Text.Trim();
            if (studioName.Length == 0)
            {
                ErrorText.SetActive(true);
                return;
            }
            Coroutiner.StartCoroutine(SaveStudioName(studioName));
        }
        else if (go == ExitButton && !_isFirstNaming)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
    }

    private IEnumerator SaveStudioName(string studioName)
    {
        _isSending = true;
        var paramsDictionary = new Dictionary<string, string> { { "studioName", studioName } };
        string result = string.Empty;
        // The callback copies the server's answer into result; without one it stays empty.
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.SaveStudioNameRequest, true, answer => { result = answer; }, paramsDictionary));
        // The flag is cleared before the answer is checked, so a failed send can be retried.
        _isSending = false;

        var node = SimpleJSON.JSON.Parse(result);
        // Any "error" field counts as failure.
        if (node == null || node["error"] != null)
        {
            Debug.LogError("SaveStudioName error: " + result);
            ErrorText.SetActive(true);
            yield break;
        }

        GameSessionController.SetNewStudioName(studioName);
        if (!_isFirstNaming)
        {
            // Only a rename sets the flag that blocks renaming again.
            GlobalVars.Instance.StudioNameWasChangedSecondTime = true;
        }
        NewSaveManager.SaveGameInfosByEvents(false);
        CloseMenu();
    }
}
