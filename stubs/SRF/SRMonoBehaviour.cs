// Stand-in for SRF, the StompyRobot framework (outside library, not served by NuGet): named by a using only; src uses none of its members.
using UnityEngine;

namespace SRF
{
    /// <summary>SRF's base behaviour; present so that src's `using SRF;` resolves.</summary>
    public abstract class SRMonoBehaviour : MonoBehaviour
    {
    }
}
