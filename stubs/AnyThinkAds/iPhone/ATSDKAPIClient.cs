// Stand-in for the AnyThink ad SDK's iOS bridge (outside library, not served by NuGet): named by a using only; src uses none of its members.
namespace AnyThinkAds.iPhone
{
    /// <summary>The iOS client behind ATSDKAPI; present so that src's `using AnyThinkAds.iPhone;` resolves.</summary>
    public class ATSDKAPIClient
    {
    }
}
