/*
 * Fills a league divider row. SetPlacesText picks a localized caption for a bracket of places.
 * SetReward always shows the money amount and reveals the movie-magic and popcorn icons only for
 * positive amounts. Both write straight to the assigned text meshes, so those references must be
 * set before either is called.
 */
using static Constants;

internal class DailyChartDividerPlane : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject MovieMagic;
    public UnityEngine.GameObject Popcorn;
    public tk2dTextMesh MoneyCountText;
    public tk2dTextMesh MovieMagicCountText;
    public tk2dTextMesh PopcornCountText;

    public tk2dTextMesh Text;

    /// <summary>
    /// Maps indexes 1 to 5 onto the localized bracket captions; any other index, including 0,
    /// leaves Text unchanged.
    /// </summary>
    public void SetPlacesText(int placesIndex)
    {
        if (placesIndex == 1)
        {
            Text.text = Utils.FindTextInLocKit("festival_league_top3");
        }
        if (placesIndex == 2)
        {
            Text.text = Utils.FindTextInLocKit("festival_league_4-10");
        }
        if (placesIndex == 3)
        {
            Text.text = Utils.FindTextInLocKit("festival_league_11-25");
        }
        if (placesIndex == 4)
        {
            Text.text = Utils.FindTextInLocKit("festival_league_26-45");
        }
        if (placesIndex == 5)
        {
            Text.text = Utils.FindTextInLocKit("festival_league_46-50");
        }
    }

    public void SetReward(RatingLeagueRewardParams ratingLeagueRewardParams)
    {
        // Both icons start hidden, so a row reused for a smaller reward does not keep an icon from
        // an earlier call.
        MovieMagic.SetActive(false);
        Popcorn.SetActive(false);

        int money = ratingLeagueRewardParams.RewardOneAmount;
        // An amount counts only when its count is above zero; e.g. RewardTwoCount 0 with
        // RewardTwoAmount 30 gives 0, so the icon stays hidden.
        int movieMagic = ratingLeagueRewardParams.RewardTwoCount > 0
                             ? ratingLeagueRewardParams.RewardTwoAmount.GetDecryptedValue()
                             : 0;
        int popcorn = ratingLeagueRewardParams.RewardThreeCount > 0
                          ? ratingLeagueRewardParams.RewardThreeAmount.GetDecryptedValue()
                          : 0;

        MoneyCountText.text = money.ToString();
        if (movieMagic > 0)
        {
            MovieMagic.SetActive(true);
            MovieMagicCountText.text = movieMagic.ToString();
        }
        if (popcorn > 0)
        {
            Popcorn.SetActive(true);
            PopcornCountText.text = popcorn.ToString();
        }
    }
}
