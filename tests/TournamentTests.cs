/*
 * Tests tournament entry after a Facebook login: the lobby's tournament rows, replays, the
 * tournaments menu and the info screen, all driven by the TM_ settings in the server data. Paying
 * an entry takes the cost from Credits, sets IsTournamentActive and loads the slot through the
 * loader. A short balance shows the message panel and stays in the lobby.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class TournamentTests : GameTest
{
    [Fact]
    public void LobbyTournamentRowPlaysTheSlotForItsEntryCost()
    {
        StartFacebook();
        Click("Fruits");
        Do(Menu.TournamentSelectButtonPressed);
        CTournamentButton[] Rows = FindAll<CTournamentButton>();
        Assert.Equal(new[] { "100", "500" }, Rows.Select(r => r.EntryCostText.text));
        // 1000 matches 10 players × 100 entry cost. The 500 entry is inactive on the server, so
        // its button is disabled.
        Assert.Equal("1000", Rows[0].PrizePoolText.text);
        Assert.False(Rows[1].PlayButton.interactable);

        // 99 is one short of the 100 cost, so nothing is paid; 150 pays and leaves 50.
        Credits = 99;
        Do(Rows[0].OnPlayButtonClick);
        Assert.True(Shown(Menu.PanelMessage));
        Assert.Equal("Lobby", Scene);

        Credits = 150;
        Do(Rows[0].OnPlayButtonClick);
        Assert.Equal(50, Credits);
        Assert.True(ObscuredPrefs.GetBool("IsTournamentActive"));
        Assert.Equal(10, User.GetCurrentTournamentBet());
        Assert.Equal("LoadingAssetBundleScene,FruitsScene", Scene);
    }

    [Fact]
    public void ReplayNeitherChecksNorTakesTheEntryCost()
    {
        StartFacebook();
        Click("Fruits");
        // A replay passes true and starts the slot even though 40 credits is below the 100 entry
        // cost.
        User.SetCurrentTournamentEntryCost(100);
        Credits = 40;
        Do(() => Menu.RunSlotInTournament(true));
        Assert.Equal(40, Credits);
        Assert.Equal("LoadingAssetBundleScene,FruitsScene", Scene);
    }

    [Fact]
    public void TournamentsMenuShowsGroupsAndRowsAndLeads()
    {
        StartFacebook();
        Load("TournamentsMenu");
        CTournamentsMenu Tournaments = Find<CTournamentsMenu>();
        Assert.True(Tournaments.TournamentTypeButtons[0].isOn);
        Assert.False(Tournaments.TournamentTypeButtons[1].interactable);
        Assert.Equal("Ten", Tournaments.TournamentDescriptionText.text);
        Assert.Equal(2, Tournaments.TournamentPages[0].childCount);

        Do(Tournaments.OnHistoryButtonClick);
        Assert.Equal("TournamentsHistory", Scene);

        Load("TournamentsMenu");
        Do(Find<CTournamentsMenu>().OnExitButtonClick);
        Assert.Equal("TournamentsMenu", Scene);
        Engine.Wait(1f);
        Assert.Equal("Lobby", Scene);

        Load("TournamentsMenu");
        // The second row costs 500, the EntryCost of unfinished match m7 in the server events. The
        // test expects that match to become current with its bonus flag set.
        Do(FindAll<CTournamentButton>()[1].OnPlayButtonClick);
        Assert.Equal("TournamentInfo", Scene);
        Assert.Equal("m7", User.GetCurrentTournament().m_ID);
        Assert.True(User.GetCurrentTournament().m_BonusActive);
        Assert.Equal(500, User.GetCurrentTournamentEntryCost());
    }

    [Fact]
    public void TournamentInfoShowsTheMatchAndPaysToPlay()
    {
        StartFacebook();
        Load("TournamentsMenu");
        Do(FindAll<CTournamentButton>()[0].OnPlayButtonClick);
        CTournamentInfo Info = Find<CTournamentInfo>();
        Assert.Equal("10", Info.TournamentPlayerCountText.text);
        // TM_Time of 300 seconds is shown as 05:00.
        Assert.Equal("05:00", Info.TournamentDurationText.text);
        Assert.Equal("100", Info.TournamentEntryCostText.text);
        // Prizes are shares of the 1000 pool: 0.5 gives 500, and 0.3333 gives 333.3, shown as 334,
        // so the share is rounded up.
        Assert.Equal(new[] { "1=500", "2=334" }, FindAll<CPrizePoolPanel>().Select(p => p.PlaceText.text + "=" + p.PrizeText.text));

        Do(Info.OnExitButtonCkick);
        Engine.Wait(1f);
        Assert.Equal("TournamentsMenu", Scene);

        Load("TournamentInfo");
        Do(Find<CTournamentInfo>().OnSlot2PlayButtonClick);
        // Each paid play takes the 100 cost: 25000 to 24900, then 24800.
        Assert.Equal(24900, Credits);
        Assert.True(ObscuredPrefs.GetBool("IsTournamentActive"));
        Assert.Equal("LoadingAssetBundleScene,Slot2", Scene);

        Load("TournamentInfo");
        Do(Find<CTournamentInfo>().OnPlayButtonClick);
        Assert.Equal(24800, Credits);
        Assert.Equal("Slot1", Scene);
    }

    [Fact]
    public void ParticipantRowShowsPlaceNameScoreAndPhoto()
    {
        Start();
        CTournamentParticipantUI Row = new GameObject("Row").AddComponent<CTournamentParticipantUI>();
        Scenes.Fill(Row, Row.transform);
        // SetData joins place and name with a dot and is expected to load a photo for the given
        // id.
        Do(() => Row.SetData(3, "Anna", "12", 500));
        Assert.Equal("3.Anna", Row.PositionNameText.text);
        Assert.Equal("500", Row.ScoreText.text);
        Assert.NotNull(Row.AvatarImage.sprite);
    }
}
