/*
 * Runs one hangar contracter: a character that offers a randomly rolled film contract, shows an
 * icon for the requested staff type and pays out once the contract is finished. Taps arrive
 * through the "Tap on target" message. An open contract opens the scenario contracts popup, while
 * a completed one starts PlayHappy, which reports the reward, hides the character and after ten
 * seconds brings it back with a fresh contract through ShowContracter. ReleaseContracter, SetAngry
 * and ContractInProcess lock the contracter while work is under way or waiting to be collected.
 * Update shows or hides it according to QuestManager, rerolls expired contracts and cycles idle
 * animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Contracter : MonoBehaviour
{
    public HangarContractParamsData currContract = new HangarContractParamsData();
    public FilmMaking hangar;
    public tk2dSpriteAnimator headAnim;
    public tk2dSpriteAnimator bodyAnim;
    public GameObject ActorsTypesParent;
	public GameObject ContractDone;
    public int Index;

    /// <summary>
    /// Created once in InstantiateSign on the first enable; SetContractFromLoad and
    /// CalculateNewContract read its scale, so OnEnable must have run before either is called.
    /// </summary>
    tk2dTextMesh sign = null;
    tk2dSprite icon = null;

    /// <summary>
    /// Time.time at which the current open contract expires and Update rolls a new one.
    /// </summary>
    float time;
    /// <summary>
    /// Set while the contract is being worked on or waits to be collected; it blocks the contracts
    /// popup, rerolling and the idle variants.
    /// </summary>
    bool _isContractInProcess = false;
    /// <summary>
    /// True from reward collection until ShowContracter, so Update does not switch the collider and
    /// renderers back on while the character is away.
    /// </summary>
    bool _isHidden = false;

    /// <summary>
    /// These schedule times start at zero, so idle2, idle3 and the facing flip each fire on the
    /// first frame they are allowed.
    /// </summary>
    float nextIdle2Time = 0;
    float nextIdle3Time = 0;
    int idle2ReplayCount = 0;
    float timeToChangeDirection = 0;
    Vector3 movement;

    IEnumerator Start()
    {
        // A contract id of zero is treated as no contract yet, so one is rolled;
        // CalculateNewContract assigns a fresh id from NewSaveManager.
        if (currContract.id == 0)
        {
            CalculateNewContract();
        }
        Collider col = GetComponent<Collider>();
        Bounds bounds = col.bounds;
        Vector3 size = bounds.size;
        size.Set(100, col.bounds.size.y, col.bounds.size.z);


        if (headAnim != null)
        {
            Destroy(headAnim.gameObject);
        }
        // Integer Random.Range excludes its maximum, so one of heads 0 to 3 is picked; any
        // previous head is destroyed first so only one stays attached.
        GameObject head = Instantiate(GlobalVars.Instance.characters[(int)CharacterType.contracter].genders[(int)SexType.male].heads[UnityEngine.Random.Range(0, 4)]); 

        head.transform.parent = transform;
        // The negative z places the head in front of the body.
        head.transform.localPosition = new Vector3(0, 0, -0.5f);
        head.transform.localScale = Vector3.one;
        headAnim = head.GetComponent<tk2dSpriteAnimator>();

        bodyAnim.Stop();
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 1.5f));
    }

    /// <summary>
    /// The sign is built only once, but the listener, MoveSign and the list entry are added on
    /// every enable, so OnDisable must undo the listener and the list entry to keep them paired.
    /// </summary>
    void OnEnable()
    {
        if (sign == null)
        {
            InstantiateSign();
        }
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        StartCoroutine(MoveSign());

        GlobalVars.Instance.ContractersInHangarList.Add(this);
    }
    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
        GlobalVars.Instance.ContractersInHangarList.Remove(this);
    }

    void CheckTap(GameObject go)
    {
        // Every contracter receives every tap, so each branch checks that the tapped object is
        // this one; an open, unlocked contract opens the popup for it, and a completed one logs
        // analytics and runs PlayHappy.
        if (!currContract.isComplete && !_isContractInProcess)
        {
            if (go == this.gameObject)
            {
                GlobalVars.Instance.popUpScenarioContracts.CloseMenu();
                GlobalVars.Instance.popUpScenarioContracts.ShowMenu(this, false, false);
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
            }
        }

        if (go == this.gameObject && currContract.isComplete)
        {
            Messenger<string>.Broadcast("Make a noise", "Collect reward");
            AnalyticsManager.Instance.ContractForShootingCompleted((int)currContract.rewardHardCurrency, (int)currContract.rewardMM, Utils.GetExpForAnyAction((int)currContract.hardContractTime), (int)currContract.minRewardCharXp, currContract.ItemId.ToString(), (int)currContract.hardContractTime);
			// Started on the shared Coroutiner host, so the sequence keeps running while this
			// character's children are hidden and its body is deactivated.
			Coroutiner.StartCoroutine(PlayHappy());
		}
    }

    IEnumerator PlayHappy()
    {
        bodyAnim.Play("happy");
        headAnim.Play("happy");
        // Setting _isHidden and disabling the collider first keeps Update from restoring
        // visibility and blocks a second tap before GetReward clears the completion flag.
        _isHidden = true;
        gameObject.GetComponent<BoxCollider>().enabled = false;        

        // The item id and part type are sent only when the contract drops an item; otherwise 0 and
        // the first part type are passed.
        FinishScenarioOrFilmManager.Instance.FinishFilmContract((int)currContract.rewardHardCurrency, (int)currContract.rewardMM,
            Utils.GetExpForAnyAction((int)currContract.hardContractTime), gameObject, hangar,
            currContract.NeedDropItem ? currContract.ItemId.GetDecryptedValue() : 0, (int)(currContract.NeedDropItem ? currContract.ItemPartType : PartType.firstPart));

        GetReward();
        // Gives the happy animation 0.766 seconds before the character is hidden and replaced by
        // the dust effect.
        yield return new WaitForSeconds(0.766f);
        Utils.ShowHideObjectChilds(gameObject, false);
        bodyAnim.gameObject.SetActive(false);

        sign.text = string.Empty;
        ContractDone.SetActive(false);
        GameObject go = Instantiate(ResourcesList.dustObject);
        go.transform.parent = this.transform;
        go.transform.localPosition = new Vector3(0, 0, -1);
        tk2dSpriteAnimator anim = go.GetComponent<tk2dSpriteAnimator>();
        anim.SetFrame(0);
        anim.Play();
        // Waits frame by frame until the dust animation stops, then removes it and rewinds the
        // body clip.
        while (go.GetComponent<tk2dSpriteAnimator>().Playing)
        {
            yield return 0;
        }
        Destroy(go);
        bodyAnim.SetFrame(0);
    }

    /// <summary>
    /// Builds a hidden yellow text mesh 75 units above the contracter; its scale of one is later
    /// copied to the staff icons.
    /// </summary>
    void InstantiateSign()
    {
        GameObject go = new GameObject("Sign");
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0, 75, 0);
        go.transform.localScale = Vector3.one;
        go.AddComponent<tk2dTextMesh>();
        sign = go.GetComponent<tk2dTextMesh>();
        sign.scale = new Vector3(1,1,1);
        sign.font = ResourcesList.appetite_stroke;
        sign.color = Color.yellow;
        sign.anchor = TextAnchor.MiddleCenter;
        sign.text = string.Empty;
        sign.gameObject.SetActive(false);
    }

    void Update()
    {
        // When contracts are allowed, renderers and collider return only if the collider is off
        // and the character is not in the reward pause; when they are not allowed, both are
        // switched off, and the collider check keeps this from repeating every frame.
        if (QuestManager.Instance.CanDoContracts())
        {
            if (!GetComponent<BoxCollider>().enabled && !_isHidden)
            {
                // Passing true includes inactive children, so every renderer is switched.
                MeshRenderer[] mr = transform.GetComponentsInChildren<MeshRenderer>(true);
                foreach (var i in mr)
                {
                    i.enabled = true;
                }

                GetComponent<BoxCollider>().enabled = true;
            }

        }
        else
        {
            if (GetComponent<BoxCollider>().enabled)
            {
                MeshRenderer[] mr = transform.GetComponentsInChildren<MeshRenderer>(true);
                foreach (var i in mr)
                {
                    i.enabled = false;
                }

                GetComponent<BoxCollider>().enabled = false;
            }
        }

        // Stores the seconds left until expiry; the value goes negative once the deadline has
        // passed.
        currContract.nextContractTimer = GetTime();

        // All animation choices are skipped while the happy clip plays, so it is not cut short.
        if (!bodyAnim.IsPlaying("happy"))
        {
            // An unfinished, unlocked contract is rerolled once its deadline passes, but not while
            // the hangar contracts popup is open.
            if (time < Time.time && !currContract.isComplete && !GlobalVars.Instance.popUpHangarContracts.gameObject.activeSelf && !_isContractInProcess)
            {
                CalculateNewContract();
            }

            // idle2ReplayCount limits idle2 restarts to 5 until the next timer reset below.
            if (!currContract.isComplete && !(bodyAnim.IsPlaying("idle2")) && !bodyAnim.IsPlaying("idle")
				&& !_isContractInProcess && idle2ReplayCount < 5)
            {
                idle2ReplayCount++;
                bodyAnim.Play("idle2");
                headAnim.Play("idle2");
            }

            // Every 9 to 11 seconds idle2 is forced and the replay limit is cleared; integer
            // Random.Range(9, 12) yields 9, 10 or 11, so at Time.time 30 with a roll of 10 the
            // next forced idle2 is at 40.
            if (!currContract.isComplete && nextIdle2Time < Time.time && !_isContractInProcess)
            {
                idle2ReplayCount = 0;
                bodyAnim.Play("idle2");
                headAnim.Play("idle2");
                nextIdle2Time = Time.time + UnityEngine.Random.Range(9, 12);
            }

            // idle3 plays at most every 20 seconds and never interrupts idle2.
            if (!currContract.isComplete && nextIdle3Time < Time.time && !bodyAnim.IsPlaying("idle2") && !_isContractInProcess)
            {
                bodyAnim.Play("idle3");
                headAnim.Play("idle3");
                nextIdle3Time = Time.time + 20;
            }

            // Completed or locked contracters are held on the plain idle clip.
            if (currContract.isComplete)
            {
                bodyAnim.Play("idle");
                headAnim.Play("idle");
            }

            if (_isContractInProcess)
            {
                bodyAnim.Play("idle");
                headAnim.Play("idle");
            }
        }

        ChangeDirection();
    }

    /// <summary>
    /// Every 8 to 11 seconds head and body face a random side; a 180 degree y rotation mirrors both
    /// sprites together.
    /// </summary>
    void ChangeDirection()
    {
        if (timeToChangeDirection <= Time.time)
        {
            timeToChangeDirection = UnityEngine.Random.Range(8, 12) + Time.time;
            int rand = UnityEngine.Random.Range(0, 2);
            if(rand == 0)
            {
                headAnim.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
                bodyAnim.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            }
            else
            {
                headAnim.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                bodyAnim.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            }
        }
    }

    /// <summary>
    /// The integer range gives one of the Setting values 0 to 5.
    /// </summary>
    Setting GetAvailableRandomSetting()
    {
        Setting setting = Setting.none;
        setting = (Setting)UnityEngine.Random.Range(0, 6);
        return setting;
    }

    public void SetContractFromLoad(HangarContractParams contract)
    {
        // Rebuilds the contract from saved parameters and recomputes the hard currency reward with
        // the same formula as CalculateNewContract; the saved nextContractTimer is copied into
        // time unchanged.
        currContract = new HangarContractParamsData(contract);
        currContract.rewardHardCurrency = currContract.currVal * (int)currContract.hardContractTime * currContract.timeCostHardVal;
        time = contract.nextContractTimer;
		sign.enabled = false;
		ContractDone.SetActive(false);
		string childActorToFind = string.Empty;
		// A contract with a setting shows the decor icon; otherwise only the icon child named
		// after the staff type, such as actor, stays active.
		if (currContract.setting != Setting.none)
		{
			childActorToFind = "decor_icn";
		}
		else
		{
			childActorToFind = currContract.staffType.ToString();
		}
		for (int i = 0; i < ActorsTypesParent.transform.childCount; i++)
		{
			Transform child = ActorsTypesParent.transform.GetChild(i);
            child.gameObject.SetActive(child.name == childActorToFind);
            // Each icon takes the sign's scale, which InstantiateSign sets to one.
            child.transform.localScale = sign.transform.localScale;
		}
    }

    public void CalculateNewContract() //Рандомим новый контракт
    {
		// Uses the parameter set for the current main office level and falls back to the first set
		// when none matches.
		HangarContractParams cParams = GlobalVars.Instance.hangarContractsParams.Find(t => t.mainOfficeLevel == GlobalVars.Instance.MainOfficeLevel);
		if (cParams == null)
		{
			cParams = GlobalVars.Instance.hangarContractsParams[0];
		}
		currContract = new HangarContractParamsData(cParams);
        currContract.isComplete = false;
        currContract.id = NewSaveManager.GetId();

        if (currContract == null)
        {
            currContract = new HangarContractParamsData(GlobalVars.Instance.hangarContractsParams[0]);
        }

        // Needs at least one available genre, since the random index is drawn from the list count.
        List<FilmGenres> avaliableGenres = Utils.GetGenresFromScriptersOffices();
        currContract.genre = avaliableGenres[UnityEngine.Random.Range(0, avaliableGenres.Count)];

        // During the tutorial the first contracter, Index 0, always asks for an actor.
        if (GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted && Index == 0)
        {
            currContract.staffType = CharacterType.actor;
        }
        else
        {
            // Integer Random.Range excludes the maximum: a cameraman, a director or an actor.
            currContract.staffType = (CharacterType)UnityEngine.Random.Range((int)CharacterType.cameraman, (int)CharacterType.producer);
        }

        //Расчитываем значения контракта
        currContract.currVal = UnityEngine.Random.Range(currContract.skillValMin, currContract.skillValMax);
        // The reward is value times contract time times hard cost; a value of 3, time 2 and cost 5
        // give 30.
        currContract.rewardHardCurrency = currContract.currVal * (int)currContract.hardContractTime * currContract.timeCostHardVal;
        currContract.rewardMM = UnityEngine.Random.Range(currContract.minRewardMM, currContract.maxRewardMM);
        

        // Expiry is value times contract time times expirySec seconds from now, each truncated to
        // int; 3, 2 and 10 give a contract that lasts 60 seconds.
        time = (int)currContract.currVal * (int)currContract.hardContractTime * (int)currContract.expirySec + Time.time;
        // The setting is cleared here, so the icon choice below always picks the staff type icon.
        currContract.setting = Setting.none;

        // If the scenario contracts popup is already showing hangar data, it is refreshed with the
        // new contract.
        if (GlobalVars.Instance.popUpScenarioContracts.gameObject.activeSelf && GlobalVars.Instance.popUpScenarioContracts.hangarParams != null)
        {
            GlobalVars.Instance.popUpScenarioContracts.ShowMenu(this, false, true);
        }

        int rand = Helper.Random.Next(1, 101);
        int itemRandValue = Helper.Random.Next(1, 101);
        // No item drops during the tutorial; otherwise the roll must not exceed the item chance,
        // so a chance of 25 accepts rolls 1 to 25.
        bool needDropItem = GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted ? false : itemRandValue <= cParams.itemChance;

        // Rarity 0, 1 or 2 comes from cumulative chances: with commonChance 60 and rareChance 30,
        // a roll of 45 gives 0, 75 gives 1 and 95 gives 2.
        RarityLevel rarity = (RarityLevel)(rand <= currContract.commonChance ? 0 : rand <= currContract.commonChance + currContract.rareChance ? 1 : 2);
        int randPlace = Helper.Random.Next(1, 101);
        // Rolls up to 50 pick Adventure, higher rolls pick War.
        Setting dropInOffice = randPlace <= 50 ? Setting.Adventure : Setting.War;

        // Item info is filled even when nothing drops, so ItemId is set for the analytics call in
        // CheckTap.
        CraftItemParams info = Utils.GetRandomItemInfo(rarity, dropInOffice);
        currContract.PartRarity = rarity;
        currContract.NeedDropItem = needDropItem;
        currContract.ItemId = info.ItemId.GetDecryptedValue();
        currContract.ItemPartType = info.ItemPartType;
        currContract.DropItemChanceFromBalance = cParams.itemChance;

        string childActorToFind = string.Empty;
        if (currContract.setting != Setting.none)
        {
            childActorToFind = "decor_icn";
        }
        else
        {
            childActorToFind = currContract.staffType.ToString();
        }
        for (int i = 0; i < ActorsTypesParent.transform.childCount; i++)
        {
            Transform child = ActorsTypesParent.transform.GetChild(i);
            child.gameObject.SetActive(child.name == childActorToFind);
            child.transform.localScale = sign.transform.localScale;
        }
        // A new contract starts with the done marker hidden.
        sign.enabled = false;
        ContractDone.SetActive(false);
    }
    //Двигаем спрайтом контракта вверх-вниз
    IEnumerator MoveSign()
    {
        // t runs from 0 to just over 1 before the direction flips, so the done marker and icons
        // move between y 75 and 100 in legs of about one second.
        float t = 0;
        Vector3 top = new Vector3(0, 100, 0);
        Vector3 bottom = new Vector3(0, 75, 0);
        bool up = true;
        while (true)
        {
            if (t > 1)
            {
                up = !up;
                t = 0;
            }
            if (up)
            {
                ContractDone.transform.localPosition = Vector3.Lerp(bottom, top, t);
                ActorsTypesParent.transform.localPosition = Vector3.Lerp(bottom, top, t);
            }
            else
            {
                ContractDone.transform.localPosition = Vector3.Lerp(top, bottom, t);
                ActorsTypesParent.transform.localPosition = Vector3.Lerp(top, bottom, t);
            }

            t += Time.deltaTime;
            yield return 0;
        }
    }

    void GetReward()
    {
        // Clearing completion and the lock makes the contracter free again; ShowContracter is
        // scheduled 10 seconds later on the shared Coroutiner host.
        currContract.isComplete = false;
        sign.color = Color.yellow;
        sign.text = string.Empty;
        sign.gameObject.SetActive(false);
		ContractDone.SetActive(false);
        _isContractInProcess = false;
        Coroutiner.StartCoroutine(Utils.WaitForSeconds(ShowContracter, 10));
        if (currContract.NeedDropItem)
        {
            GameObject go = Instantiate(GlobalVars.Instance.decorCraftPartPrefab);
            CraftDecorationPart part = go.GetComponent<CraftDecorationPart>();
            part.SetupCraftPart((int)currContract.ItemId, 2, currContract.ItemPartType, false);

            Transform bg = part.transform.FindChild("rarityBg");
            if(bg != null)
            {
                bg.gameObject.SetActive(true);
            }

            // If the part cannot be added to the inventory, the rearrange popup is shown for it
            // instead.
            if (!GlobalVars.Instance.popUpCraftDecorations.AddItemToInventory(part))
            {
                GlobalVars.Instance.popUpRearrange.ShowMenu(part);
            }
        }
        NewSaveManager.SaveGameInfosByEvents(false);
    }

    /// <summary>
    /// Undoes the hide from PlayHappy; clearing _isHidden hands visibility control back to Update.
    /// </summary>
    void ShowContracter()
    {
        Utils.ShowHideObjectChilds(gameObject, true);
        _isHidden = false;
        gameObject.GetComponent<BoxCollider>().enabled = true;
        StartCoroutine(ShowContracterAnimation());
    }

    IEnumerator ShowContracterAnimation()
    {
        headAnim.gameObject.SetActive(true);
        bodyAnim.gameObject.SetActive(true);
        // All icons are hidden before CalculateNewContract, which then shows only the icon for the
        // new staff type.
        for (int i = 0; i < ActorsTypesParent.transform.childCount; i++)
        {
            Transform child = ActorsTypesParent.transform.GetChild(i);
            child.gameObject.SetActive(false);
        }
        GameObject go = Instantiate(ResourcesList.dustObject);
        go.transform.parent = this.transform;
        go.transform.localPosition = new Vector3(0, 0, -1);
        tk2dSpriteAnimator anim = go.GetComponent<tk2dSpriteAnimator>();
        anim.SetFrame(0);
        anim.Play();
        CalculateNewContract();
        while (go.GetComponent<tk2dSpriteAnimator>().Playing)
        {
            yield return 0;
        }
        Destroy(go);
        headAnim.gameObject.SetActive(true);
        bodyAnim.gameObject.SetActive(true);
    }

    /// <summary>
    /// Picks a walk target within 200 units either side of the hangar on x at depth 100, keeping
    /// the current height, then faces it and plays walk.
    /// </summary>
    void ChangeMoveDir()
    {
        movement = Vector3.zero;
        movement.y = this.transform.position.y;
        movement.x = UnityEngine.Random.Range(hangar.transform.position.x - 200f, hangar.transform.position.x + 200f);
        movement.z = 100;

        CheckDirection(movement, this.transform.position);
        SwitchAnim("walk");
    }

    /// <summary>
    /// Turns head and body to 180 degrees when v1 lies to the right of v2 and back to 0 when it
    /// lies to the left; equal x keeps the current facing.
    /// </summary>
    public void CheckDirection(Vector3 v1, Vector3 v2)
    {
        if (v1.x > v2.x)
        {
            headAnim.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            bodyAnim.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        }
        else if (v1.x < v2.x)
        {
            headAnim.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            bodyAnim.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        }
    }

    public void SetAngry()
    {
        _isContractInProcess = true;
    }

    /// <summary>
    /// Marks the contract finished with icons hidden, the done marker shown and the sign green; the
    /// lock set at the end keeps CheckTap from opening the popup, so the next tap collects the
    /// reward.
    /// </summary>
    public void ReleaseContracter()
    {
        for (int i = 0; i < ActorsTypesParent.transform.childCount; i++)
        {
            ActorsTypesParent.transform.GetChild(i).gameObject.SetActive(false);
        }
        Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_contract_complete", 0));
        sign.color = Color.green;
		ContractDone.SetActive(true);
        currContract.isComplete = true;
        SetAngry();
    }

    void SwitchAnim(string str)
    {
        headAnim.Play(str);
        bodyAnim.Play(str);
    }

    public float GetTime()
    {
        return time - Time.time;
    }


    /// <summary>
    /// Locks the contracter and hides its icons while the contract is being done.
    /// </summary>
    public void ContractInProcess()
    {
        _isContractInProcess = true;
        for (int i = 0; i < ActorsTypesParent.transform.childCount; i++)
        {
            Transform child = ActorsTypesParent.transform.GetChild(i);
            child.gameObject.SetActive(false);
        }
    }

    public bool CanChooseContracterOnTheLeft()
    {
        return hangar.CanChooseContracterOnTheLeft(this);
    }

    public bool CanChooseContracterOnTheRight()
    {
        return hangar.CanChooseContracterOnTheRight(this);
    }

    public void ChooseContracterOnTheLeft()
    {
        hangar.ChooseContracterOnTheLeft(this);
    }

    public void ChooseContracterOnTheRight()
    {
        hangar.ChooseContracterOnTheRight(this);
    }

    /// <summary>
    /// Free means unlocked, not completed and with the collider on, which excludes the reward pause
    /// and the times Update has disabled it.
    /// </summary>
    public bool IsContracterFree()
    {
        return !_isContractInProcess && !currContract.isComplete && gameObject.GetComponent<BoxCollider>().enabled;
    }

    /// <summary>
    /// False while the body is deactivated between reward collection and ShowContracterAnimation.
    /// </summary>
    public bool IsContracterActive()
    {
        return bodyAnim.gameObject.activeInHierarchy;
    }

    void OnApplicationQuit()
    {
        // This stops only coroutines started on this component, not those on the Coroutiner host.
        this.StopAllCoroutines();
    }
}
