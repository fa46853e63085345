/*
 * Controls one daily quest reward crate, picked by Index from the global reward parameter list.
 * SetParams receives the player's points, marks the crate claimable once they reach the threshold
 * and starts a looping wobble animation. A tap then grants every reward kind the parameters name,
 * switches to the opened crate, stops the animation and saves. LoadRewardState restores the taken
 * flag, and Clear resets the crate for a new day.
 */
using System.Collections;
using UnityEngine;

public class DailyQuestCrate : MonoBehaviour
{
	public int Index;
	public GameObject Crate;
	public GameObject OpenedCrate;
	public tk2dTextMesh PointsText;
	/// <summary>
	/// _canGetReward gates taps and is set true only by SetParams; _rewardTaken is the claim flag
	/// that CanTakeReward and SetParams read and LoadRewardState restores.
	/// </summary>
	private bool _canGetReward;
	private bool _rewardTaken;
	private int _points;
	private IEnumerator _animationEnumerator;
	private CoroutinerInstance _animationCoroutiner;

	private DailyQuestRewards CurrentRewardParams
	{
		get { return GlobalVars.Instance.dailyQuestRewardsParams[Index]; }
	}

	public bool RewardTaken
	{
		get { return _rewardTaken; }
	}

	public bool CanTakeReward
	{
		// Example: with a threshold of 50, 60 points gives true until the reward is taken, and 40
		// points gives false.
		get { return _points >= (int)CurrentRewardParams.NeededPointsToGetReward && !RewardTaken; }
	}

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
		if (go == gameObject && _canGetReward)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");

			// Each reward kind is granted on its own, so one tap can add an item, a card, money,
			// movie magic and popcorn together; a kind with rarity none or an amount of zero is
			// skipped.
			if (CurrentRewardParams.ItemRarity != RarityLevel.none)
			{
				CraftItemParams itemParams = Utils.GetRandomItemInfo(CurrentRewardParams.ItemRarity);
				GameObject partItemBarGo = Instantiate(GlobalVars.Instance.decorCraftPartPrefab);
				// The new craft part is placed far off-screen at 10000, 10000 before it is handed
				// to the decoration inventory.
				partItemBarGo.transform.localPosition = new Vector3(10000f, 10000f, 10f);
				CraftDecorationPart partItemBar = partItemBarGo.GetComponent<CraftDecorationPart>();
				partItemBar.SetupCraftPart((int)itemParams.ItemId, (int)ItemStatus.Locked, itemParams.ItemPartType);
				GlobalVars.Instance.popUpCraftDecorations.AddItemToInventory(partItemBar);
				GlobalVars.Instance.popUpRewardItem.SetItem((int)itemParams.ItemId, itemParams.ItemPartType);
			}

			if (CurrentRewardParams.MarketingCardRarity != RarityLevel.none)
			{
				MarketingCardParams cardParams = Utils.GetRandomMarketingCardInfo(CurrentRewardParams.MarketingCardRarity);
				MarketingCardInfo cardInfo = GlobalVars.Instance.popUpCardDeck.AddNewCard((int)cardParams.CardId, cardParams.CardType);
				GlobalVars.Instance.popUpRewardItem.SetMarketingCard((int)cardParams.CardId, cardInfo.CardGenresList);
			}

			if (CurrentRewardParams.Money > 0)
			{
				Utils.ChangeMoney((int)CurrentRewardParams.Money);
				GlobalVars.Instance.popUpRewardItem.SetMoney((int)CurrentRewardParams.Money);
			}

			if (CurrentRewardParams.MovieMagic > 0)
			{
				Utils.ChangeMovieMagic((int)CurrentRewardParams.MovieMagic);
				GlobalVars.Instance.popUpRewardItem.SetMovieMagic((int)CurrentRewardParams.MovieMagic);
			}

			if (CurrentRewardParams.Popcorn > 0)
			{
				Utils.ChangeStars((int)CurrentRewardParams.Popcorn);
				GlobalVars.Instance.popUpRewardItem.SetPopcorn((int) CurrentRewardParams.Popcorn);
			}
	
