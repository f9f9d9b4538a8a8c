// Stand-in for Master Audio (outside library, not served by NuGet): named by a using only; src calls none of its members, so no sound is played or logged.
namespace DarkTonic.MasterAudio
{
    /// <summary>Master Audio's central class; present so that src's `using DarkTonic.MasterAudio;` resolves.</summary>
    public class MasterAudio
    {
    }
}
