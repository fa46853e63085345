using UnityEngine;

/// <summary>
///     Менеджер настроек на сцене
/// </summary>
internal class SettingsManager : MonoBehaviour
{
    /// <summary>
    ///     Константа, определяющая версию серверного API
    /// </summary>
    private const string ServerApiVersion = "v10";

    /// <summary>
    ///     сервера на разработке?
    /// </summary>
    public bool IsDevServer;

    public bool ShowRecreatePlayerDataButton;
    public bool ShowMoneyWindow;
    public bool ShowSkipTutorialButton;
    public bool ShowGenerateCharactersMenuButton;
    public bool ExtraDecorations;
    public bool ExtraCharactersExp;
    public bool LoadLevel;
    public bool NetworkLog;

    public bool ShowBuyDecorationsButton;

    /// <summary>
    ///     На какой соц. сети это запущенно?
    /// </summary>
    public SocNetType SocialNetworkType;

    /// <summary>
    ///     Полная ссылка на серверное API
    /// </summary>
    public string ServerUrl
    {
        // The API version is appended directly, so _serverUrl must end with the separator the
        // server expects.
        get { return _serverUrl + ServerApiVersion; }
    }

    /// <summary>
    ///     Ссылка на сервер без версии API
    /// </summary>
    public string ShortServerUrl
    {
        get { return _serverUrl; }
    }

    [SerializeField] private string _serverUrl;

    /// <summary>
    ///     Приватный ключ для текущего соцсетевого приложения
    /// </summary>
    public string PrivateKey;

    /// <summary>
    ///     Идентификатор приложения для чата
    /// </summary>
    public string ChatAppId;

    /// <summary>
    /// Singleton kept across scene loads; a later copy is destroyed, only this component and not
    /// its GameObject.
    /// </summary>
    public static SettingsManager Instance { get; private set; }

    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            DontDestroyOnLoad(this);
            LoadIfNeeded();
        }

        else
        {
            Debug.LogWarning("There are two instances of " + GetType() + ". Probably game reloaded. Kill new one.");
            // A duplicate still triggers the level load when LoadLevel is set on it, before
            // destroying itself.
            LoadIfNeeded();
            Destroy(this);
        }
    }

    private void LoadIfNeeded()
    {
        if (LoadLevel)
        {
            // Loads the game scene by name; that scene must be in the build settings.
            Application.LoadLevel("Game scene");
        }
    }
}
