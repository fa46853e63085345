/*
 * Shows a floating "+count" reward label with one or two sprites that fade in, hold, fade out and
 * then destroy their own GameObject. Awake records the prefab's opaque colours, SetParams writes
 * the text and starts the ShowReward coroutine, and the coroutine animates alpha from those
 * recorded colours over one second.
 */
using System.Collections;
using UnityEngine;

class ClickRewardComponent : MonoBehaviour
{
    /// <summary>
    /// Colours captured in Awake so every fade returns to the prefab's own tint and alpha, not to
    /// whatever the animation last wrote.
    /// </summary>
    private Color _startTextColor;
    private Color _startImageColor;
    
    public tk2dTextMesh RewardText;
    public GameObject FirstImage;
    public GameObject SecondImage;

    void Awake()
    {
        _startTextColor = RewardText.color;
        // SecondImage has no colour of its own here; it reuses FirstImage's starting colour.
        _startImageColor = FirstImage.GetComponent<tk2dSprite>().color;
    }

    /// <summary>
    /// Awake must have run first, which holds once the object is active; the count is shown with a
    /// leading plus, e.g. 5 gives "+5".
    /// </summary>
    public void SetParams(int count)
    {
        RewardText.text = "+" + count;
        StartCoroutine(ShowReward());
    }

    /// <summary>
    /// Timeline over changeTime (1 s): fade in during the first showTime (0.2 s), hold full colour,
    /// fade out during the last 0.2 s, then self-destruct.
    /// </summary>
    IEnumerator ShowReward()
    {
        var changeTime = 1f;
        var showTime = 0.2f;
        var time = 0f;

        var startTextColor = new Color(_startTextColor.r, _startTextColor.g, _startTextColor.b, _startTextColor.a);
        var finishTextColor = new Color(startTextColor.r, startTextColor.g, startTextColor.b, 0);
        var startImageColor = new Color(_startImageColor.r, _startImageColor.g, _startImageColor.b, _startImageColor.a);
        var finishImageColor = new Color(startImageColor.r, startImageColor.g, startImageColor.b, 0);

        while (true)
        {
            if (time >= changeTime)
            {
                Destroy(gameObject);
                yield break;
            }

            if (time < showTime)
            {
                // At time 0 the lerp yields fully transparent; at time 0.1 it is halfway, so alpha
                // is half the start alpha.
                RewardText.color = Color.Lerp(finishTextColor, startTextColor, time/showTime);
                FirstImage.GetComponent<tk2dSprite>().color = Color.Lerp(finishImageColor, startImageColor, time / showTime);
                if (SecondImage != null)
                {
                    SecondImage.GetComponent<tk2dSprite>().color = Color.Lerp(finishImageColor, startImageColor, time / showTime);
                }
            }
            else if (changeTime - time < showTime && changeTime - time > 0)
            {
                // Remaining time is mapped to fade progress: at time 0.9, (0.2 - 0.1) / 0.2 = 0.5,
                // halfway to transparent.
                RewardText.color = Color.Lerp(startTextColor, finishTextColor, (showTime - (changeTime - time))/ showTime);
                FirstImage.GetComponent<tk2dSprite>().color = Color.Lerp(startImageColor, finishImageColor, (showTime - (changeTime - time)) / showTime);
                if (SecondImage != null)
                {
                    SecondImage.GetComponent<tk2dSprite>().color = Color.Lerp(startImageColor, finishImageColor, (showTime - (changeTime - time)) / showTime);
                }
            }
            else if (time > showTime && time < (changeTime - showTime))
            {
                RewardText.color = startTextColor;
                FirstImage.GetComponent<tk2dSprite>().color = startImageColor;
                if (SecondImage != null)
                {
                    SecondImage.GetComponent<tk2dSprite>().color = startImageColor;
                }
            }

            // Time advances by frame time after drawing, so the first frame always renders at time
            // 0.
            time += Time.deltaTime;
            yield return 0;
        }
    }

}
