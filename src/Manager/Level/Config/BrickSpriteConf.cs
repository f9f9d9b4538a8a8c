/*
 * Asset that maps each brick type to one sprite and each brick shape to a brick sprite plus a
 * border sprite. LevelMaker reads and edits both maps, which persist through
 * UnitySerializedDictionary's key and value lists.
 */
using System;
using App.Scripts.Custom.Manager.Brick;
using App.Scripts.Custom.Manager.Level.Edit;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Level.Config
{
    [Serializable]
    public class BrickSprite
    {
        public Sprite Brick;
        public Sprite Border;
    }
    
    [Serializable]
    public class BrickTypeDictionary : UnitySerializedDictionary<BrickType, Sprite>
    {
    }

    [Serializable]
    public class BrickShapeDictionary : UnitySerializedDictionary<BrickShape, BrickSprite>
    {
    }

    [CreateAssetMenu(fileName = "BrickSpriteConf",menuName = "BrickSpriteConf",order = 0)]
    public class BrickSpriteConf : ScriptableObject
    {
        public BrickTypeDictionary BrickTypeDictionary = new BrickTypeDictionary();
        public BrickShapeDictionary BrickShapeDictionary = new BrickShapeDictionary();
    }
}
