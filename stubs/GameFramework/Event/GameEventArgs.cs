// Stand-in for GameFramework's GameEventArgs (outside library, not served by NuGet): the members the game calls.
namespace GameFramework.Event
{
    /// <summary>
    /// Base of the game's own events; Id picks the handlers, Clear resets a pooled instance.
    /// </summary>
    public abstract class GameEventArgs : BaseEventArgs
    {
    }
}
