namespace App.Scripts.Custom.Manager.Data
{
    // Named by using lines only: no type of this namespace is used.
    public static class DataUtil
    {
    }
}
