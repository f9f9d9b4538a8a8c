namespace App.scripts.Custom.Utility
{
    // Named by using lines only: no type of this namespace is used.
    public static class CustomUtility
    {
    }
}
