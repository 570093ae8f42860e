// Stand-in for the ad service: no ad is shown; it prints which ad was asked for.
using System;

public class AdsManager
{
    public readonly string bannerAds = "banner";
    public readonly string jixuyouxi = "continue-interstitial";

    public void ShowAds(string ad) => Console.WriteLine("[Ads] show " + ad);
    public void HideAds(string ad) => Console.WriteLine("[Ads] hide " + ad);
}
