// Stand-in for the publisher's IronSource ad manager (BELNERENIronSourceManager): an ad service that is not
// on this machine. It logs each call and keeps what an ad network would: nothing is ready before Initialize;
// after it a rewarded video is ready; a requested interstitial loads and is used up by showing it.
// The host puts it on an SDK object in scene 0, where it hears the app's pause and resume.
using System;
#pragma warning disable CS0067 // the click and leaving events are registered by the test screen; no stand-in ad is clicked
using UnityEngine;

public class BELNERENIronSourceManager : MonoBehaviour
{
    public enum BannerViewSize { BANNER }
    public enum BannerViewPostion { Bottom }

    public static event Action BELNERENIronSourceBannerOnAdLoaded, BELNERENIronSourceBannerOnAdFailedToLoad,
        BELNERENIronSourceBannerOnAdOpening, BELNERENIronSourceBannerOnAdClosed, BELNERENIronSourceBannerOnAdClick,
        BELNERENIronSourceBannerOnAdLeavingApplication;
    public static event Action BELNERENIronSourceInterstitialOnAdLoaded, BELNERENIronSourceInterstitialOnAdFailedToLoad,
        BELNERENIronSourceInterstitialOnAdOpening, BELNERENIronSourceInterstitialOnAdClosed, BELNERENIronSourceInterstitialOnAdClick;
    public static event Action BELNERENIronSourceRewardVideoOnAdLoaded, BELNERENIronSourceRewardVideoOnAdClosed,
        BELNERENIronSourceRewardVideoOnAdOpening, BELNERENIronSourceRewardVideoOnAdRewarded, BELNERENIronSourceRewardVideoOnAdClick;

    static BELNERENIronSourceManager instance = new BELNERENIronSourceManager();
    public static BELNERENIronSourceManager Instance { get { return instance; } }
    static bool initialized, interstitialReady, bannerShown;

    static void Log(string message) { Debug.Log("IronSource: " + message); }

    public static void Initialize(string appKey) { Initialize(appKey, false); }
    public static void Initialize(string appKey, bool adaptersDebug, params string[] adUnits)
    {
        Log("Initialize " + appKey);
        if (initialized) return;
        initialized = true;
        BELNERENIronSourceRewardVideoOnAdLoaded?.Invoke();
    }

    public static void OnPause(bool isPaused) { Log("OnPause " + isPaused); }
    public static void OnDestroy() { Log("OnDestroy"); }
    public static void ValidateIntegration() { Log("ValidateIntegration"); }
    public static void SetAdaptersDebug() { Log("SetAdaptersDebug"); }

    void OnApplicationPause(bool isPaused) { OnPause(isPaused); }

    public void RequestBanner(BannerViewSize size, BannerViewPostion position)
    {
        Log("RequestBanner " + size + " " + position);
        if (!initialized) { BELNERENIronSourceBannerOnAdFailedToLoad?.Invoke(); return; }
        bannerShown = true;
        BELNERENIronSourceBannerOnAdLoaded?.Invoke();
    }

    public void ShowBannerView(int index) { Log("ShowBannerView " + index + (bannerShown ? "" : " (no banner)")); }
    public void HiddenBannerView() { Log("HiddenBannerView"); bannerShown = false; }

    public void RequestInterstitialAd(bool autoShow)
    {
        Log("RequestInterstitialAd");
        if (!initialized) { BELNERENIronSourceInterstitialOnAdFailedToLoad?.Invoke(); return; }
        interstitialReady = true;
        BELNERENIronSourceInterstitialOnAdLoaded?.Invoke();
    }

    public bool IsInterstitialReady() { Log("IsInterstitialReady " + interstitialReady); return interstitialReady; }
    public void ShowInterstitialAd(int index) { ShowInterstitialAd(index, 0, 0, 0); }
    public void ShowInterstitialAd(int index, int a, int b, int c)
    {
        Log("ShowInterstitialAd" + (interstitialReady ? "" : " (not ready)"));
        if (!interstitialReady) return;
        interstitialReady = false;
        BELNERENIronSourceInterstitialOnAdOpening?.Invoke();
        BELNERENIronSourceInterstitialOnAdClosed?.Invoke();
    }

    public bool IsRewardedVideoReady() { return initialized; }
    public void ShowRewardedVideoAd(int index) { ShowRewardedVideoAd(index, 0, 0, 0); }
    public void ShowRewardedVideoAd(int index, int a, int b, int c)
    {
        Log("ShowRewardedVideoAd" + (initialized ? "" : " (not ready)"));
        if (!initialized) return;
        BELNERENIronSourceRewardVideoOnAdOpening?.Invoke();
        BELNERENIronSourceRewardVideoOnAdRewarded?.Invoke();
        BELNERENIronSourceRewardVideoOnAdClosed?.Invoke();
    }
}
