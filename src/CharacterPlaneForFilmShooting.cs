/*
 * Shows one film staff member in a shoot-film menu slot by creating a mini plane as a child, and
 * switches the slot between active and passive looks. Taps on the slot's direct children play the
 * accept sound and pass the held staff to the callback given to SetParams. SetParams must run
 * before any such tap, since CheckTap invokes the stored callback directly.
 */
using UnityEngine;

public class CharacterPlaneForFilmShooting : MonoBehaviour 
{
	public GameObject ActiveBackground;
	public GameObject PassiveBackground;
	
	public tk2dTextMesh TitleText;
	
	private UniversalMiniPlane _currentCharacterPlane;
	private FilmStaff _filmStaff;
	
	public FilmStaff FilmStaff 
	{
		get { return _filmStaff;}
	}
	
	System.Action<FilmStaff> _onCancelStaffAction = null;
	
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
		// Only taps on direct children count, such as the plane added by SetCharacterInfo. After
		// RemoveStaff the callback receives null.
		if(go.transform.parent != null && go.transform.parent == transform)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			
			_onCancelStaffAction.Invoke(_filmStaff);
		}
	}
	
	public void SetParams(System.Action<FilmStaff> onCancelStaffAction)
	{
		_onCancelStaffAction = onCancelStaffAction;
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
	
	public void SetCharacterInfo(FilmStaff filmStaff)
	{
		_filmStaff = filmStaff;
		
		// add in character plane via the prefab
		GameObject tempVar = Instantiate(GlobalVars.Instance.popUpShootNewFilmMenu.UniversalPlanePrefab) as GameObject;
		// The plane sits at local z of -1, offset from the backgrounds, at unit scale.
		tempVar.transform.parent = transform;
		tempVar.transform.localPosition = new Vector3(0f, 0f, -1f);
		tempVar.transform.localScale = new Vector3(1f, 1f, 1f);
		
		UniversalMiniPlane newCharacterPlane = tempVar.GetComponent<UniversalMiniPlane>();
		newCharacterPlane.SetParamsForStartStartCasting(filmStaff);
		
		_currentCharacterPlane = newCharacterPlane;
		
		// Once filled, both backgrounds are hidden until Activate or Deactivate shows one again.
		ActiveBackground.SetActive(false);
		PassiveBackground.SetActive(false);
	}
	
	public void RemoveStaff()
	{
		// On an empty slot this does nothing. Only the child plane is destroyed; the slot stays in
		// place.
		if(_filmStaff != null)
		{
			Destroy(_currentCharacterPlane.gameObject);
			
			_filmStaff = null;
		}
	}
}
