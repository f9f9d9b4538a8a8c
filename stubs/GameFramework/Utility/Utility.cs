// Stand-in for GameFramework's Utility (outside library, not served by NuGet): the members the game calls.
namespace GameFramework
{
    /// <summary>
    /// Helpers grouped by topic; see Utility.Text, Utility.Random and Utility.Zip.
    /// </summary>
    public static partial class Utility
    {
    }
}
