/*
 * Event payload that hands the loaded prefabs, keyed by pool id, to PoolComponent, which copies
 * the map when the event arrives.
 */
using System.Collections.Generic;
using App.Scripts.Utility;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Pool
{
    public class PoolEventArgs : BaseEventArgs<PoolEventArgs>
    {
        /// <summary>
        /// [poolId/goId, GameObject]
        /// </summary>
        public readonly Dictionary<int, GameObject> PoolMap = new Dictionary<int, GameObject>();
    }
}
