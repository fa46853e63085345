using Assets.Game.scripts;
using UnityEngine;

/// <summary>
/// Turns the player's presses into the tap messages that the screens and buildings listen for. A press
/// and release on the same object is a tap; a press held on one object shows the move arrow's steps
/// and, after LongTapTime, is a long tap. Nothing is sent while all input is blocked.
/// </summary>
public class TouchInput : MonoBehaviour
{
    // The steps of the move arrow (MoveBuildingArrow), shown one by one while a press is held.
    private const int LongTapParts = 4;

    private GameObject _target;
    private float _pressTime;
    private int _part;

    void Update()
    {
        if (GlobalVars.Instance.BlockAllInput)
        {
            _target = null;
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            _target = Utils.CheckTapOnLayers();
            _pressTime = Time.time;
            _part = 0;
            return;
        }

        if (_target == null)
        {
            return;
        }

        bool onTarget = Utils.CheckTapOnLayers() == _target;
        if (!Input.GetMouseButton(0) || !onTarget)
        {
            GameObject target = _target;
            _target = null;
            if (_part > 0)
            {
                Messenger<GameObject, int>.Broadcast(Constants.TextCommandConstants.LongTapOnTargetPart, target, -1);
            }
            if (Input.GetMouseButtonUp(0) && onTarget)
            {
                Messenger<GameObject>.Broadcast(Constants.TextCommandConstants.TapOnTarget, target);
            }
            return;
        }

        float held = Time.time - _pressTime;
        if (held >= Constants.TimeConstants.LongTapTime)
        {
            GameObject target = _target;
            _target = null;
            Messenger<GameObject>.Broadcast(Constants.TextCommandConstants.LongTapOnTarget, target);
            return;
        }

        // The steps are spread evenly over LongTapTime; a short tap shows none.
        int part = (int)(held / Constants.TimeConstants.LongTapTime * (LongTapParts + 1));
        if (part > _part)
        {
            _part = part;
            Messenger<GameObject, int>.Broadcast(Constants.TextCommandConstants.LongTapOnTargetPart, _target, _part);
        }
    }
}
