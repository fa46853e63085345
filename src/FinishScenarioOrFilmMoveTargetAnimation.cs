/*
 * Drives one reward pickup: it plays a bouncing arc, waits to be tapped or for a timeout, then
 * flies into its HUD target and applies the reward. SetParams records the kind of reward
 * ("dollar", "mm", "studioExp", "exp", "item", "scenario", "vfx", "film") and the amount, and adds
 * the amount to the matching in-flight total on GlobalVars. It then starts the five-arc bounce
 * chain. Update counts time and, after _timeToAutoTake, taps the object itself with the sound
 * muted. CheckTap either finishes at once or starts MoveTarget. Finish moves the amount from the
 * in-flight total to the real balance, raises OnEndWork and destroys the object.
 */
using System;
using System.Collections;
using UnityEngine;

class FinishScenarioOrFilmMoveTargetAnimation : MonoBehaviour
{
    /// <summary>
    /// Finish invokes this without a null check, so a handler must be subscribed before the reward
    /// can be collected.
    /// </summary>
    public event Action OnEndWork;

    public GameObject Target;

    private int _resource;
    private bool _needPlaySound = true;

    private int _itemId;
    private PartType _itemPartType;

    /// <summary>
    /// This counts the bounce arcs from 1 to 6, and MoveLeftOrRight increments it before each
    /// start.
    /// </summary>
    private int _animationStepNumber;
    /// <summary>
    /// This value applies only until SetParams picks 0.5 s for contracts or 10 s otherwise, and the
    /// tutorial can force 1 s.
    /// </summary>
    private float _timeToAutoTake = 0.20f;
    private bool _moveRight;
    private float _timeFromStart;
    private string _actionView;
    private BoxCollider _collider;

    /// <summary>
    /// Once set, every later tap and every auto-take frame is ignored, so the reward is applied at
    /// most once.
    /// </summary>
    private bool _clicked;


    #region MonoBehaviour

