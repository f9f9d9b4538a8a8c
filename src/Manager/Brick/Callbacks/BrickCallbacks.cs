namespace App.Scripts.Custom.Manager.Brick.Callbacks
{
    // Named by the usings of the prop entities; the brick callbacks themselves live in App.Scripts.Custom.Callbacks.
    public static class BrickCallbacks
    {
    }
}
