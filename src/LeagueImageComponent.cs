/*
 * Highlights one league icon. SwitchState shows the active background and image when the requested
 * number equals LeagueNumber, and scales the league sprite to 0.6 on a match, otherwise 0.5,
 * keeping its z scale.
 */
using static Constants;
using UnityEngine;

public class LeagueImageComponent : MonoBehaviour
{
    public GameObject ActiveBackgroundImage;
    public GameObject ActiveLeagueImage;
    public GameObject LeagueImage;
    public int LeagueNumber;

    public void SwitchState(int enableLeagueNumber)
    {
        ActiveBackgroundImage.SetActive(LeagueNumber == enableLeagueNumber);
        ActiveLeagueImage.SetActive(LeagueNumber == enableLeagueNumber);

        if (LeagueNumber == enableLeagueNumber)
        {
            LeagueImage.GetComponent<tk2dSprite>().scale = new Vector3(0.6f,0.6f,LeagueImage.GetComponent<tk2dSprite>().scale.z);
        }
        else
        {
            LeagueImage.GetComponent<tk2dSprite>().scale = new Vector3(0.5f,0.5f,LeagueImage.GetComponent<tk2dSprite>().scale.z);
        }
    }
}
