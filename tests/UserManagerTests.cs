/*
 * Tests the user manager against JSON event payloads held in Server, covering notification counts,
 * the reward day, saving credits and the internet check. Each test edits payloads, then calls
 * Start or WriteServer before querying User.
 */
using System.Text.Json.Nodes;
using Xunit;

public class UserManagerTests : GameTest
{
    /// <summary>
    /// Receives each callback's value; the assertions expect the callback to have run before the
    /// query returns.
    /// </summary>
    int Count;

    [Fact]
    public void NotificationCountsSkipPrizedAndRunningMatchesAndCountElapsedPeriods()
    {
        // Server time 1000000; matches are unprized at 0, unprized at 700000, and prized at 0.
        Server["Events"]["USER_MATCH_GET_DATA"] = JsonNode.Parse(@"{""SrvTime"":1000000,""Matches"":[
            {""StartTime"":0,""IsPrizeGot"":0},{""StartTime"":700000,""IsPrizeGot"":0},{""StartTime"":0,""IsPrizeGot"":1}]}");
        // Fortune delta exceeds its period by one, every-hour delta falls one short; together they
        // give a count of 1.
        Server["Events"]["USER_FREE_CREDITS_FORTUNE_GET_SPIN_TIME"] = JsonNode.Parse(@"{""FortuneSpinPeriod"":10,""FortuneSpinDeltaTime"":11}");
        Server["Events"]["USER_FREE_CREDITS_EVERY_HOUR_GET_TIME"] = JsonNode.Parse(@"{""EveryHourPeriod"":10,""EveryHourDeltaTime"":9}");
        Start();
        User.GetTornamentNotificationsCount(c => Count = c);
        Assert.Equal(0, Count);
        User.GetFreeCreditsNotificationsCount(c => Count = c);
        Assert.Equal(1, Count);

        // Same match data yields 0 before StartFacebook and 1 after.
        StartFacebook();
        User.GetTornamentNotificationsCount(c => Count = c);
        Assert.Equal(1, Count);

        // With only the fortune payload left, the expected count drops to 0.
        Server["Events"].AsObject().Remove("USER_FREE_CREDITS_EVERY_HOUR_GET_TIME");
        WriteServer();
        User.GetFreeCreditsNotificationsCount(c => Count = c);
        Assert.Equal(0, Count);
    }

    [Fact]
    public void RewardDaySaveStatesAndInternetCheckReachTheServer()
    {
        Start();
        Server["Events"]["USER_ENTRY_GET_TIME"]["UserDayCount"] = 5;
        WriteServer();
        User.UpdateRewardDay();
        Assert.Equal(5, User.GetRewardDay());

        User.SaveUserStates(4321);
        Assert.Equal(4321, Credits);
        // The saved credits are read back from the first entry of the account's States list.
        Assert.Equal(4321, Account().GetGSDataList("States")[0].GetInt("Credits"));

        User.CheckInternetConnection();
        Assert.True(User.InternetExists);
        Internet.Offline();
        User.CheckInternetConnection();
        Assert.False(User.InternetExists);
    }
}
