/*
 * Each frame, rewrites every achievement's progress text with the description for its current
 * level, and on a left click hides the popup and returns the camera to normal.
 */
using UnityEngine;


public class PopUpAchievments : MonoBehaviour 
{
	public GameObject [] progress;


	public PopUpAchievments()
	{

	}

	void CheckAllAchievments()
	{
		for (int i = 0; i < GlobalVars.Instance.achievments.achievments.Count; i++)
		{
			tk2dTextMesh text = progress[i].GetComponentInChildren<tk2dTextMesh>();

			int lvl = GlobalVars.Instance.achievments.achievments[i].lvl;

			// Clamps the level to 0..2 before indexing the descriptions, so a level of -1 shows
			// entry 0 and a level of 5 shows entry 2.
			if (lvl < 0)
			{
				lvl = 0;
			}

			if (lvl > 2)
			{
				lvl = 2;
			}

			text.text = GlobalVars.Instance.achievments.achievments [i].achievmentsProfit[lvl].description;

		}	

	}

	void Update () 
	{
		CheckAllAchievments();

		if (Input.GetMouseButtonDown (0))
		{
			gameObject.SetActive (false);
			GlobalVars.Instance.cameraStates = CameraStates.normal;
		}

	}
}
