// Stand-in for the ad SDKs (ZalsaNia and AppSerenity ads, Fyber, Facebook's AudienceNetwork): no
// ad is shown; each call is logged to DebugUiText, and a rewarded video answers false.
using System;
using UnityEngine.UI;

namespace ZalsaNia
{
    public class Ads
    {
        public static Ads Instance { get; } = new AppSerenity.Ads();

        public bool NeedShowInterstition;
        public Text DebugUiText;
        public readonly BannerAds Banner = new BannerAds();
        public readonly InterstitialAds Interstitial = new InterstitialAds();
        public readonly RewardedVideoAds RewardedVideo = new RewardedVideoAds();
        public readonly OfferWallAds OfferWall = new OfferWallAds();
        public readonly RewardDetection Rewards = new RewardDetection();

        public static void Log(string _Tag, string _Text)
        {
            if (Instance.DebugUiText)
                Instance.DebugUiText.text += _Tag + ": " + _Text + "\n";
        }
    }

    public class BannerAds
    {
        public bool IsTablet() => false;
        public void Show() => Ads.Log("Banner", "Show");
    }

    public class InterstitialAds { public void Show() => Ads.Log("Interstitial", "Show"); }
    public class OfferWallAds { public void Show() => Ads.Log("OfferWall", "Show"); }

    public class RewardedVideoAds
    {
        public void Show(Action<bool> _Callback)
        {
            Ads.Log("RewardedVideo", "Show");
            _Callback(false);
        }
    }

    public class RewardDetection
    {
        Action<double> m_Callback;
        public void StartRewardDetection(Action<double> _Callback) => m_Callback = _Callback;
        public void StopRewardDetection() => m_Callback = null;

        // Only a test delivers a reward.
        public void Deliver(double _Value) => m_Callback?.Invoke(_Value);
    }
}

namespace AppSerenity
{
    public class Ads : ZalsaNia.Ads { }
}

namespace Fyber
{
    public class OfferWall { }
}

namespace AudienceNetwork
{
    /// <summary>
    /// Empty in this stub, unlike Audience Network's InterstitialAd, which loads and shows an ad.
    /// </summary>
    public class InterstitialAd { }
}
