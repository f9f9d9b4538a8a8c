// Stand-in for Simple Scroll-Snap (outside library, not served by NuGet): named by a using only; src uses none of its members.
using UnityEngine;

namespace DanielLochner.Assets.SimpleScrollSnap
{
    /// <summary>The scroll-snap component; present so that src's `using DanielLochner.Assets.SimpleScrollSnap;` resolves.</summary>
    public class SimpleScrollSnap : MonoBehaviour
    {
    }
}
