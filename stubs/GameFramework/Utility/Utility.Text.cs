// Stand-in for GameFramework's Utility.Text (outside library, not served by NuGet): the members the game calls.
namespace GameFramework
{
    public static partial class Utility
    {
        /// <summary>
        /// String helpers.
        /// </summary>
        public static class Text
        {
            /// <summary>
            /// Same as string.Format; a null format is a GameFrameworkException.
            /// </summary>
            public static string Format(string format, params object[] args)
            {
                if (format == null)
                {
                    throw new GameFrameworkException("Format is invalid.");
                }

                return string.Format(format, args);
            }
        }
    }
}
