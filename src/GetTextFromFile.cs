using System;
using UnityEngine;

/// <summary>
/// Puts a text of the main localization kit on the text mesh of its object: caption is the key and
/// addedAfterText is appended. While enabled it refreshes on enable and when the texts change.
/// </summary>
[RequireComponent(typeof(tk2dTextMesh))]
public class GetTextFromFile : MonoBehaviour
{
    public string caption = string.Empty;
    public string addedAfterText = string.Empty;

    private int _index;

    private void OnEnable()
    {
        Messenger.AddListener(Constants.TextCommandConstants.RefreshGetTextFromFile, UpdateText);
        UpdateText();
    }

    private void OnDisable()
    {
        Messenger.RemoveListener(Constants.TextCommandConstants.RefreshGetTextFromFile, UpdateText);
    }

    /// <summary>
    /// An empty caption leaves the text as it is.
    /// </summary>
    public void UpdateText()
    {
        if (string.IsNullOrEmpty(caption))
        {
            return;
        }
        GetComponent<tk2dTextMesh>().text = Utils.FindTextInLocKit(caption, _index) + addedAfterText;
        UpdateTextSize();
    }

    /// <summary>
    /// Shows the index-th variant of the caption's text followed by afterText.
    /// </summary>
    public void SetTextWithIndex(int index, string afterText)
    {
        _index = index;
        addedAfterText = afterText;
        UpdateText();
    }

    /// <summary>
    /// Widens the mesh's character limit so the whole text is drawn.
    /// </summary>
    public void UpdateTextSize()
    {
        tk2dTextMesh mesh = GetComponent<tk2dTextMesh>();
        mesh.maxChars = Math.Max(mesh.maxChars, mesh.text.Length);
    }
}
