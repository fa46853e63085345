/*
 * Drives one contract-giver character in a scriptwriter office. It rolls a contract from the
 * balance row for the office level, shows the genre icon above the character, and lets the
 * character wander and idle while it waits. Taps arrive through the global "Tap on target" message
 * at CheckTap. While the contract is free, a tap opens the contract popup. Once Finish has marked
 * the contract completed, a tap pays the reward through PlayHappy and GetReward. After a reward
 * the data is cleared, and ten later ShowContracter reveals the character again with a new
 * contract.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ScenarioContract : MonoBehaviour
{
	public tk2dSpriteAnimator HeadAnim;

	public tk2dSpriteAnimator BodyAnim;

	public GameObject GenresParent;

	public GameObject ContractDone;

	private ScenarioContractData _scenarioContractsData;

	private ScriptersOfficeStage _office;

	/// <summary>
	/// Shared by all instances. Each Awake takes the current value as its Id and then increments
	/// it, so ids start at 1 and follow the order in which instances awake.
	/// </summary>
	private static ObscuredInt _commonId = 1;

	private tk2dTextMesh _sign;

	private ObscuredInt _id;

	private float nextIdle2Time;

	private float nextIdle3Time;

	/// <summary>
	/// Counts the idle2 replays Update starts when no idle animation is playing. It is capped at 5
	/// and reset when the timed idle2 fires.
	/// </summary>
	private int idle2ReplayCount;

	private bool _isContractCompleted = false;

	private bool _isContractInProcess = false;

	private bool _isContractChoosen = false;

	/// <summary>
	/// Set when a new contract is generated, and read-and-cleared through WasContractChanged.
	/// </summary>
	private bool _wasContractChanged;

	/// <summary>
	/// Deadline after which MoveContractor picks a new walk target. ChangeMoveDir sets it 4 seconds
	/// ahead.
	/// </summary>
	private ObscuredFloat _tempTime;

	/// <summary>
	/// Next Time.time at which ChangeDirection picks a random facing.
	/// </summary>
	private float timeToChangeDirection;

	/// <summary>
	/// Current walk target in world space.
	/// </summary>
	private Vector3 _movement;

	/// <summary>
	/// While true, Update skips MoveContractor. SetAngry sets it.
	/// </summary>
	private bool _isAngry;

	/// <summary>
	/// Distance per second passed to Vector3.MoveTowards.
	/// </summary>
	private const float Speed = 120f;

	internal ScenarioContractData ScenarioContractData
    {
		get
        {
			return _scenarioContractsData;
		}
		set
        {
			_scenarioContractsData = value;
		}
	}

	public ScriptersOfficeStage Office
    {
		get
        {
			return _office;
		}
	}

	public int Id
    {
		get
        {
			return _id;
		}
		set
        {
			_id = value;
		}
	}

	/// <summary>
	/// The getter consumes the flag, so only the first read after a change sees true. The setter
	/// also refreshes the genre icons and the sign.
	/// </summary>
	public bool WasContractChanged
    {
		get
        {
			bool wasContractChanged = _wasContractChanged;
			_wasContractChanged = false;
			return wasContractChanged;
		}
		set
        {
			_wasContractChanged = value;
			UpdateContractImages();
		}
	}

	public bool IsContractCompleted
    {
		get
        {
			return _isContractCompleted;
		}
	}

	public bool IsContractInProcess
    {
		get
        {
			return _isContractInProcess;
		}
	}

	public void Awake()
	{
		_id = _commonId;
		_commonId++;
		// Resolves the office from the parent transform, so the object must sit directly under a
		// ScriptersOfficeStage.
		if (_office == null)
		{
			_office = base.transform.parent.GetComponent<ScriptersOfficeStage>();
		}
	}

	public IEnumerator Start()
	{
		// The contract is generated before the head is swapped, so it exists by the time Update
		// starts checking its life.
		GenerateScenarioContractIfNeed();
		if (HeadAnim != null)
		{
			UnityEngine.Object.Destroy(HeadAnim.gameObject);
		}
		// With int arguments Random.Range excludes the upper bound, so one of heads 0 to 3 is
		// picked.
		GameObject gameObject = UnityEngine.Object.Instantiate(GlobalVars.Instance.characters[7].genders[0].heads[UnityEngine.Random.Range(0, 4)]);
		gameObject.transform.parent = base.transform;
		gameObject.transform.localPosition = new Vector3(0f, 0f, -0.5f);
		gameObject.transform.localScale = Vector3.one;
		HeadAnim = gameObject.GetComponent<tk2dSpriteAnimator>();
		BodyAnim.Stop();
		// A random delay of 0 to 1.5 s means instances created together start animating at
		// different times.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1.5f));
		HeadAnim.Play();
		BodyAnim.Play();
	}

	public void Update()
	{
		// While contracts are unavailable, every child renderer and the collider are turned off;
		// they come back once contracts are allowed again.
		if (QuestManager.Instance.CanDoContracts())
		{
			// Re-shows only when a contract exists, so a contractor waiting out its post-reward
			// delay stays hidden.
			if (!GetComponent<BoxCollider>().enabled && ScenarioContractData != null)
			{
				MeshRenderer[] componentsInChildren = transform.GetComponentsInChildren<MeshRenderer>(true);
				foreach (MeshRenderer meshRenderer in componentsInChildren)
				{
					meshRenderer.enabled = true;
				}
				GetComponent<BoxCollider>().enabled = true;
			}
		}
		else if (GetComponent<BoxCollider>().enabled)
		{
			MeshRenderer[] componentsInChildren = transform.GetComponentsInChildren<MeshRenderer>(true);
			foreach (MeshRenderer meshRenderer2 in componentsInChildren)
			{
				meshRenderer2.enabled = false;
			}
			GetComponent<BoxCollider>().enabled = false;
		}
		// Nothing below runs while the happy animation plays, so idle animations and movement
		// cannot override the reward sequence.
		if (!BodyAnim.IsPlaying("happy"))
		{
			// An expired contract is replaced only if nobody has chosen, started or finished it.
			// The data must be nulled first because GenerateScenarioContractIfNeed returns early
			// when data exists.
			if (!_isContractChoosen && !_isContractInProcess && !_isContractCompleted && ScenarioContractData != null && ScenarioContractData.TimeContractLife <= 0f)
			{
				_scenarioContractsData = null;
				GenerateScenarioContractIfNeed();
			}
			if (ScenarioContractData != null)
			{
				// The countdown continues in every state but is clamped at zero.
				ScenarioContractData.TimeContractLife = ScenarioContractData.TimeContractLife - Time.deltaTime;
				if (ScenarioContractData.TimeContractLife < 0f)
				{
					ScenarioContractData.TimeContractLife = 0f;
				}
			}
			if (!_isAngry)
			{
				MoveContractor();
			}
			// When no idle animation plays, idle2 is replayed up to 5 times before the character
			// stays still until the timed idle2.
			if (!_isContractCompleted && !BodyAnim.IsPlaying("idle2") && !BodyAnim.IsPlaying("idle") && !_isContractInProcess && idle2ReplayCount < 5)
			{
				idle2ReplayCount++;
				BodyAnim.Play("idle2");
				HeadAnim.Play("idle2");
			}
			if (!_isContractCompleted && nextIdle2Time < Time.time && !_isContractInProcess)
			{
				idle2ReplayCount = 0;
				BodyAnim.Play("idle2");
				HeadAnim.Play("idle2");
				// Int Random.Range gives 9, 10 or 11 seconds until the next timed idle2.
				nextIdle2Time = Time.time + (float)UnityEngine.Random.Range(9, 12);
			}
			// idle3 plays at most every 20 seconds and never interrupts idle2.
			if (!_isContractCompleted && nextIdle3Time < Time.time && !BodyAnim.IsPlaying("idle2") && !_isContractInProcess)
			{
				BodyAnim.Play("idle3");
				HeadAnim.Play("idle3");
				nextIdle3Time = Time.time + 20f;
			}
			if (_isContractCompleted && !BodyAnim.IsPlaying("happy"))
			{
				BodyAnim.Play("idle");
				HeadAnim.Play("idle");
			}
			if (_isContractInProcess)
			{
				BodyAnim.Play("idle");
				HeadAnim.Play("idle");
			}
		}
		ChangeDirection();
	}

	/// <summary>
	/// Every 8 to 11 seconds (int Random.Range(8, 12)), head and body are flipped to a random
	/// facing. This runs independently of CheckDirection, which sets facing from the walk target.
	/// </summary>
	private void ChangeDirection()
	{
		if (!(timeToChangeDirection <= Time.time))
		{
			return;
		}
		timeToChangeDirection = UnityEngine.Random.Range(8, 12) + Time.time;
		int num = UnityEngine.Random.Range(0, 2);
		if (num == 0)
		{
			HeadAnim.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			BodyAnim.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			return;
		}
		HeadAnim.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		BodyAnim.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// Expires the contract, so the next Update replaces it unless it is chosen, in process or
	/// completed.
	/// </summary>
	public void SetContractTimeToZero()
    {
		_scenarioContractsData.TimeContractLife = 0f;
	}

	public void GenerateScenarioContractIfNeed()
	{
		if (ScenarioContractData != null)
        {
			return;
		}
		if (_office == null)
        {
			_office = base.transform.parent.GetComponent<ScriptersOfficeStage>();
		}
		_wasContractChanged = true;
		// First throws InvalidOperationException if no balance row matches the office level.
		ScenarioContractsParams scenarioContractsParams = GlobalVars.Instance.scenarioContractsParamsBalanceParams.First((ScenarioContractsParams t) => t.BuildingLevel == Office.officeLvl);
		// The +1 makes StarsMax inclusive.
		int num = Helper.Random.Next(scenarioContractsParams.StarsMin, scenarioContractsParams.StarsMax + 1);
		// Contract length is base seconds times stars, for example 60 × 3 = 180. It scales the
		// life, the dollars and the movie magic.
		int num2 = scenarioContractsParams.TimeInSeconds * num;
		int num3 = Helper.Random.Next(1, 101);
		int num4 = Helper.Random.Next(1, 101);
		// An item drop is possible only after the tutorial is completed. The roll of 1 to 100 is
		// compared with a percent chance.
		bool needDropItem = GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted && num4 <= scenarioContractsParams.ChanceToDropAnyItem;
		// Rarity uses cumulative bands. With common 60 and rare 30, rolls 1–60 give common, 61–90
		// give rare and 91–100 give unique.
		RarityLevel rarityLevel = ((num3 <= scenarioContractsParams.ChanceToDropCommonItem) ? RarityLevel.common : ((num3 <= scenarioContractsParams.ChanceToDropCommonItem + scenarioContractsParams.ChanceToDropRareItem) ? RarityLevel.rare : RarityLevel.unique));
		int num5 = Helper.Random.Next(1, 101);
		// Rolls 1–50 pick Historical items and 51–100 pick Modern items.
		CraftItemParams randomItemInfo = Utils.GetRandomItemInfo(rarityLevel, (num5 <= 50) ? Setting.Historical : Setting.Modern);
		// TimeInSeconds is 3 while the tutorial object is active, 10 for the one-time
		// first-contract speedup, and num2 otherwise. Life is the balance factor times num2, for
		// example 2 × 180 = 360.
		_scenarioContractsData = new ScenarioContractData
		{
			Stars = num,
			RewardCharExp = scenarioContractsParams.RewardCharExp,
			TimeInSeconds = GameUIManager.tutorialController.gameObject.activeInHierarchy ? 3 : (GameUIManager.tutorialController.NeedMakeContractFasterIfFirstScenarioContract ? 10 : scenarioContractsParams.TimeInSeconds * num),
			TimeContractLife = scenarioContractsParams.TimeContractLife * num2,
			NeedDropItem = needDropItem,
			RewardDollarTotal = num2 * scenarioContractsParams.RewardDollarPerSecond,
			RewardMovieMagicTotal = (int)Math.Round(num2 * scenarioContractsParams.RewardMovieMagicPerSecond),
			DropRarityLevel = rarityLevel,
			Genre = GetRandomFilmGenres(Utils.GetAvailableGenres(Office.officeLvl)),
			ItemId = randomItemInfo.ItemId.GetDecryptedValue(),
			ItemPartType = randomItemInfo.ItemPartType,
			DropItemChanceFromBalance = scenarioContractsParams.ChanceToDropAnyItem
		};
		// Guarantees at least 1 movie magic. For example, 180 × 0.002 = 0.36 rounds to 0 and
		// becomes 1.
		if (_scenarioContractsData.RewardMovieMagicTotal < 1)
        {
			_scenarioContractsData.RewardMovieMagicTotal = 1;
		}
		// Uses up the one-time speedup under the same condition that chose 10 seconds above.
		if (!GameUIManager.tutorialController.gameObject.activeInHierarchy && GameUIManager.tutorialController.NeedMakeContractFasterIfFirstScenarioContract)
        {
			GameUIManager.tutorialController.SetUsedMakeContractsFasterIfFirstScenarioContract();
		}
		UpdateContractImages();
	}

	/// <summary>
	/// Activates only the genre child whose name equals the genre's enum name, and scales every
	/// child by 2. It then resets the sign to a hidden yellow "!" and hides ContractDone. The sign
	/// part is skipped until OnEnable has created _sign.
	/// </summary>
	private void UpdateContractImages()
    {
		for (int i = 0; i < GenresParent.transform.childCount; i++)
        {
			Transform child = GenresParent.transform.GetChild(i);
			child.gameObject.SetActive(child.name == _scenarioContractsData.Genre.ToString());
			child.transform.localScale = Vector3.one * 2f;
		}
		if (_sign == null)
        {
			return;
		}
		_sign.color = Color.yellow;
		_sign.text = "!";
		_sign.gameObject.SetActive(false);
		ContractDone.SetActive(false);
	}

	/// <summary>
	/// The list must not be empty: Range(0, 0) returns 0, and indexing an empty list throws.
	/// </summary>
	private FilmGenres GetRandomFilmGenres(List<FilmGenres> filmGenres)
    {
		return filmGenres[UnityEngine.Random.Range(0, filmGenres.Count())];
	}

	public void ContractChoosen()
    {
		_isContractChoosen = true;
	}

	public void ContractChoosenCancelled()
    {
		_isContractChoosen = false;
	}

	/// <summary>
	/// Clears the chosen flag, marks the contract as in process, and hides the sign text, the done
	/// marker and all genre icons.
	/// </summary>
	public void ContractInProcess()
	{
		ContractChoosenCancelled();
		_isContractInProcess = true;
		_sign.text = string.Empty;
		ContractDone.SetActive(false);
		for (int i = 0; i < GenresParent.transform.childCount; i++)
		{
			Transform child = GenresParent.transform.GetChild(i);
			child.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Reuses ContractInProcess to clear the chosen flag and hide the icons, then moves the state
	/// to completed. Only in this state does CheckTap pay out.
	/// </summary>
	public void Finish()
	{
		ContractInProcess();
		_isContractInProcess = false;
		_isContractCompleted = true;
		_sign.color = Color.green;
		_sign.text = "?";
		ContractDone.SetActive(true);
		Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_contract_complete"));
	}

    /// <summary>
    /// Creates the sign once, starts its bobbing, stops wandering, subscribes to taps and registers
    /// in the global list. OnDisable undoes the subscription and the registration.
    /// </summary>
    private void OnEnable()
    {
        if (_sign == null)
        {
            InstantiateSign();
        }
        StartCoroutine(MoveSign());
        SetAngry();
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        GlobalVars.Instance.ContractersInScenarioList.Add(this);
    }

    private void InstantiateSign()
    {
        var go = new GameObject("Sign");
        go.transform.parent = transform;
        // A height of 75 matches the bottom of the MoveSign bob.
        go.transform.localPosition = new Vector3(0f, 75f, 0f);
        go.transform.localScale = Vector3.one;
        go.AddComponent<tk2dTextMesh>();
        _sign = go.GetComponent<tk2dTextMesh>();
        _sign.scale = new Vector3(1f, 1f, 1f);
        _sign.font = ResourcesList.appetite_stroke;
        _sign.color = Color.yellow;
        _sign.anchor = TextAnchor.MiddleCenter;
        _sign.text = "!";
        _sign.gameObject.SetActive(false);
        ContractDone.SetActive(false);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
        GlobalVars.Instance.ContractersInScenarioList.Remove(this);
    }

    /// <summary>
    /// Every tap broadcast reaches every contractor, so each one filters by object identity. The
    /// character itself or any of its genre icons counts as a hit while the contract is open.
    /// </summary>
    private void CheckTap(GameObject go)
    {
        if (!_isContractCompleted && !_isContractInProcess)
        {
            if (go == gameObject)
            {
                GlobalVars.Instance.popUpScenarioContracts.ShowMenu(this);
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
            }
            for (int i = 0; i < GenresParent.transform.childCount; i++)
            {
                if (go == GenresParent.transform.GetChild(i).gameObject)
                {
                    GlobalVars.Instance.popUpScenarioContracts.ShowMenu(this);
                    Messenger<string>.Broadcast("Make a noise", "acceptButton");
                }
            }
        }
        else if (go == gameObject && _isContractCompleted)
        {
            Messenger<string>.Broadcast("Make a noise", "Collect reward");
            // Analytics reads the contract before PlayHappy clears it through GetReward.
            AnalyticsManager.Instance.ContractForScriptCompleted(_scenarioContractsData.RewardDollarTotal, _scenarioContractsData.RewardMovieMagicTotal, Utils.GetExpForAnyAction(_scenarioContractsData.TimeInSeconds), _scenarioContractsData.RewardCharExp, _scenarioContractsData.ItemId.ToString(), _scenarioContractsData.TimeInSeconds);
            StartCoroutine(PlayHappy());
        }
    }

    /// <summary>
    /// Disabling the collider makes IsContracterFree return false. Because GetReward nulls the
    /// data, the collider also stays off in Update until ShowContracter runs.
    /// </summary>
    private IEnumerator PlayHappy()
    {
        BodyAnim.Play("happy");
        HeadAnim.Play("happy");
        gameObject.GetComponent<BoxCollider>().enabled = false;
        // When no item drops, item id 0 and firstPart are passed instead of the rolled item.
        FinishScenarioOrFilmManager.Instance.FinishScenarioContract(_scenarioContractsData.RewardDollarTotal, _scenarioContractsData.RewardMovieMagicTotal, Utils.GetExpForAnyAction( _scenarioContractsData.TimeInSeconds), gameObject, Office, _scenarioContractsData.NeedDropItem ? _scenarioContractsData.ItemId.GetDecryptedValue() : 0, (int)(_scenarioContractsData.NeedDropItem ? _scenarioContractsData.ItemPartType : PartType.firstPart));
        // After GetReward the contract data is null, so nothing below may read it.
        GetReward();
        // Hides the character after a fixed 0.766 s, then plays a dust effect and waits for it to
        // finish.
        yield return new WaitForSeconds(0.766f);
        Utils.ShowHideObjectChilds(gameObject, false);
        BodyAnim.gameObject.SetActive(false);
        HeadAnim.gameObject.SetActive(false);
        _sign.text = string.Empty;
        ContractDone.SetActive(false);
        GameObject go = Instantiate(ResourcesList.dustObject);
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0f, 0f, -1f);
        tk2dSpriteAnimator animator = go.GetComponent<tk2dSpriteAnimator>();
        animator.SetFrame(0);
        animator.Play();
        while (go.GetComponent<tk2dSpriteAnimator>().Playing)
        {
            yield return 0;
        }
        Destroy(go);
        BodyAnim.SetFrame(0);
    }

    /// <summary>
    /// Creates the dropped craft part if the contract had one. When AddItemToInventory returns
    /// false, the rearrange popup is shown with that part. Clearing the data and the completed flag
    /// lets ShowContracter generate a fresh contract after the 10 delay, and the game is then
    /// saved.
    /// </summary>
    private void GetReward()
    {
        if (_scenarioContractsData.NeedDropItem)
        {
            GameObject go = Instantiate(GlobalVars.Instance.decorCraftPartPrefab);
            CraftDecorationPart component = go.GetComponent<CraftDecorationPart>();
            component.SetupCraftPart(_scenarioContractsData.ItemId, NewSaveManager.GetId(), _scenarioContractsData.ItemPartType, false);
            Transform transform = component.transform.FindChild("rarityBg");
            if (transform != null)
            {
                transform.gameObject.SetActive(true);
            }
            if (!GlobalVars.Instance.popUpCraftDecorations.AddItemToInventory(component))
            {
                GlobalVars.Instance.popUpRearrange.ShowMenu(component);
            }
        }
        _scenarioContractsData = null;
        _isContractCompleted = false;
        Coroutiner.StartCoroutine(Utils.WaitForSeconds(ShowContracter, 10));
        NewSaveManager.SaveGameInfosByEvents(false);
    }

	/// <summary>
	/// Reveals the character and its collider, plays the appear effect and rolls a new contract,
	/// which succeeds because GetReward left the data null.
	/// </summary>
	private void ShowContracter()
    {
		Utils.ShowHideObjectChilds(gameObject, true);
		gameObject.GetComponent<BoxCollider>().enabled = true;
		StartCoroutine(ShowContracterAnimation());
		GenerateScenarioContractIfNeed();
	}

	/// <summary>
	/// Reactivates head and body, plays dust at the character's origin until it finishes, then
	/// calls SetAngry.
	/// </summary>
	private IEnumerator ShowContracterAnimation()
	{
		HeadAnim.gameObject.SetActive(true);
		BodyAnim.gameObject.SetActive(true);
		GameObject go = UnityEngine.Object.Instantiate(ResourcesList.dustObject);
		go.transform.parent = base.transform;
		go.transform.localPosition = new Vector3(0f, 0f, 0f);
		tk2dSpriteAnimator animator = go.GetComponent<tk2dSpriteAnimator>();
		animator.SetFrame(0);
		animator.Play();
		while (go.GetComponent<tk2dSpriteAnimator>().Playing)
		{
			yield return 0;
		}
		UnityEngine.Object.Destroy(go);
		HeadAnim.gameObject.SetActive(true);
		BodyAnim.gameObject.SetActive(true);
		SetAngry();
	}

	/// <summary>
	/// Picks a new target when the 4-second deadline passes or when within 10 units on x and y.
	/// Otherwise it steps toward the target. The arrival check ignores z, but MoveTowards also
	/// moves z toward 100.
	/// </summary>
	private void MoveContractor()
	{
		if (_tempTime < Time.time)
		{
			ChangeMoveDir();
			return;
		}
		if (Vector3.Distance(new Vector3(base.transform.position.x, base.transform.position.y, 0f), new Vector3(_movement.x, _movement.y, 0f)) <= 10f)
		{
			ChangeMoveDir();
			return;
		}
		base.transform.position = Vector3.MoveTowards(base.transform.position, _movement, Time.deltaTime * Speed);
	}

	/// <summary>
	/// The target keeps the current y and takes a random x within ±200 of the office. For an office
	/// at x 500 that is 300 to 700.
	/// </summary>
	private void ChangeMoveDir()
	{
		_tempTime = Time.time + 4f;
		_movement = Vector3.zero;
		_movement.y = base.transform.position.y;
		_movement.x = UnityEngine.Random.Range(Office.transform.position.x - 200f, Office.transform.position.x + 200f);
		_movement.z = 100f;
		CheckDirection(_movement, base.transform.position);
		SwitchAnim("walk");
	}

	/// <summary>
	/// Faces 180° when the target is to the right, 0° when it is to the left, and leaves facing
	/// unchanged when the x values are equal.
	/// </summary>
	public void CheckDirection(Vector3 v1, Vector3 v2)
    {
		if (v1.x > v2.x)
        {
			HeadAnim.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			BodyAnim.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		}
        else if (v1.x < v2.x)
        {
			HeadAnim.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			BodyAnim.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Does nothing if the flag is already set, so repeated calls don't restart the idle animation.
	/// </summary>
	public void SetAngry()
    {
		if (_isAngry)
        {
			return;
		}
		_isAngry = true;
		SwitchAnim("idle");
	}

	/// <summary>
	/// Bobs ContractDone and GenresParent between heights 75 and 100 forever. Each leg takes about
	/// one second because the lerp parameter grows by deltaTime; it resets to 0 and the direction
	/// flips once it passes 1.
	/// </summary>
	private IEnumerator MoveSign()
	{
		float lerpTimeParam = 0f;
		Vector3 topCenter = new Vector3(0f, 100f, 0f);
		Vector3 bottom = new Vector3(0f, 75f, 0f);
		bool up = true;
		while (true)
		{
			if (lerpTimeParam > 1f)
			{
				up = !up;
				lerpTimeParam = 0f;
			}
			if (up)
			{
				ContractDone.transform.localPosition = Vector3.Lerp(bottom, topCenter, lerpTimeParam);
				GenresParent.transform.localPosition = Vector3.Lerp(bottom, topCenter, lerpTimeParam);
			}
			else
			{
				ContractDone.transform.localPosition = Vector3.Lerp(topCenter, bottom, lerpTimeParam);
				GenresParent.transform.localPosition = Vector3.Lerp(topCenter, bottom, lerpTimeParam);
			}
			lerpTimeParam += Time.deltaTime;
			yield return 0;
		}
	}

	private void SwitchAnim(string str)
    {
		HeadAnim.Play(str);
		BodyAnim.Play(str);
	}

	public bool CanChooseContracterOnTheLeft()
    {
		return Office.CanChooseContracterOnTheLeft(this);
	}

	public bool CanChooseContracterOnTheRight()
    {
		return Office.CanChooseContracterOnTheRight(this);
	}

	public void ChooseContracterOnTheLeft()
    {
		Office.ChooseContracterOnTheLeft(this);
	}

	public void ChooseContracterOnTheRight()
    {
		Office.ChooseContracterOnTheRight(this);
	}

	/// <summary>
	/// Also requires the collider to be on, which is false while Update hides the contractor and
	/// during the post-reward delay.
	/// </summary>
	public bool IsContracterFree()
    {
		return !_isContractInProcess && !_isContractChoosen && !_isContractCompleted && gameObject.GetComponent<BoxCollider>().enabled;
	}

	/// <summary>
	/// False from the end of PlayHappy until ShowContracterAnimation reactivates the body.
	/// </summary>
	public bool IsContracterActive()
    {
		return BodyAnim.gameObject.activeInHierarchy;
	}

	private void OnApplicationQuit()
    {
		StopAllCoroutines();
	}
}
