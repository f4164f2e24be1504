// Stands in for the mobile ad service the game calls (banner and interstitial ads). No ad network is reached and
// no ad is shown: each call prints what it would do.
using System;
using UnityEngine;

public class Ads
{
    public enum AdsType
    {
        banner,
        interstitial,
    }

    public class BannerView
    {
        public void Show() => Debug.Log("Ads: show banner");
    }

    private static Ads s_kInstance;

    public static Ads Instance => s_kInstance ?? (s_kInstance = new Ads());

    /// <summary>Called with the ad type, reward type and amount when an ad finishes; never called here.</summary>
    public static Action<AdsType, string, double> OnAdsFinished;

    public BannerView bannerView { get; } = new BannerView();

    public void init(string _appId, string _bannerId, string _interstitialId, string _rewardId)
    {
        Debug.Log("Ads: init " + _appId);
    }

    public static void RequestAds(AdsType _type)
    {
        Debug.Log("Ads: request " + _type);
    }
}
