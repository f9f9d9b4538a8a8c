// Stand-in for GameFramework's BaseEventArgs (outside library, not served by NuGet): the members the game calls.
namespace GameFramework
{
    /// <summary>
    /// An event that EventPool routes by Id to the handlers subscribed for that id.
    /// </summary>
    public abstract class BaseEventArgs : GameFrameworkEventArgs
    {
        public abstract int Id
        {
            get;
        }
    }
}
