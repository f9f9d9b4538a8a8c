/*
 * Per-entity prop data: the table row plus a speed. GetDuration and GetValue read Duration and
 * Value straight from that row, so EntityProp must be set before either is called.
 */
using System;
using App.Scripts.Utility;
using UnityEngine;
namespace App.Scripts.Custom.Manager.Prop
{
    [Serializable]
    public class PropData : EntityData{
        public DRProp EntityProp { get; set; }
        
        public float Speed { get; set; }

        public float GetDuration()
        {
            return EntityProp.Duration;
        }
        
        public float GetValue()
        {
            return EntityProp.Value;
        }

        public override void Clear()
        {
            base.Clear();
        }
    }
}
