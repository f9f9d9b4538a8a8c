namespace App.Scripts.Utility.TimeUtil
{
    // Named by using lines only: no type of this namespace is used.
    public static class TimeHelper
    {
    }
}
