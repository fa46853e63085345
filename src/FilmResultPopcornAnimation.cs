/*
 * Shows the full popcorn image with a short pop: it is hidden on every enable, then ShowPopcorn
 * runs a coroutine that scales it from 0.5 up to 1.5 and back to 1 over two 0.5 s phases.
 * Throughout, it rocks the image between -10 and +10 degrees on Z, and it zeroes the rotation at
 * the end.
 */
using UnityEngine;
using System.Collections;

public class FilmResultPopcornAnimation : MonoBehaviour
{

	public GameObject EmptyPopcornImage;
	public GameObject FullPopcornImage;

	/// <summary>
	/// Hiding here means each ShowPopcorn starts from a hidden image.
	/// </summary>
	void OnEnable()
	{
		FullPopcornImage.SetActive(false);
	}

	public void ShowPopcorn()
	{
		StartCoroutine(ShowAnimation());
	}

	IEnumerator ShowAnimation()
	{
		FullPopcornImage.transform.localScale = new Vector3(0.5f, 0.5f, FullPopcornImage.transform.localScale.z);
		FullPopcornImage.SetActive(true);

		float startTime = 0;
		float firstAnimationTime = 0.5f;
		float secondAnimationTime = 0.5f;
		var startScale = FullPopcornImage.transform.localScale;
		var endFirstScale = new Vector3(1.5f, 1.5f, startScale.z);
		var endSecondScale = new Vector3(1, 1, startScale.z);
		bool firstAnimationDone = false;

		float anglesTime = 0;
		bool moveRight = false;
		Vector3 leftEulerAngles = new Vector3(0, 0, -10);
		Vector3 rightEulerAngles = new Vector3(0, 0, 10);
		float totalAnglesAnimationTime = 0.25f;
		while(true)
		{
			if(startTime < firstAnimationTime && !firstAnimationDone)
			{
				// The blend factor reduces to startTime / firstAnimationTime, so 0.25 s in gives
				// 0.5 and a scale of 1.0.
				FullPopcornImage.transform.localScale = Vector3.Lerp(startScale, endFirstScale, firstAnimationTime - (firstAnimationTime - startTime/firstAnimationTime));
			}
			else if(!firstAnimationDone)
			{
				firstAnimationDone = true;
				// Resetting the clock lets the shrink phase below start at t = 0 in this same
				// frame.
				startTime = 0;
			}

			if(startTime < secondAnimationTime && firstAnimationDone)
			{
				FullPopcornImage.transform.localScale = Vector3.Lerp(endFirstScale, endSecondScale, secondAnimationTime - (secondAnimationTime - startTime/secondAnimationTime));
			}
			else if(startTime > secondAnimationTime && firstAnimationDone)
			{
				FullPopcornImage.transform.localEulerAngles = Vector3.zero;
				yield break;
			}

			// The swing flips every 0.25 s; the first swing runs from +10 toward -10 because
			// moveRight starts false.
			if(anglesTime >= totalAnglesAnimationTime)
			{
				anglesTime = 0;
				moveRight = !moveRight;
			}
			anglesTime += Time.deltaTime;
			if(moveRight)
			{
				FullPopcornImage.transform.localEulerAngles = Vector3.Lerp(leftEulerAngles, rightEulerAngles, anglesTime*1/totalAnglesAnimationTime);
			}
			else
			{
				FullPopcornImage.transform.localEulerAngles = Vector3.Lerp(rightEulerAngles, leftEulerAngles, anglesTime*1/totalAnglesAnimationTime);
			}
			startTime += Time.deltaTime;
			yield return 0;
		}
	}

	void OnApplicationQuit()
	{
		StopAllCoroutines();
	}
}
