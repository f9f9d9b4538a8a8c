// Stand-in for the AnyThink ad SDK's ATRect (outside library, not served by NuGet): src only names it.
namespace AnyThinkAds.Api
{
    /// <summary>A screen rectangle for a banner; src only names it (IATNativeBannerAdClient), so it holds nothing.</summary>
    public class ATRect
    {
    }
}
