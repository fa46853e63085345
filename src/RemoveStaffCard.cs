/*
 * Adds a remove button to a staff card. Update shows the button only while the hire popup is open
 * outside education mode and the casting menu is closed. The button can be tapped only if another
 * staff member of the same type exists. A tap removes the staff member from the roster, saves,
 * reopens the hire menu for that type and destroys the staff object.
 */
using UnityEngine;
using System.Linq;

public class RemoveStaffCard : MonoBehaviour
{
	public GameObject removeButton;
	public FilmStaff targetStaff;

	private void OnEnable()
	{
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);
	}

	private void OnDisable()
	{	
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

	private void CheckTap(GameObject go)
	{
		if (go == removeButton)
		{
			GlobalVars.Instance.allStaff.Remove(targetStaff.GetComponent<PersonController>());

			NewSaveManager.SaveGameInfosByEvents();
			// Parenting the card under the staff object means it is destroyed together with that
			// object.
			this.transform.parent = targetStaff.transform;

			GlobalVars.Instance.popUpHireStaff.ShowMenu(targetStaff.GetComponent<PersonController>().type);

            Destroy(targetStaff.gameObject);
		}
	}
	
	private void Update()
	{
		if (targetStaff.canBeUsed && GlobalVars.Instance.popUpHireStaff.gameObject.activeSelf && !GlobalVars.Instance.popUpHireStaff.isEducationState && !GlobalVars.Instance.popUpCastingMenu.gameObject.activeInHierarchy)
		{
            removeButton.SetActive(true);
			// Types are compared as strings; a count of 1 disables the button, so the last member
			// of a type cannot be removed.
			int count = GlobalVars.Instance.allStaff.Count(t => t.type.ToString() == targetStaff.GetComponent<PersonController>().type.ToString());

            if (count > 1)
            {
                removeButton.GetComponent<TapOnElement>().SetActiveTo(true);
            }
            else
            {
                removeButton.GetComponent<TapOnElement>().SetActiveTo(false);
            }
		}
		else
		{
            removeButton.SetActive(false);
		}
	}
}
