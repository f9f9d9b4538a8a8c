/*
 * Stores an array of colors as an asset that can be created from the editor's create menu.
 */
using UnityEngine;

namespace App.Scripts.Custom.Manager.Brick
{
    [CreateAssetMenu(fileName = "BrickColors", menuName = "BrickColors", order = 0)]
    public class BrickColors : ScriptableObject
    {
        public Color[] Colors;
    }
}
