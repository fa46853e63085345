/*
 * Offers the popcorn reward from the wandering popcorn man, either free or after a video ad.
 * ShowMenu records the amount, the free flag and a close callback, shows the matching button and
 * description texts, and saves the camera state. Confirming either starts an ad or grants the
 * popcorn, restores the camera state and reports true to the callback. The exit button or a tap on
 * the window itself closes it without calling the callback.
 */
using UnityEngine;

public class PopUpPopcornManWindow : PopUpBase
{
	private CameraStates _cameraState;
	public GameObject OkButton;
	public GameObject OkButtonTextForVideo;
	public GameObject OkButtonTextForFree;
	public GameObject DescriptionTextForVideo;
	public GameObject DescriptionTextForFree;
	public tk2dTextMesh ReceivedAmountText;
	private int _popcornRewardAmount = 1;
	private bool _isPopcornForFree;
	private TapOnElement _okButtonTapElement;
	public GameObject ExitButton;

	private System.Action<bool> _isMoneyCollectedCallbackOnClose;

	private TapOnElement OkButtonTapElement
	{
		get
		{
			if (_okButtonTapElement == null)
			{
				Debug.LogError("Missng reference to OK button!");
				_okButtonTapElement = OkButton.GetComponent<TapOnElement>();
			}
			return _okButtonTapElement;
		}
	}

	public void ShowMenu(int popcornRewardAmount, bool isPopcornForFree, System.Action<bool> isMoneyCollectedCallbackOnClose)
	{
		_popcornRewardAmount = popcornRewardAmount;
		ReceivedAmountText.text = _popcornRewardAmount.ToString();
		_isPopcornForFree = isPopcornForFree;
		_isMoneyCollectedCallbackOnClose = isMoneyCollectedCallbackOnClose;

		OkButtonTapElement.SetActiveTo(true);
		OkButtonTextForVideo.SetActive(!_isPopcornForFree);
		DescriptionTextForVideo.SetActive(!_isPopcornForFree);
		OkButtonTextForFree.SetActive(_isPopcornForFree);
		DescriptionTextForFree.SetActive(_isPopcornForFree);
		
		_cameraState = GlobalVars.Instance.cameraStates;
		base.ShowMenu();
	}

	protected override void CheckTap(GameObject go)
	{
		if (go == OkButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");

			// The video text also serves as state: after a successful ad it is hidden, so the next
			// tap on OK takes the granting branch. The button stays disabled while the ad runs and
			// is re-enabled by the ad callback.
			if (!_isPopcornForFree && OkButtonTextForVideo.activeSelf)
			{
				AnalyticsManager.Instance.TjShowVideoAd(IsTjVideoAdSuccessCallback);
				OkButtonTapElement.SetActiveTo(false);
			}
			else
			{
				// This path hides the window directly instead of through CloseMenu, so it restores
				// the camera state itself.
				gameObject.SetActive(false);
				GlobalVars.Instance.cameraStates = _cameraState;
				Utils.ChangeStars(_popcornRewardAmount);
				AnalyticsManager.Instance.PopcornManRewardCollected(_popcornRewardAmount);

				GlobalVars.Instance.popUpRewardItem.SetPopcorn(_popcornRewardAmount);

				if (_isMoneyCollectedCallbackOnClose != null)
				{
					_isMoneyCollectedCallbackOnClose(true);
				}
				else
				{
					Debug.LogError("_isMoneyCollectedCallbackOnClose == null in PopUpPopcornManWindow");
				}
			}
		}
		else if (go == ExitButton || go == gameObject)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			CloseMenu();
		}
	}

	public override void CloseMenu()
	{
		base.CloseMenu();
		GlobalVars.Instance.cameraStates = _cameraState;
	}

	private void IsTjVideoAdSuccessCallback(bool isTjVideoAdSuccess)
	{
		if (OkButtonTapElement != null)
		{
			OkButtonTapElement.SetActiveTo(true);
		}

		// On failure the video button text stays visible, so another tap tries the ad again, and
		// an error popup is shown.
		if (isTjVideoAdSuccess)
		{
			OkButtonTextForVideo.SetActive(false);
			OkButtonTextForFree.SetActive(true);
		}
		else
		{
			DescriptionTextForVideo.SetActive(false);
			DescriptionTextForFree.SetActive(false);

			GlobalVars.Instance.popUpError.ShowMenu("error_no_more_ads", true);
		}
	}
}
