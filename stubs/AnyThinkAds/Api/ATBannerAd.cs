// Stand-in for the AnyThink ad SDK's banner ad (outside library, not served by NuGet): no screen; keeps which banners are shown.
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATBannerAd
    {
        public static readonly ATBannerAd Instance = new ATBannerAd();

        private readonly HashSet<string> shown = new HashSet<string>();

        private ATBannerAd()
        {
            EngineLoop.Resetting += () => shown.Clear();
        }

        public void showBannerAd(string placementId)
        {
            shown.Add(placementId ?? string.Empty);
            ATSDKAPI.Log($"ATBannerAd.showBannerAd '{placementId}' (banners shown: {shown.Count})");
        }

        public void hideBannerAd(string placementId)
        {
            shown.Remove(placementId ?? string.Empty);
            ATSDKAPI.Log($"ATBannerAd.hideBannerAd '{placementId}' (banners shown: {shown.Count})");
        }
    }
}
