/*
 * SetBusy spawns worker objects at a construction site and records them in Workers. SetNotBusy
 * destroys them and clears the busy flag.
 */
using UnityEngine;

public class Builder : MonoBehaviour
{
    private bool _busy;
    public bool Busy
    {
        get { return _busy; }
    }

    public GameObject[] Workers;

    public void SetBusy(Construct c)
    {
        _busy = true;
        // Workers is resized to one slot and the loop runs once, so each call spawns one worker.
        System.Array.Resize(ref Workers, 1);

        for (int count = 0; count < 1; count++)
        {
            var worker = Instantiate(GlobalVars.Instance.commonPersonPrefab);
            var workerD = worker.GetComponent<PersonController>();

            workerD.InstantiateUsualPerson(CharacterType.worker, -1, -1, string.Empty, -1, -1, -1);

            worker.SetActive(true);

            int stage = 0;
            if (c.type != BuildingType.trailer)
            {
                // The integer Random.Range excludes its upper bound, so the floor index runs from
                // 0 to c.stage inclusive. Trailers always use floor 0.
                stage = Random.Range(0, (int) c.stage + 1);
            }

            // x is within -150..149 of the construct, y is the top of the chosen floor rectangle,
            // and z is fixed at 140.
            Vector3 place = new Vector3(c.transform.position.x + Random.Range(-150, 150),
                GlobalVars.Instance.underConstrFloorHeght[stage].yMax, 140);

            workerD.SetMovement(place);

            workerD.transform.position = place;

            workerD.target = c.transform;
            workerD.state = PersMovingStates.moveInsideBuilding;
            Messenger<GameObject>.Broadcast("Staff on construct", worker);

            Workers[count] = worker;
        }
    }

    public void SetNotBusy()
    {
        for (int index = 0; index < Workers.Length; index++)
        {
            Destroy(Workers[index]);
        }
        // Emptying the array after destroying the workers keeps a later SetNotBusy from destroying
        // them again.
        System.Array.Resize(ref Workers, 0);
        _busy = false;
    }
}
