/*
 * Declares a callback delegate that receives a future, plus the four states a future moves
 * through.
 */
namespace App.Scripts.Utility
{
    public delegate void FutureCallback<T>(IFuture<T> future);

    public enum FutureState
    {
        Pending,
        Processing,
        Success,
        Error
    }
}
