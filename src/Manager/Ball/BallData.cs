/*
 * Holds per-ball settings handed to the entity layer: a DRBall row, speed, direction, freeze and
 * sleepiness flags, and a damage multiplier. BallComponent takes it from EntityData's pool, so
 * Clear returns every field to its default before reuse.
 */
using UnityEngine;

namespace App.Scripts.Custom.Manager.Ball
{
    [System.Serializable]
    public class BallData : EntityData
    {
        public DRBall       EntityBall;
        public float        Speed;
        public bool         IsFreeze;
        /// <summary>
        /// Starts at 1, and ResetDamage or Clear return it there.
        /// </summary>
        public float        DamageRate = BaseDamageRate;
        
        
        private const float BaseDamageRate = 1f;
        
        public Vector2      Direction       { get; set; }
        public bool         IsPenetration   { get; set; }
        public bool         IsSleepyToBrick { get; set; }
        public bool         IsSleepyToBoard { get; set; }

        public void ResetDamage()
        {
            DamageRate = BaseDamageRate;            
        }

        public override void Clear()
        {
            base.Clear();

            EntityBall      = null;
            IsPenetration   = false;
            IsFreeze        = false;
            IsSleepyToBoard = false;
            IsSleepyToBrick = false;
            
            Speed           = 0;
            Direction       = Vector2.zero;
            DamageRate      = BaseDamageRate;
        }
    }
}
