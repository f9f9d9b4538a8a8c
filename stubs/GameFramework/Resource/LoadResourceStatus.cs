// Stand-in for GameFramework's LoadResourceStatus (outside library, not served by NuGet): the members the game calls.
namespace GameFramework.Resource
{
    /// <summary>
    /// Why a load finished the way it did; passed to the failure callbacks.
    /// </summary>
    public enum LoadResourceStatus : byte
    {
        Success = 0,
        NotExist,
        NotReady,
        DependencyError,
        TypeError,
        AssetError
    }
}
