/*
 * Drives the bundle loading scene directly. Open fills the UserManager fields the loader reads,
 * loads LoadingAssetBundleScene and steps only two frames, so a test can inspect the loader before
 * it finishes. One test checks the percentage shown per phase and the scene opened; the other
 * checks the failure message and the return to Lobby.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoaderTests : GameTest
{
    static LoaderScript Open(string _Bundle, string _Scene)
    {
        User.AssetBundleStore = Scenes.BundleStore;
        User.LoadAssetBundleName = _Bundle;
        User.LoadSceneName = _Scene;
        SceneManager.LoadScene("LoadingAssetBundleScene");
        Engine.Frame();
        Engine.Frame();
        return Find<LoaderScript>();
    }

    [Theory]
    [InlineData(0.5f, 0f, "50 %")]
    [InlineData(0f, 0.5f, "95 %")]
    public void LoaderWeighsItsPhasesAndOpensTheBundleScene(float _Asset, float _Scene, string _Shown)
    {
        Start();
        LoaderScript Loader = Open("fruits", "FruitsScene");
        Assert.Equal("0 %", Loader.LoadingProcText.text);
        User.LoadingAssetProc = _Asset;
        User.LoadingSceneProc = _Scene;
        Engine.Frame();
        // Each case sets a single phase: half the asset phase shows 50 %, half the scene phase
        // shows 95 %.
        Assert.Equal(_Shown, Loader.LoadingProcText.text);

        Engine.RunUntilIdle();
        Assert.Equal("LoadingAssetBundleScene,FruitsScene", Scene);
        // Unity's bool conversion is false for a destroyed object.
        Assert.False(Loader.RootObject);
        Assert.True(ZalsaNia.Ads.Instance.NeedShowInterstition);
        Assert.True(ObscuredPrefs.GetBool("LoadedSlot:fruits"));
    }

    [Fact]
    public void MissingBundleFailsBackToTheLobbyAfterThreeSeconds()
    {
        Start();
        LoaderScript Loader = Open("space", "SpaceScene");
        Engine.RunUntilIdle();
        Assert.Equal("LOAD FAILED !", Loader.MessageText.text);
        Assert.True(Shown(Loader.MessageText));
        Assert.False(Shown(Loader.LoadingProcText));
        // Still on the loader at 2.5 seconds and in Lobby at 3.1, so the return falls in between.
        Engine.Wait(2.5f);
        Assert.Equal("LoadingAssetBundleScene", Scene);
        Engine.Wait(0.6f);
        Assert.Equal("Lobby", Scene);
    }
}
