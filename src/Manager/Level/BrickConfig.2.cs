using System;
using App.Scripts.Custom.Manager.Brick;
using I2.Loc;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Level
{
    /// <summary>
    /// Serializable so Unity can store it; being a struct, it is copied on assignment.
    /// </summary>
    [Serializable]
    public struct BrickConfig
    {
        public int Index; // 选填
        public int Hp;
        /// <summary>
        /// Number and ExtraData are bytes, limited to 0 through 255.
        /// </summary>
        public byte Number;
        public byte ExtraData;
        public bool IsAnim;

        public BrickShape Shape;
        public BrickType Type;

        public Vector2 Position;
        public Quaternion Rotation;
        public Vector2 Scale;
    }
}
