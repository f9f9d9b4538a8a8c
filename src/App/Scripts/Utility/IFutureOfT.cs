namespace App.Scripts.Utility
{
    /// <summary>
    /// A result that arrives later; FutureCallback receives it.
    /// </summary>
    public interface IFuture<T>
    {
    }
}
