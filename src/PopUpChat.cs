/*
 * Runs a chat popup with a global tab and a guild tab, each a scrolling column of ChatPlane
 * objects cloned from one prefab. CheckTap plays a click sound, then switches tabs, sends text,
 * closes, or applies the mute menu. Update also sends on Return and shows or hides the guild tab
 * by ChatManager.Instance.GuildId. AddMessage stacks a plane below the last one and grows the
 * scroll length. Each plane calls ChangeMuteStatus, which records the id the mute buttons act on.
 * Each tab has a message-of-the-day plane in the top slot, which clears leave in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopUpChat : PopUpBase
{
    public GameObject ExitButton;
    public GameObject ChatPlanePrefab;
    public GameObject GlobalChatScrollParent;
    public GameObject GuildChatScrollParent;
    public tk2dUIScrollableArea GlobalMessagesScrollArea;
    public Transform GlobalMessagesScrollParent;
    public tk2dUIScrollableArea GuildMessagesScrollArea;
    public Transform GuildMessagesScrollParent;
    public GameObject SendMessageButton;
    public tk2dUITextInput SendMessageTextInput;
    public ToggleButton GlobalChatToggleButton;
    public ToggleButton GuildChatToggleButton;

    public GameObject GlobalChatButton;
    public GameObject GuildChatButton;

    public GameObject MutePlayerMenu;
    public GameObject MutePlayerButton;
    public GameObject MutePlayerExitButton;
    public GameObject UnmutePlayerMenu;
    public GameObject UnmutePlayerButton;
    public GameObject UnmutePlayerExitButton;

    /// <summary>
    /// Number of the next slot in the global list. Slot n sits at y = 255 - 97 * n, so starting at
    /// 1 leaves slot 0, at y 255, for the message-of-the-day plane. ClearGlobalChat resets it to 1.
    /// </summary>
    private int _globalMessagesCurrentIndex = 1;
    /// <summary>
    /// Same slot scheme for the guild list, reset by ClearGuildChat.
    /// </summary>
    private int _guildMessagesCurrentIndex = 1;
    /// <summary>
    /// Player id from the last ChangeMuteStatus call. The mute and unmute buttons add or remove
    /// this id, so they act on whichever plane opened the menu last.
    /// </summary>
    private string _playerIdMutedState;

    /// <summary>
    /// Null until the first SetMessageOfTheDay call. UpdateMessageOfTheDayPosition checks only this
    /// one and relies on both planes being created in the same method.
    /// </summary>
    private GameObject _messageOfTheDayGlobalChatPlaneObject;
    private GameObject _messageOfTheDayGuildChatPlaneObject;

	void Start ()
	{
        GlobalChatToggleButton.SetState(true);
	    SendMessageTextInput.emptyDisplayText = Utils.FindTextInLocKit("chat_message_placeholer", 0);
    }

    protected override void CheckTap(GameObject go)
    {
        // Tapping the popup's own object closes it as well as the exit button.
        if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast(Constants.TextCommandConstants.MakeANoise, "acceptButton");
            CloseMenu();
        }

        if (go == SendMessageButton)
        {
            Messenger<string>.Broadcast(Constants.TextCommandConstants.MakeANoise, "acceptButton");
            // Empty text still plays the sound but sends nothing.
            if (!string.IsNullOrEmpty(SendMessageTextInput.Text))
            {
                SendMessage();
            }
        }

        if (go == GlobalChatButton)
        {
            Messenger<string>.Broadcast(Constants.TextCommandConstants.MakeANoise, "acceptButton");
            GlobalChatToggleButton.SetState(true);
            GuildChatToggleButton.SetState(false);

            GlobalChatScrollParent.SetActive(true);
            GuildChatScrollParent.SetActive(false);
        }

        if (go == GuildChatButton)
        {
            Messenger<string>.Broadcast(Constants.TextCommandConstants.MakeANoise, "acceptButton");
            GlobalChatToggleButton.SetState(false);
            GuildChatToggleButton.SetState(true);

            GlobalChatScrollParent.SetActive(false);
            GuildChatScrollParent.SetActive(true);
        }

        if (go == MutePlayerButton)
        {
            Messenger<string>.Broadcast(Constants.TextCommandConstants.MakeANoise, "acceptButton");
            MutePlayerMenu.SetActive(false);
            
            // Adds the recorded id to the shared muted list. It then refreshes every plane under
            // the global list, including the message-of-the-day plane, and then the mini chat, so
            // their text reflects the new state.
            GlobalVars.Instance.MutedChatPlayers.Add(_playerIdMutedState);
            
            for (int i = 0; i < GlobalMessagesScrollParent.childCount; ++i)
            {
                Transform messagesScrollPlaneChild = GlobalMessagesScrollParent.GetChild(i);
                
                ChatPlane chatPlane = messagesScrollPlaneChild.GetComponent<ChatPlane>();
                chatPlane.UpdateMutedText();
            }
            
            GlobalVars.Instance.miniChatController.UpdateMutedText();
        }

        if (go == UnmutePlayerButton)
        {
            Messenger<string>.Broadcast(Constants.TextCommandConstants.MakeANoise, "acceptButton");
            UnmutePlayerMenu.SetActive(false);
            
            // Mirror of the mute branch: removes the id, then refreshes the same planes and the
            // mini chat.
            GlobalVars.Instance.MutedChatPlayers.Remove(_playerIdMutedState);
            
            for (int i = 0; i < GlobalMessagesScrollParent.childCount; ++i)
            {
                Transform messagesScrollPlaneChild = GlobalMessagesScrollParent.GetChild(i);

                ChatPlane chatPlane = messagesScrollPlaneChild.GetComponent<ChatPlane>();
                chatPlane.UpdateMutedText();
            }
            
            GlobalVars.Instance.miniChatController.UpdateMutedText();
        }

        if (go == MutePlayerExitButton)
        {
            Messenger<string>.Broadcast(Constants.TextCommandConstants.MakeANoise, "acceptButton");
            MutePlayerMenu.SetActive(false);
        }

        if (go == UnmutePlayerExitButton)
        {
            Messenger<string>.Broadcast(Constants.TextCommandConstants.MakeANoise, "acceptButton");
            UnmutePlayerMenu.SetActive(false);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Sends the same way as the send button, but without the click sound.
        if (Input.GetKeyUp(KeyCode.Return) && !string.IsNullOrEmpty(SendMessageTextInput.Text))
        {
            SendMessage();
        }

        // A GuildId of 0 hides the guild tab and forces the global tab on. The activeInHierarchy
        // check makes this run once per change, not every frame.
        if (ChatManager.Instance.GuildId == 0)
        {
            if (GuildChatToggleButton.gameObject.activeInHierarchy)
            {
                GuildChatToggleButton.gameObject.SetActive(false);
                
                GlobalChatToggleButton.SetState(true);
                GuildChatToggleButton.SetState(false);

                GlobalChatScrollParent.SetActive(true);
                GuildChatScrollParent.SetActive(false);
            }
        }
        else
        {
            if (!GuildChatToggleButton.gameObject.activeInHierarchy)
            {
                GuildChatToggleButton.gameObject.SetActive(true);
                // When the tab returns, its old messages are destroyed, so guild chat starts empty
                // each time GuildId turns nonzero.
                ClearGuildChat();
            }
        }
    }

    private void SendMessage()
    {
        // Appends "#" and the studio name to the text, and passes the guild toggle's state as the
        // second argument.
        ChatManager.Instance.SendMessageToServer(SendMessageTextInput.Text + "#" + GameSessionController.StudioName, GuildChatToggleButton.GetState());
        SendMessageTextInput.Text = string.Empty;
    }

    public void AddMessage(string sender, string message, string playerId, bool fromGuildChat)
    {
        GameObject messageNewPlane = Instantiate(ChatPlanePrefab.gameObject);

        if (fromGuildChat)
        {
            messageNewPlane.SetActive(true);
            // Parent is set before local position and scale, because assigning Transform.parent
            // keeps the world position and would alter values set earlier.
            messageNewPlane.transform.parent = GuildMessagesScrollParent.transform;
            messageNewPlane.name = _guildMessagesCurrentIndex.ToString();
            // The first plane lands at y 158, the second at 61, each 97 below the last.
            messageNewPlane.transform.localPosition = new Vector3(0, 255 - 97 * _guildMessagesCurrentIndex, -1);
            messageNewPlane.transform.localScale = new Vector3(1, 1, 1);
			
			ChatPlane chatPlane = messageNewPlane.GetComponent<ChatPlane>();
			chatPlane.SetParams(sender, message, playerId, ChangeMuteStatus);

            _guildMessagesCurrentIndex++;

            if (_guildMessagesCurrentIndex == 0)
            {
                GuildMessagesScrollArea.ContentLength = 0;
            }
            else if (_guildMessagesCurrentIndex > 6)
            {
                // With n messages the index is n + 1, so five or fewer messages give length 1. The
                // sixth gives 97 and the seventh 194: one plane height for each message past five.
                GuildMessagesScrollArea.ContentLength = (_guildMessagesCurrentIndex - 6)*97;
            }
            else
            {
                GuildMessagesScrollArea.ContentLength = 1;
            }
            // A Value of 1 moves the view to the end of the content, where the newest plane is.
            GuildMessagesScrollArea.Value = 1;
        }
        else
        {
            messageNewPlane.SetActive(true);
            messageNewPlane.transform.parent = GlobalMessagesScrollParent.transform;
            messageNewPlane.name = _globalMessagesCurrentIndex.ToString();
            messageNewPlane.transform.localPosition = new Vector3(0, 255 - 97*_globalMessagesCurrentIndex, -1);
            messageNewPlane.transform.localScale = new Vector3(1, 1, 1);
			
			ChatPlane chatPlane = messageNewPlane.GetComponent<ChatPlane>();
			chatPlane.SetParams(sender, message, playerId, ChangeMuteStatus);
			
            _globalMessagesCurrentIndex++;

            if (_globalMessagesCurrentIndex == 0)
            {
                GlobalMessagesScrollArea.ContentLength = 0;
            }
            else if (_globalMessagesCurrentIndex > 6)
            {
                GlobalMessagesScrollArea.ContentLength = (_globalMessagesCurrentIndex - 6)*97;
            }
            else
            {
                GlobalMessagesScrollArea.ContentLength = 1;
            }
            GlobalMessagesScrollArea.Value = 1;
        }

        // Re-pins both message-of-the-day planes to slot 0 after each add.
        UpdateMessageOfTheDayPosition();
    }

    /// <summary>
    /// Handed to every message plane through SetParams. It opens the unmute menu if the id is
    /// already muted, or the mute menu otherwise.
    /// </summary>
    private void ChangeMuteStatus(string playerId)
    {
        _playerIdMutedState = playerId;
        
        if (GlobalVars.Instance.MutedChatPlayers.Contains(playerId))
        {
            UnmutePlayerMenu.SetActive(true);
        }
        else
        {
            MutePlayerMenu.SetActive(true);
        }
    }

    public void Clear()
    {
        // Clears only the tab that is showing, judged by the global toggle.
        if (GlobalChatToggleButton.GetState())
        {
            ClearGlobalChat();
        }
        else
        {
            ClearGuildChat();
        }
    }

    private void ClearGlobalChat()
    {
        _globalMessagesCurrentIndex = 1;
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < GlobalMessagesScrollParent.transform.childCount; i++)
        {
            var element = GlobalMessagesScrollParent.transform.GetChild(i);
            // Message planes are named by their slot number, so only planes with "MessageOfTheDay"
            // in their name survive a clear.
            if (!element.name.Contains("MessageOfTheDay"))
            {
                children.Add(element);
            }
        }
        children.ForEach(t => Destroy(t.gameObject));
        // The same length of 1 that AddMessage uses for five or fewer messages.
        GlobalMessagesScrollArea.ContentLength = 1;
        UpdateMessageOfTheDayPosition();
    }

    private void ClearGuildChat()
    {
        _guildMessagesCurrentIndex = 1;
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < GuildMessagesScrollParent.transform.childCount; i++)
        {
            var element = GuildMessagesScrollParent.transform.GetChild(i);
            if (!element.name.Contains("MessageOfTheDay"))
            {
                children.Add(element);
            }
        }
        children.ForEach(t => Destroy(t.gameObject));
        GuildMessagesScrollArea.ContentLength = 1;
        UpdateMessageOfTheDayPosition();
    }

    public void SetMessageOfTheDay(string message)
    {
        CreateMessageOfTheDayChatPlaneIfNeed();
        message = "^4" + message;
        // Both tabs get the same text with an empty sender and id and a null callback, so no mute
        // menu is wired to these planes.
        _messageOfTheDayGlobalChatPlaneObject.GetComponent<ChatPlane>().SetParams(string.Empty, message, string.Empty, null);
        _messageOfTheDayGuildChatPlaneObject.GetComponent<ChatPlane>().SetParams(string.Empty, message, string.Empty, null);
    }

    private void CreateMessageOfTheDayChatPlaneIfNeed()
    {
        if (_messageOfTheDayGlobalChatPlaneObject == null)
        {
            _messageOfTheDayGlobalChatPlaneObject = Instantiate(ChatPlanePrefab.gameObject);
            _messageOfTheDayGlobalChatPlaneObject.SetActive(true);
            _messageOfTheDayGlobalChatPlaneObject.transform.parent = GlobalMessagesScrollParent.transform;
            _messageOfTheDayGlobalChatPlaneObject.name = "MessageOfTheDayGlobalChatPlane";
            // This position is replaced when UpdateMessageOfTheDayPosition runs at the end of this
            // method.
            _messageOfTheDayGlobalChatPlaneObject.transform.localPosition = new Vector3(-14, -181, -10);
            _messageOfTheDayGlobalChatPlaneObject.transform.localScale = new Vector3(1, 1, 1);
        }

        if (_messageOfTheDayGuildChatPlaneObject == null)
        {
            _messageOfTheDayGuildChatPlaneObject = Instantiate(ChatPlanePrefab.gameObject);
            _messageOfTheDayGuildChatPlaneObject.SetActive(true);
            _messageOfTheDayGuildChatPlaneObject.transform.parent = GuildMessagesScrollParent.transform;
            _messageOfTheDayGuildChatPlaneObject.name = "MessageOfTheDayGuildChatPlane";
            _messageOfTheDayGuildChatPlaneObject.transform.localPosition = new Vector3(-14, -181, -10);
            _messageOfTheDayGuildChatPlaneObject.transform.localScale = new Vector3(1, 1, 1);
        }

        UpdateMessageOfTheDayPosition();
    }

    private void UpdateMessageOfTheDayPosition()
    {
        if (_messageOfTheDayGlobalChatPlaneObject != null)
        {
            // y 255 is slot 0 of the 255 - 97 * n layout, directly above the first message at 158.
            _messageOfTheDayGlobalChatPlaneObject.transform.localPosition = new Vector3(0, 255, -1);
            _messageOfTheDayGuildChatPlaneObject.transform.localPosition = new Vector3(0, 255, -1);
        }
    }
}
