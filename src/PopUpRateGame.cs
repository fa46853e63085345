/*
 * Runs a rating popup in three windows. ShowMenu counts each showing, opens the first window and
 * lights every star. Tapping a star sets the rating, and OK moves to the third window for more
 * than three lit stars or to the second otherwise. Yes in either follow-up window opens an
 * external page and sets a global flag, while No, like Exit, closes the popup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpRateGame : PopUpBase
{
    public GameObject FirstWindow;
    public GameObject ExitButton;
    public GameObject OkButton;
    public List<RateGameStar> Stars;
    public GameObject SecondWindow;
    public GameObject YesSecondWindowButton;
    public GameObject NoSecondWindowButton;
    public GameObject ThirdWindow;
    public GameObject YesThirdWindowButton;
    public GameObject NoThirdWindowButton;
    /// <summary>
    /// Incremented on each ShowMenu and not reset in this class.
    /// </summary>
    public int GameRatesCounter;

    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            return;
        }
        if (go == OkButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            FirstWindow.SetActive(false);
            // The rating is the count of lit stars: four or more go to the third window, three or
            // fewer to the second.
            if (Stars.Count(t => t.IsEnabled) > 3)
            {
                ThirdWindow.SetActive(true);
            }
            else
            {
                SecondWindow.SetActive(true);
            }
            return;
        }
        if (go == YesSecondWindowButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // The flag is set before leaving the game, and the popup stays open behind the
            // external page.
            GlobalVars.Instance.WasSwitchedToExternalGameWindow = true;
            Application.OpenURL("http://survey.example/rate");
            return;
        }
        if (go == NoSecondWindowButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            return;
        }
        if (go == YesThirdWindowButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.WasSwitchedToExternalGameWindow = true;
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.moviestudio");
            return;
        }
        if (go == NoThirdWindowButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            return;
        }
        // Star taps are matched by index: tapping the third star (i = 2) clears every star and
        // relights stars 0 to 2, a rating of three.
        for (int i = 0; i < Stars.Count; i++)
        {
            if (go == Stars[i].gameObject)
            {
                foreach (RateGameStar star in Stars)
                {
                    star.DisableStar();
                }
                for (int j = 0; j <= i; j++)
                {
                    Stars[j].EnableStar();
                }
            }
        }
    }

    public override void ShowMenu()
    {
        base.ShowMenu();
        GameRatesCounter++;
        FirstWindow.SetActive(true);
        SecondWindow.SetActive(false);
        ThirdWindow.SetActive(false);
        foreach (RateGameStar star in Stars)
        {
            star.EnableStar();
        }
    }

    /// <summary>
    /// Replaces the base close: hides the popup and returns the camera to its normal state.
    /// </summary>
    public override void CloseMenu()
    {
        gameObject.SetActive(false);
        GlobalVars.Instance.cameraStates = CameraStates.normal;
    }
}
