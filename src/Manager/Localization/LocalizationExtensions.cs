/*
 * Gives strings a Localized() call that returns the I2 translation of the key.
 */
using I2.Loc;

namespace App.Scripts.Custom.Manager.Localization
{
    public static class LocalizationExtensions
    {
        public static string Localized(this string key)
        {
            return (string)(LocalizedString)key;
        }
    }
}
