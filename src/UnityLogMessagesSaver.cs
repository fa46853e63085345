/*
 * Keeps a rolling text log of Unity log messages and uploads it when an error or exception is
 * logged. The first instance to Awake subscribes HandleLog to Application.logMessageReceived and
 * stays alive across scene loads. Each message is appended with a timestamp, type and stack trace.
 * An error triggers LogFileSend, which starts a coroutine that posts the whole buffer to the
 * server. OnApplicationQuit unsubscribes and stops pending uploads.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;

public class UnityLogMessagesSaver : MonoBehaviour
{
    /// <summary>
    /// Once the buffer reaches 50000 characters, 5000 are cut from its start.
    /// </summary>
    private const int MaximumLenghtOfLog = 50000;
    private const int AmountToTrimFromStartIfReachedMaximumLenghtOfLog = 5000;

    private readonly StringBuilder _stringBuilder = new StringBuilder();
    /// <summary>
    /// Holds the text of the last error or exception so that an identical message is neither stored
    /// nor uploaded again.
    /// </summary>
    private string _lastErrorLogString = string.Empty;

    public static UnityLogMessagesSaver Instance { get; private set; }

    #region MONO
    private void Awake()
    {
        // Only the first instance subscribes, so each message is recorded once. A later duplicate
        // removes its own component instead.
        if (Instance == null)
        {
            Instance = this;
            Application.logMessageReceived += HandleLog;
        }
        else
        {
            Debug.LogWarning("There are two instances of " + GetType() +
                             ". Probably user reloaded the game. Destroy this one.");
            Destroy(this);
        }

        DontDestroyOnLoad(this);
    }
    #endregion

    #region logs
    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        // The check compares any message type against the last error text, so a non-error message
        // with that exact text is dropped too.
        if (_lastErrorLogString == logString) return;

        // The "O" format gives a round-trip ISO 8601 timestamp, followed by the type, the message
        // and the stack trace on separate lines.
        _stringBuilder.AppendFormat("\n{0} {1} \n{2} \n{3}", DateTime.Now.ToString("O"), type, logString, stackTrace);

        // The upload runs before the string is recorded, and it includes this message because it
        // was appended above.
        if (type == LogType.Error || type == LogType.Exception)
        {
            LogFileSend();
            _lastErrorLogString = logString;
        }

        // At most one trim happens per message. For example, a length of 50120 becomes 45120.
        if (_stringBuilder.Length >= MaximumLenghtOfLog)
        {
            _stringBuilder.Remove(0, AmountToTrimFromStartIfReachedMaximumLenghtOfLog);
        }
    }

    private void LogFileSend()
    {
        // Uploads are skipped in the editor, so errors there are only buffered.
        if (Application.isEditor) { return; }

        // The coroutine runs through Instance, the subscribed component.
        Instance.StartCoroutine(LogFileSendPostRequest());
    }
    #endregion

    #region LogsFileSendPostRequest
    private IEnumerator LogFileSendPostRequest()
    {
        // The session id is appended to the server URL and request path, then the whole URL is
        // escaped.
        var url = Uri.EscapeUriString(SettingsManager.Instance.ServerUrl + Constants.RequestsParts.LogFileSendRequest +
                                      GameSessionController.SessionId);

        var form = new WWWForm();
        // ToString runs before the coroutine's first yield, so the upload holds the buffer as it
        // was when the error was logged.
        form.AddBinaryData("binary", Encoding.UTF8.GetBytes(_stringBuilder.ToString()));
        form.AddField("fake", "fake");

        // Passing a form makes WWW send a POST request.
        var request = new WWW(url, form);

        while (!request.isDone)
        {
            // Yielding the WWW object pauses the coroutine until the request finishes.
            yield return request;
        }
    }
    #endregion

    #region MONO
    private void OnApplicationQuit()
    {
        // Unsubscribing stops any further messages from reaching HandleLog while the application
        // shuts down.
        Application.logMessageReceived -= HandleLog;
        StopAllCoroutines();
    }
    #endregion
}
