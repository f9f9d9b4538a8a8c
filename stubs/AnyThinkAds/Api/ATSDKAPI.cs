// Stand-in for the AnyThink (TopOn) ad SDK's ATSDKAPI (outside library, not served by NuGet): init, GDPR and location answered at once, outside the EU.
using System;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATSDKAPI
    {
        public const int kATUserLocationUnknown = 0;
        public const int kATUserLocationInEU = 1;
        public const int kATUserLocationOutOfEU = 2;

        public const int PERSONALIZED = 0;
        public const int NONPERSONALIZED = 1;
        public const int UNKNOWN = 2;

        private static int gdprLevel = UNKNOWN;
        private static bool logDebug;

        static ATSDKAPI()
        {
            EngineLoop.Resetting += () =>
            {
                gdprLevel = UNKNOWN;
                logDebug = false;
            };
        }

        /// <summary>Stand-in only: makes every ad load fail and no ad ready. Starts true when the env var ANYTHINK_FAIL is 1.</summary>
        public static bool FailToLoad { get; set; } = Environment.GetEnvironmentVariable("ANYTHINK_FAIL") == "1";

        /// <summary>The user's data consent level; UNKNOWN until chosen.</summary>
        public static int getGDPRLevel()
        {
            Log($"getGDPRLevel -> {gdprLevel}");
            return gdprLevel;
        }

        /// <summary>Whether the traffic comes from the EU: never here.</summary>
        public static bool isEUTraffic()
        {
            Log("isEUTraffic -> False");
            return false;
        }

        public static void setLogDebug(bool isDebug)
        {
            logDebug = isDebug;
            Log($"setLogDebug {isDebug}");
        }

        /// <summary>Answers at once with a location outside the EU.</summary>
        public static void getUserLocation(ATGetUserLocationListener listener)
        {
            Log($"getUserLocation -> {kATUserLocationOutOfEU} (outside the EU)");
            listener?.didGetUserLocation(kATUserLocationOutOfEU);
        }

        /// <summary>Initializes the SDK: answers initSuccess at once.</summary>
        public static void initSDK(string appId, string appKey, ATSDKInitListener listener)
        {
            Log($"initSDK appId={appId} -> initSuccess");
            listener?.initSuccess();
        }

        /// <summary>Would show the consent dialog; headless, nothing is chosen and the level stays as it is.</summary>
        public static void showGDPRAuth() => Log("showGDPRAuth (no dialog headless)");

        internal static void Log(string message) => Debug.Log("[Ads] " + message);

        /// <summary>How long a failed load takes to answer, in seconds of unscaled time.</summary>
        private const float FailDelay = 1f;

        /// <summary>A failed load answers after the network has tried (FailDelay), not inside the call.</summary>
        internal static void AfterFailDelay(Action answer)
        {
            float remain = FailDelay;
            void Tick()
            {
                remain -= Time.unscaledDeltaTime;
                if (remain > 0) return;
                EngineLoop.AfterUpdate -= Tick;
                answer();
            }
            EngineLoop.AfterUpdate += Tick;
        }
    }
}
