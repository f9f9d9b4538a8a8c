// Stand-in for GameFramework's IReference (outside library, not served by NuGet): the members the game calls.
namespace GameFramework
{
    /// <summary>
    /// An object that ReferencePool can hand out and take back. Clear is called when the object is
    /// released, so it must reset every field a later user could read.
    /// </summary>
    public interface IReference
    {
        void Clear();
    }
}
