namespace App.Scripts.Custom.Manager.Loading
{
    // Named by `using` lines (LevelComponent); nothing in src reads it.
    public enum LoadingState
    {
        None,
        Loading,
        Loaded,
    }
}
