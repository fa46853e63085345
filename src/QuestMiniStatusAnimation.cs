/*
 * Makes an icon pulse. Once the object is active at its resting scale of 1, Update starts a single
 * endless coroutine through Coroutiner that lerps x and y between 0.87 and 1.23 in half-second
 * legs, stopping when the object reads as null or throws.
 */
using System.Collections;
using UnityEngine;
internal class QuestMiniStatusAnimation : MonoBehaviour
{
    private bool _animationInProcess;
	private Vector3 _minScale = new Vector3(0.87f,0.87f, 1);
    private Vector3 _defaultScale = new Vector3(1f, 1f, 1); 
    /// <summary>
    /// _animationInProcess is set and never cleared, so each component starts at most one
    /// coroutine.
    /// </summary>
    private Vector3 _maxScale = new Vector3(1.23f, 1.23f, 1);    void Update ()
        {
            if (!_animationInProcess && gameObject.activeSelf && transform.localScale == _defaultScale)
            {
                Coroutiner.StartCoroutine(ShowAnimation());
                _animationInProcess = true;
            }
        }

        IEnumerator ShowAnimation()
        {
            float maxTime = 0.5f;
            float time = 0;
            bool increasingSize = true;
            Vector3 startScale = _defaultScale;
            Vector3 endScale = _maxScale;
            while (true)
            {
                // Each leg flips direction: the first runs from 1 to 1.23, and later legs
                // alternate between 1.23 to 0.87 and 0.87 to 1.23. Halfway through the first leg
                // the scale is 1.115.
                if (time > maxTime)
                {
                    time = 0;
                    increasingSize = !increasingSize;
                    if (increasingSize)
                    {
                        startScale = _minScale;
                        endScale = _maxScale;
                    }
                    else
                    {
                        startScale = _maxScale;
                        endScale = _minScale;
                    }

                }
                time += Time.deltaTime;
                try
                {
                    if (gameObject == null) break;
                }
                catch
                {
                    break;
                }
                transform.localScale = Vector3.Lerp(startScale, endScale, time / maxTime);
                yield return 0;
            }
        }
}
