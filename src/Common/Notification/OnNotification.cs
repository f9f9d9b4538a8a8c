namespace App.Scripts.Custom.Common.Notification
{
    // Named by `using` lines (BaseBallEntity); nothing in src raises it yet.
    public delegate void OnNotification(string message);
}
