/*
 * Inspector-set references for an unlock card; no logic runs, as Start is empty.
 */
using UnityEngine;

public class UpgradeBuildingUnlockCard : MonoBehaviour
{
	public UnlocksTypes type;

	public GameObject largePlane;

	public tk2dTextMesh title;

	public tk2dSprite icon;

	public GameObject building;

	private void Start()
	{
	}
}
