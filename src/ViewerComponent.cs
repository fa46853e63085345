/*
 * Drives one cinema audience member: a random head sprite, a vertical bobbing shake, a timed
 * phrase bubble and, for the first two rows, a hand animation. ShowRandomPhrase starts a coroutine
 * that fades a bubble in and out. While this viewer is enabled, a tap on the bubble, reported
 * through the "Tap on target" message, stops the phrase, passes a Good phrase to the caller's
 * callback and switches the viewer to shaking. HideViewer resets color, position and mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ViewerComponent : MonoBehaviour
{
	private IEnumerator _shake;
	private IEnumerator _phrases;
	public tk2dSprite ViewerImage;
	public tk2dSprite HandImage;
	public int RowNumber;
	public int MaxImageNumber;
	public tk2dTextMesh PhraseText;
	public bool IsPhrasesShowing
	{
		get { return _isPhrasesShowing; }
	}
	private System.Action<ViewerComponent> _onGoodPhraseClick;
	private CinemaViewerPhraseType _phraseType;
	private CinemaViewerMode _mode;
	/// <summary>
	/// Possible durations, in seconds, of one shake leg; one is picked at random for each leg.
	/// </summary>
	private List<float> _shakeTimesList = new List<float> {0.4f, 0.5f, 0.6f};
	private Color _startTextPhraseColor;
	private Vector3 _startPosition = Vector3.zero;
	/// <summary>
	/// Direction of the next shake leg. Shake flips it before each leg, so the value drawn by
	/// SetParams is inverted for the first leg.
	/// </summary>
	private bool _upDirection;
	private bool _isPhrasesShowing;
	
	private void OnEnable()
	{
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);
	}
	private void OnDisable()
	{
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}
	
	/// <summary>
	/// The tap target is the bubble, which is the parent of PhraseText. The callback fires only for
	/// a Good phrase, but any tap on the bubble, whatever its type, starts shaking.
	/// </summary>
	private void CheckTap(GameObject go)
	{
		if(go == PhraseText.transform.parent.gameObject)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			if(_phrases != null)
			{
				StopCoroutine(_phrases);
			}
			_isPhrasesShowing = false;
			PhraseText.gameObject.SetActive(false);
			if(_phraseType == CinemaViewerPhraseType.Good)
			{
				_onGoodPhraseClick(this);
			}
			
			SetParams(CinemaViewerMode.Shake);
		}
	}
	
	private void Awake()
	{
		_startTextPhraseColor = PhraseText.color;
		_startPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
		if(HandImage != null)
		{
			HandImage.gameObject.SetActive(false);
		}
	}
	
	public void HideViewer()
	{
		gameObject.SetActive(false);
		_mode = CinemaViewerMode.Common;
		PhraseText.color = _startTextPhraseColor;
		// Skipped when Awake captured exactly the origin, so a viewer placed at zero keeps its
		// current position.
		if(_startPosition != Vector3.zero)
		{
			transform.localPosition = _startPosition;
		}
		_isPhrasesShowing = false;
	}
	
	public void ShowRandomViewer()
	{
		gameObject.SetActive(true);
		ViewerImage.SetSprite("row"+RowNumber+"_head"+Helper.Random.Next(1, MaxImageNumber+1));
	}
	
	public void SetParams(CinemaViewerMode mode)
	{
		_mode = mode;
		_upDirection = Helper.Random.Next(1, 101) <= 50 ? true : false;
		switch (_mode)
		{
			// Common only records the mode; a running Shake sees it on its next frame and ends,
			// leaving the viewer where it is.
			case CinemaViewerMode.Common:
				break;
			case CinemaViewerMode.Shake:
				if(_shake != null)
				{
					StopCoroutine(_shake);
				}
				_shake = Shake();
				StartCoroutine(_shake);
				break;
		}
	}
	
	private IEnumerator Shake()
	{
		float time = 0f;
		float currentTimeValue = 0f;
		int minYPos = -5;
		int maxYPos = 5;
		float currentPositionDestination = 0f;
		Vector3 startPosition = Vector3.zero;
		Vector3 endPosition = Vector3.zero;
		
		while(true)
		{
			// A new leg starts when the previous one has run out. It gets a random duration, flips
			// direction and aims at a random absolute y, just under maxYPos when going up or
			// around minYPos when going down, starting from the current position.
			if(time <= 0f)
			{
				currentTimeValue = _shakeTimesList[Helper.Random.Next(0, _shakeTimesList.Count)];
				time = currentTimeValue;
				_upDirection = !_upDirection;
				if(_upDirection)
				{
					currentPositionDestination = Helper.Random.Next(maxYPos-3, maxYPos);
				}
				else
				{
					currentPositionDestination = Helper.Random.Next(minYPos-1, minYPos+2);
				}
				startPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
				endPosition = new Vector3(transform.localPosition.x, currentPositionDestination, transform.localPosition.z);
			}
			
			if(_mode == CinemaViewerMode.Common)
			{
				yield break;
			}
			
			time -= Time.deltaTime;
			// The fraction runs from 0 to 1 over the leg; with a 0.5 s leg and 0.2 s left, it is
			// 0.6. Vector3.Lerp clamps it, so an overshoot lands on the target.
			transform.localPosition = Vector3.Lerp(startPosition, endPosition, (currentTimeValue-time)/currentTimeValue);
			yield return 0;
		}
	}
	
	public void ShowRandomPhrase(int stepNumber, System.Action<ViewerComponent> onGoodPhraseClick, int viewerIndex)
	{
		if(_phrases != null)
		{
			StopCoroutine(_phrases);
		}
		_phrases = ShowRandomPhraseEnumerator(stepNumber, viewerIndex);
		StartCoroutine(_phrases);
		
		_onGoodPhraseClick = onGoodPhraseClick;
	}
	
	private IEnumerator ShowRandomPhraseEnumerator(int stepNumber, int viewerIndex)
	{
		_isPhrasesShowing = true;
		float startWaitTime = 0f;
		// Each viewer waits its index in seconds before showing, which staggers the bubbles:
		// viewer 2 appears two seconds after viewer 0.
		startWaitTime = (float)viewerIndex;
		float changeTime = 2.5f;
		float showTime = 0.25f;
		float time = 0f;
		Color startColor = new Color (_startTextPhraseColor.r, _startTextPhraseColor.g, _startTextPhraseColor.b, _startTextPhraseColor.a);
		Color finishColor = new Color (startColor.r, startColor.g,startColor.b, 0f);
		Color startWhiteColor = Color.white;
		Color finishWhiteColor = new Color (startWhiteColor.r, startWhiteColor.g,startWhiteColor.b, 0f);
		PhraseText.gameObject.SetActive(false);
		
		// Step 1, and any step other than 2 or 3, shows a Start phrase; steps 2 and 3 pick Good or
		// Neutral at random.
		_phraseType = CinemaViewerPhraseType.Start;
		if(stepNumber == 1)
		{
			_phraseType = CinemaViewerPhraseType.Start;
		}
		else if(stepNumber == 2 || stepNumber == 3)
		{
			int randomPhraseValue = Helper.Random.Next(0, 2);
			if(randomPhraseValue == 0)
			{
				_phraseType = CinemaViewerPhraseType.Good;
			}
			else
			{
				_phraseType = CinemaViewerPhraseType.Neutral;
			}
		}
		// During the Trigger MiniGame Release tutorial quest at step 2, this viewer's phrase is
		// forced to Good and its bubble is handed to the tutorial as the object to tap.
		if(GameUIManager.tutorialController.gameObject.activeInHierarchy && GameUIManager.tutorialController.currentTutorialQuest.name == "Trigger MiniGame Release" && stepNumber == 2)
		{
			_phraseType = CinemaViewerPhraseType.Good;
			GameUIManager.tutorialController.SetPhraseObjectToTapForMiniGameReleaseTutorial(PhraseText.transform.parent.gameObject);
		}
		if(_phraseType == CinemaViewerPhraseType.Good)
		{
			// The color constants are stored in 0-255 units, hence the division by 255; alpha
			// keeps the text's starting alpha.
			startColor = new Color (Constants.ColorConstants.GreenColor.r/255f, Constants.ColorConstants.GreenColor.g/255f, Constants.ColorConstants.GreenColor.b/255f, startColor.a);
			finishColor = new Color (Constants.ColorConstants.GreenColor.r/255f, Constants.ColorConstants.GreenColor.g/255f, Constants.ColorConstants.GreenColor.b/255f, 0f);
		}
		if(_phraseType == CinemaViewerPhraseType.Bad)
		{
			startColor = new Color (Constants.ColorConstants.RedColor.r/255f, Constants.ColorConstants.RedColor.g/255f, Constants.ColorConstants.RedColor.b/255f, startColor.a);
			finishColor = new Color (Constants.ColorConstants.RedColor.r/255f, Constants.ColorConstants.RedColor.g/255f, Constants.ColorConstants.RedColor.b/255f, 0f);
		}
		
		PhraseText.text = Utils.FindRandomTextInCinemaMiniGameAudienceLocKit(_phraseType);
		
		while(true)
		{
			if(startWaitTime > 0f)
			{
				startWaitTime -= Time.deltaTime;
				yield return 0;
			}
			
			//in tutorial stop showing other phrases
			if(GameUIManager.tutorialController.gameObject.activeInHierarchy && GameUIManager.tutorialController.currentTutorialQuest.name == "Trigger MiniGame Release" && stepNumber == 2 && _phraseType != CinemaViewerPhraseType.Good)
			{
				yield break;
			}
			
			if(startWaitTime <= 0f)
			{
				// The bubble lives for changeTime seconds in all: it fades in over the first
				// showTime, holds, fades out over the last showTime, then hides and ends.
				if(time >= changeTime)
				{
					_isPhrasesShowing = false;
					PhraseText.gameObject.SetActive(false);
					yield break;
				}
				if(!PhraseText.gameObject.activeInHierarchy)
				{
					PhraseText.gameObject.SetActive(true);
				}
				if(time < showTime)
				{
					PhraseText.color = Color.Lerp(finishColor, startColor, time/showTime);
					PhraseText.transform.parent.GetComponent<tk2dSlicedSprite>().color = Color.Lerp(finishWhiteColor, startWhiteColor, time/showTime);
				}
				else if(changeTime - time < showTime && changeTime - time > 0f)
				{
					// The fade-out fraction grows as the end nears: at time 2.4, 0.1 s remain,
					// giving (0.25 - 0.1) / 0.25 = 0.6 of the way to transparent.
					PhraseText.color = Color.Lerp(startColor, finishColor, (showTime-(changeTime - time))/showTime);
					PhraseText.transform.parent.GetComponent<tk2dSlicedSprite>().color = Color.Lerp(startWhiteColor, finishWhiteColor, (showTime-(changeTime - time))/showTime);
				}
				else if(time > showTime && time < changeTime - showTime)
				{
					PhraseText.color = startColor;
					PhraseText.transform.parent.GetComponent<tk2dSlicedSprite>().color = startWhiteColor;
				}
				time += Time.deltaTime;
				yield return 0;
			}
		}
	}
	
	public void ShowHandAnimation()
	{
		// Only rows 1 and 2 have a hand, so HandImage must be assigned for them.
		if(RowNumber == 1 || RowNumber == 2)
		{
			StartCoroutine(ShowHandAnimationCoroutine());
		}
	}
	
	/// <summary>
	/// Runs four legs around the hand's rest position: up 50 units into rest over 0.3 s, a 10-unit
	/// dip and return of 0.2 s each, then down 50 units over 0.3 s. Afterwards it restores rest and
	/// hides the hand.
	/// </summary>
	private IEnumerator ShowHandAnimationCoroutine()
	{
		float firstStepTime = 0.3f;
		float secondStepTime = 0.2f;
		float thirdStepTime = 0.2f;
		float fourthStepTime = 0.3f;
		float currentStepTime = firstStepTime;
		int step = 1;
		float time = 0f;
		Vector3 startPos = HandImage.transform.localPosition;
		Vector3 startPosition = new Vector3(HandImage.transform.localPosition.x, HandImage.transform.localPosition.y-50f, HandImage.transform.localPosition.z);
		Vector3 finishPosition = HandImage.transform.localPosition;
		
		HandImage.gameObject.SetActive(true);
		
		while(true)
		{
			if(time >= currentStepTime)
			{
				step++;
				time = 0f;
				if(step == 2)
				{
					currentStepTime = secondStepTime;
					startPosition = startPos;
					finishPosition = new Vector3(startPos.x, startPos.y-10f, startPos.z);
				}
				if(step == 3)
				{
					currentStepTime = thirdStepTime;
					startPosition = new Vector3(startPos.x, startPos.y-10f, startPos.z);
					finishPosition = startPos;
				}
				if(step == 4)
				{
					currentStepTime = fourthStepTime;
					startPosition = startPos;
					// Computed from the current position, which the clamped Lerp has just set to
					// rest at the end of step three.
					finishPosition = new Vector3(HandImage.transform.localPosition.x, HandImage.transform.localPosition.y-50f, HandImage.transform.localPosition.z);
				}
				if(step == 5)
				{
					HandImage.transform.localPosition = startPos;
					HandImage.gameObject.SetActive(false);
					yield break;
				}
			}
			time += Time.deltaTime;
			HandImage.transform.localPosition = Vector3.Lerp(startPosition, finishPosition, (time)/currentStepTime);
			yield return 0;
		}
	}
}
