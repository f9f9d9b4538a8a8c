using App.Scripts.Custom.Manager.Ball;

namespace App.Scripts.Custom.Callbacks
{
    /// <summary>
    /// Per-ball callbacks written as ball.AddCallback(cb); they forward to ACallbacks.
    /// </summary>
    public static class BallCallbackExtension
    {
        public static void AddCallback(this BaseBallEntity ball, AEventCallback callback)
        {
            ACallbacks.AddCallback(ball, callback);
        }

        public static void RemoveCallback(this BaseBallEntity ball, AEventCallback callback)
        {
            ACallbacks.RemoveCallback(ball, callback);
        }
    }
}
