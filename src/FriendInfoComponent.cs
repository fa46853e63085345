/*
 * Shows one friend's name, studio level and avatar, and opens that friend's studio when the entry
 * is tapped. SetParams fills the labels and picks the real avatar sprite or the default one.
 * Update keeps checking for an avatar that loads later and calls SetParams again once it is there.
 */
using UnityEngine;

public class FriendInfoComponent : MonoBehaviour
{
	private string _playerName;
	private int _playerLevel;
	private Texture _playerAvatar;
    private FriendInfo _player;

	public tk2dTextMesh PlayerName;
	public tk2dTextMesh PlayerStudioLevel;
	public tk2dSpriteFromTexture PlayerAvatar;
	public tk2dSprite PlayerDefaultAvatar;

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
		// Only taps on this entry count, and SetParams must have run first because _player is read
		// without a check.
		if (go == gameObject)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");

		    Debug.Log("USERIDDDD=" + _player.SocNetId);
		    GameSessionController.VisitUser(_player.SocNetId, GameSessionController.VisitStudioInitiativeSource.FriendPlane);
		}
	}
	
	public void SetParams(string playerName, Texture avatar, int level, FriendInfo player)
	{
		_playerName = playerName; 
		_playerLevel = level;
        _playerAvatar = avatar;
        _player = player;

		PlayerName.text = playerName;
		PlayerStudioLevel.text = level.ToString();

		// ForceBuild rebuilds the sprite mesh so the new texture shows at once.
		if (avatar != null)
		{
			PlayerAvatar.gameObject.SetActive(true);
			PlayerDefaultAvatar.gameObject.SetActive(false);

			PlayerAvatar.texture = avatar;
            PlayerAvatar.ForceBuild();
		}
		else
		{
			PlayerAvatar.gameObject.SetActive(false);
			PlayerDefaultAvatar.gameObject.SetActive(true);
		}
	}

    void Update()
    {
        // After this call _playerAvatar is no longer null, so the check stops firing and the
        // avatar is applied only once.
        if (_playerAvatar == null && _player != null && _player.Avatar != null)
        {
            SetParams(_playerName, _player.Avatar, _playerLevel, _player);
        }
    }
}
