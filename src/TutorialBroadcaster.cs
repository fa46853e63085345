/*
 * Announces this object as a tutorial tap target, tagged with a marker, while the tutorial
 * controller's object is active. A "Close object to tap" message naming this same object and
 * marker removes the component. A None marker disables it on enable.
 */
using UnityEngine;

public enum ObjectMarkers
{
	None,
	Normal,
	CompSlot1,
	CompSlot2,
	CompSlot3,
	AddToAll,
	AddToExp,
	AddToDrop,
	AddDummy,
	AddTrueDummy,
	Crushed,
	CraftButton
}

public class TutorialBroadcaster : MonoBehaviour {

	public ObjectMarkers marker;

	void OnEnable()
	{
		Messenger<GameObject, ObjectMarkers>.AddListener("Close object to tap", CloseBroadcaster);
		
		if(marker == ObjectMarkers.None)
		{
			enabled = false;
			
			return;
		}
	}
	
	
	void OnDisable()
	{
		Messenger<GameObject, ObjectMarkers>.RemoveListener("Close object to tap", CloseBroadcaster);
	}

	void CloseBroadcaster(GameObject go, ObjectMarkers m)
	{
		if(go == gameObject && m == marker)
		{
			enabled = false;
			Messenger<GameObject, ObjectMarkers>.RemoveListener("Close object to tap", CloseBroadcaster);
			
			Destroy(this);
		}
	}
	
	void Update()
	{
		// Checked every frame, so broadcasting pauses while the controller is hidden and resumes
		// when it is shown.
		if(GameUIManager.tutorialController.gameObject.activeSelf)
		{
			Messenger<GameObject, ObjectMarkers>.Broadcast("Send object to tap", gameObject, marker);
		}
	}
}
