namespace App.Scripts.Network.Common
{
    // Named by using lines only: no type of this namespace is used.
    public static class NetworkCommon
    {
    }
}
