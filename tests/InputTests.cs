/*
 * Drives the touch input through the engine's mouse on a returning player's studio: it presses at
 * the hangar's screen point, runs a counted number of frames, and then releases. A short press
 * opens the movie hub. A held press shows the move arrow's steps and then puts the building into
 * its replace state. Once the speed-hack lock-out blocks input, a press opens nothing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The game's touch input (TouchInput in the player's scene) turns presses at a building's screen point
// into taps and long taps.
[Collection("Game")]
public class InputTests
{
    private static FilmMaking Hangar()
    {
        return GlobalVars.Instance.allConstructs.Single(t => t.type == BuildingType.hangar).buildingLvls[0].GetComponent<FilmMaking>();
    }

    private static void Press(FilmMaking hangar)
    {
        // Projects the hangar's world position through the main camera to find the screen point
        // the press lands on.
        Input.PressMouse(GlobalVars.Instance.MainCamera.WorldToScreenPoint(hangar.transform.position));
    }

    [Fact]
    public void APressAndReleaseOnTheHangarOpensTheMovieHub()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            Press(Hangar());
            run.RunFrames(2);
            Input.ReleaseMouse();
            run.RunFrames(1);

            Assert.True(GlobalVars.Instance.popUpMovieHub.gameObject.activeSelf);
        }
    }

    [Fact]
    public void APressHeldPastTheLongTapTimeShowsTheArrowStepsThenMovesTheBuilding()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            FilmMaking hangar = Hangar();
            Construct building = hangar.transform.parent.GetComponent<Construct>();
            // Counts the long-tap time in frames of 0.02 seconds each. Half that count reaches the
            // arrow's second step, two frames short reaches the fourth, and five frames more enter
            // the replace state.
            int frames = (int)(Constants.TimeConstants.LongTapTime / 0.02f);

            Press(hangar);
            run.RunFrames(frames / 2);
            Assert.True(building.MoveBuildingArrow.SecondStepImage.activeSelf);
            Input.ReleaseMouse();
            run.RunFrames(1);
            Assert.False(building.MoveBuildingArrow.gameObject.activeSelf);
            // Releasing early hides the arrow and leaves the building in place.
            Assert.False(building.IsReplaceState());

            Press(hangar);
            run.RunFrames(frames - 2);
            Assert.True(building.MoveBuildingArrow.FourthStepImage.activeSelf);
            Assert.False(building.IsReplaceState());
            run.RunFrames(5);
            Assert.True(building.IsReplaceState());
        }
    }

    [Fact]
    public void NothingAnswersAPressWhileTheSpeedHackLockOutBlocksAllInput()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            // Advancing game time ten seconds ahead of real time trips the lock-out, which is
            // awaited for up to five seconds.
            Time.RunAhead(10);
            Assert.True(run.RunUntil(() => GlobalVars.Instance.BlockAllInput, 5));
            Press(Hangar());
            run.RunFrames(2);
            Input.ReleaseMouse();
            run.RunFrames(1);

            Assert.False(GlobalVars.Instance.popUpMovieHub.gameObject.activeSelf);
        }
    }
}
