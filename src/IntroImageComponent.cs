/*
 * Every frame, this scales the object uniformly so that a 1920x1080 design area fits the screen.
 * It compares aspect ratios and divides whichever screen side limits the fit by the matching
 * design size and by Utils.GetTotalXScale or GetTotalYScale for this transform. It falls back to 1
 * when the result is not positive.
 */
using UnityEngine;

class IntroImageComponent : MonoBehaviour
{
    private float _width = 1920f;
    private float _height = 1080f;

    void Update()
    {
        float ratio = _width / _height;
        float deviceRatio = (float)Screen.width / Screen.height;
        // Example: a 1280x1024 screen has ratio 1.25, which is below 1.78, so the width limits the
        // fit and the scale starts at 1280/1920 ≈ 0.667.
        if (deviceRatio <= ratio)
        {
            float currentRatio = Screen.width / _width;
            currentRatio /= Utils.GetTotalXScale(transform);
            if (currentRatio <= 0)
            {
                Debug.Log("currentRatio=0 width:" + Screen.width + " " + Utils.GetTotalXScale(transform));
                currentRatio = 1;
            }
            transform.localScale = new Vector3(currentRatio, currentRatio, transform.localScale.z);
        }
        else
        {
            float currentRatio = Screen.height / _height;
            currentRatio /= Utils.GetTotalYScale(transform);
            if (currentRatio <= 0)
            {
                Debug.Log("currentRatio=0 height:" + Screen.height + " " + Utils.GetTotalYScale(transform));
                currentRatio = 1;
            }
            transform.localScale = new Vector3(currentRatio, currentRatio, transform.localScale.z);
        }
    }
}
