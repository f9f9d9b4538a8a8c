using AnyThinkAds.Api;

namespace AnyThinkAds.Common
{
    /// <summary>
    /// Every call is keyed by placement id, and extra options travel as a JSON string in mapJson.
    /// </summary>
    public interface IATInterstitialAdClient
    {
        void loadInterstitialAd(string placementId, string mapJson);
        void setListener(ATInterstitialAdListener listener);
        /// <summary>
        /// Readiness comes back as a bool here, while checkAdStatus returns a string.
        /// </summary>
        bool hasInterstitialAdReady(string placementId);
        string checkAdStatus(string placementId);
        void showInterstitialAd(string placementId, string mapJson);
        void cleanCache(string placementId);
    }
}
