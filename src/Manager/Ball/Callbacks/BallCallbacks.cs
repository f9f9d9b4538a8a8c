namespace App.Scripts.Custom.Manager.Ball.Callbacks
{
    // Named by the usings of the prop entities; the ball callbacks themselves live in App.Scripts.Custom.Callbacks.
    public static class BallCallbacks
    {
    }
}
