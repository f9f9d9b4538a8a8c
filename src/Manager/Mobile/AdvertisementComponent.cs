/*
 * Fronts the ad SDK for the rest of the game through an AbstractAdvertising, which is created as a
 * TopOnAdvertising once preloading finishes. Load-failure, reward and init events are hooked
 * first. Open, close and load events are hooked only after the client reports it is initialized,
 * and at that point one rewarded and one interstitial ad are requested. Closing either ad requests
 * its replacement. Rewarded-video results are not invoked directly: the caller's callbacks are
 * kept in two fields and fired as an AdvertisementEvent, which the static OnAdvertisementEvent
 * handler runs when the event is dispatched. OnPreloadComplete must run before the public members
 * that use abstractAdvertising.
 */
using System;
using App.Scripts.Custom.Common.UI;
using App.Scripts.Custom.Manager.Mobile.Ad;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Mobile
{
    public class AdvertisementComponent : GFC
    {
        /// <summary>
        /// Null until OnPreloadComplete runs, so calling any public member that touches it earlier
        /// throws.
        /// </summary>
        AbstractAdvertising abstractAdvertising;

        /// <summary>
        /// When set, ShowRewardedVideo runs onCompleted at once and never contacts the ad SDK.
        /// </summary>
        public bool IsDebugMode;
        
        /// <summary>
        /// These hold the callbacks of the latest ShowRewardedVideo call. Each call overwrites
        /// both, so a new request replaces the callbacks of an earlier one.
        /// </summary>
        Action actionCompleted;
        Action actionSkipped;

        protected override void Start()
        {
            base.Start();
            
        }

        protected override void OnPreloadComplete()
        {
            abstractAdvertising = new TopOnAdvertising();
            abstractAdvertising.OnInitAdClientCompleted += OnInitAdClientCompleted;
            abstractAdvertising.OnRewardedAdCompleted += OnRewardAdCompleted;
            abstractAdvertising.OnRewardedAdSkipped += OnRewardAdSkipped;
            abstractAdvertising.OnInterstitialAdFailedToLoad += OnInterstitialAdFailedToLoad;
            abstractAdvertising.OnRewardedAdFailedToLoad += OnRewardedAdFailedToLoad;
            // A rewarded ad that fails to show is handled like a skip, so the caller's onSkipped
            // runs.
            abstractAdvertising.OnRewardedAdFailedToShow += OnRewardAdSkipped;
            abstractAdvertising.InitAdvertising();
            // This event is how stored reward callbacks eventually run: OnRewardAdCompleted and
            // OnRewardAdSkipped fire it, and the handler invokes its action.
            AdvertisementEvent.Register(OnAdvertisementEvent);
        }

        static void OnAdvertisementEvent(object sender, GameFramework.Event.GameEventArgs e)
        {
            if (e is AdvertisementEvent a)
            {
                a.action?.Invoke();
            }
        }

        /// <summary>
        /// Uses the interstitial toast key, so the player sees the same message for either kind of
        /// load failure.
        /// </summary>
        static void OnRewardedAdFailedToLoad()
        {
            CommonUI.Instance.SetToast("Toast.InterstitialAd.FailedToLoad", 1.5f);
        }

        static void OnInterstitialAdFailedToLoad()
        {
            CommonUI.Instance.SetToast("Toast.InterstitialAd.FailedToLoad", 1.5f);
        }

        void OnInitAdClientCompleted()
        {
            // These handlers are attached only after init completes, so open, close and load
            // events raised before that reach no handler here.
            abstractAdvertising.OnRewardedAdOpening += OnRewardedAdOpening;
            abstractAdvertising.OnRewardedAdClosed += OnRewardedAdClosed;
            abstractAdvertising.OnInterstitialAdOpening += OnInterstitialAdOpening;
            abstractAdvertising.OnInterstitialAdClosed += OnInterstitialAdClosed;
            abstractAdvertising.OnRewardedAdLoaded += OnRewardAdLoadCompleted;
            abstractAdvertising.OnInterstitialAdLoaded += OnInterstitialAdLoadCompleted;
            // One ad of each kind is requested right after init so a first show can succeed
            // without waiting.
            abstractAdvertising.LoadRewardedAd();
            abstractAdvertising.LoadInterstitialAd();
        }

        void OnInterstitialAdClosed()
        {
            // Reloading on close keeps an interstitial prepared for the next ShowInterstitialAd
            // call.
            abstractAdvertising.LoadInterstitialAd();
        }

        static void OnInterstitialAdOpening()
        {
        }


        void OnRewardedAdClosed()
        {
            // Reloading on close keeps a rewarded ad prepared for the next ShowRewardedVideo call.
            abstractAdvertising.LoadRewardedAd();
        }

        static void OnRewardedAdOpening()
        {
        }

        static void OnRewardAdLoadCompleted()
        {
        }

        static void OnInterstitialAdLoadCompleted()
        {
        }

        void OnRewardAdCompleted()
        {
            // The callback is not cleared afterwards; it stays stored until the next
            // ShowRewardedVideo call replaces it.
            if (actionCompleted != null) AdvertisementEvent.Acquire(actionCompleted)?.Fire();
        }

        void OnRewardAdSkipped()
        {
            if (actionSkipped != null) AdvertisementEvent.Acquire(actionSkipped)?.Fire();
        }

        /// <summary>
        /// Asks the implementation on every read; nothing is cached here.
        /// </summary>
        public bool IsAdRemoved => abstractAdvertising.IsAdRemoved();

        public void ShowBannerAd()
        {
            abstractAdvertising.ShowBannerAd();
        }

        public void HideBannerAd()
        {
            abstractAdvertising.HideBannerAd();
        }

        public void ShowInterstitialAd()
        {
            // When no ad is ready, the player gets a toast and a load starts, but the ad is not
            // shown by itself once it finishes loading.
            if (abstractAdvertising.IsInterstitialAdReady())
            {
                abstractAdvertising.ShowInterstitialAd();
            }
            else
            {
                CommonUI.Instance.SetToast("Toast.InterstitialAd.NotReady", 1.5f);
                abstractAdvertising.LoadInterstitialAd();
            }
        }

        public void ShowRewardedVideo(Action onCompleted, Action onSkipped = null)
        {
            // Callbacks are stored before the debug check, so they are replaced even when no ad is
            // shown.
            actionCompleted = onCompleted;
            actionSkipped = onSkipped;
            if (IsDebugMode)
            {
                // Runs synchronously; onSkipped is never called in debug mode.
                actionCompleted?.Invoke();
                return;
            }
            if (abstractAdvertising.IsRewardedAdReady())
            {
                abstractAdvertising.ShowRewardedAd();
            }
            else
            {
                // Neither callback runs in this branch. The fields keep them until the next
                // ShowRewardedVideo call replaces them.
                CommonUI.Instance.SetToast("Toast.RewardAd.NotReady", 1.5f);
                abstractAdvertising.LoadRewardedAd();
            }
        }

        public void RemoveAd()
        {
            abstractAdvertising.RemoveAds();
        }

        /// <summary>
        /// Exposes the reset in the component's context menu in the Unity editor.
        /// </summary>
        [ContextMenu("Reset RemoveAds")]
        public void ResetRemoveAds()
        {
            abstractAdvertising.ResetRemoveAds();
        }
    }
}
