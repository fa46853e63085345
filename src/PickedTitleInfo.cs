/*
 * Shows the given script name in a text mesh.
 */
using UnityEngine;

public class PickedTitleInfo : MonoBehaviour {

	public tk2dTextMesh ScriptNameText;
	
	public void SetParams (string scriptName) {
		ScriptNameText.text = scriptName;
	}
}
