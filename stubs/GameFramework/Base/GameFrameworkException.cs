// Stand-in for GameFramework's GameFrameworkException (outside library, not served by NuGet): the members the game calls.
using System;

namespace GameFramework
{
    /// <summary>
    /// Thrown by the framework (and by game code) for misuse and bad data.
    /// </summary>
    public class GameFrameworkException : Exception
    {
        public GameFrameworkException()
        {
        }

        public GameFrameworkException(string message)
            : base(message)
        {
        }

        public GameFrameworkException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
