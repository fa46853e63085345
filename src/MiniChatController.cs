/*
 * Shows the latest chat message in one text mesh, cut to 26 characters plus "...". While the
 * sender's id is in the global muted set, a localized block notice replaces the message; Clear
 * empties everything.
 */
using UnityEngine;

public class MiniChatController : MonoBehaviour
{
    private string _playerId;
    private string _text;
    private string _sender;
    private string _currentText;
    public tk2dTextMesh Text;

    public void AddMessage(string sender, string message, string playerId)
    {
        _sender = sender;
        _text = message;
        _playerId = playerId;
        _currentText = _text;
        CutTextIfNeed();
        Text.text = _currentText;
        UpdateMutedText();
    }

    public void UpdateMutedText()
    {
        if (GlobalVars.Instance.MutedChatPlayers.Contains(_playerId))
        {
            _currentText = _sender + Utils.FindTextInLocKit("chat_block_msg");
        }
        else
        {
            _currentText = _text;
        }

        CutTextIfNeed();
        Text.text = _currentText;
    }

    public void Clear()
    {
        Text.text = string.Empty;
        _playerId = string.Empty;
        _text = string.Empty;
        _sender = string.Empty;
        _currentText = string.Empty;
    }

    private void CutTextIfNeed()
    {
        // Example: a 30-character text keeps its first 26 characters and ends up 29 characters
        // long, while text of 26 or fewer characters stays unchanged.
        _currentText = _currentText.Length > 26 ? _currentText.Substring(0, 26) + "..." : _currentText;
    }
}
