namespace App.Scripts.Custom.Manager.Input
{
    // Named by using lines only: no type of this namespace is used.
    public static class InputUtil
    {
    }
}
