/*
 * An asset holding one setting, pixels per unit, which defaults to 100.
 */
using UnityEngine;

public class Shapes2DPrefs : ScriptableObject
{
    public float pixelsPerUnit = 100f;
}
