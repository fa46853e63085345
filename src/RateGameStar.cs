/*
 * A star counts as lit exactly when its FullStar object is active, so IsEnabled reads what
 * EnableStar and DisableStar set.
 */
using UnityEngine;

public class RateGameStar : MonoBehaviour
{
    public GameObject FullStar;

    public bool IsEnabled
    {
        get
        {
            return FullStar.activeSelf;
        }
    }

    public void EnableStar()
    {
        FullStar.SetActive(true);
    }

    public void DisableStar()
    {
        FullStar.SetActive(false);
    }
}
