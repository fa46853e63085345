/*
 * Drifts this object back and forth at a fixed speed between random points inside a box.
 * Horizontally, the box runs between the street generator's left and right borders; vertically,
 * from 100 to 900. Start picks a speed and plans a first leg. Update waits for the street data and
 * re-reads the borders each frame. It also jumps the object to a random spot once, then
 * interpolates along the current leg. UpdateCoords plans the next leg whenever the countdown runs
 * out.
 */
using UnityEngine;
using System;

public class MoonController : MonoBehaviour {
	
	private float _maxY = 900;
	private float _minY = 100;
	
	private float _maxX;
	private float _minX;
	
	private float _timeChange;
	private float _currentTime;
	
	private float _randomX;
	private float _randomY;

	private Vector3 _startPos;
	private Vector3 _endPos;
	
	private float _moveSpeed;
	
	private bool _needFirstUpdate = true;
	
	/// <summary>
	/// Rolls 1 to 100: a roll below 33 ends with speed 10, any other roll gives 15.
	/// </summary>
	private void Start() {
		int firstRandom = Helper.Random.Next(1, 101);
		if(firstRandom < 33) {
			_moveSpeed = 5f;
		}
		if(firstRandom < 33) {
			_moveSpeed = 10f;
		} else {
			_moveSpeed = 15f;
		}
		UpdateCoords();
	}
	
	private void Update() {
		if(!GlobalVars.Instance.streetGenerator.DataLoaded) {
			return;
		}
		
		_maxX = GlobalVars.Instance.streetGenerator.rightBorder.transform.localPosition.x;
		_minX = GlobalVars.Instance.streetGenerator.leftBorder.transform.localPosition.x;
		// The borders are only known once data has loaded, so the first real placement and leg
		// happen here.
		if(_needFirstUpdate) {
			transform.localPosition = new Vector3(UnityEngine.Random.Range(_minX, _maxX), UnityEngine.Random.Range(_minY, _maxY), transform.localPosition.z);
			UpdateCoords();
			_needFirstUpdate = false;
		}
		_currentTime -= Time.deltaTime;
		if(_currentTime < 0f) {
			_currentTime = 0;
		}
		if(_currentTime <= 0) {
			UpdateCoords();
		}
		// The fraction rises from 0 to 1 as the countdown falls from _timeChange to 0.
		transform.localPosition = Vector3.Lerp(_startPos, _endPos, (_timeChange - _currentTime) / _timeChange);
	}
	
	/// <summary>
	/// The leg's duration comes from the larger axis distance divided by speed. For example, dx 450
	/// and dy 100 at speed 15 take 30 seconds.
	/// </summary>
	private void UpdateCoords() {
		_randomX = UnityEngine.Random.Range(_minX, _maxX);
		_randomY = UnityEngine.Random.Range(_minY, _maxY);
		if(Math.Abs(transform.localPosition.x - _randomX) > Math.Abs(transform.localPosition.y - _randomY)) {
			float t = Math.Abs((transform.localPosition.x - _randomX) / _moveSpeed); 
			_timeChange = t;
			_currentTime = t;
			_startPos = transform.localPosition;
			_endPos = new Vector3(_randomX, _randomY, transform.localPosition.z);
		} else {
			float t = Math.Abs((transform.localPosition.y - _randomY) / _moveSpeed); 
			_timeChange = t;
			_currentTime = t;
			_startPos = transform.localPosition;
			_endPos = new Vector3(_randomX, _randomY, transform.localPosition.z);
		}
	}
}
