/*
 * Runs the popcorn man, a character who appears once the studio reaches a set level and wanders in
 * a y band from -180 to -100 across the camera frame's width. When tapped, he offers a random
 * popcorn reward. Two static timers drive him: a countdown to the next spawn, and a list of
 * per-collection cooldowns that limits how many free rewards are given. Collection goes through
 * the popcorn man popup, whose callback hides the man, resets the spawn timer and saves. LoadInfo
 * replaces both timers from saved values.
 */
using System.Collections.Generic;
using UnityEngine;

class PopcornManController : MonoBehaviour
{
	public tk2dSpriteAnimator Body;
	public GameObject Arrow;
	public float Speed;
	private float _changeDir;
	private bool _isManActive;

	private float _timeInTravel;
	private float _travelTime;
	private Transform _transform;
	private Vector3 _movementTarget;
	private BoundingBox _frame;

	private int _currentPopcornReward;

	public static float SecondsUntillPopcornManSpawn { get; private set; }

	/// <summary>
	/// Each entry is the seconds left on one free collection. An entry drops out once it goes below
	/// zero, freeing a slot.
	/// </summary>
	private static readonly List<float> _secondsUntillFreePopcornAttempts = new List<float>();
	public static List<float> SecondsUntillFreePopcornAttempts
	{
		get
		{
			return _secondsUntillFreePopcornAttempts;
		}
	}

	public static PopcornManController Instance { get; private set; }