			_canGetReward = false;
			_rewardTaken = true;
			Crate.SetActive(false);
			OpenedCrate.SetActive(true);
			Debug.Log("REWARDTAKEN STATE");
			// _canGetReward becomes true only in the branch of SetParams that ensures an animation
			// exists, so a tap that reaches here has one to stop.
			_animationCoroutiner.StopCoroutine(_animationEnumerator);
			NewSaveManager.SaveGameInfosByEvents(false);
		}
	}

	public void SetParams(int points)
	{
		_points = points;
		PointsText.text = CurrentRewardParams.NeededPointsToGetReward + " " + Utils.FindTextInLocKit("daily_quest_points");
		OpenedCrate.SetActive(false);
		// The threshold is checked here directly rather than through CanTakeReward. The animation
		// starts only when no enumerator exists yet, so repeated calls do not stack coroutines.
		if (!_rewardTaken && points >= (int) CurrentRewardParams.NeededPointsToGetReward)
		{
			if (_animationEnumerator == null)
			{
				_animationEnumerator = AnimateBox();
				_animationCoroutiner = Coroutiner.StartCoroutineReturnInstance(_animationEnumerator);
			}
			_canGetReward = true;
		}

		// SetParams reads _rewardTaken, so a saved claim must be applied through LoadRewardState
		// before this call for the opened crate to show.
		if (_rewardTaken)
		{
			Crate.SetActive(false);
			OpenedCrate.SetActive(true);
		}
	}

	public void Clear()
	{
		_rewardTaken = false;
		_canGetReward = false;
		Crate.SetActive(true);
		OpenedCrate.SetActive(false);
		// The transform is reset because AnimateBox takes its bob positions from the crate's local
		// position at the moment it starts.
		Crate.transform.localPosition = Vector3.zero;
		Crate.transform.localEulerAngles = Vector3.zero;
		if (_animationEnumerator != null)
		{
			_animationCoroutiner.StopCoroutine(_animationEnumerator);
			// Nulling the enumerator lets the next SetParams start a fresh animation.
			_animationEnumerator = null;
			_animationCoroutiner = null;
		}
	}

	public void LoadRewardState(bool rewardTaken)
	{
		_rewardTaken = rewardTaken;
	}

	/// <summary>
	/// Runs until stopped. The crate swings between -10 and +10 degrees around z, one sweep every
	/// 0.3 seconds. It also bobs 5 units above and below its starting local position, one sweep
	/// every 0.2 seconds. The first swing goes from +10 to -10 because moveRight starts false.
	/// Vector3.Lerp clamps its factor, so a frame that overshoots a sweep holds the end value until
	/// the flag flips on the next frame.
	/// </summary>
	IEnumerator AnimateBox()
	{
		var anglesTime = 0f;
		var moveRight = false;
		var leftEulerAngles = new Vector3(0f, 0f, -10f);
		var rightEulerAngles = new Vector3(0f, 0f, 10f);
		var totalAnglesAnimationTime = 0.3f;

		var topPosition = new Vector3(Crate.transform.localPosition.x, Crate.transform.localPosition.y + 5f,
			Crate.transform.localPosition.z);
		var bottomPosition = new Vector3(Crate.transform.localPosition.x, Crate.transform.localPosition.y - 5f,
			Crate.transform.localPosition.z);
		var positionTime = 0f;
		var moveTop = false;
		var totalPositionAnimationTime = 0.2f;

		while (true)
		{
			if (anglesTime >= totalAnglesAnimationTime)
			{
				anglesTime = 0f;
				moveRight = !moveRight;
			}

			if (positionTime >= totalPositionAnimationTime)
			{
				positionTime = 0f;
				moveTop = !moveTop;
			}

			anglesTime += Time.deltaTime;
			positionTime += Time.deltaTime;

			if (moveRight)
			{
				Crate.transform.localEulerAngles = Vector3.Lerp(leftEulerAngles, rightEulerAngles,
					anglesTime * 1.0f / totalAnglesAnimationTime);
			}
			else
			{
				Crate.transform.localEulerAngles = Vector3.Lerp(rightEulerAngles, leftEulerAngles,
					anglesTime * 1.0f / totalAnglesAnimationTime);
			}

			if (moveTop)
			{
				Crate.transform.localPosition = Vector3.Lerp(bottomPosition, topPosition,
					positionTime * 1.0f / totalPositionAnimationTime);
			}
			else
			{
				Crate.transform.localPosition = Vector3.Lerp(topPosition, bottomPosition,
					positionTime * 1.0f / totalPositionAnimationTime);
			}
			// Yielding 0 resumes the loop on the next frame.
			yield return 0;
		}
	}
}
