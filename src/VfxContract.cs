/*
 * Drives one contractor character in a post-production office: it rolls a contract from the
 * balance row for the office level, shows its tier icon, counts down the contract's life each
 * frame and rerolls it once the life reaches zero while untouched. ContractChoosen,
 * ContractInProcess and Finish move it through chosen, in-process and completed states. A tap
 * opens the contracts popup, or when completed pays out, hides the character and later brings it
 * back with a new contract. While enabled, each instance sits in a shared list and listens for
 * taps.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections;

public class VfxContract : MonoBehaviour
{
    #region enum & constant

    /// <summary>
    /// Units per second for MoveTowards in MoveContractor, scaled by Time.deltaTime.
    /// </summary>
    private const float Speed = 120f;


    #endregion

    #region private fields

    /// <summary>
    /// Assigned from the static counter in Awake.
    /// </summary>
    private ObscuredInt _id = 0;
    private bool _isContractCompleted = false;
    private bool _isContractInProcess = false;
    /// <summary>
    /// While set, Update will not expire and reroll the contract.
    /// </summary>
    private bool _isContractChoosen = false;
    /// <summary>
    /// Raised whenever a new contract is generated and cleared by the first read of
    /// WasContractChanged.
    /// </summary>
    private bool _wasContractChanged = false;
    /// <summary>
    /// Deadline after which MoveContractor picks a new target; _movement below holds that target.
    /// </summary>
    private ObscuredFloat _tempTime;
    private Vector3 _movement;
    private bool _isAngry = false;
    private VfxContractData _vfxContractsData;
    /// <summary>
    /// Shared by all instances; each Awake takes the current value and then increments it, so ids
    /// run 1, 2, 3 in wake order.
    /// </summary>
    private static ObscuredInt _commonId = 1;
    /// <summary>
    /// Resolved from the parent in Awake; Office, contract generation and the left/right choosing
    /// all depend on it.
    /// </summary>
    private PostProdOfficeStage _office;
    /// <summary>
    /// Created once in OnEnable; UpdateContractImages reads its scale, so it must exist before any
    /// contract is generated.
    /// </summary>
    private tk2dTextMesh _sign;

    #endregion

    #region public variables

    public tk2dSpriteAnimator HeadAnim;
    public tk2dSpriteAnimator BodyAnim;
    /// <summary>
    /// Its children named Basic, Advanced and Epic are the tier icons toggled by
    /// UpdateContractImages.
    /// </summary>
    public GameObject VfxTypeParent;
    /// <summary>
    /// Marker shown only while a finished contract waits to be collected.
    /// </summary>
    public GameObject ContractDone;

    #endregion

    #region Getters & Setters

    internal VfxContractData VfxContractData
    {
        get { return _vfxContractsData; }
        set { _vfxContractsData = value; }
    }

    public PostProdOfficeStage Office
    {
        get { return _office; }
    }

    public int Id
    {
        get { return _id;}
        set { _id = value; }
    }


    /// <summary>
    /// Reading returns the flag and resets it, so only the first reader after a change sees true;
    /// setting also refreshes the tier icons, which needs a current contract.
    /// </summary>
    public bool WasContractChanged
    {
        get
        {
            var result = _wasContractChanged;
            _wasContractChanged = false;
            return result;
        }
        set 
        { 
            _wasContractChanged = value;
            UpdateContractImages();
        }
    }

    public bool IsContractCompleted
    {
        get { return _isContractCompleted; }
    }
    #endregion

    #region public methods

    public void Awake()
    {
        _id = _commonId++;
        if (_office == null)
        {
            // Requires the contractor to be a direct child of an object carrying
            // PostProdOfficeStage.
            _office = transform.parent.GetComponent<PostProdOfficeStage>();
        }
    }


    #endregion

    /// <summary>
    /// Coroutine: rolls the contract, swaps in a random head, then waits a random 0 to 1.5 seconds
    /// before starting both animators, which staggers start times between contractors.
    /// </summary>
    private IEnumerator Start()
    {
        GenerateVfxContractIfNeed();

        if (HeadAnim != null)
        {
            Destroy(HeadAnim.gameObject);
        }

        // The integer Random.Range excludes its upper bound, so the head index is 0 to 3.
        var go = Instantiate(GlobalVars.Instance.characters[7].genders[0].heads[UnityEngine.Random.Range(0, 4)]);
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0,0, -0.5f);
        go.transform.localScale = Vector3.one;
        HeadAnim = go.GetComponent<tk2dSpriteAnimator>();
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1.5f));
        HeadAnim.Play();
        BodyAnim.Play();
    }

    public void Update()
    {
        
        // The BoxCollider's enabled state doubles as the visibility flag, so renderers are
        // switched only when that state has to change.
        if (QuestManager.Instance.CanDoContracts())
        {
            // Shown again only when a contract exists; after a payout the data is null, so the
            // contractor stays hidden until ShowContracter rolls a new one.
            if (!GetComponent<BoxCollider>().enabled && _vfxContractsData != null)
            {
                var allMeshRenderers = transform.GetComponentsInChildren<MeshRenderer>(true);
                foreach (var mr in allMeshRenderers)
                {
                    mr.enabled = true;
                }

                GetComponent<BoxCollider>().enabled = true;
            }
        }
        else
        {
            if (GetComponent<BoxCollider>().enabled)
            {
                var allMeshRenderers = transform.GetComponentsInChildren<MeshRenderer>(true);
                foreach (var mr in allMeshRenderers)
                {
                    mr.enabled = false;
                }

                GetComponent<BoxCollider>().enabled = false;
            }
        }

        // All contract and animation handling below pauses while the payout's happy animation
        // plays.
        if (!BodyAnim.IsPlaying("happy"))
        {
            if (_vfxContractsData != null)
            {
                // Only an idle contract expires: not chosen, not in process and not completed.
                // Example: with a balance life of 60 seconds, after 60 untouched seconds the data
                // is dropped and a new contract rolled.
                if (!_isContractChoosen)
                {
                    if (!_isContractInProcess)
                    {
                        if (!_isContractCompleted)
                        {
                            if (VfxContractData.TimeContractLife <= 0f)
                            {
                                _vfxContractsData = null;
                                GenerateVfxContractIfNeed();
                            }
                        }
                    }
                }
            }

            if (VfxContractData != null)
            {
                // The countdown runs in every state, clamped at zero, so a contract chosen past
                // its life expires as soon as it is released.
                VfxContractData.TimeContractLife -= Time.deltaTime;
                if (VfxContractData.TimeContractLife < 0)
                {
                    VfxContractData.TimeContractLife = 0f;
                }
            }

            // Replays idle2 whenever no idle animation is playing, at most five times in a row;
            // the timed idle2 below resets the counter.
            if (!_isContractCompleted && !BodyAnim.IsPlaying("idle2") && !BodyAnim.IsPlaying("idle") && !_isContractInProcess)
            {
                if (idle2ReplayCount < 5)
                {
                    idle2ReplayCount++;
                    BodyAnim.Play("idle2");
                    HeadAnim.Play("idle2");
                }
            }

            if (!_isContractCompleted && nextIdle2Time < Time.time && !_isContractInProcess)
            {
                idle2ReplayCount = 0;
                BodyAnim.Play("idle2");
                HeadAnim.Play("idle2");
                // The integer range gives a gap of 9 to 11 seconds.
                nextIdle2Time = Time.time + UnityEngine.Random.Range(9, 12);
            }

            // idle3 plays at most every 20 seconds and never over a running idle2.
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

            // While in process, idle is requested every frame.
            if (_isContractInProcess)
            {
                BodyAnim.Play("idle");
                HeadAnim.Play("idle");
            }
        }

        // Runs every frame, including during the happy animation.
        ChangeDirection();
    }

    /// <summary>
    /// Time.time deadlines for the timed idle2 and idle3; starting at zero lets both fire on the
    /// first eligible frame.
    /// </summary>
    private float nextIdle2Time = 0.0f;
    private float nextIdle3Time = 0.0f;
    private int idle2ReplayCount = 0;


    private float timeToChangeDirection = 0.0f;

    /// <summary>
    /// Every 8 to 11 seconds, a coin toss turns head and body either 180 degrees about Y or back to
    /// zero.
    /// </summary>
    void ChangeDirection()
    {
        if (timeToChangeDirection <= Time.time)
        {
            timeToChangeDirection = UnityEngine.Random.Range(8, 12) + Time.time;
            var r = UnityEngine.Random.Range(0, 2);
            if (r == 0)
            {
                HeadAnim.transform.localEulerAngles = new Vector3(0,180,0);
                BodyAnim.transform.localEulerAngles = new Vector3(0, 180, 0);
            }
            else
            {
                HeadAnim.transform.localEulerAngles = new Vector3(0, 0, 0);
                BodyAnim.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Throws when no contract exists; otherwise the next Update rerolls the contract if it is
    /// idle.
    /// </summary>
    public void SetContractTimeToZero()
    {
        _vfxContractsData.TimeContractLife = 0f;
    }

    /// <summary>
    /// No-op while a contract exists. Otherwise takes the first balance row whose BuildingLevel
    /// equals the office level (First throws if none matches), rolls the reward values, then
    /// refreshes the icons.
    /// </summary>
    public void GenerateVfxContractIfNeed()
    {
        if (_vfxContractsData == null)
        {
            _wasContractChanged = true;

            var balanceParams = GlobalVars.Instance.vfxContractsParamsBalanceParams.First(t => t.BuildingLevel == Office.lvl);

            // Two separate 1 to 100 rolls. Rarity thresholds are cumulative: with common 60 and
            // rare 30, rolls 1 to 60 give common, 61 to 90 rare and 91 to 100 unique.
            var repsVfxRarityChance = Helper.Random.Next(1, 101);
            var repsVfxChanceToDropItemChance = Helper.Random.Next(1, 101);

            // Items drop only after the tutorial is completed and when the roll is at most
            // ChanceToDropAnyItem; a chance of 30 drops on rolls 1 to 30.
            var needDropItem = GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted &&  repsVfxChanceToDropItemChance <= balanceParams.ChanceToDropAnyItem;

            //define rarity
            var rarityLevel = repsVfxRarityChance <= balanceParams.ChanceToDropCommonItem
                                  ? RarityLevel.common
                                  : repsVfxRarityChance <= (balanceParams.ChanceToDropCommonItem + balanceParams.ChanceToDropRareItem)
                                        ? RarityLevel.rare
                                        : RarityLevel.unique;

            // Roll 1 to 100: 1-50 pick a Space item, 51-100 a Fantasy item, an even split.
            var randomSettingPercentage = Helper.Random.Next(1,101);
            // Picks an item of the rolled rarity in the chosen setting; its id and part are stored
            // even when no drop was rolled.
            var craftItemParams = Utils.GetRandomItemInfo(rarityLevel,
                                                          randomSettingPercentage <= 50 ? Setting.Space : Setting.Fantasy);

            // VfxId uses the integer range with max plus one, so it spans 1 to the office maximum
            // inclusive; for a maximum of 6 that is 1 to 6. TimeInSeconds starts at zero.
            _vfxContractsData = new VfxContractData
                                    {
                                        RewardCharExp = balanceParams.RewardCharExp,
                                        TimeContractLife = balanceParams.TimeContractLifeInSeconds.GetDecryptedValue(),
                                        TimeInSeconds = 0,
                                        NeedDropItem = needDropItem,
                                        RewardDollarTotal = UnityEngine.Random.Range(balanceParams.RewardDollarMin, balanceParams.RewardDollarMax),
                                        RewardMovieMagicTotal = UnityEngine.Random.Range(balanceParams.RewardMovieMagicMin, balanceParams.RewardMovieMagicMax),
                                        DropRarityLevel = rarityLevel,
                                        ItemId = craftItemParams.ItemId.GetDecryptedValue(),
                                        ItemPartType = craftItemParams.ItemPartType,
                                        VfxId = UnityEngine.Random.Range(1, Office.GetMaxVfxLevel() + 1),
                                        DropItemChanceFromBalance = balanceParams.ChanceToDropAnyItem,
                                    };

            UpdateContractImages();
        }
    }

    /// <summary>
    /// Activates only the icon named for the tier of VfxId: 1 to 3 Basic, 4 to 6 Advanced, 7 to 9
    /// Epic; any other id leaves all hidden. Also resets the sign and hides the done marker.
    /// </summary>
    private void UpdateContractImages()
    {
        for (int i = 0; i < VfxTypeParent.transform.childCount; i++)
        {
            var parent = VfxTypeParent.transform.GetChild(i);
            var childGO = parent.gameObject;
            childGO.SetActive((_vfxContractsData.VfxId <= 3 && parent.name == "Basic") || (_vfxContractsData.VfxId > 3 && _vfxContractsData.VfxId <= 6 && parent.name == "Advanced") || (_vfxContractsData.VfxId > 6 && _vfxContractsData.VfxId <= 9 && parent.name == "Epic"));
            // Each icon gets a 30 by 30 collider once, so it can be matched as a tap target in
            // CheckTap.
            if (parent.GetComponent<BoxCollider>() == null)
            {
                var bc = parent.gameObject.AddComponent<BoxCollider>();
                bc.size = new Vector3(30, 30, 1);
            }

            parent.transform.localScale = _sign.transform.localScale;
        }

        _sign.color = Color.yellow;
        _sign.text = "!";
        _sign.gameObject.SetActive(false);
        ContractDone.SetActive(false);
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
    /// Clears the chosen flag and marks the contract in process, which stops expiry and idle
    /// animations and makes CheckTap ignore taps; all icons are hidden.
    /// </summary>
    public void ContractInProcess()
    {
        ContractChoosenCancelled();

        _isContractInProcess = true;
        _sign.text = string.Empty;
        ContractDone.SetActive(false);
        for (int i = 0; i < VfxTypeParent.transform.childCount; i++)
        {
            var parent = VfxTypeParent.transform.GetChild(i);
            parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reuses ContractInProcess to hide the icons, then flips to completed; the in-process flag
    /// must be cleared afterwards or CheckTap would ignore the collection tap.
    /// </summary>
    public void Finish()
    {
        Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_contract_complete"));
        Debug.Log(Id + " FINISH");
        ContractInProcess();
        _isContractInProcess = false;
        _isContractCompleted = true;
        _sign.color = Color.green;
        _sign.text = "?";
        ContractDone.SetActive(true);
    }

    /// <summary>
    /// MoveSign is started on every enable; the listener and list entry added here are removed in
    /// OnDisable.
    /// </summary>
    private void OnEnable()
    {
        if(_sign == null)
        {
            InstantiateSign();
        }

        StartCoroutine(MoveSign());
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        GlobalVars.Instance.ContractersInVfxList.Add(this);
    }

    /// <summary>
    /// Builds the text sign as a child 75 units above the contractor, starting hidden.
    /// </summary>
    void InstantiateSign()
    {
        var sign = new GameObject("Sign");
        sign.transform.parent = transform;
        sign.transform.localPosition = new Vector3(0, 75, 0);
        sign.transform.localScale = Vector3.one;
        sign.AddComponent<tk2dTextMesh>();
        _sign = sign.GetComponent<tk2dTextMesh>();
        _sign.scale = new Vector3(1, 1, 1);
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
        GlobalVars.Instance.ContractersInVfxList.Remove(this);
    }

    /// <summary>
    /// Every enabled contractor receives each tap broadcast, so it first checks that the tapped
    /// object is itself or one of its icons. Before completion and outside work, a tap opens the
    /// contracts popup for it; once completed, a tap on the body itself starts collection.
    /// </summary>
    void CheckTap(GameObject go)
    {
        if (!_isContractCompleted && !_isContractInProcess)
        {
            if (go == gameObject)
            {
                GlobalVars.Instance.popUpScenarioContracts.ShowMenu(this, false);
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
            }

            // A tap on a tier icon opens the same popup as a tap on the body.
            for (int i = 0; i < VfxTypeParent.transform.childCount; i++)
            {
                if (go == VfxTypeParent.transform.GetChild(i).gameObject)
                {
                    GlobalVars.Instance.popUpScenarioContracts.ShowMenu(this, false);
                    Messenger<string>.Broadcast("Make a noise", "acceptButton");
                }
            }
        }
        else if (go == gameObject && _isContractCompleted)
        {
            Messenger<string>.Broadcast("Make a noise", "Collect reward");
            AnalyticsManager.Instance.ContractForVfxCompleted((int)_vfxContractsData.RewardDollarTotal,
                (int)_vfxContractsData.RewardMovieMagicTotal,
                Utils.GetExpForAnyAction((int)_vfxContractsData.TimeInSeconds),
                _vfxContractsData.RewardCharExp,
                _vfxContractsData.ItemId.ToString(),
                _vfxContractsData.TimeInSeconds);
            StartCoroutine(PlayHappy());        
        }
    }

    /// <summary>
    /// Plays happy and disables the collider, so the contractor is no longer free and cannot be
    /// tapped again. It pays out, and after 0.666 seconds hides the character and waits for a dust
    /// animation to finish before removing it.
    /// </summary>
    IEnumerator PlayHappy()
    {
        BodyAnim.Play("happy");
        HeadAnim.Play("happy");
        gameObject.GetComponent<BoxCollider>().enabled = false;
        
        // Item id and part go through only when the contract drops an item; otherwise 0 and the
        // first part are passed.
        FinishScenarioOrFilmManager.Instance.FinishVfxContract((int)_vfxContractsData.RewardDollarTotal,
                                                                        (int)_vfxContractsData.RewardMovieMagicTotal,
                                                                        Utils.GetExpForAnyAction(
                                                                            (int)_vfxContractsData.TimeInSeconds),
                                                                        gameObject,
                                                                        Office,
                                                                        _vfxContractsData.NeedDropItem ? _vfxContractsData.ItemId.GetDecryptedValue(): 0,
                                                                        _vfxContractsData.NeedDropItem ? (int)_vfxContractsData.ItemPartType : (int)PartType.firstPart);
        // GetReward clears the contract data, so nothing after this line may read it.
        GetReward();
        
        yield return new WaitForSeconds(0.666f);
        Utils.ShowHideObjectChilds(gameObject, false);
        BodyAnim.gameObject.SetActive(false);
        HeadAnim.gameObject.SetActive(false);
        _sign.text = string.Empty;
        ContractDone.SetActive(false);

        var dust = Instantiate(ResourcesList.dustObject) as GameObject;
        dust.transform.parent = transform;
        dust.transform.localPosition = new Vector3(0, 0, -1f);
        var dAnimator = dust.GetComponent<tk2dSpriteAnimator>();
        dAnimator.SetFrame(0);
        dAnimator.Play();

        // Polls once per frame until the dust animation stops.
        while (dust.GetComponent<tk2dSpriteAnimator>().Playing)
        {
            yield return 0;
        }
        Destroy(dust);
        BodyAnim.SetFrame(0);
    }

    /// <summary>
    /// Creates the dropped item when there is one and stores it, opening the rearrange popup when
    /// AddItemToInventory returns false. Then clears the contract and completed state, schedules
    /// ShowContracter with a wait of 10 and saves.
    /// </summary>
    private void GetReward()
    {
        if (_vfxContractsData.NeedDropItem)
        {
            var newItem = Instantiate(GlobalVars.Instance.decorCraftPartPrefab) as GameObject;
            var decorationPart = newItem.GetComponent<CraftDecorationPart>();
            decorationPart.SetupCraftPart(_vfxContractsData.ItemId, NewSaveManager.GetId(), _vfxContractsData.ItemPartType, false);
            var rarityBg = decorationPart.transform.FindChild("rarityBg");
            if (rarityBg != null)
            {
                rarityBg.gameObject.SetActive(true);
            }

            if (!GlobalVars.Instance.popUpCraftDecorations.AddItemToInventory(decorationPart))
            {
                GlobalVars.Instance.popUpRearrange.ShowMenu(decorationPart);
            }
        }
        _vfxContractsData = null;
        _isContractCompleted = false;
        Coroutiner.StartCoroutine(Utils.WaitForSeconds(ShowContracter, 10));
        NewSaveManager.SaveGameInfosByEvents(false);
    }

    /// <summary>
    /// Reverses the payout hiding: shows children, re-enables the collider, plays the dust
    /// appearance, and rolls a new contract, which always happens because the data is null here.
    /// </summary>
    private void ShowContracter()
    {
        Utils.ShowHideObjectChilds(gameObject, true);
        gameObject.GetComponent<BoxCollider>().enabled = true;
        StartCoroutine(ShowContracterAnimation());
        GenerateVfxContractIfNeed();
    }

    IEnumerator ShowContracterAnimation()
    {
        HeadAnim.gameObject.SetActive(true);
        BodyAnim.gameObject.SetActive(true);
        var dust = Instantiate(ResourcesList.dustObject) as GameObject;
        dust.transform.parent = transform;
        dust.transform.localPosition = new Vector3(0, 0, 0f);
        var dAnimator = dust.GetComponent<tk2dSpriteAnimator>();
        dAnimator.SetFrame(0);
        dAnimator.Play();

        while (dust.GetComponent<tk2dSpriteAnimator>().Playing)
        {
            yield return 0;
        }
        Destroy(dust);
        HeadAnim.gameObject.SetActive(true);
        BodyAnim.gameObject.SetActive(true);
    }

    /// <summary>
    /// Picks a new target once the 4 second deadline passes or when within 10 units of it on the
    /// X/Y plane; otherwise moves toward it at Speed.
    /// </summary>
    void MoveContractor()
    {
        if (_tempTime < Time.time)
        {
            ChangeMoveDir();
        }
        else if (Vector3.Distance(new Vector3(transform.position.x, transform.position.y, 0),
                             new Vector3(_movement.x, _movement.y, 0)) <= 10)
        {
            ChangeMoveDir();
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, _movement, Time.deltaTime * Speed);
        }
    }

    void ChangeMoveDir()
    {
        _tempTime = Time.time + 4f;
        _movement = Vector3.zero;
        _movement.y = transform.position.y;
        // The new target keeps the current height, lies within 200 units either side of the office
        // on X, and sits at Z 100.
        _movement.x = UnityEngine.Random.Range(Office.transform.position.x - 200f,
                                        Office.transform.position.x + 200f);
        _movement.z = 100f;
        CheckDirection(_movement, transform.position);
        SwitchAnim("walk");
    }

    /// <summary>
    /// Faces the characters by X: a first point to the right turns them 180 degrees, one to the
    /// left resets to zero, and equal X keeps the current facing.
    /// </summary>
    public void CheckDirection(Vector3 v1, Vector3 v2)
    {
        if (v1.x > v2.x)
        {
            HeadAnim.transform.localEulerAngles = new Vector3(0, 180, 0);
            BodyAnim.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else if (v1.x < v2.x)
        {
            HeadAnim.transform.localEulerAngles = new Vector3(0, 0, 0);
            BodyAnim.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Only the first call has an effect; later calls return early.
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
    /// Endless loop bobbing the done marker and the icon holder between local heights 75 and 100; t
    /// grows by frame time and the direction flips once t passes 1, so each leg takes about a
    /// second.
    /// </summary>
    IEnumerator MoveSign()
    {
        float t = 0f;
        Vector3 top = new Vector3(0, 100, 0);
        Vector3 bottom = new Vector3(0, 75, 0);
        bool up = true;
        while (true)
        {
            if (t > 1)
            {
                up = !up;
                t = 0f;
            }
            if (up)
            {
                ContractDone.transform.localPosition = Vector3.Lerp(bottom, top, t);
                VfxTypeParent.transform.localPosition = Vector3.Lerp(bottom, top, t);
            }
            else
            {
                ContractDone.transform.localPosition = Vector3.Lerp(top, bottom, t);
                VfxTypeParent.transform.localPosition = Vector3.Lerp(top, bottom, t);
            }
            t += Time.deltaTime;
            yield return 0;
        }
    }

    void SwitchAnim(string str)
    {
        HeadAnim.Play(str);
        BodyAnim.Play(str);
    }

    #region New implementation methods

    /// <summary>
    /// Left and right neighbour checks and choices are delegated to the office, which receives this
    /// contractor.
    /// </summary>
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
    /// Free only when the contract is not chosen, in process or completed and the collider is
    /// enabled, which excludes contractors paying out or away after a payout.
    /// </summary>
    public bool IsContracterFree()
    {
        return !_isContractInProcess && !_isContractChoosen && !_isContractCompleted && gameObject.GetComponent<BoxCollider>().enabled;
    }

    /// <summary>
    /// False while the body is hidden after a payout, until ShowContracterAnimation reactivates it.
    /// </summary>
    public bool IsContracterActive()
    {
        return BodyAnim.gameObject.activeInHierarchy;
    }

    #endregion
    
#region unity methods
    void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
#endregion
}
