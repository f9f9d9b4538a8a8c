using System;
using GameFramework;
using UnityEngine;

namespace App.Scripts.Custom.Manager
{
    /// <summary>
    /// Pooled show data of an entity: where it appears and which prefab and logic type it uses.
    /// </summary>
    [Serializable]
    public class EntityData : IReference
    {
        public Vector3    Position { get; set; }
        public Quaternion Rotation { get; set; } = Quaternion.identity;
        public Vector3    Scale    { get; set; } = Vector3.one;

        public string EntityPath { get; set; }
        public Type   EntityType { get; set; }

        public static T Acquire<T>() where T : EntityData, new()
        {
            return ReferencePool.Acquire<T>();
        }

        public void Release()
        {
            ReferencePool.Release(this);
        }

        public virtual void Clear()
        {
            Position   = Vector3.zero;
            Rotation   = Quaternion.identity;
            Scale      = Vector3.one;
            EntityPath = null;
            EntityType = null;
        }
    }
}
