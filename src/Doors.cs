/*
 * Shows the open-door renderer while at least one person is in the trigger. Each entering "Person"
 * collider's parent must have a PersonController.
 */
using UnityEngine;
using System.Collections.Generic;

public class Doors : MonoBehaviour {

	public MeshRenderer openedDoor;
	public MeshRenderer closedDoor;
	
	public DoorsLocation door;
	
	public List<PersonController> persons =  new List<PersonController>();
	
	void OnTriggerEnter(Collider coll){
		if (coll.tag == "Person") {
			openedDoor.enabled = true;
			persons.Add(coll.transform.parent.GetComponent<PersonController>());
		}
	}
	
	void OnTriggerExit(Collider coll){
		if (coll.tag == "Person") {
			persons.Remove(coll.transform.parent.GetComponent<PersonController>());
		}
		// Runs on every exit, so the open door hides once the list of persons inside is empty.
		if(persons.Count == 0)
			openedDoor.enabled = false;
	}
}
