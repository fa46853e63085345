/*
 * Shows a picked staff member's name and an instantiated copy of the given avatar, parented under
 * CharacterParent at unit scale.
 */
using UnityEngine;

public class PickedCharacterInfo : MonoBehaviour {

	public tk2dTextMesh CharacterNameText;
	public GameObject CharacterParent;

	public void SetParams (FilmStaff scripter, GameObject avatar) {
		// Old children are removed first so repeated calls don't stack avatar copies.
		Utils.ClearChilds(CharacterParent.transform);

		CharacterNameText.text = scripter.name;

        GameObject faceObj = Instantiate<GameObject>(avatar);
		faceObj.transform.parent = CharacterParent.transform;
        faceObj.transform.localScale = Vector3.one;
        faceObj.transform.localPosition = new Vector3(0f, 0f, -2f);
        faceObj.GetComponent<MeshRenderer>().enabled = false;
	}
}
