using System.Collections.Generic;
using AnyThinkAds.Api;

namespace AnyThinkAds.Common
{
    public interface IATNativeBannerAdClient
    {
        void loadAd(string placementId, string mapJson);

        bool adReady(string placementId);

        void setListener(ATNativeBannerAdListener listener);

        /// <summary>
        /// Unlike loadAd, showAd takes a screen rect plus a string dictionary instead of JSON.
        /// </summary>
        void showAd(string placementId, ATRect rect, Dictionary<string, string> pairs);

        void removeAd(string placementId);
    }
}
