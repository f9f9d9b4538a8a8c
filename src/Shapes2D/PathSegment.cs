/*
 * Holds a segment with ends p0 and p2 and a middle point p1. The two-point constructor and
 * MakeLinear put p1 halfway between the ends, so the segment is straight. Clamp keeps the ends
 * inside a unit square centred on the origin.
 */
using System;
using UnityEngine;

namespace Shapes2D
{
    [Serializable]
    public struct PathSegment
    {
        public Vector3 p0;
        public Vector3 p1;
        public Vector3 p2;
        public PathSegment(Vector2 p0, Vector2 p1, Vector3 p2)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.p2 = p2;
        }

        public PathSegment(Vector2 p0, Vector2 p2)
        {
            this.p0 = p0;
            this.p2 = p2;
            // p1 is the average of the ends, e.g. p0 (0,0) and p2 (2,4) give p1 (1,2).
            this.p1 = p0 + ((p2 - p0) / 2);
        }

        public void Clamp()
        {
            // Shifts by 0.5, clamps to 0..1 and shifts back, keeping x and y of the ends in
            // -0.5..0.5; e.g. 0.8 becomes 0.5. p1 and z are left as they are.
            p0.x = Mathf.Clamp01(p0.x + 0.5f) - 0.5f;
            p0.y = Mathf.Clamp01(p0.y + 0.5f) - 0.5f;
            p2.x = Mathf.Clamp01(p2.x + 0.5f) - 0.5f;
            p2.y = Mathf.Clamp01(p2.y + 0.5f) - 0.5f;
        }

        public Vector3 midpoint
        {
            get { return p0 + ((p2 - p0) / 2); }
        }

        public void MakeLinear()
        {
            p1 = p0 + (p2 - p0) / 2f;
        }
    }
}
