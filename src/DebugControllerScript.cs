/*
 * Debug panel that applies a stored screen-curvature preset on start and offers buttons to show
 * each ad type, switch presets and add credits. Start maps UISettingsIndex 1 to 7 onto a CurvedUI
 * angle from 60 down to 1 degree, each with its own camera distance; any other index leaves the
 * scene's settings as they are. ScreenButtonPressed stores a new index and reloads Lobby.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CurvedUI;
using AppSerenity;

public class DebugControllerScript : MonoBehaviour
{
    /// <summary>
    /// Set through DebugControllerInit rather than in the Inspector, and Add1MCredits needs it to
    /// be assigned first.
    /// </summary>
    [HideInInspector]
    public MenuControllerScript MenuController;
    public Text DebugText;
    public CurvedUISettings UISettings;
    public Camera MainCamera;
    public Canvas MainCanvas;
    AudienceNetwork.InterstitialAd m_FacebookAds;

    void Start()
    {
        // Each smaller angle comes with a camera closer to the origin, from z -2.57 at 60 degrees
        // to z -2.17 at 1 degree.
        if (UserManager.Instance.UISettingsIndex == 1)
        {
            UISettings.SetUIAngle(60);
            MainCamera.transform.localPosition = new Vector3(0f, 0f, -2.57f);
        }

        if (UserManager.Instance.UISettingsIndex == 2)
        {
            UISettings.SetUIAngle(50);
            MainCamera.transform.localPosition = new Vector3(0f, 0f, -2.51f);
        }

        if (UserManager.Instance.UISettingsIndex == 3)
        {
            UISettings.SetUIAngle(40);
            MainCamera.transform.localPosition = new Vector3(0f, 0f, -2.46f);
        }

        if (UserManager.Instance.UISettingsIndex == 4)
        {
            UISettings.SetUIAngle(30);
            MainCamera.transform.localPosition = new Vector3(0f, 0f, -2.395f);
        }

        if (UserManager.Instance.UISettingsIndex == 5)
        {
            UISettings.SetUIAngle(20);
            MainCamera.transform.localPosition = new Vector3(0f, 0f, -2.33f);
        }

        if (UserManager.Instance.UISettingsIndex == 6)
        {
            UISettings.SetUIAngle(10);
            MainCamera.transform.localPosition = new Vector3(0f, 0f, -2.24f);
        }

        if (UserManager.Instance.UISettingsIndex == 7)
        {
            UISettings.SetUIAngle(1);
            MainCamera.transform.localPosition = new Vector3(0f, 0f, -2.17f);
        }
    }

    public void DebugControllerInit(MenuControllerScript Delegate)
    {
        MenuController = Delegate;
    }

    public void ButtonLinkPressed()
    {
        // Gives Ads.Instance a reference to this panel's DebugText.
        Ads.Instance.DebugUiText = DebugText;
    }

    public void ButtonShowInterstitialPressed()
    {
        Ads.Instance.Interstitial.Show();
    }

    public void ButtonShowBannerPressed()
    {
        Ads.Instance.Banner.Show();
    }

    public void ButtonShowVideoPressed()
    {
        // The callback only logs the boolean result and grants nothing here.
        Ads.Instance.RewardedVideo.Show((bool Value) =>
        {
            Ads.Log("ShowVideo CALLBACK", "Value=" + Value.ToString());
        });
    }

    public void ButtonShowOfferPressed()
    {
        Ads.Instance.OfferWall.Show();
    }

    public void ButtonRewardDetectionPressed()
    {
        Ads.Instance.Rewards.StartRewardDetection((double Value) =>
        {
            Ads.Log("RewardDetection CALLBACK", "Value=" + Value.ToString());
        });
    }

    public void ScreenButtonPressed(int Index)
    {
        // Any int is stored, but only 1 to 7 change the curvature when Start runs.
        UserManager.Instance.UISettingsIndex = Index;

        SceneManager.LoadScene("Lobby");
    }

    public void Add1MCredits()
    {
        // Adds 1,000,000 credits through the menu controller set by DebugControllerInit.
        MenuController.AddCredits(1000000, true, true);
    }
}
