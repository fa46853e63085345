/*
 * Shows one decoration in a shoot-film menu slot by creating a mini plane as a child, styled from
 * the scenario's genre and multigenres, along with the decoration's name. Activate and Deactivate
 * switch between the active and passive backgrounds and recolour the title. Taps on direct
 * children play the accept sound and pass this slot, not the item, to the callback given to
 * SetParams. That lets the receiver call RemoveDecoration on the slot itself. SetParams must run
 * before any such tap.
 */
using UnityEngine;

public class DecorationPlaneForFilmShooting : MonoBehaviour 
{
	public GameObject ActiveBackground;
	public GameObject PassiveBackground;
	
	public tk2dTextMesh TitleText;
	public tk2dTextMesh DecorationNameText;
	
	private UniversalMiniPlane _currentDecorationPlane;
	private DecorationItem _item;
	
	public DecorationItem DecorationItem 
	{
		get { return _item;}
	}
	
	System.Action<DecorationPlaneForFilmShooting> _onCancelDecorationAction = null;
	
	void OnEnable ()
	{
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);
	}
	
	void OnDisable ()
	{
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}
	
	void CheckTap(GameObject go)
	{
		// Only taps on direct children count, such as the plane added by SetDecorationInfo.
		if(go.transform.parent != null && go.transform.parent == transform)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			
			_onCancelDecorationAction.Invoke(this);
		}
	}
	
	public void SetParams(System.Action<DecorationPlaneForFilmShooting> onCancelDecorationAction)
	{
		_onCancelDecorationAction = onCancelDecorationAction;
	}
	
	public void Activate()
	{
		ActiveBackground.SetActive(true);
		PassiveBackground.SetActive(false);
		TitleText.color = Constants.ColorConstants.SelectedCharacterInShootNewFilmMenuColor;
	}
	
	public void Deactivate()
	{
		ActiveBackground.SetActive(false);
		PassiveBackground.SetActive(true);
		TitleText.color = Constants.ColorConstants.UnselectedCharacterInShootNewFilmMenuColor;
	}
	
	public void SetDecorationInfo(DecorationItem item, Scenario pickedScript)
	{
		_item = item;
		
		// add in decoration plane via the prefab
		GameObject tempVar = Instantiate(GlobalVars.Instance.popUpShootNewFilmMenu.UniversalPlanePrefab) as GameObject;
		tempVar.transform.parent = transform;
		tempVar.transform.localPosition = new Vector3(0f, 0f, -1f);
		// Scaled to 0.95, unlike the full-size staff plane, with a local z offset of -1 from the
		// backgrounds.
		tempVar.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
		
		UniversalMiniPlane newDecorationPlane = tempVar.GetComponent<UniversalMiniPlane>();
		newDecorationPlane.SetParamsForCasting(item, pickedScript.genre, pickedScript.multigenres);
		
		_currentDecorationPlane = newDecorationPlane;
		
		// Both backgrounds are hidden until Activate or Deactivate shows one again.
		ActiveBackground.SetActive(false);
		PassiveBackground.SetActive(false);
		
		// decor_id is cast to int to look up the name shown under the plane.
		DecorationNameText.text = Utils.GetDecorationName((int)item.decor_id);
	}
	
	public void RemoveDecoration()
	{
		// Does nothing on an empty slot. Otherwise it destroys the child plane and clears both the
		// item and the name text.
		if(_item != null)
		{
			Destroy(_currentDecorationPlane.gameObject);
			
			_item = null;
			
			DecorationNameText.text = string.Empty;
		}
	}
}
