/*
 * Declares a parameterless delegate type for signalling that the splash is over.
 */
namespace App.Scripts.Custom.Common.UI
{
    public delegate void OnSplashOver();
}
