/*
 * Moves this object to random points inside a box, once the street generator reports its data
 * loaded: x lies between the street's left and right border positions, and y lies between 200 and
 * 500. Each leg is a linear interpolation from the current position to a random target. The leg's
 * duration is the larger axis distance divided by MoveSpeed, and a countdown picks the next target
 * when it reaches zero. Every frame the sprite and both avatars are mirrored to match the
 * direction of travel.
 */
using System;
using UnityEngine;

class DirigibleController : MonoBehaviour
{

    private float _minX;
    private float _maxX;
    public float MoveSpeed = 5.0f;
    private float _maxY = 500;
    private float _minY = 200;
    /// <summary>
    /// Total duration of the current leg, in seconds, used as the interpolation denominator.
    /// </summary>
    private float _timeChange;
    /// <summary>
    /// Seconds left in the current leg; counted down each frame and clamped at zero.
    /// </summary>
    private float _currentTime;

    private float _randomX;
    private float _randomY;

    
    private Vector3 _startPos;
    private Vector3 _endPos;


    /// <summary>
    /// Defers the first target pick until borders are known, since Update returns early before data
    /// is loaded.
    /// </summary>
    private bool _needFirstUpdate = true;

    public tk2dSprite DirigibleSprite;
    public Transform DirigibleDefaultAvatar;
    public Transform DirigibleSocNetAvatar;


    void Update()
	{
        if (!GlobalVars.Instance.streetGenerator.DataLoaded)
        {
            return;
        }
        // Borders are re-read every frame, so a change in street width affects the next target
        // chosen.
        _maxX = GlobalVars.Instance.streetGenerator.rightBorder.transform.localPosition.x;
        _minX = GlobalVars.Instance.streetGenerator.leftBorder.transform.localPosition.x;
        if (_needFirstUpdate)
	    {
            UpdateCoords();
            _needFirstUpdate = false;
	    }
        _currentTime -= Time.deltaTime;
        if (_currentTime < 0)
        {
            _currentTime = 0;
        }
        if (_currentTime <= 0)
        {
            UpdateCoords();
        }
        // The fraction rises from 0 to 1 as the countdown falls; e.g. _timeChange 4 and
        // _currentTime 1 give (4 - 1) / 4 = 0.75 of the way.
        transform.localPosition = Vector3.Lerp(_startPos, _endPos, (_timeChange - _currentTime)/_timeChange);
        // Moving right gives a negative sprite x scale and negative avatar x offsets; otherwise
        // all three are made positive, so the avatars stay on the matching side of the mirrored
        // sprite.
        if (_endPos.x > _startPos.x)
        {
            DirigibleDefaultAvatar.localPosition = new Vector3(- Math.Abs(DirigibleDefaultAvatar.localPosition.x), DirigibleDefaultAvatar.localPosition.y, DirigibleDefaultAvatar.localPosition.z);
            DirigibleSocNetAvatar.localPosition = new Vector3(- Math.Abs(DirigibleSocNetAvatar.localPosition.x), DirigibleSocNetAvatar.localPosition.y, DirigibleSocNetAvatar.localPosition.z);
            DirigibleSprite.scale = new Vector3(- Math.Abs(DirigibleSprite.scale.x), DirigibleSprite.scale.y, DirigibleSprite.scale.z);
        }
        else
        {
            DirigibleDefaultAvatar.localPosition = new Vector3(Math.Abs(DirigibleDefaultAvatar.localPosition.x), DirigibleDefaultAvatar.localPosition.y, DirigibleDefaultAvatar.localPosition.z);
            DirigibleSocNetAvatar.localPosition = new Vector3(Math.Abs(DirigibleSocNetAvatar.localPosition.x), DirigibleSocNetAvatar.localPosition.y, DirigibleSocNetAvatar.localPosition.z);
            DirigibleSprite.scale = new Vector3(Math.Abs(DirigibleSprite.scale.x), DirigibleSprite.scale.y, DirigibleSprite.scale.z);

        }

    }

    void UpdateCoords()
    {
        _randomX = UnityEngine.Random.Range(_minX, _maxX);
        _randomY = UnityEngine.Random.Range(_minY, _maxY);

        // Duration follows the longer axis; e.g. from (0, 300) to (100, 450) with MoveSpeed 5, dy
        // 150 beats dx 100, so the leg takes 150 / 5 = 30 seconds.
        if (Math.Abs(transform.localPosition.x - _randomX) > Math.Abs(transform.localPosition.y - _randomY))
        {
            float time = Math.Abs((transform.localPosition.x - _randomX)/MoveSpeed);
            _timeChange = time;
            _currentTime = time;
            _startPos = transform.localPosition;
            _endPos = new Vector3(_randomX, _randomY, transform.localPosition.z);
        }
        else
        {
            float time = Math.Abs((transform.localPosition.y - _randomY) / MoveSpeed);
            _timeChange = time;
            _currentTime = time;
            _startPos = transform.localPosition;
            _endPos = new Vector3(_randomX, _randomY, transform.localPosition.z);
        }


    }
}
