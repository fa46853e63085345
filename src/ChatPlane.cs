/*
 * Shows one chat message and, when tapped, passes the sender's player id to a callback given in
 * SetParams. UpdateMutedText swaps the stored text for a localized block notice while that id is
 * in the global muted set, and can be run again when that set changes.
 */
using System;
using UnityEngine;

internal class ChatPlane : MonoBehaviour
{
    private Action<string> _changeMuteStatus;
    private string _playerId;
    private string _text;
    private string _sender;
    public tk2dTextMesh Text;

    public void SetParams(string sender, string text, string playerId, Action<string> changeMuteStatus)
    {
        Text.text = text;
        _sender = sender;
        _text = text;
        _changeMuteStatus = changeMuteStatus;
        _playerId = playerId;

        UpdateMutedText();

        // With no sender, the text is centered and moved to x = 0 in its parent.
        if (string.IsNullOrEmpty(_sender))
        {
            Text.anchor = TextAnchor.MiddleCenter;
            Text.transform.localPosition = new Vector3(0, Text.transform.localPosition.y, Text.transform.localPosition.z);
        }
    }

    public void UpdateMutedText()
    {
        if (GlobalVars.Instance.MutedChatPlayers.Contains(_playerId))
        {
            Text.text = _sender + Utils.FindTextInLocKit("chat_block_msg");
        }
        else
        {
            Text.text = _text;
        }
    }

    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        // Taps need a player id to do anything, and the local player's own messages only play the
        // sound.
        if (go == gameObject && !string.IsNullOrEmpty(_playerId))
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (_playerId != GlobalVars.Instance.SocialNetworkConnector.PlayerId)
            {
                _changeMuteStatus(_playerId);
            }
        }
    }
}
