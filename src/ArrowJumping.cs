/*
 * Moves the object back and forth between its starting local position and a point Amplitude units
 * away, and fades its sprite in each time it is enabled.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Двигает игровой объект по амплитуде в указанную сторону.
/// </summary>
public class ArrowJumping : MonoBehaviour
{
    public bool isVertical = false;

    // Время, за которое два состояния меняются.
    public float TimeToMove = 0.5f;
    public float Amplitude = 20f;
    private Vector3 firstPoint;
    private Vector3 secondPoint;
    private float t;
    private bool forward;

    private tk2dSprite sprite;
    private float val;
    private float transparencyTime = 1f;

    #region mono
    void Awake()
    {
        // Both endpoints come from the local position at Awake. The second point is shifted by
        // minus Amplitude on y when isVertical is set, otherwise on x.
        if (isVertical)
        {
            firstPoint = transform.localPosition;
            secondPoint = transform.localPosition;
            secondPoint.y -= Amplitude;
        } else
        {
            firstPoint = transform.localPosition;
            secondPoint = transform.localPosition;
            secondPoint.x -= Amplitude;
        }
    }

    void OnEnable()
    {
        sprite = GetComponent<tk2dSprite>();
        GetComponent<Renderer>().enabled = false;
        GetComponent<Renderer>().enabled = true;

        StartCoroutine(AppearFromTransparency(transparencyTime));
    }

    /// <summary>
    /// Raises alpha from 0 to full over transpTime seconds. With the default 1 second, alpha is
    /// about half after 0.5 seconds. With a transpTime of 0 the sprite turns white on the first
    /// step.
    /// </summary>
    IEnumerator AppearFromTransparency(float transpTime = 0)
    {
        val = 0;
        while (true)
        {
            if (val >= transpTime)
            {
                sprite.color = UnityEngine.Color.white;
                yield break;
            }
            sprite.color = UnityEngine.Color32.Lerp(new UnityEngine.Color32(255, 255, 255, 0), UnityEngine.Color.white, val / transpTime);

            val += Time.deltaTime;

            yield return 0;
        }
    }

    void Update()
    {
        // t ping-pongs between 0 and TimeToMove. Direction flips only after a bound is passed, so
        // t can overshoot by one frame's deltaTime.
        if (t >= TimeToMove)
        {
            forward = false;
        } else if (t <= 0)
        {
            forward = true;
        }

        if (forward)
        {
            t += Time.deltaTime;
        } else
        {
            t -= Time.deltaTime;
        }

        // Lerp clamps the fraction to 0..1. t at 0 gives secondPoint and t at TimeToMove gives
        // firstPoint.
        transform.localPosition = Vector3.Lerp(secondPoint, firstPoint, t / TimeToMove);
    }

    void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
    #endregion mono
}
