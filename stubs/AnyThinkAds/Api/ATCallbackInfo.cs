// Stand-in for the AnyThink ad SDK's ATCallbackInfo (outside library, not served by NuGet): the details passed with an ad callback.
namespace AnyThinkAds.Api
{
    /// <summary>Details of a shown ad; src only passes it on, so it carries none.</summary>
    public class ATCallbackInfo
    {
    }
}
