namespace App.Scripts.Custom.Manager.Spawn
{
    // Named by using lines only: no type of this namespace is used.
    public static class SpawnUtil
    {
    }
}
