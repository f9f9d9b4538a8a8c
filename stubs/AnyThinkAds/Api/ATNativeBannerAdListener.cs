// Stand-in for the AnyThink ad SDK's native banner listener (outside library, not served by NuGet): src only names it.
namespace AnyThinkAds.Api
{
    /// <summary>Listener of native banner ads; src only names it (IATNativeBannerAdClient), so it has no callbacks.</summary>
    public interface ATNativeBannerAdListener
    {
    }
}
