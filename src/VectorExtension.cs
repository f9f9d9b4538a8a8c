using UnityEngine;

/// <summary>
/// In the global namespace: used from files that import no namespace of the game.
/// </summary>
public static class VectorExtension
{
    public static Vector2 ToVector2(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }
}
