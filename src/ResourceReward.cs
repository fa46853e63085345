/*
 * ResourceReward shows a currency reward: its count, plus one of three sprites chosen by the type
 * string. RewardInfo is a plain data holder for a reward. Its constructors fill either an id, with
 * an optional part type or card genres, or a staff member's body-part transforms and name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceReward : MonoBehaviour, IReward
{
	public tk2dSprite PopCornSprite;
	public tk2dSprite MagicMovieSprite;
	public tk2dSprite MoneySprite;
	public tk2dTextMesh CountText;
	private int _height = 100;

	public int GetContentHight()
	{
		return _height;
	}

	public void SetBonusItem(BunusInnerItem bonusItem)
	{
		// The count is shown as the raw integer, with no formatting.
		CountText.text = bonusItem.Count.ToString();

		// A type not listed here leaves all three sprites as set in the prefab.
		switch (bonusItem.Type)
		{
			case "popcorn":
				PopCornSprite.gameObject.SetActive(true);
				MagicMovieSprite.gameObject.SetActive(false);
				MoneySprite.gameObject.SetActive(false);
				break;
			case "movieMagic":
				PopCornSprite.gameObject.SetActive(false);
				MagicMovieSprite.gameObject.SetActive(true);
				MoneySprite.gameObject.SetActive(false);
				break;
			case "dollar":
				PopCornSprite.gameObject.SetActive(false);
				MagicMovieSprite.gameObject.SetActive(false);
				MoneySprite.gameObject.SetActive(true);
				break;
		}
	}
}

public class RewardInfo
{
	public int Type;
	public int Value;
	public PartType PartType;

	public Transform StaffHead;
	public Transform StaffBody;
	public Transform StaffLegs;
	public string StaffName;
	public CharacterType StaffType;

	/// <summary>
	/// Chaining to the two-argument constructor sets Type and Value before PartType is assigned.
	/// </summary>
	public RewardInfo(int rewardType, int id, PartType partType)
		: this(rewardType, id)
	{
		PartType = partType;
	}

	/// <summary>
	/// The field initializer runs before every constructor body, so CardGenres is never null, and
	/// AddRange copies the given genres into this list.
	/// </summary>
	public List<FilmGenres> CardGenres = new List<FilmGenres>();

	public RewardInfo(int rewardType, int id)
	{
		Type = rewardType;
		Value = id;
	}

	public RewardInfo(int rewardType, int id, List<FilmGenres> cardGenres)
	{
		Type = rewardType;
		Value = id;
		CardGenres.AddRange(cardGenres);
	}

	/// <summary>
	/// The staff constructors leave Value at 0 and PartType at its default.
	/// </summary>
	public RewardInfo(int rewardType, Transform staffHead, Transform staffBody, Transform staffLegs, string staffName)
	{
		Type = rewardType;
		StaffHead = staffHead;
		StaffBody = staffBody;
		StaffLegs = staffLegs;
		StaffName = staffName;
	}

	public RewardInfo(int rewardType, Transform staffBody, string staffName)
	{
		Type = rewardType;
		StaffBody = staffBody;
		StaffName = staffName;
	}

    public RewardInfo(int rewardType, PersonController person)
    {
        Type = rewardType;
        StaffHead = person.head.transform;
        StaffBody = person.body.transform;
        StaffLegs = person.legs.transform;
        StaffName = person.name;
        StaffType = person.type;
    }
}
