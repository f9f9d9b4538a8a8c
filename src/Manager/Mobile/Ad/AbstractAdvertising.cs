/*
 * Declares the surface that every ad network subclass implements, and all of it is abstract.
 * Loading, readiness and showing are separate calls for interstitial and rewarded ads. Their
 * outcome comes back only through the events: loaded, opening, closed, failed, and for rewarded
 * ads also completed or skipped.
 */
using System;

namespace App.Scripts.Custom.Manager.Mobile.Ad
{
    /// <summary>
    /// An ad network as AdvertisementComponent uses it: loading and showing banner, interstitial
    /// and rewarded ads, the remove-ads purchase, and the events they raise.
    /// </summary>
    public abstract class AbstractAdvertising
    {
        public abstract event Action OnInitAdClientCompleted;
        public abstract event Action OnInterstitialAdFailedToLoad;
        public abstract event Action OnRewardedAdSkipped;
        public abstract event Action OnRewardedAdCompleted;
        public abstract event Action OnRewardedAdFailedToLoad;
        public abstract event Action OnRewardedAdFailedToShow;
        public abstract event Action OnAdsRemoved;
        public abstract event Action OnRewardedAdOpening;
        public abstract event Action OnRewardedAdClosed;
        public abstract event Action OnInterstitialAdOpening;
        public abstract event Action OnInterstitialAdClosed;
        public abstract event Action OnRewardedAdLoaded;
        public abstract event Action OnInterstitialAdLoaded;

        /// <summary>
        /// OnInitAdClientCompleted is the event that reports when this initialisation has finished.
        /// </summary>
        public abstract void InitAdvertising();

        /// <summary>
        /// Remove-ads state has its own pair of actions, and OnAdsRemoved reports the purchase.
        /// </summary>
        public abstract bool IsAdRemoved();
        public abstract void RemoveAds();
        public abstract void ResetRemoveAds();

        public abstract void ShowBannerAd();
        public abstract void HideBannerAd();

        public abstract void LoadInterstitialAd();
        public abstract bool IsInterstitialAdReady();
        public abstract void ShowInterstitialAd();

        /// <summary>
        /// The rewarded calls pair with OnRewardedAdLoaded and OnRewardedAdFailedToLoad for
        /// loading, and with the failed-to-show, completed and skipped events for showing.
        /// </summary>
        public abstract void LoadRewardedAd();
        public abstract bool IsRewardedAdReady();
        public abstract void ShowRewardedAd();
    }
}
