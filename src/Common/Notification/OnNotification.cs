namespace App.Scripts.Custom.Common.Notification
{
    // A handler of a notification, given its message.
    public delegate void OnNotification(string message);
}
