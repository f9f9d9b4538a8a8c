// Stand-in for Lightning Bolt 2D (outside library, not served by NuGet): no drawing; FireOnce builds a jagged path with its own random numbers.
using System.Collections.Generic;
using UnityEngine;

public class LightningBolt2D : MonoBehaviour
{
    /// <summary>Where the bolt starts, in world space.</summary>
    public Vector3 startPoint;

    /// <summary>Where the bolt ends, in world space.</summary>
    public Vector3 endPoint;

    private readonly List<Vector3> points = new List<Vector3>();

    /// <summary>Stand-in only: how many times the bolt has fired.</summary>
    public int FireCount { get; private set; }

    /// <summary>Stand-in only: the jagged line of the last bolt, from startPoint to endPoint.</summary>
    public IReadOnlyList<Vector3> Points => points;

    /// <summary>Fires one bolt from startPoint to endPoint.</summary>
    public void FireOnce()
    {
        const int segments = 8;
        points.Clear();
        Vector3 along = endPoint - startPoint;
        Vector3 side = new Vector3(-along.y, along.x, 0f).normalized * (along.magnitude * 0.05f);
        var random = new System.Random(unchecked(GetInstanceID() * 397 + FireCount));
        points.Add(startPoint);
        for (int i = 1; i < segments; i++)
        {
            points.Add(startPoint + along * (i / (float)segments) + side * (float)(random.NextDouble() * 2.0 - 1.0));
        }
        points.Add(endPoint);
        FireCount++;
    }
}
