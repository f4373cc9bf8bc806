/*
 * Exercises the lobby after a guest start: the credit counter, slot icons and locks, the update
 * message, selecting, running and unlocking slots, and favourites. It also covers the panels that
 * need Facebook or a connection, the debug panel, ad rewards and the lobby slot button. Actions go
 * through Do so the engine settles before each assert, and Credits is set directly to reach each
 * branch.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
    [Fact]
    public void LobbyShowsCreditsSlotsLoginButtonAndUpdateMessage()
    {
        // With RecommendedMinVersion 1.1 on the server, the recommended text is expected on start.
        Server["Properties"]["Slot"]["Default"]["RecommendedMinVersion"] = "1.1";
        Server["Properties"]["Slot"]["Default"]["UpdateRecommendedText"] = "New version";
        Start();
        Assert.Equal("25000", Menu.AnimationCredits.ScoreText.text);
        Assert.Equal(new[] { "Fruits", "Pirates", "Egypt", "Space" }, FindAll<PreviewImageScript>().Select(i => i.IconImage.sprite.name));
        // Only the first slot starts unlocked; the other three show their lock object.
        Assert.Equal(new[] { false, true, true, true }, FindAll<PreviewImageScript>().Select(i => i.LockObject.activeSelf));
        Assert.True(Shown(Menu.LoginFacebookButton));
        Assert.False(Menu.AvatarObject.activeSelf);
        Assert.True(Shown(Menu.UpdateController.UpdateText));
        Assert.Equal("New version", Menu.UpdateController.UpdateText.text);
    }

    [Fact]
    public void CheckVersionShowsRequiredAlwaysAndRecommendedOnce()
    {
        Start();
        UpdateControllerScript Update = Menu.UpdateController;
        // The test expects 1.0 to pass with the panel closed, and 1.0.1 to open it with the
        // required text.
        User.RequiredMinVersion = "1.0";
        User.RecommendedMinVersion = "";
        Update.CheckVersion();
        Assert.False(Update.UpdatePanel.activeSelf);

        User.RequiredMinVersion = "1.0.1";
        User.UpdateRequiredText = "Update now";
        Update.CheckVersion();
        Assert.True(Update.UpdatePanel.activeSelf);
        Assert.Equal("Update now", Update.UpdateText.text);

        User.RequiredMinVersion = "";
        User.RecommendedMinVersion = "1.1";
        User.UpdateRecommendedText = "Update soon";
        Update.CheckVersion();
        Assert.Equal("Update soon", Update.UpdateText.text);
        // After the recommended message has been shown and closed, another check with the same
        // versions leaves the panel closed.
        Update.UpdatePanel.SetActive(false);
        Update.CheckVersion();
        Assert.False(Update.UpdatePanel.activeSelf);
    }

    [Fact]
    public void SelectingASlotShowsTheButtonsItsStateCallsFor()
    {
        Start();
        // Fruits is unlocked, so play and favourite buttons appear; locked Pirates shows the
        // unlock button instead.
        Click("Fruits");
        Assert.Equal("FRUIT PARTY", Menu.SelectedSlotText.text);
        Assert.Equal("Fruits", Menu.SelectedSlotImage.sprite.name);
        Assert.True(Shown(Menu.PlayButton));
        Assert.False(Shown(Menu.UnlockButton));
        Assert.True(Shown(Menu.SlotsController.FavoritesOffButton));

        Click("Pirates");
        Assert.False(Shown(Menu.PlayButton));
        Assert.True(Shown(Menu.UnlockButton));
        Assert.False(Shown(Menu.SlotsController.FavoritesOffButton));
    }

    [Fact]
    public void PlayHandsTheSlotToTheLoaderOrAsksForCredits()
    {
        Start();
        // With 0 credits the slot does not start and the not-enough panel opens; with 10 it
        // starts.
        Credits = 0;
        Click("Fruits");
        Do(Menu.RunSlot);
        Assert.True(Menu.NotEnoughCreditsPanel.activeSelf);
        Do(Menu.NotEnoughCreditsPanelHide);
        Assert.False(Menu.NotEnoughCreditsPanel.activeSelf);

        Credits = 10;
        Do(Menu.RunSlot);
        Assert.Equal("LoadingAssetBundleScene,FruitsScene", Scene);
        Assert.Equal("fruits", User.LoadAssetBundleName);
        Assert.Equal(15, User.SlotSpinRandMax);
        Assert.Equal(20, User.SlotChanceGetScatterInBonusGame);
        Assert.False(ObscuredPrefs.GetBool("IsTournamentActive"));
    }

    [Fact]
    public void UnlockTakesThePriceAndStoresTheSlotInOrder()
    {
        Start();
        // Space, last of the four icons, shows the unlock text and no button while Pirates is
        // still locked.
        Click("Space");
        Assert.True(Shown(Menu.UnlockText));
        Assert.False(Shown(Menu.UnlockButton));

        Click("Pirates");
        Do(Menu.UnlockSlot);
        // Unlocking Pirates takes 25000 down to 20000. The slot name is stored both in
        // ObscuredPrefs and in the account's SlotList.
        Assert.Equal(20000, Credits);
        Assert.True(Shown(Menu.PlayButton));
        Assert.False(Icon("Pirates").LockObject.activeSelf);
        Assert.Equal("pirates", ObscuredPrefs.GetString("OpenedSlotList"));
        Assert.Equal("pirates", Account().GetString("SlotList"));

        // With 100 credits the Egypt unlock fails: a message panel opens and the balance stays at
        // 100.
        Credits = 100;
        Click("Egypt");
        Do(Menu.UnlockSlot);
        Assert.True(Shown(Menu.PanelMessage));
        Assert.Equal(100, Credits);
        Do(Menu.HidePanelButtonPressed);
        Assert.False(Shown(Menu.PanelMessage));

        // Reloading the lobby shows the unlock outlasts a new scene load.
        Load("Lobby");
        Assert.False(Icon("Pirates").LockObject.activeSelf);
    }

    [Fact]
    public void FavouritesListMarkedSlotsAndSayWhenEmpty()
    {
        Start();
        Click("Fruits");
        // Marking the selected slot puts one entry in the favourites list; unmarking it leaves the
        // list empty with the empty message.
        Do(() => Menu.SlotsController.FavoritesButtonPressed(true));
        Assert.True(Shown(Menu.SlotsController.FavoritesOnButton));
        Do(Menu.FavoritesButtonPressed);
        Assert.Equal(1, Menu.FavoritesController.ContentParent.transform.childCount);
        Assert.Equal("FRUIT PARTY", Menu.SelectedSlotFavoritesText.text);

        Do(() => Menu.SlotsController.FavoritesButtonPressed(false));
        Do(Menu.FavoritesButtonPressed);
        Assert.Equal(0, Menu.FavoritesController.ContentParent.transform.childCount);
        Assert.Equal("FAVORITES EMPTY", Menu.SelectedSlotFavoritesText.text);
    }

    [Fact]
    public void PanelsNeedFacebookAndInternet()
    {
        // As a guest, tournaments history shows the Facebook prompt instead of its panel and hides
        // the slots.
        Start();
        Do(Menu.TournamentsHistoryButtonPressed);
        Assert.True(Shown(Menu.NeedLoginFacebookRootObject));
        Assert.False(Shown(Menu.TournamentsHistoryRootObject));
        Assert.False(Shown(Menu.SlotsRootObject));

        // Starts again offline. The connection panel appears and the Facebook prompt stays hidden.
        Start(false);
        Do(Menu.LeaderboardButtonPressed);
        Assert.True(Shown(Menu.NeedInternelConnectionPanel));
        Assert.False(Shown(Menu.LeaderboardRootObject));
        Assert.False(Shown(Menu.NeedLoginFacebookRootObject));

        StartFacebook();
        Do(Menu.TournamentsHistoryButtonPressed);
        Assert.True(Shown(Menu.TournamentsHistoryRootObject));
        Assert.False(Shown(Menu.NeedLoginFacebookRootObject));

        // Going offline after a Facebook login still blocks the leaderboard once the lobby
        // reloads.
        Internet.Offline();
        Load("Lobby");
        Do(Menu.LeaderboardButtonPressed);
        Assert.True(Shown(Menu.NeedInternelConnectionPanel));
    }

    [Fact]
    public void DebugPanelSetsTheScreenLogsAdsAndAddsCredits()
    {
        Start();
        Do(Menu.DebugButtonPressed);
        DebugControllerScript Debug = Menu.DebugController;
        Assert.True(Shown(Debug.DebugText));
        Do(Debug.ButtonLinkPressed);
        Do(Debug.ButtonShowInterstitialPressed);
        Do(Debug.ButtonShowVideoPressed);
        // The debug log gets one line per event, ending with the video callback's False value.
        Assert.Equal("Interstitial: Show\nRewardedVideo: Show\nShowVideo CALLBACK: Value=False\n", Debug.DebugText.text);

        // Add1MCredits raises 25000 to 1025000 at once, but the counter text shows it only after a
        // second of engine time.
        Do(Debug.Add1MCredits);
        Assert.Equal(1025000, Credits);
        Engine.Wait(1f);
        Assert.Equal("1025000", Menu.AnimationCredits.ScoreText.text);

        Do(() => Debug.ScreenButtonPressed(3));
        Engine.RunUntilIdle();
        Assert.Equal(40, Menu.DebugController.UISettings.Angle);
        Assert.Equal(-2.46f, Menu.MainCamera.transform.localPosition.z);
    }

    [Fact]
    public void AdRewardAddsCredits()
    {
        Start();
        // A 250 reward raises 25000 to 25250, updates the counter after a second and plays
        // SoundMoney.
        ZalsaNia.Ads.Instance.Rewards.Deliver(250);
        Engine.Wait(1f);
        Assert.Equal(25250, Credits);
        Assert.Equal("25250", Menu.AnimationCredits.ScoreText.text);
        Assert.Contains(Menu.SoundMoney, Engine.PlayedClips);
    }

    [Fact]
    public void LobbySlotButtonLoadsItsBundle()
    {
        Start();
        // The lobby's slot button loads bundle slot1 into scene Slot1 as a non-tournament run.
        Do(Menu.LobbyController.LoadSlot1ButtonPressed);
        Assert.Equal("LoadingAssetBundleScene,Slot1", Scene);
        Assert.Equal("slot1", User.LoadAssetBundleName);
        Assert.False(ObscuredPrefs.GetBool("IsTournamentActive"));
    }
}
