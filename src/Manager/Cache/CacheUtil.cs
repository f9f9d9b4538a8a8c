namespace App.Scripts.Custom.Manager.Cache
{
    // Named by using lines only: no type of this namespace is used.
    public static class CacheUtil
    {
    }
}
