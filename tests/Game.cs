// Runs the game as the program joins it: the host's scene builders on the engine stand-in, with
// server data that each test writes.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using GameSparks.Api.Requests;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base for every test class below. xUnit creates a new instance for each test, so each test gets
/// its own temp folder and a fresh copy of the server data. The constructor resets the static state
/// that all instances share, which is why the assembly turns off parallel test runs.
/// </summary>
public abstract class GameTest
{
    /// <summary>
    /// Temp directory that serves both as Application.persistentDataPath and as the folder where
    /// WriteServer puts server.json.
    /// </summary>
    protected readonly string Folder = Directory.CreateTempSubdirectory("slots").FullName;
    /// <summary>
    /// Default server data. Tests change nodes here, then call Start or WriteServer so the change
    /// reaches the file named in GSServer.DataFile.
    /// </summary>
    protected readonly JsonObject Server = JsonNode.Parse(@"{
""Player"":{""UserId"":""p1"",""DisplayName"":""Guest"",""ExternalIds"":{""FB"":""11""},
  ""ScriptData"":{""States"":[{""AppID"":""com.example.slots"",""Credits"":25000,""WinSum"":0,""IsLock"":false}]}},
""Properties"":{""Slot"":{""Default"":{""RequiredMinVersion"":"""",""RecommendedMinVersion"":""""}},
  ""Tournaments"":{""TM_SpinCount"":50,""TM_Time"":300,""TM_ConnectTime"":60,
    ""TM_EntryCosts"":[{""Cost"":100,""Bet"":10,""Active"":true},{""Cost"":500,""Bet"":50,""Active"":false}],
    ""TM_List"":[{""Active"":true,""ShortCode"":""T1"",""PlayersCount"":10,""Name"":""Bronze"",""Description"":""Ten"",""PrizePoolPercent"":[0.5,0.3333]},
      {""Active"":false,""ShortCode"":""T2"",""PlayersCount"":20,""Name"":""Gold"",""Description"":""Soon"",""PrizePoolPercent"":[1]}]}},
""Events"":{""USER_ENTRY_GET_TIME"":{""UserDayCount"":3},""USER_MATCH_GET_LOST_TIME"":{""MatchesLostTime"":[
  {""ID"":""m7"",""EntryCost"":500,""SpinCount"":30,""TimeLeft"":120,""Score"":2500,""WinSum"":300,""IsBonusGameActive"":1,""BonusIconType"":2,""BonusSpinCount"":4}]}},
""Leaderboards"":{""TOTAL_SCORE"":[{""UserId"":""p2"",""UserName"":""Anna"",""Country"":""DE"",""Score"":120000,""ExternalIds"":{""FB"":""12""}},
  {""UserId"":""p3"",""UserName"":""Mia"",""Country"":""US"",""Score"":9000,""ExternalIds"":{""FB"":""13""}}]}}").AsObject();

    protected static UserManager User => UserManager.Instance;
    /// <summary>
    /// Looked up on every access, so after a scene reload it returns the menu of the current load.
    /// </summary>
    protected static MenuControllerScript Menu => Find<MenuControllerScript>();
    /// <summary>
    /// For example "LoadingAssetBundleScene,FruitsScene" when a bundle scene is loaded on top of
    /// the loader.
    /// </summary>
    protected static string Scene => string.Join(",", Engine.LoadedScenes);

    /// <summary>
    /// Clears scenes, quit flag, Facebook session and UserManager flags that an earlier test may
    /// have left set.
    /// </summary>
    protected GameTest()
    {
        Scenes.Register();
        Engine.ClearScenes();
        Engine.QuitRequested = false;
        Application.persistentDataPath = Folder;
        FB.LogOut();
        User.SetNeedFBConnect(true);
        User.SetTournamentGroupID(0);
        User.UpdateMessageShowed = false;
    }

    /// <summary>
    /// Must run again after each edit to Server, because only the written file is pointed at.
    /// </summary>
    protected void WriteServer()
    {
        string File = Path.Combine(Folder, "server.json");
        System.IO.File.WriteAllText(File, Server.ToJsonString());
        GSServer.DataFile = File;
    }

    /// <summary>
    /// A null token removes FB_ACCESS_TOKEN from the environment. StartFacebook passes a token,
    /// while a start without one leaves the Facebook login button ending as a guest.
    /// </summary>
    protected void Start(bool _Online = true, string _Token = null)
    {
        Environment.SetEnvironmentVariable("FB_ACCESS_TOKEN", _Token);
        WriteServer();
        if (_Online)
            Internet.Start();
        else
            Internet.Offline();
        // Runs until idle, so tests see the settled chain of scenes, which is Lobby after a normal
        // start.
        Load("FirstScene");
    }

    protected void StartFacebook()
    {
        Start(true, "token");
        Do(Menu.LoginToFacebookPressed);
    }

    protected static void Load(string _Scene) => Do(() => SceneManager.LoadScene(_Scene));

    /// <summary>
    /// Every UI action goes through here, so asserts run only after the engine has processed all
    /// pending work.
    /// </summary>
    protected static void Do(Action _Event)
    {
        _Event();
        Engine.RunUntilIdle();
    }

    protected static T[] FindAll<T>() => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    /// <summary>
    /// Last instance found, or null when there is none.
    /// </summary>
    protected static T Find<T>() => FindAll<T>().LastOrDefault();
    /// <summary>
    /// activeInHierarchy is false when any parent is inactive, unlike the activeSelf checks some
    /// asserts use.
    /// </summary>
    protected static bool Shown(Component _Component) => _Component.gameObject.activeInHierarchy;

    /// <summary>
    /// Local balance kept in ObscuredPrefs. Tests write it directly to reach each branch.
    /// </summary>
    protected static int Credits
    {
        get => ObscuredPrefs.GetInt("Credits");
        set => ObscuredPrefs.SetInt("Credits", value);
    }

    /// <summary>
    /// First throws when no icon's sprite has that name.
    /// </summary>
    protected static PreviewImageScript Icon(string _Slot) => FindAll<PreviewImageScript>().First(i => i.IconImage.sprite.name == _Slot);
    protected static void Click(string _Slot) => Do(Icon(_Slot).IconButtonPressed);

    /// <summary>
    /// Data is set only inside the callback, so this returns null unless Send invokes it before
    /// returning.
    /// </summary>
    protected static GSData Account()
    {
        GSData Data = null;
        new AccountDetailsRequest().Send(r => Data = r.ScriptData);
        return Data;
    }
}
