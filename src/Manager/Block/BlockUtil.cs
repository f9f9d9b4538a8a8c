namespace App.Scripts.Custom.Manager.Block
{
    // Named by using lines only: no type of this namespace is used.
    public static class BlockUtil
    {
    }
}