	private void Awake()
	{
		_transform = transform;

		// If another instance already registered, its component is destroyed and this one takes
		// over.
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Debug.LogWarning("There are two instances of " + GetType() + ". Should not happen. Kill previous one.");
			Destroy(Instance);
			Instance = this;
		}
	}

	private void OnEnable()
	{
		Messenger<GameObject>.AddListener("Tap on target", CheckTapOnGUI);
	}

	private void OnDisable()
	{
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTapOnGUI);
	}

	private void CheckTapOnGUI(GameObject go)
	{
		if (go == gameObject)
		{
			if (!_isManActive)
			{
				return;
			}
			GlobalVars.Instance.popUpPopcornManWindow.ShowMenu(_currentPopcornReward, IsPopcornForFree(), IsMoneyCollectedCallbackOnClose);
		}
	}

	public static void LoadInfo(int secondsUntillPopcornManSpawn, List<int> secondsUntillFreePopcornAttempts)
	{
		SecondsUntillPopcornManSpawn = secondsUntillPopcornManSpawn;
		SecondsUntillFreePopcornAttempts.Clear();
		foreach (int time in secondsUntillFreePopcornAttempts)
		{
			SecondsUntillFreePopcornAttempts.Add(time);
		}
	}

	private void IsMoneyCollectedCallbackOnClose(bool isMoneyCollected)
	{
		if (!isMoneyCollected)
		{
			return;
		}

		HideTheManAfterJob();

		if (IsPopcornForFree())
		{
			// Example: with a limit of 2 and one entry left, this collection was free and adds
			// 86400 seconds, so the next one needs an ad until an entry expires.
			SecondsUntillFreePopcornAttempts.Add(60f * 60 * 24);
		}
	}

	private bool IsPopcornForFree()
	{
		return (SecondsUntillFreePopcornAttempts.Count < (int)GlobalVars.Instance.globalVarsBalanceParams.PopcornManFreePopcornAttemtsDay);
	}

	private void Update()
	{
		// The counters tick before the level check, so cooldowns keep running while the man is
		// locked.
		DoTheCounters();
		
		if (GlobalVars.Instance.studioLvl < (int)GlobalVars.Instance.globalVarsBalanceParams.PopcornManHqLevelStart)
		{
			Body.gameObject.SetActive(false);
			_transform.GetComponent<Collider>().enabled = false;
			_isManActive = false;
			return;
		}

		if (_isManActive)
		{
			MoveTheMan();
		}
		else
		{
			// The spawn countdown keeps going below zero. Spawn also returns early until the JSON
			// save has loaded, so the man appears on the first frame where both hold.
			if (SecondsUntillPopcornManSpawn > 0)
			{
				return;
			}
			Spawn();
		}
	}

	private void DoTheCounters()
	{
		for (int i = 0; i < SecondsUntillFreePopcornAttempts.Count; i++)
		{
			SecondsUntillFreePopcornAttempts[i] -= Time.deltaTime;
			if (SecondsUntillFreePopcornAttempts[i] < 0)
			{
				SecondsUntillFreePopcornAttempts.RemoveAt(i);
				i--;
			}
		}

		SecondsUntillPopcornManSpawn -= Time.deltaTime;
	}

	private void Spawn()
	{
		if (!SaveManagerJSON.Instance.Loaded)
		{
			return;
		}
		_frame = new BoundingBox()
		{
			xMax = GlobalVars.Instance.cameraFrame.xMax,
			xMin = GlobalVars.Instance.cameraFrame.xMin,
			yMax = -100,
			yMin = -180
		};


		_transform.position = new Vector3(UnityEngine.Random.Range(_frame.xMin, _frame.xMax), UnityEngine.Random.Range(_frame.yMin, _frame.yMax), _transform.position.z);
		_movementTarget = _transform.position;


		// Unity's integer Random.Range excludes the max, so a min of 5 and a max of 10 gives 5 to
		// 9.
		_currentPopcornReward = UnityEngine.Random.Range((int)GlobalVars.Instance.globalVarsBalanceParams.PopcornManPopcornMin, (int)GlobalVars.Instance.globalVarsBalanceParams.PopcornManPopcornMax);
	
		_transform.GetComponent<Collider>().enabled = true;
		_isManActive = true;
		Body.gameObject.SetActive(true);
		Arrow.SetActive(true);
	}

	private void HideTheManAfterJob()
	{
		SecondsUntillPopcornManSpawn = (int)GlobalVars.Instance.globalVarsBalanceParams.PopcornManRefreshSec;
		Body.AnimationCompleted = BodyAnimationCompleted;
		Body.Play("happy");
		Arrow.SetActive(false);
		_transform.GetComponent<Collider>().enabled = false;
		_isManActive = false;

		NewSaveManager.SaveGameInfosByEvents(false);
	}

	private void BodyAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		// The handler stays assigned after it hides the body, so it checks for the happy clip on
		// this body before hiding.
		if (clip.name != "happy" || animator != Body)
		{
			return;
		}

		Body.gameObject.SetActive(false);
	}

	private void MoveTheMan()
	{
		// _travelTime and _timeInTravel both start at 0, so the first call after a spawn picks a
		// target at once. Each leg then lasts 3 to 9 whole seconds, because the integer
		// Random.Range excludes 10.
		if (_timeInTravel >= _travelTime)
		{
			ChangeMoveDir(_frame);
			_travelTime = UnityEngine.Random.Range(3, 10);
			_timeInTravel = 0;
		}
		else
		{
			// Distance is measured in x and y only, because z is overwritten every frame below;
			// within 20 units the man idles until the leg's time runs out.
			if (Vector3.Distance(new Vector3(_transform.position.x, _transform.position.y, 0), new Vector3(_movementTarget.x, _movementTarget.y, 0)) <= 20.0f)
			{
				SwitchAnim("idle");
			}
			else
			{
				_transform.position = Vector3.MoveTowards(_transform.position, _movementTarget, Time.deltaTime * Speed);
			}
			_timeInTravel += Time.deltaTime;
		}

		// Depth follows height: with yMax at -100, a man at y -140 gets z = -80 - 40 = -120, and
		// one at the top edge gets -80.
		_transform.position = new Vector3(_transform.position.x, _transform.position.y,
			-80 - (_frame.yMax - _transform.position.y));
	}

	private void ChangeMoveDir(BoundingBox box)
	{
		// Example: a frame 1000 wide gives a step of up to 100 either way. A step that would reach
		// or pass an edge is applied in the opposite direction.
		float distance = (box.xMax - box.xMin) / 10;
		float distanceRand = UnityEngine.Random.Range(-distance, distance);

		if (_movementTarget.x + distanceRand <= box.xMin || _movementTarget.x + distanceRand >= box.xMax)
		{
			_movementTarget.x -= distanceRand;
		}
		else
		{
			_movementTarget.x += distanceRand;
		}

		_movementTarget.y = UnityEngine.Random.Range(box.yMin, box.yMax);
		_movementTarget.z = 100;
		TurnTheMenTowardsTarget(_movementTarget, _transform.position);

		SwitchAnim("walk");
	}

	public void TurnTheMenTowardsTarget(Vector3 v1, Vector3 v2)
	{
		// The body is yawed 180 degrees when the target lies to the right; equal x leaves its
		// facing unchanged.
		if (v1.x > v2.x)
		{
			Body.transform.localEulerAngles = new Vector3(0, 180, 0);
		}
		else if (v1.x < v2.x)
		{
			Body.transform.localEulerAngles = new Vector3(0, 0, 0);
		}
	}

	private void SwitchAnim(string str)
	{
		// Skipping a clip that is already playing keeps walk or idle from restarting every frame.
		if (Body.IsPlaying(str))
		{
			return;
		}
		Body.Stop();
		Body.Play(str);
	}
}
