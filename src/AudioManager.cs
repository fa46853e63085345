using UnityEngine;

/// <summary>
/// Plays the craft dialog's one-off sounds through the "Make a noise" message that the sound
/// controller listens to. Made on first use when the scene holds none.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance;

    public static AudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("AudioManager").AddComponent<AudioManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public void PlayThrowSound()
    {
        Messenger<string>.Broadcast("Make a noise", "Throw");
    }
}
