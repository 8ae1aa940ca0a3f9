using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Ads: a banner at start unless ads are removed, an interstitial on request, and a rewarded ad
/// whose end goes to BakingCatManager.resultRewardAd, true only when the reward was earned.
/// </summary>
public class Admob1N1Manager : MonoBehaviour
{
    public BakingCatManager _gM;
    public SaveLoad saveLoad;
    public string bannerId = "banner"; // 광고 단위 아이디
    public string interstitialId = "interstitial";
    public string rewardId = "reward";

    public BannerView bannerView; // 배너 (광고 제거했으면 없음)
    InterstitialAd interstitial; // 전면 광고
    RewardedAd rewardedAd; // 보상형 광고
    bool rewarded; // 이번 보상형 광고에서 보상 받았는지

    void Start()
    {
        if (!saveLoad.removeAd) // 광고 제거 안했으면 배너 보여줌
        {
            bannerView = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
            bannerView.LoadAd(new AdRequest());
        }
        RequestInterstitial();
        RequestRewardAd();
    }

    void RequestInterstitial() // 전면 광고 불러오기
    {
        interstitial = new InterstitialAd(interstitialId);
        interstitial.LoadAd(new AdRequest());
    }

    void RequestRewardAd() // 보상형 광고 불러오기
    {
        rewardedAd = new RewardedAd(rewardId);
        rewardedAd.OnUserEarnedReward += (sender, reward) => rewarded = true;
        rewardedAd.OnAdClosed += (sender, args) =>
        {
            _gM.resultRewardAd(rewarded); // 광고 닫히면 결과 전달
            RequestRewardAd();
        };
        rewardedAd.LoadAd(new AdRequest());
    }

    public void ShowInterstitialAd()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
        }
    }

    public void ShowRewardAd()
    {
        if (rewardedAd.IsLoaded())
        {
            rewarded = false;
            rewardedAd.Show();
        }
        else // 광고 못 찾음
        {
            _gM.resultRewardAd(false);
        }
    }

    public void hideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }
}
