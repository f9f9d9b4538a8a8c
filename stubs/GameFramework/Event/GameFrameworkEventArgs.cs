// Stand-in for GameFramework's GameFrameworkEventArgs (outside library, not served by NuGet): the members the game calls.
using System;

namespace GameFramework
{
    /// <summary>
    /// Base of every framework event: pooled, so Clear must reset the payload.
    /// </summary>
    public abstract class GameFrameworkEventArgs : EventArgs, IReference
    {
        public abstract void Clear();
    }
}
