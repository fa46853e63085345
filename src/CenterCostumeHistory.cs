/*
 * Displays a chosen costume in the center for two seconds, then hands it to a side history: good
 * choices go left and bad ones go right. A looping table animation fills the empty slot;
 * ShowCostume hides it and Clear shows it again. A new choice first pushes any costume still on
 * display into history, then restarts the two-second timer.
 */
using System.Collections;
using UnityEngine;

public class CenterCostumeHistory : CostumeHistory
{
	private IEnumerator _showCostume;
	public tk2dSpriteAnimator TableCostumesAnimator;
	public CostumesHistory LeftCostumesHistory;
	public CostumesHistory RightCostumesHistory;
	/// <summary>
	/// Name of the costume on display. It is emptied once the costume has been moved into history,
	/// so the same costume is never added twice.
	/// </summary>
	private string _costumeName;
	private bool _isGood;
	
	private void OnEnable()
	{
		TableCostumesAnimator.gameObject.SetActive(true);
		StartCoroutine(ShowTableCostumesAnimation());
	}
	
	private IEnumerator ShowTableCostumesAnimation()
	{
		// Restarts the animator whenever it stops, so the table animation loops for as long as
		// this coroutine runs.
		while(true)
		{
			if(!TableCostumesAnimator.Playing)
			{
				TableCostumesAnimator.Play();
			}
			yield return 0;
		}
	}
	
	public override void ShowCostume(string costumeName, bool isGood)
	{
		MoveCostumeToHistory();
		
		_costumeName = costumeName;
		_isGood = isGood;
		if(_showCostume != null)
		{
			StopCoroutine(_showCostume);
		}
		_showCostume = ShowCostume();
		StartCoroutine(_showCostume);
		base.ShowCostume(costumeName, isGood);
		TableCostumesAnimator.gameObject.SetActive(false);
	}
	
	private IEnumerator ShowCostume()
	{
		float time = 2f;
		
		while(true)
		{
			time -= Time.deltaTime;
			if(time <= 0f)
			{
				_showCostume = null;
				MoveCostumeToHistory();
				Clear();
				yield break;
			}
			yield return 0;
		}
	}
	
	public override void Clear()
	{
		TableCostumesAnimator.gameObject.SetActive(true);
		base.Clear();
	}
	
	private void MoveCostumeToHistory()
	{
		if(string.IsNullOrEmpty(_costumeName))
		{
			return;
		}
		if(_isGood)
		{
			LeftCostumesHistory.AddCostumeToHistory(_costumeName, _isGood);
		}
		else
		{
			RightCostumesHistory.AddCostumeToHistory(_costumeName, _isGood);
		}
		_costumeName = string.Empty;
	}
	
	public void ClearAll()
	{
		Clear();
		LeftCostumesHistory.Clear();
		RightCostumesHistory.Clear();
		_costumeName = string.Empty;
	}
	
	private void OnApplicationQuit()
	{
		StopAllCoroutines();
	}
}
