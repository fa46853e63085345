using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of up to five stars showing a value. Every five points the stars go up a tier (bronze,
/// silver, gold, platinum, crystal): 7 shows two silver stars, 10 five silver ones.
/// </summary>
public class ProgressBarStars : MonoBehaviour
{
    public List<tk2dSprite> stars = new List<tk2dSprite>();

    private const float StarAnimationStep = 0.1f;

    /// <summary>
    /// With animate the stars come up one by one (while the row is shown).
    /// </summary>
    public void SetStars(int value, bool animate = false)
    {
        int max = Constants.ProgressStarsConstants.MaxStarsCount;
        List<string> tiers = Constants.ProgressStarsConstants.SpriteNames;
        int shown = 0;
        int tier = 0;
        if (value > 0)
        {
            tier = Mathf.Min((value - 1) / max, tiers.Count - 1);
            shown = Mathf.Min(value - tier * max, max);
        }

        StopAllCoroutines();
        for (int i = 0; i < stars.Count; i++)
        {
            stars[i].SetSprite(tiers[tier]);
            stars[i].gameObject.SetActive(i < shown && !(animate && gameObject.activeInHierarchy));
        }
        if (animate && gameObject.activeInHierarchy)
        {
            StartCoroutine(ShowStarsOneByOne(shown));
        }
    }

    private IEnumerator ShowStarsOneByOne(int shown)
    {
        for (int i = 0; i < shown && i < stars.Count; i++)
        {
            yield return new WaitForSeconds(StarAnimationStep);
            stars[i].gameObject.SetActive(true);
        }
    }
}
