/*
 * Adapts the AnyThink ad SDK to the AbstractAdvertising interface. TopOnAdvertising starts the SDK
 * and loads and shows banner, interstitial and rewarded ads by placement id. The SDK reports back
 * through listener objects, which call the public relay methods at the end of the class, and those
 * raise the matching events. A location listener, requested at start, shows the GDPR consent
 * dialog for EU users whose consent level is still unknown.
 */
using System;
using AnyThinkAds.Api;
using AnyThinkAds.Common;
using AnyThinkAds.iPhone;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Mobile.Ad
{
    /// <summary>
    /// Forwards rewarded-video SDK callbacks to the owning TopOnAdvertising; play end and clicks
    /// are only logged.
    /// </summary>
    public class RewardedVideoListener : ATRewardedVideoListener
    {
        private TopOnAdvertising Advertising;

        public RewardedVideoListener(TopOnAdvertising advertising)
        {
            Advertising = advertising;
        }

        public void onRewardedVideoAdLoaded(string placementId)
        {
            Debug.Log("加载广告成功");
            Advertising.RewardedAdLoaded();
        }

        public void onRewardedVideoAdLoadFail(string placementId, string code, string message)
        {
            Debug.Log(" 加载激励视频广告失败 " + placementId + " code=" + code + " message=" + message);
            Advertising.RewardedAdFailedToLoad();
        }

        public void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("视频播放开始");
            Advertising.RewardedAdOpening();
        }

        public void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("视频播放结束");
        }

        public void onRewardedVideoAdPlayFail(string placementId, string code, string message)
        {
            Debug.Log(" 激励视频播放失败 " + placementId + " code=" + code + " message=" + message);
            Advertising.RewardedAdFailedToShow();
        }

        /// <summary>
        /// A close without a reward raises Skipped before Closed, so listeners see the skip first;
        /// Closed is raised either way.
        /// </summary>
        public void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo)
        {
            Debug.Log($"视频页面关闭 isReward={isReward}");
            if (!isReward)
            {
                Advertising.RewardedAdSkipped();
            }
            Advertising.RewardedAdClosed();
        }

        public void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("视频点击");
        }

        /// <summary>
        /// The reward grant itself is reported as completion, apart from the close callback.
        /// </summary>
        public void onReward(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("激励下发");
            Advertising.RewardedAdCompleted();
        }
    }

    public class GetLocationListener : ATGetUserLocationListener
    {
        public void didGetUserLocation(int location)
        {
            Debug.Log("Developer callback didGetUserLocation(): " + location);

            // The dialog is shown only when both hold: EU traffic and no recorded consent level.
            if (location == ATSDKAPI.kATUserLocationInEU && ATSDKAPI.getGDPRLevel() == ATSDKAPI.UNKNOWN)
            {
                // Show the gdpr consent dialog here!
                ATSDKAPI.showGDPRAuth();
            }
        }
    }

    /// <summary>
    /// Keeps its listener instances, so each ad type registers a listener with the SDK only once.
    /// </summary>
    public class TopOnAdvertising : AbstractAdvertising
    {
        private string _rewardedVideoPlacementId = "YOUR_REWARDED_VIDEO_PLACEMENT_ID";
        private string _interstitialAdPlacementId = "YOUR_INTERSTITIAL_PLACEMENT_ID";
        private string APP_KEY = "YOUR_APP_KEY";
        private string APP_ID = "YOUR_APP_ID";
        private bool EnableDebug = true;

        /// <summary>
        /// Created on the first load and reused; a non-null value means the listener is already
        /// registered.
        /// </summary>
        private ATRewardedVideoListener _rewardedVideoListener;
        private ATInterstitialAdListener _interstitialAdListener;

        //广告回调声明
        #region 广告回调

        public override event Action OnInitAdClientCompleted;
        public override event Action OnInterstitialAdFailedToLoad;
        public override event Action OnRewardedAdSkipped;
        public override event Action OnRewardedAdCompleted;
        public override event Action OnRewardedAdFailedToLoad;
        public override event Action OnRewardedAdFailedToShow;
        public override event Action OnAdsRemoved;
        public override event Action OnRewardedAdOpening;
        public override event Action OnRewardedAdClosed;
        public override event Action OnInterstitialAdOpening;
        public override event Action OnInterstitialAdClosed;
        public override event Action OnRewardedAdLoaded;
        public override event Action OnInterstitialAdLoaded;

        #endregion

        /// <summary>
        /// Logs the consent state, sets SDK logging, asks for the user's location (which can bring
        /// up the GDPR dialog) and starts the SDK, passing this instance to the init listener.
        /// </summary>
        public override void InitAdvertising()
        {
            Debug.Log("Developer DataConsent: " + ATSDKAPI.getGDPRLevel());
            Debug.Log("Developer isEUTraffic: " + ATSDKAPI.isEUTraffic());
            ATSDKAPI.setLogDebug(EnableDebug);
            ATSDKAPI.getUserLocation(new GetLocationListener());
            ATSDKAPI.initSDK(APP_ID, APP_KEY, new InitListener(this));
        }

        public override bool IsAdRemoved()
        {
            return false;
        }

        public override void RemoveAds()
        {
        }

        public override void ResetRemoveAds()
        {
        }

        public override void ShowBannerAd()
        {
            ATBannerAd.Instance.showBannerAd("");
        }

        public override void HideBannerAd()
        {
            ATBannerAd.Instance.hideBannerAd("");
        }

        public override void LoadInterstitialAd()
        {
            // The listener is built and registered on the first load only, while every call still
            // requests an interstitial.
            if (_interstitialAdListener == null)
            {
                _interstitialAdListener = new InterstitialAdListener(this);
                
                ATInterstitialAd.Instance.setListener(_interstitialAdListener);
            }

            ATInterstitialAd.Instance.loadInterstitialAd(_interstitialAdPlacementId, null);
        }

        public override bool IsInterstitialAdReady()
        {
            // Readiness is asked of the SDK on each call; nothing is cached here.
            return ATInterstitialAd.Instance.hasInterstitialAdReady(_interstitialAdPlacementId);
        }

        public override void ShowInterstitialAd()
        {
            ATInterstitialAd.Instance.showInterstitialAd(_interstitialAdPlacementId);
        }

        /// <summary>
        /// Same pattern as interstitials: a lazy listener, then a load request for the rewarded
        /// placement.
        /// </summary>
        public override void LoadRewardedAd()
        {
            if (_rewardedVideoListener == null)
            {
                _rewardedVideoListener = new RewardedVideoListener(this);
                Debug.Log("Developer init video....placementId:" + _rewardedVideoPlacementId);

                ATRewardedVideo.Instance.setListener(_rewardedVideoListener);
            }

            ATRewardedVideo.Instance.loadVideoAd(_rewardedVideoPlacementId, null);
        }

        public override bool IsRewardedAdReady()
        {
            return ATRewardedVideo.Instance.hasAdReady(_rewardedVideoPlacementId);
        }

        public override void ShowRewardedAd()
        {
            Debug.Log("Developer show video....");
            // The outcome arrives later through the RewardedVideoListener callbacks, not as a
            // return value.
            ATRewardedVideo.Instance.showAd(_rewardedVideoPlacementId);
        }

        #region 便于打小包

        /// <summary>
        /// Relay methods are needed because a C# event can only be invoked inside its declaring
        /// class, so the listener classes call these to raise it; each does nothing when no one
        /// subscribes.
        /// </summary>
        public void InitAdClientCompleted()
        {
            OnInitAdClientCompleted?.Invoke();
        }

        public void InterstitialAdFailedToLoad()
        {
            OnInterstitialAdFailedToLoad?.Invoke();
        }

        public void RewardedAdSkipped()
        {
            OnRewardedAdSkipped?.Invoke();
        }

        public void RewardedAdCompleted()
        {
            OnRewardedAdCompleted?.Invoke();
        }

        public void RewardedAdFailedToLoad()
        {
            OnRewardedAdFailedToLoad?.Invoke();
        }

        public void RewardedAdFailedToShow()
        {
            OnRewardedAdFailedToShow?.Invoke();
        }

        public void AdsRemoved()
        {
            OnAdsRemoved?.Invoke();
        }

        public void RewardedAdOpening()
        {
            OnRewardedAdOpening?.Invoke();
        }

        public void RewardedAdClosed()
        {
            OnRewardedAdClosed?.Invoke();
        }

        public void InterstitialAdOpening()
        {
            OnInterstitialAdOpening?.Invoke();
        }

        public void InterstitialAdClosed()
        {
            OnInterstitialAdClosed?.Invoke();
        }

        public void RewardedAdLoaded()
        {
            OnRewardedAdLoaded?.Invoke();
        }

        public void InterstitialAdLoaded()
        {
            OnInterstitialAdLoaded?.Invoke();
        }

        #endregion
    }
}
