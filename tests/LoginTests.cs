/*
 * Covers start-up and login: the first scene's camera aspect and hand-off to Loading, and guest
 * login against the server data. It also covers the screen shown when the server cannot be
 * reached, and Facebook login, cancel and logout. In these tests the FB_ACCESS_TOKEN that Start
 * sets decides whether Facebook login succeeds.
 */
using System.IO;
using Facebook.Unity;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoginTests : GameTest
{
    [Fact]
    public void FirstSceneSetsTheAspectAndLoadsLoading()
    {
        // Loads FirstScene without Start and steps single frames. The test then sees the aspect
        // set back to 16:9 and the game stopped at Loading.
        WriteServer();
        SceneManager.LoadScene("FirstScene");
        Engine.Frame();
        Camera Main = GameObject.Find("MainCamera").GetComponent<Camera>();
        Main.aspect = 1f;
        Engine.Frame();
        Assert.Equal(16f / 9f, Main.aspect);
        Assert.Equal("Loading", Scene);
    }

    [Fact]
    public void GuestLoginTakesTheServerBalanceOnAFirstRunOnly()
    {
        Start();
        Assert.Equal("Lobby", Scene);
        Assert.True(User.IsGSLoggedIn());
        Assert.Equal(25000, Credits);
        Assert.Equal(3, User.GetRewardDay());
        Assert.Equal(10, User.GetTournamentData("T1").m_PlayersCount);

        // A local balance now exists, so reloading Loading keeps 777 instead of the server's
        // 25000.
        Credits = 777;
        Load("Loading");
        Assert.Equal(777, Credits);
    }

    [Fact]
    public void ServerOutOfReachOpensInetNotAvaibleWhoseButtonsRetryAndQuit()
    {
        Start();
        // Pointing the data file at a missing file makes the next load fail to reach the server.
        GSServer.DataFile = Path.Combine(Folder, "none.json");
        Load("Loading");
        Assert.Equal("InetNotAvaible", Scene);

        Do(Find<InetNotAvaibleScript>().ButtonTryAgainPressed);
        Assert.Equal("Lobby", Scene);

        Load("InetNotAvaible");
        Find<InetNotAvaibleScript>().ButtonQuitPressed();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void FacebookLoginReloadsLoggedInAndLogsInAgainOnTheNextStart()
    {
        StartFacebook();
        Assert.Equal("Lobby", Scene);
        Assert.True(User.IsFBLoggedIn());
        Assert.Equal("11", User.GetFBId());
        Assert.Equal("Guest", Menu.AvatarText.text);
        Assert.NotNull(Menu.AvatarImage.sprite);
        Assert.False(Shown(Menu.LoginFacebookButton));

        // After the FB logout, a new Loading run is expected to log in again.
        FB.LogOut();
        Load("Loading");
        Assert.True(User.IsFBLoggedIn());

        // Without ExternalIds on the server, the player has no FB id after the next load.
        Server["Player"].AsObject().Remove("ExternalIds");
        WriteServer();
        Load("Loading");
        Assert.Equal("Lobby", Scene);
        Assert.Null(User.GetFBId());
    }

    [Fact]
    public void CancelledFacebookLoginStaysAGuest()
    {
        Start();
        Do(Menu.LoginToFacebookPressed);
        Assert.Equal("Lobby", Scene);
        Assert.False(FB.IsLoggedIn);
        Assert.False(Menu.DarkPanel.activeSelf);
        Assert.True(Shown(Menu.LoginFacebookButton));
    }

    [Fact]
    public void FacebookLogoutEndsTheFacebookSession()
    {
        StartFacebook();
        Menu.LobbyController.m_LoginManager.FBLogout();
        Assert.False(User.IsFBLoggedIn());

        Do(Menu.TournamentSelectButtonPressed);
        Assert.True(Shown(Menu.NeedLoginFacebookRootObject));
    }
}
