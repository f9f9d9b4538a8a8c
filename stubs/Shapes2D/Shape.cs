// Stand-in for Shapes2D (outside library, not served by NuGet): named by a using only; src's own src/Shapes2D files hold the enums and PathSegment it uses.
using UnityEngine;

namespace Shapes2D
{
    /// <summary>The shape-drawing component; src never touches it, so it keeps no settings.</summary>
    public class Shape : MonoBehaviour
    {
    }
}
