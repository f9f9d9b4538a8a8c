namespace App.Scripts.Custom.Manager.Game.Event
{
    // Named by `using` lines (PanelBallSkin); nothing in src reads it.
    public enum GameEventType
    {
        None,
        ChangeScene,
        ChangeSkin,
    }
}
