// Stand-in for the AnyThink ad SDK's rewarded video (outside library, not served by NuGet): loads at once, a show plays to the reward.
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    /// <summary>The rewarded video callbacks, as src's RewardedVideoListener implements them.</summary>
    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string placementId);

        void onRewardedVideoAdLoadFail(string placementId, string code, string message);

        void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo);

        void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo);

        void onRewardedVideoAdPlayFail(string placementId, string code, string message);

        void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo);

        void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo);

        void onReward(string placementId, ATCallbackInfo callbackInfo);
    }

    public class ATRewardedVideo
    {
        public static readonly ATRewardedVideo Instance = new ATRewardedVideo();

        private readonly HashSet<string> ready = new HashSet<string>();
        private ATRewardedVideoListener listener;

        private ATRewardedVideo()
        {
            EngineLoop.Resetting += () =>
            {
                ready.Clear();
                listener = null;
            };
        }

        public void setListener(ATRewardedVideoListener listener)
        {
            this.listener = listener;
            ATSDKAPI.Log("ATRewardedVideo.setListener");
        }

        /// <summary>Loads at once: onRewardedVideoAdLoaded; when ATSDKAPI.FailToLoad is set, onRewardedVideoAdLoadFail after ATSDKAPI.FailDelay.</summary>
        public void loadVideoAd(string placementId, Dictionary<string, string> pairs)
        {
            if (ATSDKAPI.FailToLoad)
            {
                ready.Remove(placementId);
                ATSDKAPI.Log($"ATRewardedVideo.loadVideoAd {placementId} -> load failed");
                ATSDKAPI.AfterFailDelay(() => listener?.onRewardedVideoAdLoadFail(placementId, "-1", "Ad load failed (ATSDKAPI.FailToLoad)"));
                return;
            }
            // The pairs argument is ignored, and the video counts as loaded inside this call; the
            // real SDK loads over the network and answers later.
            ready.Add(placementId);
            ATSDKAPI.Log($"ATRewardedVideo.loadVideoAd {placementId} -> loaded");
            listener?.onRewardedVideoAdLoaded(placementId);
        }

        public bool hasAdReady(string placementId)
        {
            bool result = !ATSDKAPI.FailToLoad && ready.Contains(placementId);
            ATSDKAPI.Log($"ATRewardedVideo.hasAdReady {placementId} -> {result}");
            return result;
        }

        /// <summary>Plays a loaded video to its end: PlayStart, onReward, then PlayClosed with the reward; it must be loaded again after.</summary>
        public void showAd(string placementId)
        {
            if (ATSDKAPI.FailToLoad || !ready.Remove(placementId))
            {
                ATSDKAPI.Log($"ATRewardedVideo.showAd {placementId} -> not ready");
                listener?.onRewardedVideoAdPlayFail(placementId, "-2", "No ad ready to show");
                return;
            }
            ATSDKAPI.Log($"ATRewardedVideo.showAd {placementId} -> played, rewarded, closed");
            var info = new ATCallbackInfo();
            listener?.onRewardedVideoAdPlayStart(placementId, info);
            // The reward and a close with isReward true always follow at once here; the real SDK
            // sends them only after the user has watched the video and closed it.
            listener?.onReward(placementId, info);
            listener?.onRewardedVideoAdPlayClosed(placementId, true, info);
        }
    }
}
