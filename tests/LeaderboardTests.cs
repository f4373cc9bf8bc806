/*
 * Checks the leaderboard panel against the TOTAL_SCORE entries in the server data, with the local
 * player's credits ranked among them. It also covers the locked-user path. Rows reads each
 * CLeaderboardPanel as rank.name=score.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LeaderboardTests : GameTest
{
    static string Rows() => string.Join(" ", FindAll<CLeaderboardPanel>().Select(r => r.RankText.text + "." + r.NameText.text + "=" + r.ScoreText.text));

    [Fact]
    public void LeaderboardListsTheServerRanksAndLoadsPhotos()
    {
        Start();
        Do(Menu.LeaderboardButtonPressed);
        Assert.Equal("1.Anna=120,000 2.Guest=25,000 3.Mia=9,000", Rows());
        Assert.Equal("DE", FindAll<CLeaderboardPanel>()[0].CountryText.text);
        Assert.Equal("2", Menu.LeaderboardController.YouPlaceText.text);
        Assert.Equal("25,000", Menu.LeaderboardController.YouCreditsText.text);
        Assert.All(FindAll<CLeaderboardPanel>(), r => Assert.NotNull(r.AvatarImage.sprite));
    }

    [Fact]
    public void LockedUserIsSavedAsZeroAndRerankedWithLocalCredits()
    {
        // A locked player is expected to end with a local balance of 1000 and a saved server
        // balance of 0. Lowering the second entry to 500 puts the local 1,000 above it.
        Server["Player"]["ScriptData"]["States"][0]["IsLock"] = true;
        Server["Leaderboards"]["TOTAL_SCORE"][1]["Score"] = 500;
        Start();
        Assert.True(User.UserIsLock);
        Assert.Equal(1000, Credits);
        Assert.Equal(0, Account().GetGSDataList("States")[0].GetInt("Credits"));

        Do(Menu.LeaderboardButtonPressed);
        Assert.Equal("1.Anna=120,000 2.Guest=1,000 3.Mia=500", Rows());
        Assert.False(Shown(Menu.LeaderboardController.YouPlaceText));
    }
}
