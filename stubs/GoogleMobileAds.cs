// Plain stand-in for the ad service's plug-in (GoogleMobileAds.Api): no ad is fetched; a banner
// or an interstitial prints that it shows, and the rewarded video plays through at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword) => this;
            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request) => Debug.Log("Banner " + adUnitId + " shows");
        public void Destroy() => Debug.Log("Banner " + adUnitId + " is gone");
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Debug.Log("Interstitial " + adUnitId + " shows");
        }
    }

    public class Reward : EventArgs { }

    public class RewardBasedVideoAd
    {
        bool loaded;
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId) => loaded = true;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Debug.Log("Rewarded video plays");
            // Both events fire inside Show, the reward before the close, before Show returns; the
            // plug-in raises them later, when the video ends.
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
