// Feeds the start's finger commands to the touch stand-in.
using Lean.Touch;
using UnityEngine;

namespace Host
{
    public static class Touch
    {
        public static void Feed(Vector3 point, bool? pressed)
        {
            if (pressed == true) LeanTouch.SimulateDown(point);
            else if (pressed == false) LeanTouch.SimulateUp(point);
            else LeanTouch.SimulateMove(point);
        }
    }
}
