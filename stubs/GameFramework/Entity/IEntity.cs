// Stand-in for GameFramework's IEntity (outside library, not served by NuGet): the members the game calls.
namespace GameFramework.Entity
{
    /// <summary>
    /// A shown entity, known by its serial id. The game names only this namespace (its
    /// "using GameFramework.Entity;" lines) and calls nothing in it yet.
    /// </summary>
    public interface IEntity
    {
        int Id
        {
            get;
        }
    }
}
