/*
 * Alternates incoming costumes between two slots, starting with the left one. Clear empties both
 * slots but leaves the alternation where it was.
 */
using UnityEngine;

public class CostumesHistory : MonoBehaviour
{
	public CostumeHistory LeftCostumeHistory;
	public CostumeHistory RightCostumeHistory;
	private bool _setLeftCostume = true;
	
	public void AddCostumeToHistory(string costumeName, bool isGood)
	{
		if(_setLeftCostume)
		{
			LeftCostumeHistory.ShowCostume(costumeName, isGood);
		}
		else
		{
			RightCostumeHistory.ShowCostume(costumeName, isGood);
		}
		_setLeftCostume = !_setLeftCostume;
	}
	
	public void Clear()
	{
		LeftCostumeHistory.Clear();
		RightCostumeHistory.Clear();
	}
}
