/*
 * Forwards interstitial ad callbacks from the ad SDK to the TopOnAdvertising given at
 * construction. Only load success, load failure, show and close are passed on. Click, show failure
 * and the three video callbacks are only logged.
 */
using AnyThinkAds.Api;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Mobile.Ad
{
    public class InterstitialAdListener : ATInterstitialAdListener
    {
        private TopOnAdvertising Advertising;

        public InterstitialAdListener(TopOnAdvertising advertising)
        {
            Advertising = advertising;
        }

        public void onInterstitialAdLoad(string placementId)
        {
            Debug.Log(" 加载广告成功");
            Advertising.InterstitialAdLoaded();
        }

        public void onInterstitialAdLoadFail(string placementId, string code, string message)
        {
            // The placement id, code and message appear only in this log line.
            Debug.Log(" 加载广告失败 " + placementId + " code=" + code + " message=" + message);
            // The owner learns only that loading failed, with no detail.
            Advertising.InterstitialAdFailedToLoad();
        }

        public void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(" 广告展示");
            Advertising.InterstitialAdOpening();
        }

        public void onInterstitialAdFailedToShow(string placementId)
        {
            // A show failure is not reported to the owner, so nothing reacts to it beyond this
            // log.
            Debug.Log(" 广告展示失败");
        }

        public void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(" 广告关闭");
            // The owner reacts to the close. AdvertisementComponent subscribes to the
            // interstitial-closed event and loads the next ad from there.
            Advertising.InterstitialAdClosed();
        }

        public void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log(" 广告点击");
        }

        public void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("广告开始播放视频");
        }

        public void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("广告视频播放结束");
        }

        public void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message)
        {
            // Like the other video callbacks, a playback failure stays local to this listener.
            Debug.Log(" 广告播放视频失败 " + placementId + " code=" + code + " message=" + message);
        }
    }
}
