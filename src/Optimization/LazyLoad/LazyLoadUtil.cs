namespace App.Scripts.Custom.Optimization.LazyLoad
{
    // Named by using lines only: no type of this namespace is used.
    public static class LazyLoadUtil
    {
    }
}
