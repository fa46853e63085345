/*
 * Runs one map workshop's timed delivery order and the decoration reward that comes with it.
 * StartDelivery, or DoStandartOrderAfterLoad when a save is restored, builds a progress bar and
 * countdown and hands them to Utils.ChangeOrderTime with OnStandartOrderProcess, CheckSpeededUp
 * and OnStandartOrderFinish as callbacks. The finish callback marks the order ready and shows the
 * truck icon. FinishOrder clears the ready state and immediately starts the next delivery.
 * SetParams must run before either start method, because both use the time meshes, the timer
 * parent and the truck icon it stores.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class BuildingWorkshop : MonoBehaviour
{
    public tk2dSprite DeliverySprite;

    private List<int> _decorationsIdsList = new List<int>();

	private tk2dUIProgressBar _progressBar;
	private MeshRenderer _iconTruckBubble;

	private bool _orderInProcess = false;
    private bool _isOrderReady = false;
    private bool _isGachaPremium = false;

	/// <summary>
	/// Seconds left on the running order. The coroutine callback updates it, the finish callback
	/// zeroes it, and it is read through Time.
	/// </summary>
	private ObscuredFloat _timeToOrder;
	private tk2dTextMesh _timeLeftPartMesh;
	private tk2dTextMesh _timeRightPartMesh;
	private GameObject _timeParent;
	private bool _speededUp = false;

    public event System.Action OnChangeStandartOrderState = delegate () { };
    public event System.Action OnDestroyEvent = delegate () { };

    private MapWorkshopsParams CurrentBalanceParams
    {
        get
        {
			// Picks the balance entry whose WorkshopsCount equals the number of towns that
			// currently hold a workshop, so delivery time and premium chance change as workshops
			// open. First throws if nothing matches, for example with 3 workshops and entries only
			// for 1 and 2.
			return GlobalVars.Instance.mapWorkshopsBalanceParams.First(t => (int) t.WorkshopsCount == GlobalVars.Instance.MapMenu.GetTownsWithWorkshop().Count);
        }
    }

    public int TimeToOrder
    {
        get { return (int)CurrentBalanceParams.DeliveryTimeInSeconds; }
    }

    public bool IsOrderReady
    {
        get { return _isOrderReady; }
    }

    public bool IsGachaPremium
    {
        get { return _isGachaPremium; }
    }

    public List<int> DecorationsIdsList
    {
        get { return _decorationsIdsList; }
    }

    public float Time
    {
        get { return _timeToOrder; }
    }

    // Use this for initialization
    public void Start ()
    {
        FindDeliverySprite();
    }

    void FindDeliverySprite()
    {
        DeliverySprite = transform.FindChild("deliveryBubble").GetComponent<tk2dSprite>();
    }

    // Update is called once per frame
    public void Update ()
    {
        CheckArrowState();
    }

    void CheckArrowState()
    {
        // The delivery bubble shows only while the workshop is idle, with no finished order
        // waiting and none counting down. Update re-checks this every frame.
        DeliverySprite.gameObject.SetActive(!IsOrderReady && !IsOrderInProcess());
    }

    public void OnDestroy()
    {
        // The timer group is shown only while an order counts down, so only then does it need
        // hiding.
        if (_orderInProcess)
        {
            _timeParent.SetActive(false);
        }

        DeliverySprite.gameObject.SetActive(false);
    }

    public void SetParams(tk2dTextMesh timeLeftPartMesh, tk2dTextMesh timeRightPartMesh, GameObject timeParent, MeshRenderer iconTruckBubble)
    {
        _timeLeftPartMesh = timeLeftPartMesh;
        _timeRightPartMesh = timeRightPartMesh;
        _timeParent = timeParent;
        _iconTruckBubble = iconTruckBubble;
    }

    public void StartDelivery(bool freeDelivery = false)
    {
		_timeParent.transform.localPosition = new Vector3(-32, -70, -30);

		// Each start makes a new bar under the timer parent and puts it on the parent's layer so
		// both render together; the finish callback destroys it.
		_progressBar = Utils.InstantiateSmallTimeProgressbar(_timeParent.transform);
		Utils.SetLayer(_progressBar.gameObject, _timeParent.layer);
		_progressBar.transform.localPosition = new Vector3(-8, _progressBar.transform.localPosition.y, _progressBar.transform.localPosition.z);

		// The full duration is kept apart from _timeToOrder so the bar still has a scale when a
		// free delivery zeroes the remaining time; with a 600 s delivery it starts at 0 of 600.
		float maxTime = TimeToOrder;
		_orderInProcess = true;
        OnChangeStandartOrderState();

		_timeToOrder = TimeToOrder;
		_timeParent.SetActive(true);
		// Only the parent's own MeshRenderer is turned off; the object itself stays active.
		_timeParent.GetComponent<MeshRenderer>().enabled = false;

		_timeLeftPartMesh.transform.localPosition = new Vector3(_timeLeftPartMesh.transform.localPosition.x, _timeLeftPartMesh.transform.localPosition.y, 17);
		_timeRightPartMesh.transform.localPosition = new Vector3(_timeRightPartMesh.transform.localPosition.x, _timeRightPartMesh.transform.localPosition.y, 17);

		if(freeDelivery)
		{
			_timeToOrder = 0;
		}

		Coroutiner.StartCoroutine(Utils.ChangeOrderTime(_timeLeftPartMesh, _timeRightPartMesh, _progressBar, _timeToOrder, maxTime, OnStandartOrderProcess, CheckSpeededUp, OnStandartOrderFinish));

		// Next(1, 101) yields 1..100, so a GachaPremiumChance of 25 makes rolls 1–25 premium
		// (25%), 0 never does and 100 always does.
		int dice = Helper.Random.Next(1, 101);
        if (dice <= CurrentBalanceParams.GachaPremiumChance)
        {
            _isGachaPremium = true;
        }
        else
        {
            _isGachaPremium = false;
        }

        // The list is replaced, not appended, so ids from the previous order never carry over.
        _decorationsIdsList.Clear();
        _decorationsIdsList.AddRange(GlobalVars.Instance.popUpGacha.GetDecorationsList(_isGachaPremium));

        NewSaveManager.SaveGameInfosByEvents();
    }

    public void DestroyWorkshop()
    {
        OnDestroyEvent();
        // Destroy(this) removes only this component, not its GameObject.
        Destroy(this);
    }

    public bool IsOrderInProcess()
    {
        return _orderInProcess;
    }

    /// <summary>
    /// Restores a running order from saved remaining seconds and reward. maxTime still comes from
    /// the current balance, and unlike StartDelivery it neither rolls the premium chance nor saves.
    /// </summary>
    public void DoStandartOrderAfterLoad(int timeInSeconds, bool isGachaPremium, List<int> decorationsIdsList)
    {
        _timeParent.transform.localPosition = new Vector3(-32, -70, -30);

        _progressBar = Utils.InstantiateSmallTimeProgressbar(_timeParent.transform);
        Utils.SetLayer(_progressBar.gameObject, _timeParent.layer);
        _progressBar.transform.localPosition = new Vector3(-8, _progressBar.transform.localPosition.y, _progressBar.transform.localPosition.z);

        float maxTime = TimeToOrder;
        _orderInProcess = true;
        OnChangeStandartOrderState();
        _timeToOrder = timeInSeconds;
        _timeParent.SetActive(true);
        _timeParent.GetComponent<MeshRenderer>().enabled = false;
        _timeLeftPartMesh.transform.localPosition = new Vector3(_timeLeftPartMesh.transform.localPosition.x, _timeLeftPartMesh.transform.localPosition.y, 17);
        _timeRightPartMesh.transform.localPosition = new Vector3(_timeRightPartMesh.transform.localPosition.x, _timeRightPartMesh.transform.localPosition.y, 17);

        Coroutiner.StartCoroutine(Utils.ChangeOrderTime(_timeLeftPartMesh, _timeRightPartMesh, _progressBar, _timeToOrder, maxTime, OnStandartOrderProcess, CheckSpeededUp, OnStandartOrderFinish));

        _isGachaPremium = isGachaPremium;
        _decorationsIdsList.Clear();
        _decorationsIdsList.AddRange(decorationsIdsList);
    }

    /// <summary>
    /// Restores an order that was already ready, showing the truck icon without starting any timer.
    /// </summary>
    public void SetOrderParams(bool isPremium, List<int> decorationsIdsList)
    {
        _isOrderReady = true;
        _isGachaPremium = isPremium;
        _iconTruckBubble.gameObject.SetActive(true);
        _decorationsIdsList.Clear();
        _decorationsIdsList.AddRange(decorationsIdsList);

        NotificationManager.Instance.UpdateMapNotificationValue();
    }
	
	public void SetSpeededUp()
	{
		_speededUp = true;
	}

   private void OnStandartOrderProcess(float time)
   {
       _timeToOrder = time;
   }

	private bool CheckSpeededUp()
	{
		return _speededUp;
	}

   private void OnStandartOrderFinish()
   {
		// Unity's overloaded equality makes a destroyed component compare equal to null, so a
		// callback that arrives after destruction does nothing.
		if (this == null)
		{
			return;
		}

		Destroy(_progressBar.gameObject);

		_timeToOrder = 0;
		_timeParent.SetActive(false);

		// Ready is set before in-process is cleared, and listeners are told only afterwards, so
		// they see the final state.
		AddNewTruck();

		_orderInProcess = false;
		_speededUp = false;

        OnChangeStandartOrderState();
		Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_map_delivery"));

        NewSaveManager.SaveGameInfosByEvents();
    }

	private void AddNewTruck()
	{
        _isOrderReady = true;
        _iconTruckBubble.gameObject.SetActive(true);
        NotificationManager.Instance.UpdateMapNotificationValue();

        GlobalVars.Instance.OrderDeliveryCount++;
    }

    public void FinishOrder()
    {
        _isOrderReady = false;
        _iconTruckBubble.gameObject.SetActive(false);
        NotificationManager.Instance.UpdateMapNotificationValue();

        // Collecting the reward starts a paid, non-free delivery right away, so a workshop keeps
        // cycling orders.
        StartDelivery();
    }
}