    public void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        // MoveTarget disables this collider, so the object needs a BoxCollider.
        _collider = GetComponent<BoxCollider>();
    }

    public void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    public void Update()
    {
        _timeFromStart += Time.deltaTime;
        // After the timeout this runs every frame, but _clicked makes every call after the first
        // return at once.
        if (_timeFromStart > _timeToAutoTake)
        {
            _needPlaySound = false;
            CheckTap(gameObject);
        }
    }

    #endregion


    #region API

    /// <summary>
    /// This overload is for item rewards. It stores the id and part type instead of calling
    /// SetResource, so _resource stays 0 and no in-flight total changes.
    /// </summary>
    public void SetParams(bool isForContract, string view, bool moveRight, int itemId, PartType itemPartType)
	{
		_actionView = view;
		_moveRight = moveRight;
		_itemId = itemId;
		_itemPartType = itemPartType;
		// The bounce starts before the timeout is chosen. Both happen in the same frame, so the
		// order makes no difference to the timer.
		MoveLeftOrRight();
		
		if (isForContract)
			SetContractsTime();
		else
			SetCommonTime();
	}
	
	public void SetParams(bool isForContract, string view, bool moveRight, int resource = 0)
	{
		_actionView = view;
		_moveRight = moveRight;
		SetResource(resource);
		MoveLeftOrRight();
		
		if (isForContract)
			SetContractsTime();
		else
			SetCommonTime();
	}

    /// <summary>
    /// This overload takes the same values as the one above with the amount and direction swapped,
    /// and moveRight defaults to false.
    /// </summary>
    public void SetParams(bool isForContract, string view, int resource = 0, bool moveRight = false)
    {
        _actionView = view;
        _moveRight = moveRight;
        SetResource(resource);
        MoveLeftOrRight();

        if (isForContract)
            SetContractsTime();
        else
            SetCommonTime();
    }

    public void SetContractsTime()
    {
        _timeToAutoTake = 0.5f;
    }

    public void SetCommonTime()
    {
        _timeToAutoTake = 10.0f;
    }

    /// <summary>
    /// Finish subtracts the same amounts, so the extra totals hold what is shown on screen but not
    /// yet credited.
    /// </summary>
    void SetResource(int resource = 0)
    {
        _resource = resource;
        if (_actionView == "dollar")
            GlobalVars.Instance.extraMoney += _resource;
        if (_actionView == "mm")
            GlobalVars.Instance.extraMovieMagic += _resource;
        if (_actionView == "studioExp")
            GlobalVars.Instance.extraStudioExp += _resource;
    }

    void MoveUp()
    {
        StartCoroutine("MoveUpEnumerator");
    }

    /// <summary>
    /// MoveUp and MoveDown give each other as the completion callback, so they bob 100 units up and
    /// down every 2.5 s until CheckTap stops them by name.
    /// </summary>
    IEnumerator MoveUpEnumerator()
    {
        Action action = MoveDown;
        return Utils.MoveTransformTo(transform, transform.localPosition, new Vector3(transform.localPosition.x, transform.localPosition.y + 100, transform.localPosition.z), 2.5f, 0, action);
    }

    void MoveLeftOrRight()
    {
        _animationStepNumber += 1;
        StartCoroutine("MoveLeftOrRightEnumerator");
    }

    /// <summary>
    /// Each arc is shorter, lower and faster than the one before: 100, 50, 25, 12 and 6 units
    /// sideways, peaking at 70, 55, 40, 25 and 10 over 1.6 s down to 0.8 s. Moving right, the x
    /// offsets add up to 193 and y falls by 30+20+10+4 = 64. The first arc also pulls z forward by
    /// 200.
    /// </summary>
    IEnumerator MoveLeftOrRightEnumerator()
    {
        int fLengthOne = 100;
        int fLengthTwo = 50;
        int fLengthThree = 25;
        int fLengthFour = 12;
        int fLengthFive = 6;
        int fHeight = 70;
        int sHeight = 55;
        int tHeight = 40;
        int foHeight = 25;
        int fiHeight = 10;
        // Only the horizontal lengths are negated, so moving left mirrors the path without
        // changing heights.
        if (!_moveRight)
        {
            fLengthOne *= -1;
            fLengthTwo *= -1;
            fLengthThree *= -1;
            fLengthFour *= -1;
            fLengthFive *= -1;
        }
        if (_animationStepNumber == 1)
        {
            // Passing MoveLeftOrRight as the callback chains the next arc once this one ends.
            Action action = MoveLeftOrRight;
            return Utils.MoveSinTransformTo(transform, transform.localPosition, new Vector3(transform.localPosition.x + fLengthOne, transform.localPosition.y, transform.localPosition.z - 200), fHeight, 1.6f, 0, action);
        }
        if (_animationStepNumber == 2)
        {
            Action action = MoveLeftOrRight;
            return Utils.MoveSinTransformTo(transform, transform.localPosition, new Vector3(transform.localPosition.x + fLengthTwo, transform.localPosition.y - 30, transform.localPosition.z), sHeight, 1.4f, 0, action);
        }
        if (_animationStepNumber == 3)
        {
            Action action = MoveLeftOrRight;
            return Utils.MoveSinTransformTo(transform, transform.localPosition, new Vector3(transform.localPosition.x + fLengthThree, transform.localPosition.y - 20, transform.localPosition.z), tHeight, 1.2f, 0, action);
        }
        if (_animationStepNumber == 4)
        {
            Action action = MoveLeftOrRight;
            return Utils.MoveSinTransformTo(transform, transform.localPosition, new Vector3(transform.localPosition.x + fLengthFour, transform.localPosition.y - 10, transform.localPosition.z), foHeight, 1f, 0, action);
        }
        if (_animationStepNumber == 5)
        {
            Action action = MoveLeftOrRight;
            return Utils.MoveSinTransformTo(transform, transform.localPosition, new Vector3(transform.localPosition.x + fLengthFive, transform.localPosition.y - 4, transform.localPosition.z), fiHeight, 0.8f, 0, action);
        }
        // Step 6 ends the chain, and any step above 6 reaches the exception below.
        if (_animationStepNumber == 6)
        {
            return null;
        }
        throw new Exception();
    }

    void MoveDown()
    {
        StartCoroutine("MoveDownEnumerator");
    }

    IEnumerator MoveDownEnumerator()
    {
        Action action = MoveUp;
        return Utils.MoveTransformTo(transform, transform.localPosition, new Vector3(transform.localPosition.x, transform.localPosition.y - 100, transform.localPosition.z), 2.5f, 0, action);
    }

    void CheckTap(GameObject go)
    {
        // Taps on ground waypoints are ignored entirely, so walking around does not collect
        // rewards.
        if (go.name.Contains("GroundWaypoint"))
            return;

        if (_clicked)
            return;

        // A tap on anything that is not a reward object collects this reward at once without the
        // fly-in. A tap on a different reward object does nothing here. The auto-take passes this
        // object itself, so it reaches the fly-in branch only if this object's name is in the
        // list.
        if (go.name != "XP" && go.name != "Film" && go.name != "Scenario" && go.name != "MovieMagic" && go.name != "Dollar" && go.name != "FilmWithVfx" && go.name != "Item" && go.name != "StudioExp")
        {
            // Coroutines started by name can only be stopped by the same name string, so these
            // must match the StartCoroutine calls.
            StopCoroutine("MoveUpEnumerator");
            StopCoroutine("MoveDownEnumerator");
            StopCoroutine("MoveLeftOrRightEnumerator");
            Finish();
            _clicked = true;
        }
        else if (go == gameObject)
        {
            if (_needPlaySound)
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
            StopCoroutine("MoveUpEnumerator");
            StopCoroutine("MoveDownEnumerator");
            StopCoroutine("MoveLeftOrRightEnumerator");
            MoveTarget();
            _clicked = true;
        }
    }


    void MoveTarget()
    {
        // Item rewards skip the fly-in and go straight to the reward popup.
        if (_actionView == "item")
        {
            GlobalVars.Instance.popUpRewardItem.SetItem(_itemId, _itemPartType);
            Finish();
        }
        else
        {

            Vector3 savePos = transform.position;
            //save current position
            Transform empty = Target.transform.parent.parent.transform.FindChild("Empty");
            if (empty == null)
            {
                empty = (new GameObject(){
                    layer = Target.transform.parent.parent.transform.gameObject.layer,
                    transform = {
                    parent = Target.transform.parent.parent.transform,
                    localPosition = Vector3.one},
                    name = "Empty"
                }).transform;
            }
            else
            {
                // Detaching, setting the scale to one and reattaching clears the scale adjustment
                // from earlier rewards before the ratio below is applied again.
                empty.transform.parent = null;
                empty.localScale = Vector3.one;
                empty.transform.parent = Target.transform.parent.parent.transform;
            }

            Vector3 screenPos;
            // The screen point comes from whichever camera currently draws the object, so it can
            // be moved into GUI space at the same spot on screen.
            if (GlobalVars.Instance.cameraStates == CameraStates.menu)
                screenPos = GlobalVars.Instance.GUICamera.WorldToScreenPoint(transform.position);
            else
                screenPos = GlobalVars.Instance.MainCamera.WorldToScreenPoint(transform.position);
            // This ratio lets world-sized sprites appear the right size under the GUI camera. For
            // example, a GUI size of 384 and a main size of 768 give a scale of 0.5.
            float orthScaleRelation = GlobalVars.Instance.GUICamera.orthographicSize / GlobalVars.Instance.MainCamera.orthographicSize;
            empty.localScale = new Vector3(orthScaleRelation * empty.localScale.x, orthScaleRelation * empty.localScale.y, 1);
            transform.parent = empty;
            transform.localScale = Vector3.one;
            transform.localPosition = new Vector3(transform.localPosition.x + empty.transform.parent.localPosition.x, transform.localPosition.y + empty.transform.parent.localPosition.y, 0);

            Vector3 p;
            p = GlobalVars.Instance.GUICamera.ScreenToWorldPoint(screenPos);
            // Z is set to 0 and the screen point is mapped back through the GUI camera, so the
            // object stays where the player saw it.
            transform.position = new Vector3(p.x, p.y, 0);
            Utils.SetLayer(gameObject, Target.layer);
            // This stops further taps from reaching the object while it flies.
            _collider.enabled = false;

            // savePos is the position before reparenting, so the amount popups appear where the
            // reward was.
            int dollar = GetDollars();
            if (dollar != 0)
                HelperManager.ShowMoneyResourcesAnimation(dollar, savePos);
            int mm = GetMovieMagic();
            if (mm != 0)
                HelperManager.ShowMovieMagicResourcesAnimation(mm, savePos);
            int studioExp = GetStudioExp();
            if (studioExp != 0)
                HelperManager.ShowStudioExpResourcesAnimation(studioExp, savePos);
            if (_actionView == "item")
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform child = transform.GetChild(i);
                    if (child.name != "Sprite1")
                        HelperManager.ShowItemResourcesAnimation(child.name, savePos);
                }
            }

            Action finishAction = Finish;
            // The move and the shrink both take 0.5 s, so the object reaches zero size as Finish
            // runs at the end of the move.
            Coroutiner.StartCoroutine(
                Utils.MoveTransformTo(transform, new Vector3(transform.localPosition.x, transform.localPosition.y, -1),
                    new Vector3(Target.transform.localPosition.x + 2 * Target.transform.parent.transform.localPosition.x,
                        Target.transform.localPosition.y + 2 * Target.transform.parent.transform.localPosition.y, -1), 0.5f, 0,
                    finishAction));
            Coroutiner.StartCoroutine(Utils.ChangeTransformSizeTo(transform, transform.localScale, Vector3.zero, 0.5f, 0));
        }
    }

    void Finish()
    {
        // Each branch matches one view string and applies that kind of reward. Any other view only
        // raises OnEndWork.
        if (_actionView == "exp")
        {
            NotificationManager.Instance.UpdateCrewHubValue();
        }
        if (_actionView == "mm")
        {
            GlobalVars.Instance.extraMovieMagic -= _resource;
            Utils.ChangeMovieMagic(_resource);
        }
        if (_actionView == "dollar")
        {
            GlobalVars.Instance.extraMoney -= _resource;
            Utils.ChangeMoney(_resource);
        }
        if (_actionView == "studioExp")
        {
            GlobalVars.Instance.extraStudioExp -= _resource;
            GlobalVars.Instance.expGain.AddExp(_resource);
        }
        if (_actionView == "scenario")
            NotificationManager.Instance.IncreaseMovieHubValue();
        if (_actionView == "vfx")
            NotificationManager.Instance.IncreaseMovieHubValue();
        if (_actionView == "film")
            NotificationManager.Instance.IncreaseMovieHubValue();
        
        OnEndWork();
        // DestroyImmediate runs after the event, so handlers still see a live object.
        DestroyImmediate(gameObject);
    }

    int GetDollars()
    {
        if (_actionView == "dollar")
            return _resource;
        return 0;
    }

    int GetMovieMagic()
    {
        if (_actionView == "mm")
            return _resource;
        return 0;
    }

    int GetStudioExp()
    {
        if (_actionView == "studioExp")
            return _resource;
        return 0;
    }

    public void SetShortTimeToAutoTakeForTutorial()
    {
        _timeToAutoTake = 1.0f;
    }

    #endregion
}
