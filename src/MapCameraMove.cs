/*
 * Pans and zooms the GUI camera over the map while the map menu is open. In the editor and web
 * player it reads mouse drag and the scroll wheel; on other platforms it reads a one-finger drag
 * and a two-finger pinch. Awake records a baseline orthographic size and camera scale. Update
 * re-baselines when the scale changes or when the menu is entered again, then moves the camera and
 * calls CheckFrame. CheckFrame widens the pan limits, copied from the shared map frame, as the
 * camera zooms in, and each frame's position is clamped to those limits. Leaving the menu restores
 * the centered, unzoomed camera once.
 */
using UnityEngine;

public class MapCameraMove : MonoBehaviour
{
    public float cameraSpeed;
    public float androidCamSpeed;
    public BoundingBox cameraFrame;

    /// <summary>
    /// Pan limits used for clamping, rebuilt by CheckFrame from the shared map frame and the
    /// current zoom.
    /// </summary>
    public BoundingBox currentCameraFrame;
    /// <summary>
    /// Widest zoom allowed; the narrowest is 100 below it, so with a baseline of 110 the
    /// orthographic size stays within 10 to 110.
    /// </summary>
    private float _realCameraSize
    {
        get
        {
            return _startCameraSize;
        }
    }

    private float _startCameraSize;
    private float _startCameraScale;
    private Vector3 pos = Vector3.zero;
    private Vector3 tempPos = Vector3.zero;
    /// <summary>
    /// True after the camera has been reset outside the menu; the next frame inside the menu
    /// re-baselines the size and clears it.
    /// </summary>
    private bool _firstRun;
    private float _currentSpeedModificator = 1;
    /// <summary>
    /// Added to the camera's orthographic size to form the baseline, so the map can be zoomed out a
    /// little further than the size recorded in Awake.
    /// </summary>
    private int _extraZoomSize = 10;
    private float speed;

    private Camera cam;
    private float magn;
    private Vector2 delta;
    private float cameraSize;
    private float dist;
    private float cameraDist;
    private Touch myTouch1;
    private Touch myTouch2;

    private void Awake()
    {
        GlobalVars.Instance.mapCameraFrame = cameraFrame;
        cam = GlobalVars.Instance.GUICamera;
        cameraSize = cam.orthographicSize + _extraZoomSize;
        _startCameraSize = cameraSize;
        _startCameraScale = cam.transform.localScale.x;
        cam.transform.localPosition = new Vector3(0, 0, cam.transform.localPosition.z);
        tempPos = cam.transform.localPosition;
    }

    // Use this for initialization
    void Start()
    {
        CheckFrame();
    }

