/*
 * Shows a premium staff reward. It looks up the staff parameters whose id equals the inner item's
 * value, then shows the name in Russian or English by the saved language, the body sprite, and the
 * localized profession.
 */
using UnityEngine;

public class StaffReward : MonoBehaviour, IReward
{
	public tk2dSpriteAnimator BodySprite;
	public tk2dTextMesh NameText;
	public tk2dTextMesh ProfessionText;
	private RewardInfo _rewardInfo;

	private int _height = 110;

	public int GetContentHight()
	{
		return _height;
	}

	public void SetBonusItem(BunusInnerItem bonusItem)
	{
		// List.Find returns null when no id matches, and the lines below read from the result
		// without a check.
		var premiumStaffParams = GlobalVars.Instance.premiumStaffParams.Find(t => t.id == bonusItem.Value);

		// Any language other than Russian, including an unset one, falls back to the English name.
		switch (PlayerPrefs.GetString("localizationLanguage"))
		{
			case "Russian":
				NameText.text = premiumStaffParams.nameRu;
				break;
			case "English":
				NameText.text = premiumStaffParams.nameEng;
				break;
			default:
				NameText.text = premiumStaffParams.nameEng;
				break;
		}
		// The prefab list is indexed by id - 1, so ids are 1-based: id 3 uses element 2.
		var sprite = GlobalVars.Instance.premiumStaffPrefabs[premiumStaffParams.id - 1].GetComponent<tk2dSprite>();
		BodySprite.SetSprite(sprite.Collection, sprite.spriteId);

		// A staff type outside these six cases leaves the profession text unchanged.
		switch (premiumStaffParams.staffType)
		{
			case CharacterType.director:
				ProfessionText.text = Utils.FindTextInLocKit("global_chartype_dir");
				break;
			case CharacterType.actor:
				ProfessionText.text = Utils.FindTextInLocKit("global_chartype_actor");
				break;
			case CharacterType.scripter:
				ProfessionText.text = Utils.FindTextInLocKit("global_chartype_script");
				break;
			case CharacterType.worker:
				ProfessionText.text = Utils.FindTextInLocKit("global_chartype_worker");
				break;
			case CharacterType.postProdWorker:
				ProfessionText.text = Utils.FindTextInLocKit("global_chartype_vfx");
				break;
            case CharacterType.cameraman:
				ProfessionText.text = Utils.FindTextInLocKit("global_chartype_camera");
				break;
		}
	}
}
