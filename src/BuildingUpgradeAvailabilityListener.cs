/*
 * Shows or hides this object's renderer as an upgrade arrow and copies the result to the parent's
 * AnyUpgradeActionIsAvailable. It rechecks on the "Check building upgrade availability" message
 * and whenever the parent's production state changes.
 */
using UnityEngine;

public class BuildingUpgradeAvailabilityListener : MonoBehaviour
{
    public Construct parentBuilding;

    private bool _prevProductionActionState;

    void OnEnable()
    {
        Messenger.AddListener("Check building upgrade availability", Check);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("Check building upgrade availability", Check);
    }

    private void Check()
    {
        // The arrow is visible only when the next level is buildable and no production action is
        // running.
        if (CheckAvailability.ToBuild(parentBuilding.type, (int)parentBuilding.buildingLvl + 1))
        {
            //если будущий уровень доступен, то стрелка апгрейда будет видна, если нет - спрячется
            if (!parentBuilding.AnyProductionActionInProcess)
            {
                GetComponent<Renderer>().enabled = true;
            }
            else
            {
                GetComponent<Renderer>().enabled = false;
            }
        }
        else
        {
            GetComponent<Renderer>().enabled = false;
        }
        // The renderer state is the stored result, so this line must stay after the branches that
        // set it.
        parentBuilding.AnyUpgradeActionIsAvailable = GetComponent<Renderer>().enabled;
    }

    void Update()
    {
        // The previous state starts false, so a building already in production triggers a check on
        // its first Update.
        if (_prevProductionActionState != parentBuilding.AnyProductionActionInProcess)
        {
            Check();
        }
        _prevProductionActionState = parentBuilding.AnyProductionActionInProcess;
    }
}
