namespace App.Scripts.Custom.AssetBundle
{
    // Named by using lines only: no type of this namespace is used.
    public static class AssetBundleUtil
    {
    }
}
