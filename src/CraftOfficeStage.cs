/*
 * Handles taps on an office building that sits under a Construct parent. A long tap puts the
 * building into move mode, and a long tap on a part starts the move-arrow animation for that part.
 * A short tap opens the craft decorations info menu. Every handler first ignores input while a
 * building is being placed or replaced. The "NewRibbon" child is hidden once the player interacts.
 */
using UnityEngine;
using System.Linq;

public class CraftOfficeStage : MonoBehaviour {
	private GameObject _newBuildingRibbon;

	void Awake(){
		// Needs a child named "NewRibbon" to exist when Awake runs.
		_newBuildingRibbon = transform.FindChild ("NewRibbon").gameObject;
	}

	void OnEnable(){
		// Listeners exist only while the component is enabled. The two CheckLongTap overloads are
		// told apart by the message's delegate type.
		Messenger<GameObject>.AddListener ("Tap on target", CheckTap);
		Messenger<GameObject>.AddListener ("Long tap on target", CheckLongTap);
		Messenger<GameObject, int>.AddListener ("Long tap on target part", CheckLongTap);
	}
	
	void OnDisable(){
		Messenger<GameObject>.RemoveListener ("Tap on target", CheckTap);
		Messenger<GameObject>.RemoveListener ("Long tap on target", CheckLongTap);
		Messenger<GameObject, int>.RemoveListener ("Long tap on target part", CheckLongTap);
	}

	private void CheckLongTap(GameObject go)
	{
		// Ignores the tap while the place-building popup is open, the camera is in replace mode,
		// or any construct is being replaced.
		if(GlobalVars.Instance.popUpShop.placeBuilding.activeSelf || GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding || GlobalVars.Instance.allConstructs.Any(c=>c.state == Construct.States.replace))
			return;
		
		if (go == gameObject)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			Construct parentConstruct = transform.parent.GetComponent<Construct> ();
			// Only starts moving if the parent Construct isn't already in replace state, so a
			// second long tap doesn't restart placement.
			if(!parentConstruct.IsReplaceState())
			{
				parentConstruct.ChangePlace();
				HideNewRibbon();
			}		
		}
	}

	private void CheckLongTap(GameObject go, int partNumber)
	{
		if(GlobalVars.Instance.popUpShop.placeBuilding.activeSelf || GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding || GlobalVars.Instance.allConstructs.Any(c=>c.state == Construct.States.replace))
			return;
		
		if (go == gameObject)
		{
			Construct parentConstruct = transform.parent.GetComponent<Construct> ();
			if(!parentConstruct.IsReplaceState())
			{
				// partNumber is passed straight to the parent's move arrow to choose which part
				// animates.
				parentConstruct.MoveBuildingArrow.StartMovingAnimation(partNumber);
			}	
		}
	}
	
	void CheckTap(GameObject g)
	{
		if(GlobalVars.Instance.popUpShop.placeBuilding.activeSelf || GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding || GlobalVars.Instance.allConstructs.Any(c=>c.state == Construct.States.replace))
			return;
		
		if (g == gameObject)
		{
			HideNewRibbon();
		}
		
		if (g == gameObject)
		{
			GlobalVars.Instance.popUpCraftDecorationsInfo.ShowMenu();
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
		}
		
	}

	public void HideNewRibbon(){
		
		_newBuildingRibbon.SetActive (false);
	}
}
