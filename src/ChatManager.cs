using System.Collections;
using UnityEngine;

/// <summary>
/// The chat's link to the game: knows the player's guild (0 when none), loads the message of the
/// day once the game is loaded, and delivers sent messages to the chat window and the mini chat.
/// Made on first use when the scene holds none.
/// </summary>
public class ChatManager : MonoBehaviour
{
    private static ChatManager _instance;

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
            if (string.IsNullOrEmpty(message))
            {
                message = answer;
            }
            if (!string.IsNullOrEmpty(message))
            {
                GlobalVars.Instance.popUpChat.SetMessageOfTheDay(message);
            }
        }));
    }

    /// <summary>
    /// message is the text and the sender's studio name joined by '#', e.g. "Hello#My Studio".
    /// </summary>
    public void SendMessageToServer(string message, bool toGuild)
    {
        int separator = message.LastIndexOf('#');
        string text = separator >= 0 ? message.Substring(0, separator) : message;
        string sender = separator >= 0 ? message.Substring(separator + 1) : GameSessionController.StudioName;
        string playerId = GameSessionController.Login;

        GlobalVars.Instance.popUpChat.AddMessage(sender, text, playerId, toGuild && GuildId != 0);
        GlobalVars.Instance.miniChatController.AddMessage(sender, text, playerId);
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
}
