// Stand-in for Quantum Console (outside library, not served by NuGet): named by a using only; src marks nothing with its attributes.
using System;

namespace QFSW.QC
{
    /// <summary>Quantum Console's command marker; present so that src's `using QFSW.QC;` resolves.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class CommandAttribute : Attribute
    {
    }
}
