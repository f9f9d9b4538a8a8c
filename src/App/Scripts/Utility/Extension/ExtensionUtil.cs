namespace App.Scripts.Utility.Extension
{
    // Named by using lines only: no type of this namespace is used.
    public static class ExtensionUtil
    {
    }
}
