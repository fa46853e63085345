/*
 * Plays a looping hand hint that shows how to drag a building while the camera is in the
 * replaceBuilding state. The hand presses at rightPoint, drags to leftPoint, releases and fades
 * out. During the scriptwriters office tutorial, Update starts the loop on the frame that state is
 * entered and hides the hand and arrows whenever the state is left. ShowAnimation starts the loop
 * on request. The coroutine ends on its own once the camera leaves replaceBuilding. arrow is shown
 * only while placeBuilding is active and reports a valid spot.
 */
using UnityEngine;
using System.Collections;

public class ReplaceBuildingMouseAnimation : MonoBehaviour {

    public PlaceBuilding placeBuilding;
    public tk2dSprite mouseObject;
    public GameObject leftArrow;
    public GameObject rightArrow;

    public Vector3 leftPoint;
    public Vector3 rightPoint;

    public GameObject arrow;

    public float animationSpeed = 3f;
    public float fadeSpeed = 0.5f;

    private CameraStates _prevCameraState;
    private Vector3 _startPosition;

    void Start()
    {
        // The press-and-drag always starts from rightPoint as it was at Start.
        _startPosition = rightPoint;
        leftArrow.SetActive(false);
        rightArrow.SetActive(false);
    }

    /// <summary>
    /// Step machine driven by a countdown. When time runs out, the step advances and loads its
    /// duration and endpoints. Each frame, the current step lerps from startPosition to endPosition
    /// by (duration - time) / duration. Example: 1.5 s into the 3 s drag, the fraction is (3 - 1.5)
    /// / 3 = 0.5, halfway to leftPoint.
    /// </summary>
    IEnumerator PlaceAnimation()
    {
        int step = 0;
        float time = 0;
        float firstStepTime = 0.5f;
        float secondStepTime = 0.1f;
        float thirdStepTime = 0.1f;
        float fourthTime = 3f;
        float fifthTime = 0.1f;
        float sixthTime = 0.25f;
        Vector3 startPosition = Vector3.zero;
        Vector3 endPosition = Vector3.zero;
        Color startColor = Color.white;
        Color endColor = new Color(startColor.r, startColor.g, startColor.b, 0);
        leftArrow.SetActive(false);
        while (true)
        {
            if (GlobalVars.Instance.cameraStates != CameraStates.replaceBuilding)
                yield break;
            if (time <= 0)
            {
                // Steps: 1 shows the open hand at rightPoint for 0.5 s, 2 shows the pressed hand
                // for 0.1 s, 3 moves down 5 units, 4 drags for 3 s to leftPoint keeping y, 5
                // releases and moves up 10, 6 fades out over 0.25 s.
                step++;
                if (step == 1)
                {
                    time = firstStepTime;
                    mouseObject.color = startColor;
                    mouseObject.gameObject.SetActive(true);
                    transform.localPosition = rightPoint;
                    mouseObject.SetSprite("hand01");
                }
                if (step == 2)
                {
                    time = secondStepTime;
                    mouseObject.SetSprite("hand02");
                }
                if (step == 3)
                {
                    time = thirdStepTime;
                    startPosition = _startPosition;
                    endPosition = new Vector3(startPosition.x, startPosition.y - 5f, startPosition.z);
                }
                if (step == 4)
                {
                    time = fourthTime;
                    // Snaps to the previous step's end, so frame-time overshoot does not leave the
                    // hand short of that point.
                    transform.localPosition = endPosition;
                    startPosition = transform.localPosition;
                    endPosition = new Vector3(leftPoint.x, startPosition.y, leftPoint.z);
                }
                if (step == 5)
                {
                    time = fifthTime;
                    leftArrow.gameObject.SetActive(false);
                    transform.localPosition = endPosition;
                    startPosition = transform.localPosition;
                    endPosition = new Vector3(startPosition.x, startPosition.y + 10f, startPosition.z);
                    mouseObject.SetSprite("hand01");
                }
                if (step == 6)
                {
                    time = sixthTime;
                }
                // Step 7 hides the hand by setting alpha to 0 and resets to step 0; time is
                // already at or below 0, so the next frame restarts at step 1.
                if (step == 7)
                {
                    mouseObject.color = endColor;
                    step = 0;
                }
            }
            if (step == 3)
                transform.localPosition = Vector3.Lerp(startPosition, endPosition, (thirdStepTime - time) / thirdStepTime);
            if (step == 4)
                transform.localPosition = Vector3.Lerp(startPosition, endPosition, (fourthTime - time) / fourthTime);
            if (step == 5)
                transform.localPosition = Vector3.Lerp(startPosition, endPosition, (fifthTime - time) / fifthTime);
            if (step == 6)
                mouseObject.color =Color.Lerp(startColor, endColor, (sixthTime - time) / sixthTime);
            time -= Time.deltaTime;
            yield return 0;
        }
    }

    void Update()
    {
        if (GameUIManager.tutorialController.currentTutorial == Tutorials.BuildScriptwritersOffice )
        {
            // Edge detection against _prevCameraState, which is updated only in this tutorial
            // branch, starts the coroutine once per entry into replaceBuilding.
            if (_prevCameraState != CameraStates.replaceBuilding && GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding)
            {
                StartCoroutine(PlaceAnimation());
            }
            else if (GlobalVars.Instance.cameraStates != CameraStates.replaceBuilding)
            {
                mouseObject.gameObject.SetActive(false);
                leftArrow.gameObject.SetActive(false);
                rightArrow.gameObject.SetActive(false);
            }
            if (placeBuilding.gameObject.activeSelf && placeBuilding.canPlaceHere)
            {
                arrow.SetActive(true);
            }
            else
            {
                arrow.SetActive(false);
            }
            _prevCameraState = GlobalVars.Instance.cameraStates;
        }
        else
        {
            if (GlobalVars.Instance.cameraStates != CameraStates.replaceBuilding)
            {
                mouseObject.gameObject.SetActive(false);
                leftArrow.gameObject.SetActive(false);
                rightArrow.gameObject.SetActive(false);
            }
        }
    }

    public void ShowAnimation()
    {
         StartCoroutine(PlaceAnimation());
    }


    void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
}
