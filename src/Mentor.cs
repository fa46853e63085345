/*
 * Makes a character wander horizontally, pause with alternating idle animations, and play a tap
 * animation when tapped; all movement freezes while that animation plays.
 */
using UnityEngine;

class Mentor : MonoBehaviour
{
    public Transform TargetBuilding;
    public tk2dSpriteAnimator Body;
    public float Speed;

    private float _changeDir = 0;
    private bool _specialIdle = false;

    private Vector3 _movement;

    /// <summary>
    /// The tap listener is added on enable and removed on disable, so a disabled mentor does not
    /// react to taps.
    /// </summary>
    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTapOnGUI);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTapOnGUI);
    }

    private void CheckTapOnGUI(GameObject go)
    {
        if (go == gameObject)
        {
            if (Body.IsPlaying("tap")) return;
            Body.Play("tap");
        }
    }

    private void Update()
    {
        if (Body.IsPlaying("tap")) return;

        // Picks a new x target every 4 to 7 whole seconds, since integer Random.Range excludes the
        // maximum. The x value runs from -160 to 159, y and z are kept, and the idle that plays on
        // arrival is flipped.
        if (_changeDir < Time.time)
        {
            _movement = Vector3.zero;
            _movement.y = transform.localPosition.y;
            _movement.z = transform.localPosition.z;
            _movement.x = UnityEngine.Random.Range(-160, 160);
            _changeDir = Time.time + UnityEngine.Random.Range(4, 8);
            _specialIdle = !_specialIdle;
            CheckDirection(_movement, transform.localPosition);
        }

        // Being within 10 units in the x-y plane counts as arrived.
        if (Vector3.Distance(new Vector3(transform.localPosition.x, transform.localPosition.y, 0), new Vector3(_movement.x, _movement.y, 0)) <= 10)
        {
            if (_specialIdle)
            {
                Body.Play("idle_special");
            }
            else
            {
                Body.Play("idle");
            }
        }
        else
        {
            Body.Play("walk");
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, _movement, Time.deltaTime * Speed);
        }
    }
    /// <summary>
    /// Faces right by turning 180 degrees about y when v1 lies right of v2, turns back when it lies
    /// left, and keeps the facing when the x values are equal.
    /// </summary>
    public void CheckDirection(Vector3 v1, Vector3 v2)
    {
        if (v1.x > v2.x)
        {
            Body.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            if (v1.x < v2.x)
            {
                Body.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }
    }
}
