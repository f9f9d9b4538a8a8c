/*
 * Formats whole numbers with comma thousands separators, the same in every culture.
 */
using System.Globalization;

namespace App.Scripts.Custom.Utility
{
    public static class AppUtility
    {
        /// <summary>12000 gives "12,000".</summary>
        public static string ChangeThousandsSeparator(int number)
        {
            return number.ToString("N0", CultureInfo.InvariantCulture);
        }
    }
}
