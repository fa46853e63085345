// The game's SoundController (scene component). There is no audio here: it keeps which theme plays and
// whether music is on, and takes the one-off sounds ("Make a noise" and its own calls) only when sounds are on.
using UnityEngine;

public class SoundController : MonoBehaviour
{
    private const string MainTheme = "main";
    private const string MapTheme = "map";
    private const string MiniGameTheme = "miniGame";

    private string _theme = MainTheme;
    private bool _musicPlaying;
    private string _lastSound;

    void OnEnable()
    {
        Messenger.AddListener("ChangeMusicState", UpdateMusicState);
        Messenger<string>.AddListener("Make a noise", PlaySound);
        UpdateMusicState();
    }

    void OnDisable()
    {
        Messenger.RemoveListener("ChangeMusicState", UpdateMusicState);
        Messenger<string>.RemoveListener("Make a noise", PlaySound);
    }

    public void PlayMainTheme()
    {
        PlayTheme(MainTheme);
    }

    public void PlayMapTheme()
    {
        PlayTheme(MapTheme);
    }

    public void PlayMiniGameTheme()
    {
        PlayTheme(MiniGameTheme);
    }

    public void FinishMakingFilmWindow()
    {
        PlaySound("finishMakingFilm");
    }

    public void CollectMoney()
    {
        PlaySound("collectMoney");
    }

    private void PlayTheme(string theme)
    {
        _theme = theme;
        UpdateMusicState();
    }

    /// <summary>The theme plays while music is enabled; the settings menu broadcasts "ChangeMusicState" on change.</summary>
    private void UpdateMusicState()
    {
        _musicPlaying = GlobalVars.Instance != null && GlobalVars.Instance.IsMusicEnable;
    }

    private void PlaySound(string soundName)
    {
        if (GlobalVars.Instance == null || !GlobalVars.Instance.IsSoundsEnable)
        {
            return;
        }
        _lastSound = soundName;
    }
}
