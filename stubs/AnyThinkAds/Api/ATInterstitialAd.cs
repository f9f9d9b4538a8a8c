// Stand-in for the AnyThink ad SDK's interstitial ad (outside library, not served by NuGet): loads at once, a show opens and closes.
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    /// <summary>The interstitial callbacks, as src's InterstitialAdListener implements them.</summary>
    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string placementId);

        void onInterstitialAdLoadFail(string placementId, string code, string message);

        void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo);

        void onInterstitialAdFailedToShow(string placementId);

        void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo);

        void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo);

        void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo);

        void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo);

        void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message);
    }

    public class ATInterstitialAd
    {
        public static readonly ATInterstitialAd Instance = new ATInterstitialAd();

        private readonly HashSet<string> ready = new HashSet<string>();
        private ATInterstitialAdListener listener;

        private ATInterstitialAd()
        {
            EngineLoop.Resetting += () =>
            {
                ready.Clear();
                listener = null;
            };
        }

        public void setListener(ATInterstitialAdListener listener)
        {
            this.listener = listener;
            ATSDKAPI.Log("ATInterstitialAd.setListener");
        }

        /// <summary>Loads at once: onInterstitialAdLoad; when ATSDKAPI.FailToLoad is set, onInterstitialAdLoadFail after ATSDKAPI.FailDelay.</summary>
        public void loadInterstitialAd(string placementId, Dictionary<string, object> pairs)
        {
            if (ATSDKAPI.FailToLoad)
            {
                ready.Remove(placementId);
                ATSDKAPI.Log($"ATInterstitialAd.loadInterstitialAd {placementId} -> load failed");
                ATSDKAPI.AfterFailDelay(() => listener?.onInterstitialAdLoadFail(placementId, "-1", "Ad load failed (ATSDKAPI.FailToLoad)"));
                return;
            }
            // The pairs argument is ignored, and the ad counts as loaded inside this call; the
            // real SDK loads over the network and reports onInterstitialAdLoad later.
            ready.Add(placementId);
            ATSDKAPI.Log($"ATInterstitialAd.loadInterstitialAd {placementId} -> loaded");
            listener?.onInterstitialAdLoad(placementId);
        }

        public bool hasInterstitialAdReady(string placementId)
        {
            bool result = !ATSDKAPI.FailToLoad && ready.Contains(placementId);
            ATSDKAPI.Log($"ATInterstitialAd.hasInterstitialAdReady {placementId} -> {result}");
            return result;
        }

        /// <summary>Shows a loaded ad: onInterstitialAdShow then onInterstitialAdClose; it must be loaded again after.</summary>
        public void showInterstitialAd(string placementId)
        {
            if (ATSDKAPI.FailToLoad || !ready.Remove(placementId))
            {
                ATSDKAPI.Log($"ATInterstitialAd.showInterstitialAd {placementId} -> not ready");
                listener?.onInterstitialAdFailedToShow(placementId);
                return;
            }
            ATSDKAPI.Log($"ATInterstitialAd.showInterstitialAd {placementId} -> shown, closed");
            var info = new ATCallbackInfo();
            // Show and close both fire inside this call, with an empty ATCallbackInfo; the real
            // SDK puts the ad on screen and sends onInterstitialAdClose only once the user closes
            // it.
            listener?.onInterstitialAdShow(placementId, info);
            listener?.onInterstitialAdClose(placementId, info);
        }
    }
}
