/*
 * Moves a cloud across the screen endlessly along random straight paths. UpdateParams picks a
 * random direction and speed, a start and an end point just outside opposite screen edges, and a
 * start time. The UpdatePosition coroutine then, each frame, moves the cloud along the main axis
 * by elapsed time times speed. It shifts the cross axis in proportion to the distance covered, and
 * picks a new path once the cloud passes the end point.
 */
using System;
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

class Cloud : MonoBehaviour
{
    /// <summary>
    /// Random cross-axis coordinates stay 50 units inside each edge. Endpoints sit 100 units beyond
    /// the top or bottom, or 150 beyond the sides, so clouds enter and leave off-screen; units
    /// match Screen.width and Screen.height.
    /// </summary>
    private const int ScreenSizeCutValue = 50;
    private const int ScreenSizeTopBottomExtraValue= 100;
    private const int ScreenSizeLeftRightExtraValue = 150;

    private ObscuredFloat _time;
    private Direction _direction;
    private Speed _speed;
    
    /// <summary>
    /// Speeds in units per second, chosen by _speed. They default to 0, and a zero speed leaves the
    /// cloud at its start point, never passing the end.
    /// </summary>
    public ObscuredInt VerySlowSpeed = 0;
    
    public ObscuredInt SlowSpeed = 0;

    public ObscuredInt NormalSpeed = 0;

    private Vector2 _posFrom;
    private Vector2 _posTo;

    private enum Direction
    {
        TopToBottom,
        BottomToTop,
        LeftToRight,
        RightToLeft
    };

    private enum Speed
    {
        VerySlow,
        Slow,
        Normal
    };

    public void Start()
    {
        UpdateParams();
        // The loop never ends, so the cloud keeps moving for as long as the coroutine runs.
        Coroutiner.StartCoroutine(UpdatePosition());
    }

    private IEnumerator UpdatePosition()
    {
        while (true)
        {
            if (_direction == Direction.TopToBottom)
            {
                // The cross axis uses the previous frame's y. Example: from (0, 500) to (100,
                // -500) at y = 0 gives fraction |(-500 - 0) / -1000| = 0.5, so x = 100 - 100 * 0.5
                // = 50.
                transform.localPosition = new Vector3(_posTo.x - (_posTo.x - _posFrom.x)*(1 - Math.Abs((_posTo.y - transform.localPosition.y)/(_posTo.y - _posFrom.y))), _posFrom.y - (Time.time - _time)*GetSpeedValue(_speed), transform.localPosition.z);

                // Passing the end point, not reaching it, starts a new path, and UpdateParams
                // snaps the cloud to the new start.
                if (transform.localPosition.y < _posTo.y)
                {
                    UpdateParams();
                }
            }

            if (_direction == Direction.BottomToTop)
            {
                transform.localPosition = new Vector3(_posTo.x - (_posTo.x - _posFrom.x) * (1 - Math.Abs((_posTo.y - transform.localPosition.y) / (_posTo.y - _posFrom.y))), _posFrom.y + (Time.time - _time) * GetSpeedValue(_speed), transform.localPosition.z);

                if (transform.localPosition.y > _posTo.y)
                {
                    UpdateParams();
                }
            }

            if (_direction == Direction.LeftToRight)
            {
                transform.localPosition = new Vector3(_posFrom.x + (Time.time - _time)*GetSpeedValue(_speed), _posTo.y - (_posTo.y - _posFrom.y)*(1 - Math.Abs((_posTo.x - transform.localPosition.x)/(_posTo.x - _posFrom.x))), transform.localPosition.z);

                if (transform.localPosition.x > _posTo.x)
                {
                    UpdateParams();
                }
            }

            if (_direction == Direction.RightToLeft)
            {
                transform.localPosition = new Vector3(_posFrom.x - (Time.time - _time) * GetSpeedValue(_speed), _posTo.y - (_posTo.y - _posFrom.y) * (1 - Math.Abs((_posTo.x - transform.localPosition.x) / (_posTo.x - _posFrom.x))), transform.localPosition.z);

                if (transform.localPosition.x < _posTo.x)
                {
                    UpdateParams();
                }
            }

            yield return 0;
        }
    }

    private void UpdateParams()
    {
        // Next's upper bound is exclusive, so all four directions and all three speeds can come
        // up.
        _direction = (Direction)Helper.Random.Next(0, Enum.GetNames(typeof(Direction)).Length);
        _speed = (Speed)Helper.Random.Next(0, Enum.GetNames(typeof(Speed)).Length);

        switch (_direction)
        {
            case Direction.TopToBottom:
                // For a width of 1080 this gives x in -490..489.
                _posFrom = new Vector2(Helper.Random.Next(-Screen.width/2 + ScreenSizeCutValue, Screen.width/2 - ScreenSizeCutValue), Screen.height/2 + ScreenSizeTopBottomExtraValue);
                _posTo = new Vector2(Helper.Random.Next(-Screen.width/2 + ScreenSizeCutValue, Screen.width/2 - ScreenSizeCutValue), -Screen.height/2 - ScreenSizeTopBottomExtraValue);
                break;
            case Direction.BottomToTop:
                _posTo = new Vector2(Helper.Random.Next(-Screen.width/2 + ScreenSizeCutValue, Screen.width/2 - ScreenSizeCutValue), Screen.height/2 + ScreenSizeTopBottomExtraValue);
                _posFrom = new Vector2(Helper.Random.Next(-Screen.width/2 + ScreenSizeCutValue, Screen.width/2 - ScreenSizeCutValue), -Screen.height/2 - ScreenSizeTopBottomExtraValue);
                break;
            case Direction.LeftToRight:
                _posFrom = new Vector2(-Screen.width/2 - ScreenSizeLeftRightExtraValue, Helper.Random.Next(-Screen.height/2 + ScreenSizeCutValue, Screen.height/2 - ScreenSizeCutValue));
                _posTo = new Vector2(Screen.width/2 + ScreenSizeLeftRightExtraValue, Helper.Random.Next(-Screen.height/2 + ScreenSizeCutValue, Screen.height/2 - ScreenSizeCutValue));
                break;
            case Direction.RightToLeft:
                _posTo = new Vector2(-Screen.width/2 - ScreenSizeLeftRightExtraValue, Helper.Random.Next(-Screen.height/2 + ScreenSizeCutValue, Screen.height/2 - ScreenSizeCutValue));
                _posFrom = new Vector2(Screen.width/2 + ScreenSizeLeftRightExtraValue, Helper.Random.Next(-Screen.height/2 + ScreenSizeCutValue, Screen.height/2 - ScreenSizeCutValue)); 
                break;
        }

        transform.localPosition = new Vector3(_posFrom.x, _posFrom.y, transform.localPosition.z);

        // Resets the clock that elapsed distance is measured from, so each path starts at zero
        // travel.
        _time = Time.time;
    }

    private int GetSpeedValue(Speed speed)
    {
        switch (speed)
        {
            case Speed.VerySlow:
                return VerySlowSpeed;
            case Speed.Slow:
                return SlowSpeed;
            case Speed.Normal:
                return NormalSpeed;
            default:
                // Any other value gives speed 0, which would keep the cloud still.
                return 0;
        }
    }
}
