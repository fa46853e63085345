/*
 * Shows one copy of a costume prefab under CostumeParent, together with a good or bad marker.
 * Clear removes the copy and hides both markers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CostumeHistory : MonoBehaviour
{
	public GameObject GoodChoice;
	public GameObject BadChoice;
	public GameObject CostumeParent;

	public virtual void ShowCostume(string costumeName, bool isGood)
	{
		Clear();
		
		InstantiateCostume(CostumeParent, costumeName);
		GoodChoice.SetActive(isGood);
		BadChoice.SetActive(!isGood);
	}
	
	/// <summary>
	/// Looks up the prefab by name across every costume set, checking the male list before the
	/// female one and taking the first match; the name is expected to exist. The copy sits 10 units
	/// in front of the parent in local z, at 0.8 scale, on the parent's layer.
	/// </summary>
	private void InstantiateCostume(GameObject parent, string costumeName)
	{
		GameObject costume = null;
		foreach (Costumes set in GlobalVars.Instance.costumes)
		{
			List<GameObject> costumes = set.male.ToList();
			costumes.AddRange(set.female);
			foreach (GameObject currentCostume in costumes)
			{
				if (currentCostume.name == costumeName)
				{
					costume = Instantiate(currentCostume) as GameObject;
					break;
				}
			}
			if (costume != null)
				break;
		}
		
		costume.SetActive(true);
		costume.transform.parent = parent.transform;
		costume.transform.localPosition = new Vector3(0f, 0f, -10f);
		costume.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		costume.layer = costume.transform.parent.gameObject.layer;
	}
	
	public virtual void Clear()
	{
		Utils.ClearChilds(CostumeParent.transform);
		GoodChoice.SetActive(false);
		BadChoice.SetActive(false);
	}
}
