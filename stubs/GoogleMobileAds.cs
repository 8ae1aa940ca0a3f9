// Stand-in for the Google Mobile Ads SDK: plain. Banners and interstitials say on standard output
// that they are shown or hidden; a rewarded ad reports its reward and closes.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdSize { Banner }
    public enum AdPosition { Bottom }

    public class AdRequest { }

    public class Reward : EventArgs { }

    public class BannerView
    {
        public bool shown;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            shown = true;
            UnityEngine.Debug.Log("[Ads] banner shown");
        }

        public void Hide()
        {
            shown = false;
            UnityEngine.Debug.Log("[Ads] banner hidden");
        }
    }

    public class InterstitialAd
    {
        bool loaded;
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            UnityEngine.Debug.Log("[Ads] interstitial shown and closed");
        }
    }

    public class RewardedAd
    {
        bool loaded;
        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;
        public RewardedAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            UnityEngine.Debug.Log("[Ads] rewarded ad shown");
            // Reward and close fire inside Show, before it returns; the real SDK raises them
            // later, once the ad is watched and closed.
            OnUserEarnedReward?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
