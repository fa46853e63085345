/*
 * Shows reward popups one at a time. Each public Set method activates the object, queues a
 * RewardInfo tagged with a type code 0–7, and calls StartAnimationIfCan. That method starts the
 * Animation coroutine when the queue has entries and nothing is playing. The coroutine dequeues
 * one reward and dispatches on its type to a Set*ToShow method that fills the visuals. It then
 * fades and scales everything in, settles, and flies the sprite toward TargetWeb while fading out.
 * Update lets a click skip the current reward, starts the next one, deactivates the object once
 * the queue is empty, and mirrors the playing state into GlobalVars.Instance.BlockInput.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopUpRewardItem : MonoBehaviour 
{
	public float AnimationSpeed;
	public tk2dSlicedSprite Background;
	public Color BackgroundColor;
	public tk2dSprite Star1;
	public tk2dSprite Star2;
	public tk2dSprite Star3;
	public Transform TargetWeb;

	public tk2dTextMesh NameText;
	public tk2dTextMesh RarityText;
	public tk2dTextMesh FirstGenreText;
	public tk2dTextMesh SecondGenreText;

	public tk2dSprite ItemSprite;
	public tk2dSprite DecorationSprite;
	public tk2dSprite MarketingCardSprite;

	public Transform staffParent;

	public tk2dSprite MoneySprite;
	public tk2dSprite MovieMagicSprite;
	public tk2dSprite PopcornSprite;

	/// <summary>
	/// True from the moment Animation starts until it finishes or a click stops it; guards against
	/// two coroutines running at once.
	/// </summary>
	private bool _animationInProcess = false;
	private Queue<RewardInfo> _rewardsQueue = new Queue<RewardInfo>();
	/// <summary>
	/// Kept so Update can stop this exact coroutine when the player clicks through.
	/// </summary>
	private IEnumerator _animationCoroutine;
	/// <summary>
	/// Set when a reward starts; Update ignores clicks within the first 0.25 seconds of it.
	/// </summary>
	private float _animationStartedTime;

	/// <summary>
	/// Cloned staff parts under staffParent; destroyed and cleared before any new reward is set up.
	/// </summary>
	private List<GameObject> _staffParts = new List<GameObject>();

	public void SetItem(int decorId, PartType typePart)
	{
		// The object is activated before StartAnimationIfCan, because Unity cannot start a
		// coroutine on an inactive object.
		gameObject.SetActive(true);
		if (!GameUIManager.tutorialController.FirstDecorationPartShowed)
		{
			GameUIManager.tutorialController.StartNextQuest("Trigger Decoration First Part");
		}
		_rewardsQueue.Enqueue(new RewardInfo(0, decorId, typePart));
		StartAnimationIfCan();
	}

	public void SetDecoration(int decorId)
	{
		gameObject.SetActive(true);
		_rewardsQueue.Enqueue(new RewardInfo(1, decorId));
		StartAnimationIfCan();
	}

	public void SetMarketingCard(int cardId, List<FilmGenres> genres)
	{
		gameObject.SetActive(true);
		_rewardsQueue.Enqueue(new RewardInfo(2, cardId, genres));
		StartAnimationIfCan();
	}

	public void SetUsualStaff(PersonController person)
	{
		gameObject.SetActive(true);
		_rewardsQueue.Enqueue(new RewardInfo(3, person.head.transform, person.body.transform, person.legs.transform, person.name));
		StartAnimationIfCan();
	}

	public void SetPremiumStaff(PersonController person)
	{
		gameObject.SetActive(true);
		_rewardsQueue.Enqueue(new RewardInfo(4, person.body.transform, person.name));
		StartAnimationIfCan();
	}

	public void SetMoney(int count)
	{
		gameObject.SetActive(true);
		_rewardsQueue.Enqueue(new RewardInfo(5, count));
		StartAnimationIfCan();
	}

	public void SetMovieMagic(int count)
	{
		gameObject.SetActive(true);
		_rewardsQueue.Enqueue(new RewardInfo(6, count));
		StartAnimationIfCan();
	}

	public void SetPopcorn(int count)
	{
		gameObject.SetActive(true);
		_rewardsQueue.Enqueue(new RewardInfo(7, count));
		StartAnimationIfCan();
	}

	/// <summary>
	/// Each of the three loops advances timer by Time.deltaTime and ends once it reaches 1, so each
	/// phase lasts about one second. Unity's Lerp clamps t, so a large final frame cannot
	/// overshoot.
	/// </summary>
	private IEnumerator Animation()
	{
		_animationInProcess = true;
		_animationStartedTime = Time.time;
		// Only one reward is taken per run. The next is picked up by StartAnimationIfCan from
		// Update after _animationInProcess goes false.
		var rewardInfo = _rewardsQueue.Dequeue();

		if (rewardInfo.Type == 0)
		{
			SetItemInfoToShow(rewardInfo.Value, rewardInfo.PartType);
		}
		if (rewardInfo.Type == 1)
		{
			SetDecorationToShow(rewardInfo.Value);
		}
		if (rewardInfo.Type == 2)
		{
			SetMarketingCardInfoToShow(rewardInfo.Value, rewardInfo.CardGenres);
		}
		if (rewardInfo.Type == 3)
		{
			SetStaffToShow(rewardInfo.StaffHead, rewardInfo.StaffBody, rewardInfo.StaffLegs, rewardInfo.StaffName);
		}
		if (rewardInfo.Type == 4)
		{
			SetStaffToShow(rewardInfo.StaffBody, rewardInfo.StaffName);
		}
		if (rewardInfo.Type == 5)
		{
			SetMoneyToShow(rewardInfo.Value);
		}
		if (rewardInfo.Type == 6)
		{
			SetMovieMagicToShow(rewardInfo.Value);
		}
		if (rewardInfo.Type == 7)
		{
			SetPopcornToShow(rewardInfo.Value);
		}

		float timer = 0.0f;
		var transparent = Color.white;
		var backTransparent = BackgroundColor;
		backTransparent.a = 0.0f;
		transparent.a = 0.0f;
		// Resets the three main sprites to opaque, because the previous run faded them to
		// transparent. A skipped run may have left them part-faded.
		ItemSprite.color = Color.white;
		MarketingCardSprite.color = Color.white;
		DecorationSprite.color = Color.white;

		while (timer < 1.0f)
		{
			Star1.color = Color.Lerp(transparent, Color.white, timer);
			Star2.color = Color.Lerp(transparent, Color.white, timer);
			Star3.color = Color.Lerp(transparent, Color.white, timer);
			NameText.color = Color.Lerp(transparent, Color.white, timer);
			RarityText.color = Color.Lerp(transparent, Color.white, timer);
			FirstGenreText.color = Color.Lerp(transparent, Color.white, timer);
			SecondGenreText.color = Color.Lerp(transparent, Color.white, timer);
			Background.color = Color.Lerp(backTransparent, BackgroundColor, timer);
			ItemSprite.transform.localScale = Vector3.Lerp(Vector3.one * 0.3f, Vector3.one * 1.1f, timer);
			MarketingCardSprite.transform.localScale = Vector3.Lerp(Vector3.one * 0.3f, Vector3.one * 1.1f, timer);
			DecorationSprite.transform.localScale = Vector3.Lerp(Vector3.one * 0.3f, Vector3.one * 1.1f, timer);
			
			timer += Time.deltaTime;
			yield return 0;
		}

		timer = 0.0f;
		var from = gameObject.transform.position;
		var to = TargetWeb.position;

		// Both endpoints share one z, 4 below this object's, so the fly-out moves only in x and y.
		from.z = transform.position.z - 4.0f;
		to.z = transform.position.z - 4.0f;

		while (timer < 1.0f)
		{
			ItemSprite.transform.localScale = Vector3.Lerp(Vector3.one * 1.1f, Vector3.one, timer);
			MarketingCardSprite.transform.localScale = Vector3.Lerp(Vector3.one * 1.1f, Vector3.one, timer);
			DecorationSprite.transform.localScale = Vector3.Lerp(Vector3.one * 1.1f, Vector3.one, timer);

			timer += Time.deltaTime;
			yield return 0;
		}

		timer = 0.0f;
		while (timer < 1.0f)
		{
			ItemSprite.transform.position = Vector3.Lerp(from, to, timer);
			ItemSprite.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.3f, timer);
			ItemSprite.color = Color.Lerp(Color.white, transparent, timer);

			DecorationSprite.transform.position = Vector3.Lerp(from, to, timer);
			DecorationSprite.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.3f, timer);
			DecorationSprite.color = Color.Lerp(Color.white, transparent, timer);

			MarketingCardSprite.transform.position = Vector3.Lerp(from, to, timer);
			MarketingCardSprite.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.3f, timer);
			MarketingCardSprite.color = Color.Lerp(Color.white, transparent, timer);

			// Staff clones have no stored color to restore. They are fresh copies each time, so
			// only the fade-out touches them.
			for (int i = 0; i < staffParent.childCount; ++i)
			{
				var child = staffParent.GetChild(i);
				child.GetComponent<tk2dSprite>().color = Color.Lerp(Color.white, transparent, timer);
			}

			Star1.color = Color.Lerp(Color.white, transparent, timer);
			Star2.color = Color.Lerp(Color.white, transparent, timer);
			Star3.color = Color.Lerp(Color.white, transparent, timer);
			NameText.color = Color.Lerp(Color.white, transparent, timer);
			RarityText.color = Color.Lerp(Color.white, transparent, timer);
			FirstGenreText.color = Color.Lerp(Color.white, transparent, timer);
			SecondGenreText.color = Color.Lerp(Color.white, transparent, timer);
			Background.color = Color.Lerp(BackgroundColor, backTransparent, timer);

			timer += Time.deltaTime;
			yield return 0;
		}

		_animationInProcess = false;
	}

	/// <summary>
	/// Picks the first of the variants 0, 1 and 2 whose sprite exists, defaulting to 0. For
	/// example, decorId 12 with a part whose enum value is 1 tries "12_2_0", "12_2_1", then
	/// "12_2_2".
	/// </summary>
	private void SetItemInfoToShow(int decorId, PartType typePart)
	{
		DisableAllInfos();

		ItemSprite.transform.localPosition = Vector3.zero;
		var rarity = Utils.GetDecorationRarityById(decorId);
		Messenger<string>.Broadcast("Make a noise", "Reward item menu set");

		var index = 0;
		for (int i = 0; i < 3; i++)
		{
			if (ItemSprite.GetSpriteIdByName(decorId + "_" + ((int)typePart+1) + "_" + i, -1) != -1)
			{
				index = i;
				break;
			}
		}

		ItemSprite.gameObject.SetActive(true);
		// General parts have no per-decoration art. They use the rarity number as the sprite name
		// and the text key "gp" plus rarity + 1.
		if (typePart != PartType.general)
		  	ItemSprite.SetSprite(decorId + "_" + ((int)typePart+1) + "_" + index);
		else
			ItemSprite.SetSprite(((int)rarity).ToString());
		if (typePart != PartType.general)
		{
			// Adding 1 to the enum before the cast gives the same number as (int)typePart + 1, so
			// the key matches the sprite name's middle part.
			NameText.text = Utils.FindTextInDecorationsLocKit("d" + decorId + "_" + (int)(typePart+1), 0);
		}
		else
		{
			NameText.text = Utils.FindTextInDecorationsLocKit("gp" + ((int)rarity + 1), 0);
		}
	}

	private void SetDecorationToShow(int decorId)
	{
		DisableAllInfos();

		DecorationSprite.transform.localPosition = Vector3.zero;
		var rarity = Utils.GetDecorationRarityById(decorId);
		Messenger<string>.Broadcast("Make a noise", "Reward item menu set");

		DecorationSprite.gameObject.SetActive(true);
		DecorationSprite.SetSprite(Utils.GetDecorationSpriteCode(decorId));
		NameText.text = Utils.GetDecorationName(decorId);
		RarityText.gameObject.SetActive(true);
		RarityText.text = Utils.FindTextInLocKit("global_rarity_" + rarity.ToString().ToLower(), 0);
	}

	private void SetMarketingCardInfoToShow(int cardId, List<FilmGenres> cardGenres)
	{
		DisableAllInfos();

		MarketingCardSprite.transform.localPosition = Vector3.zero;
		var rarity = Utils.GetMarketingCardRarityById(cardId);
		Messenger<string>.Broadcast("Make a noise", "Reward item menu set");

		MarketingCardSprite.gameObject.SetActive(true);
		var cardTypes = MarketingCardSprite.gameObject.transform.FindChild("Card Types");
		var bronzeCard = cardTypes.FindChild("1. Bronze").gameObject;
		var silverCard = cardTypes.FindChild("2. Silver").gameObject;
		var goldCard = cardTypes.FindChild("3. Gold").gameObject;
		// Exactly one of the three card frames is active when rarity is common, rare or unique;
		// any other rarity shows none.
		bronzeCard.SetActive(rarity == RarityLevel.common);
		silverCard.SetActive(rarity == RarityLevel.rare);
		goldCard.SetActive(rarity == RarityLevel.unique);
		NameText.text = Utils.GetMarketingCardName(cardId);
		RarityText.gameObject.SetActive(true);
		RarityText.text = Utils.FindTextInLocKit("global_rarity_" + rarity.ToString().ToLower(), 0);
		// A card covering as many genres as exist shows the single "all genres" label. Otherwise
		// it shows the first two entries of cardGenres.
		if (cardGenres.Count == Utils.GetAllGenres().Count)
		{
			FirstGenreText.gameObject.SetActive(true);
			SecondGenreText.gameObject.SetActive(false);
			FirstGenreText.text = Utils.FindTextInLocKit("menu_card_allgenre", 0);
		} 
		else 
		{
			FirstGenreText.gameObject.SetActive(true);
			SecondGenreText.gameObject.SetActive(true);
			FirstGenreText.text = Utils.FindTextInLocKit("global_genres_" + cardGenres[0].ToString().ToLower(), 0);
			SecondGenreText.text = Utils.FindTextInLocKit("global_genres_" + cardGenres[1].ToString().ToLower(), 0);
		}
	}

	/// <summary>
	/// Builds a regular staff figure from clones of the head, body and legs. Each clone is stacked
	/// at staffParent's origin and moved to this object's layer.
	/// </summary>
	private void SetStaffToShow(Transform head, Transform body, Transform legs, string staffName)
	{
		DisableAllInfos();

		_staffParts.ForEach(t => Destroy(t));
		_staffParts.Clear();
		// Clones are used so the popup can fade and destroy them without touching the real
		// character's parts.
		var part = Instantiate(head.gameObject) as GameObject;
		part.transform.parent = staffParent;
		part.transform.localPosition = Vector3.zero;
		Utils.SetLayer(part, (LayerMask)gameObject.layer);
		_staffParts.Add(part);

		part = Instantiate(body.gameObject) as GameObject;
		part.transform.parent = staffParent;
		part.transform.localPosition = Vector3.zero;
		Utils.SetLayer(part, (LayerMask)gameObject.layer);
		_staffParts.Add(part);

		part = Instantiate(legs.gameObject) as GameObject;
		part.transform.parent = staffParent;
		part.transform.localPosition = Vector3.zero;
		Utils.SetLayer(part, (LayerMask)gameObject.layer);
		_staffParts.Add(part);

		NameText.text = staffName;
	}

	/// <summary>
	/// Premium staff are shown from a single body clone.
	/// </summary>
	private void SetStaffToShow(Transform body, string staffName)
	{
		DisableAllInfos();

		_staffParts.ForEach(t => Destroy(t));
		_staffParts.Clear();
		var part = Instantiate(body.gameObject) as GameObject;
		part.transform.parent = staffParent;
		part.transform.localPosition = Vector3.zero;
		// Stops the clone's sprite animation and resets its frame, so the popup shows a still
		// frame.
		part.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
		Utils.SetLayer(part, (LayerMask)gameObject.layer);
		_staffParts.Add(part);
		NameText.text = staffName;
	}

	private void SetMoneyToShow(int count)
	{
		DisableAllInfos();

		MoneySprite.transform.localPosition = Vector3.zero;
		Messenger<string>.Broadcast("Make a noise", "Reward item menu set");

		MoneySprite.gameObject.SetActive(true);
		NameText.text = "+" + count;
	}

	private void SetMovieMagicToShow(int count)
	{
		DisableAllInfos();

		MovieMagicSprite.transform.localPosition = Vector3.zero;
		Messenger<string>.Broadcast("Make a noise", "Reward item menu set");

		MovieMagicSprite.gameObject.SetActive(true);
		NameText.text = "+" + count;
	}

	private void SetPopcornToShow(int count)
	{
		DisableAllInfos();

		PopcornSprite.transform.localPosition = Vector3.zero;
		Messenger<string>.Broadcast("Make a noise", "Reward item menu set");

		PopcornSprite.gameObject.SetActive(true);
		NameText.text = "+" + count;
	}

	/// <summary>
	/// Hides every reward-specific visual and destroys staff clones so only the upcoming reward's
	/// pieces are shown. NameText stays active because every reward type writes to it.
	/// </summary>
	private void DisableAllInfos()
	{
		ItemSprite.gameObject.SetActive(false);
		DecorationSprite.gameObject.SetActive(false);
		MarketingCardSprite.gameObject.SetActive(false);
		FirstGenreText.gameObject.SetActive(false);
		SecondGenreText.gameObject.SetActive(false);
		RarityText.gameObject.SetActive(false);
		MoneySprite.gameObject.SetActive(false);
		MovieMagicSprite.gameObject.SetActive(false);
		PopcornSprite.gameObject.SetActive(false);
		_staffParts.ForEach(t => Destroy(t));
		_staffParts.Clear();
	}

	void Update()
	{
		// Spins Star2 and Star3 in opposite directions at AnimationSpeed degrees per second,
		// independent of the reward animation.
		Star2.transform.localEulerAngles = new Vector3(0, 0,
		                                               Star2.transform.localEulerAngles.z + AnimationSpeed * Time.deltaTime);
		Star3.transform.localEulerAngles = new Vector3(0, 0,
		                                               Star3.transform.localEulerAngles.z - AnimationSpeed * Time.deltaTime);

		// A click after the first 0.25 seconds aborts the current reward wherever it is.
		// StartAnimationIfCan on the next line then starts the next queued reward in the same
		// frame, or hides the popup if none remain.
		if (Input.GetMouseButtonDown(0) && _animationCoroutine != null && Time.time-_animationStartedTime>0.25f)
		{
			StopCoroutine(_animationCoroutine);
			_animationCoroutine = null;
			_animationInProcess = false;
		}
		StartAnimationIfCan();
		// Input stays blocked only while a reward is playing, updated every frame.
		GlobalVars.Instance.BlockInput = _animationInProcess;
	}

	/// <summary>
	/// Called from every Set method and every Update, so it must be harmless to call repeatedly. It
	/// only starts a coroutine when one is not already playing.
	/// </summary>
	private void StartAnimationIfCan()
	{
		if (_rewardsQueue.Count > 0)
		{
			if (!_animationInProcess)
			{
				_animationCoroutine = Animation();
				StartCoroutine(_animationCoroutine);
			}
		}
		else
		{
			if (!_animationInProcess)
			{
				// Deactivating the object also stops Update, so nothing runs again until a Set
				// method reactivates it.
				gameObject.SetActive(false);
				GlobalVars.Instance.BlockInput = false;
			}
		}
	}

	private void OnApplicationQuit()
	{
		// Stops the animation coroutine when the application quits.
		StopAllCoroutines();
	}
}
