/*
 * Keeps a building's assigned students, places them in the building or sends them outside, and
 * reacts to taps relayed through Messenger. The tap listener is added in Awake and removed in
 * OnDestroy, so taps are still handled while the object is disabled. The long-tap listeners live
 * only between OnEnable and OnDisable. Disabling moves students outside but keeps them in the
 * list, and re-enabling puts them back in the building. Every handler first checks the same global
 * placement and replace-mode state.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Academy : MonoBehaviour 
{
	private GameObject _canUpgradeBuildingArrowSprite;
	private GameObject _newBuildingRibbon;


	public int lvl;
	/// <summary>
	/// People assigned to this building. Entries survive disable and enable cycles and are removed
	/// only by SetStaffFree called with b false.
	/// </summary>
	private List<PersonController> students = new List<PersonController>();
	public StageWork swork;
	public Transform leftPoint;
	public Transform rightPoint;

	#region mono
	private void Awake()
	{
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);

		_newBuildingRibbon = transform.FindChild("NewRibbon").gameObject;
	}

	void Start () 
	{
		_canUpgradeBuildingArrowSprite = transform.FindChild("arrow").gameObject;
	}
	
	void Update () 
	{
		// Runs every frame: the arrow shows only while the parent Construct's type may be built at
		// the next level, lvl + 1.
		_canUpgradeBuildingArrowSprite.SetActive(CheckAvailability.ToBuild(transform.parent.GetComponent<Construct>().type, lvl + 1));
	}

	void OnEnable()
	{
		// Passes b true so people already in the list are placed again without being added a
		// second time.
		students.ForEach(t => SetupCharacter(t, true));

		Messenger<GameObject>.AddListener("Long tap on target",      CheckLongTap);
		Messenger<GameObject, int>.AddListener("Long tap on target part", CheckLongTap);
	}

	void OnDisable()
	{
		// Passes b true, so people leave the building but stay listed and stay marked unusable,
		// ready for OnEnable.
		students.ForEach(t => SetStaffFree(t, true));

		Messenger<GameObject>.RemoveListener("Long tap on target",      CheckLongTap);
		Messenger<GameObject, int>.RemoveListener("Long tap on target part", CheckLongTap);
	}

	void OnDestroy()
	{
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}

    private void CheckLongTap(GameObject go)
    {
        // Ignores the gesture while the placement panel is open, the camera is in replace mode, or
        // any construct is being replaced.
        if (GlobalVars.Instance.popUpShop.placeBuilding.activeSelf ||
            GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding ||
            GlobalVars.Instance.allConstructs.Any(c => c.state == Construct.States.replace))
        {
            return;
        }

        if (go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            // This handler takes the Construct from the parent of swork's transform.
            Construct construct = swork.transform.parent.GetComponent<Construct>();
            if (!construct.IsReplaceState())
            {
                construct.ChangePlace();
                HideNewRibbon();
            }
        }
    }

	private void CheckLongTap(GameObject go, int partNumber)
	{
	    if (GlobalVars.Instance.popUpShop.placeBuilding.activeSelf ||
	        GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding ||
	        GlobalVars.Instance.allConstructs.Any(c => c.state == Construct.States.replace))
	    {
	        return;
	    }

        if (go == gameObject)
        {
			Construct construct = transform.parent.GetComponent<Construct>();
			if (!construct.IsReplaceState()) 
			{
				// The touched part number selects which move-arrow animation starts.
				construct.MoveBuildingArrow.StartMovingAnimation(partNumber);

			}
        }
	}

	private void CheckTap(GameObject g) 
	{
        if (GlobalVars.Instance.popUpShop.placeBuilding.activeSelf ||
            GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding ||
            GlobalVars.Instance.allConstructs.Any(c => c.state == Construct.States.replace))
        {
            return;
        }

		if (g == gameObject)
		{
			HideNewRibbon();
		}

		// Opens the upgrade popup for this building's Construct and type, and plays the accept
		// sound.
		if (g == gameObject) 
		{
			Construct construct = transform.parent.GetComponent<Construct>();
			GameUIManager.popUpUpgradeBuilding.SetParams(construct, construct.type);
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
		}
	}
	#endregion mono

	/// <summary>
	/// Marks the person's FilmStaff unusable and walks them between leftPoint and rightPoint. Only
	/// actor, director and cameraman types switch to moveInsideBuilding. b true means the person is
	/// already listed.
	/// </summary>
	public void SetupCharacter(PersonController person, bool b = false)
	{// Назначаем работника на строение
		HideNewRibbon();
		
		person.GetComponent<FilmStaff>().canBeUsed = false;
		person.MoveToBuilding(leftPoint, rightPoint);
		if (person.type == CharacterType.actor || person.type == CharacterType.director || person.type == CharacterType.cameraman)
		{
			person.state = PersMovingStates.moveInsideBuilding;
		}

		if (!b)
		{
			students.Add(person);
		}
	}

	public void SetStaffFree(PersonController person, bool b = false)
	{// Отправляем работника на улицу
		// The drop point is 150 units below the building, with an integer x offset from -100 to
		// 99. A building at (500, 300) gives y 150 and x from 400 to 599.
		Vector3 v = transform.position;
		v.y -= 150;
		v.x += Random.Range(-100, 100);
		
		person.SetMovementToSelf();
		person.transform.position = v;

		person.state = PersMovingStates.none;

		// Only a full release frees the FilmStaff, unlists the person and clears busy and target.
		if (!b)
		{
			person.GetComponent<FilmStaff>().canBeUsed = true;
			students.Remove(person);
			person.busy = false;
			person.target = null;
		}
	}
	public void HideNewRibbon()
	{
		// Called from several handlers; does nothing if the ribbon reference is null.
		if (_newBuildingRibbon != null)
		{
			_newBuildingRibbon.SetActive(false);
		}
	}
}
