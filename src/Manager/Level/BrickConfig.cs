/*
 * Level data types: enums for animation kind and loop behaviour, and a serializable per-brick
 * record that combines stats, a shape and a type with 2D placement.
 */
using System;
using App.Scripts.Custom.Manager.Brick;
using I2.Loc;
using Newtonsoft.Json.Converters;
using Shapes2D;
using UnityEngine;
using UnityEngine.Rendering;

namespace App.Scripts.Custom.Manager.Level
{
    public enum AnimType
    {
        Move,
        LocalMove,
        Rotate,
        LocalRotate,
        Scale,
    }

    public enum LoopType
    {
        Restart, //重复，graph做完一个动作后，回到起始位置，重新开始这个动作
        YoYo, //yoyo类的，会反方向再做一次
    }

    [Serializable]
    public struct BrickConfig
    {
        public int Index; // 选填
        public int Hp;
        public byte Number;
        public byte ExtraData;
        public bool IsAnim;

        public BrickShape Shape;
        public BrickType Type;

        public Vector2 Position;
        /// <summary>
        /// Rotation is a full Quaternion, even though position and scale are 2D.
        /// </summary>
        public Quaternion Rotation;
        public Vector2 Scale;
    }
}
