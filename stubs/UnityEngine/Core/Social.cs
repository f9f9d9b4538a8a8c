// Stand-in for UnityEngine's Social API (Unity engine, not rebuilt): no game service here; a local player signs in and scores are logged.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        /// <summary>Logs the score for the leaderboard and answers success at once.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log($"[Social] ReportScore {score} to '{board}'");
            callback?.Invoke(true);
        }

        private sealed class LocalUser : ILocalUser
        {
            public string id { get; private set; } = string.Empty;

            public void Authenticate(Action<bool> callback)
            {
                id = "local";
                Debug.Log($"[Social] Authenticate -> {id}");
                callback?.Invoke(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>The signed-in player of the platform's game service.</summary>
    public interface ILocalUser
    {
        string id { get; }

        void Authenticate(Action<bool> callback);
    }
}
