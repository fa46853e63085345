/*
 * Gives press feedback to a pop-up button. When a tap on the GUI layer begins on this object, two
 * body parts shrink and four arrows push outward by a fixed offset. When a finger is lifted, the
 * bodies return to unit scale and the arrows to their recorded rest positions. Rest positions are
 * captured and listeners registered each time the component is enabled, and the listeners are
 * removed in OnDisable.
 */
using UnityEngine;

public class PopUpButtonAnimation : MonoBehaviour
{
    [SerializeField]
    private GameObject _upArrow;
    [SerializeField]
    private GameObject _rightArrow;
    [SerializeField]
    private GameObject _bottomArrow;
    [SerializeField]
    private GameObject _leftArrow;

    [SerializeField]
    private GameObject _body1;
    [SerializeField]
    private GameObject _body2;

    private Vector3 _upDefaultPosition;
    private Vector3 _rightDefaultPosition;
    private Vector3 _bottomDefaultPosition;
    private Vector3 _leftDefaultPosition;

    /// <summary>
    /// This is the local distance each arrow moves outward on press; for example, an up arrow at y
    /// 20 moves to y 30.
    /// </summary>
    private float _offset = 10f;

    private void OnEnable()
    {
        // Rest positions are re-read on every enable, so the arrows must be unpressed when the
        // object is enabled.
        _upDefaultPosition = _upArrow.transform.localPosition;
        _rightDefaultPosition = _rightArrow.transform.localPosition;
        _bottomDefaultPosition = _bottomArrow.transform.localPosition;
        _leftDefaultPosition = _leftArrow.transform.localPosition;

        Messenger<GameObject>.AddListener("Tap on GUI Layer begin", CheckTapOnGUIBegin);
        Messenger.AddListener("Finger was lifted", FingerWasLifted);
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);


    }

    private void CheckTap(GameObject g)
    {
      
    }

    private void CheckTapOnGUIBegin(GameObject go)
    {
        // The handler sees begin-taps for any GameObject, and only taps on this one press the
        // button.
        if (gameObject != go)
        {
            return;
        }

        // Scales multiply, so a second begin-tap before lifting shrinks them again to 0.64. The
        // lift handler sets Vector3.one rather than dividing.
        _body1.transform.localScale *= 0.8f;
        _body2.transform.localScale *= 0.8f;

        _upArrow.transform.localPosition = new Vector3(_upArrow.transform.localPosition.x,
            _upArrow.transform.localPosition.y + _offset, _upArrow.transform.localPosition.z);

        _bottomArrow.transform.localPosition = new Vector3(_bottomArrow.transform.localPosition.x,
            _bottomArrow.transform.localPosition.y - _offset, _bottomArrow.transform.localPosition.z);

        _rightArrow.transform.localPosition = new Vector3(_rightArrow.transform.localPosition.x + _offset,
            _rightArrow.transform.localPosition.y, _rightArrow.transform.localPosition.z);

        _leftArrow.transform.localPosition = new Vector3(_leftArrow.transform.localPosition.x - _offset,
            _leftArrow.transform.localPosition.y, _leftArrow.transform.localPosition.z);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on GUI Layer begin", CheckTapOnGUIBegin);
        Messenger.RemoveListener("Finger was lifted", FingerWasLifted);
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void FingerWasLifted()
    {
        // Restoring is skipped while this object's collider is disabled.
        if (!GetComponent<Collider>().enabled)
        {
            return;
        }
        _body1.transform.localScale = Vector3.one;
        _body2.transform.localScale = Vector3.one;
        _upArrow.transform.localPosition = _upDefaultPosition;
        _rightArrow.transform.localPosition = _rightDefaultPosition;
        _bottomArrow.transform.localPosition = _bottomDefaultPosition;
        _leftArrow.transform.localPosition = _leftDefaultPosition;
    }
}
