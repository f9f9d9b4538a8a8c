/*
 * Declares a parameterless delegate type for resolution update notifications.
 */
namespace ResolutionMagic
{
    public delegate void OnResolutionUpdate();
}
