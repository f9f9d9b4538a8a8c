// Feeds the start's finger commands to the touch stand-in.
using UnityEngine;

namespace Host
{
    public static class Touch
    {
        public static void Feed(Vector3 point, bool? pressed)
        {
        }
    }
}