    // Update is called once per frame
    void Update()
    {
       
        // A changed camera scale resets the zoom baseline to the present orthographic size plus
        // the extra margin.
        if (_startCameraScale != cam.transform.localScale.x)
        {
            cameraSize = cam.orthographicSize + _extraZoomSize;
            _startCameraSize = cameraSize;
            _startCameraScale = cam.transform.localScale.x;
        }

        // Blocked input skips both movement and the CheckFrame call at the end of Update.
        if (GlobalVars.Instance.BlockAllInput) return;

        if (GlobalVars.Instance.cameraStates == CameraStates.menu && GlobalVars.Instance.MapMenu.gameObject.activeInHierarchy)
        {
            // First frame in the menu after leaving it: take the current size as the new baseline
            // and rebuild the limits before moving.
            if (_firstRun)
            {
                cameraSize = cam.orthographicSize + _extraZoomSize;
                _startCameraSize = cameraSize;
                _firstRun = false;
                CheckFrame();
            }

            // Any of these popups open over the map freezes panning and zooming.
            if (GlobalVars.Instance.popUpMapUpgradesInfo.gameObject.activeInHierarchy ||
                GlobalVars.Instance.MapMenu.OpenNewRegion.gameObject.activeInHierarchy ||
                GlobalVars.Instance.MapMenu.OpenNewOffice.gameObject.activeInHierarchy ||
                GlobalVars.Instance.MapMenu.BuyBuilding.gameObject.activeInHierarchy ||
                GlobalVars.Instance.MapMenu.StoreMenu.gameObject.activeInHierarchy ||
                GlobalVars.Instance.MapMenu.WorkshopMenu.gameObject.activeInHierarchy || GlobalVars.Instance.MapMenu.FanClubMenu.gameObject.activeInHierarchy
                || GlobalVars.Instance.MapMenu.Chart.gameObject.activeInHierarchy || GlobalVars.Instance.popUpSpeedUpEvents.gameObject.activeInHierarchy || GlobalVars.Instance.popUpGacha.gameObject.activeInHierarchy)
            {
                return;
            }

            tempPos = cam.transform.localPosition;
            float tempCamSize = cameraSize;
            if (Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXWebPlayer
                || Application.platform == RuntimePlatform.WindowsWebPlayer
                || Application.platform == RuntimePlatform.OSXEditor)
            {
                speed = cameraSpeed;
                _currentSpeedModificator = 1;
                if (Input.GetMouseButton(0))
                {
                    // While the left button is held, this frame's mouse movement becomes the pan
                    // vector; subtracting it below makes the map follow the drag.
                    pos = new Vector3(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"), 0);

                }
                else
                {
                    pos = Vector3.zero;
                }
                tempCamSize = cameraSize;
                // Each scroll unit changes the size by 250, clamped to the allowed range; with
                // baseline 110 and size 110, a scroll of -0.1 gives 85.
                cameraSize = Mathf.Clamp(tempCamSize + Input.GetAxis("Mouse ScrollWheel") * 250, _realCameraSize - 100, _realCameraSize);
                cam.orthographicSize = cameraSize;
            }
            else
            {
                speed = androidCamSpeed;
                if (Input.touchCount > 1)
                {
                    // The distance between the fingers when the second touch begins is the pinch
                    // reference.
                    if (Input.GetTouch(1).phase == TouchPhase.Began)
                    {
                        myTouch1 = Input.GetTouch(0);
                        myTouch2 = Input.GetTouch(1);
                        cameraDist = Vector2.Distance(myTouch1.position, myTouch2.position);
                    }
                }
                if (Input.touchCount > 1 && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved))
                {
                    myTouch1 = Input.GetTouch(0);
                    myTouch2 = Input.GetTouch(1);
                    dist = Vector2.Distance(myTouch1.position, myTouch2.position);
                    // Size scales inversely with the spread relative to its start and is taken
                    // from cameraSize, which is only committed when the first touch ends; with
                    // cameraSize 110, a start spread of 200 and a present spread of 400, the size
                    // becomes 55.
                    tempCamSize = tempCamSize / (dist / cameraDist);

                    if (tempCamSize > _realCameraSize)
                    {
                        tempCamSize = _realCameraSize;
                    }
                    else
                    {
                        if (tempCamSize < _realCameraSize - 100)
                        {
                            tempCamSize = _realCameraSize - 100;
                        }
                    }
                    cam.orthographicSize = tempCamSize;
                    // Pinching does not pan.
                    pos = Vector3.zero;
                }
                else if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    delta = Input.GetTouch(0).deltaPosition;
                    pos = new Vector3(delta.x, delta.y, 0);
                }
                else if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // Ending the gesture commits the pinched size as the base for the next pinch
                    // and resets both distances.
                    cameraSize = cam.orthographicSize;
                    cameraDist = 0;
                    dist = 0;
                }
                else
                {
                    pos = Vector3.zero;
                }

                // Pan speed grows as the camera zooms out: with baseline 110, size 110 gives 3,
                // size 105 gives 2 and size 100 gives 1.
                _currentSpeedModificator = ((cam.orthographicSize - 100) / (_startCameraSize - 100)) * 2 + 1;
            }

            // Moves the camera opposite to the input, scaled by frame time, platform speed and the
            // zoom factor, then clamps it to currentCameraFrame.
            tempPos -= pos * Time.deltaTime * speed * _currentSpeedModificator;
            if (tempPos.x > currentCameraFrame.xMax) tempPos.x = currentCameraFrame.xMax;
            if (tempPos.x < currentCameraFrame.xMin) tempPos.x = currentCameraFrame.xMin;

            if (tempPos.y < currentCameraFrame.yMin) tempPos.y = currentCameraFrame.yMin;
            if (tempPos.y > currentCameraFrame.yMax) tempPos.y = currentCameraFrame.yMax;

            tempPos.z = cam.transform.localPosition.z;
            cam.transform.localPosition = tempPos;
        }
        else
        {
            // Outside the map menu, this runs once: it centers the camera, returns to the size
            // without the extra margin, and marks the next menu entry to re-baseline.
            if (!_firstRun)
            {
                cam.transform.localPosition = new Vector3(0, 0, cam.transform.localPosition.z);
                cam.orthographicSize = _startCameraSize - _extraZoomSize;
                _firstRun = true;
            }
        }

        CheckFrame();
    }

    /// <summary>
    /// Expands the shared map frame by how far the camera is zoomed in from the baseline, twice as
    /// much horizontally; with baseline 110 and size 60, the y limits widen by 50 on each side and
    /// the x limits by 100. Returns without change when no camera is set.
    /// </summary>
    private void CheckFrame()
    {
        if (cam == null) return;
        float difference = _startCameraSize - cam.orthographicSize;
        currentCameraFrame.yMin = GlobalVars.Instance.mapCameraFrame.yMin - difference;
        currentCameraFrame.yMax = GlobalVars.Instance.mapCameraFrame.yMax + difference;

        currentCameraFrame.xMin = GlobalVars.Instance.mapCameraFrame.xMin - difference * 2f;
        currentCameraFrame.xMax = GlobalVars.Instance.mapCameraFrame.xMax + difference * 2f;
    }
}
