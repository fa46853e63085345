using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat's link to the game server's chat service: knows the player's guild (0 when none), loads
/// the message of the day once the game is loaded, sends the player's messages to the global or the
/// guild chat, and polls for the messages of every player, which it hands to the chat window and the
/// mini chat. Made on first use when the scene holds none.
/// </summary>
public class ChatManager : MonoBehaviour
{
    private const string SendMessageRequest = "/chat/send?session=";
    private const string LoadMessagesRequest = "/chat/get?session=";
    private const float PollSeconds = 2f;

    private static ChatManager _instance;

    private int _lastMessageId;
    private float _timeFromLastPoll;
    private bool _polling;

    public static ChatManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("ChatManager").AddComponent<ChatManager>();
            }
            return _instance;
        }
    }

    public int GuildId { get; private set; }

    void Awake()
    {
        _instance = this;
    }

    IEnumerator Start()
    {
        while (SaveManagerJSON.Instance == null || !SaveManagerJSON.Instance.Loaded)
        {
            yield return null;
        }

        yield return StartCoroutine(LoadGuildId());
        yield return StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadChatMessageOfTheDay, true, answer =>
        {
            var node = SimpleJSON.JSON.Parse(answer);
            string message = node != null ? node["message"].Value : string.Empty;
            if (!string.IsNullOrEmpty(message))
            {
                GlobalVars.Instance.popUpChat.SetMessageOfTheDay(message);
            }
        }));
        _timeFromLastPoll = PollSeconds;
    }

    void Update()
    {
        if (SaveManagerJSON.Instance == null || !SaveManagerJSON.Instance.Loaded || _polling)
        {
            return;
        }
        _timeFromLastPoll += Time.deltaTime;
        if (_timeFromLastPoll >= PollSeconds)
        {
            _timeFromLastPoll = 0f;
            StartCoroutine(LoadNewMessages());
        }
    }

    /// <summary>
    /// message is the text and the sender's studio name joined by '#', e.g. "Hello#My Studio". It
    /// shows once the service hands it back, as every player's messages do.
    /// </summary>
    public void SendMessageToServer(string message, bool toGuild)
    {
        int separator = message.LastIndexOf('#');
        var parameters = new Dictionary<string, string>
        {
            { "text", separator >= 0 ? message.Substring(0, separator) : message },
            { "sender", separator >= 0 ? message.Substring(separator + 1) : GameSessionController.StudioName },
            { "guildId", (toGuild ? GuildId : 0).ToString() }
        };
        Coroutiner.StartCoroutine(Utils.SendPostRequest(SendMessageRequest, true, answer => _timeFromLastPoll = PollSeconds, parameters));
    }

    /// <summary>
    /// Forgets the guild (after leaving or being kicked) and asks the server again.
    /// </summary>
    public void ClearInfoAboutGuild()
    {
        GuildId = 0;
        Coroutiner.StartCoroutine(LoadGuildId());
    }

    private IEnumerator LoadGuildId()
    {
        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadInfoAboutMyGuildRequest, true, answer =>
        {
            result = answer;
        }));
        // As the guilds window reads it: an answer without a guild id means no guild.
        GuildId = result.Contains("guildId") ? SimpleJSON.JSON.Parse(result)["guildId"].AsInt : 0;
    }

    // The messages after the last one shown, of the global chat and the player's guild chat.
    private IEnumerator LoadNewMessages()
    {
        _polling = true;
        string result = string.Empty;
        yield return StartCoroutine(Utils.SendGetRequest(LoadMessagesRequest, false, answer => result = answer,
            "&after=" + _lastMessageId + "&guildId=" + GuildId));
        _polling = false;
        var node = SimpleJSON.JSON.Parse(result);
        if (node == null)
        {
            yield break;
        }
        foreach (SimpleJSON.JSONNode message in node["result"].AsArray)
        {
            _lastMessageId = message["id"].AsInt;
            string sender = message["sender"].Value;
            string text = message["text"].Value;
            string playerId = message["userId"].Value;
            GlobalVars.Instance.popUpChat.AddMessage(sender, text, playerId, message["guildId"].AsInt != 0);
            GlobalVars.Instance.miniChatController.AddMessage(sender, text, playerId);
        }
    }
}
