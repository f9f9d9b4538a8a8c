/*
 * Tracks at most one active prop per PropEnum, together with its expiry timer. Picking up a kind
 * that is already active releases the new prop and extends the running timer. Otherwise the prop's
 * ability starts and a timer removes it after its duration. Both maps are keyed by PropEnum and
 * change together.
 */
using System.Collections.Generic;
using System.Linq;
using App.Scripts.Custom.Manager.Game.UI;
using App.Scripts.Custom.Manager.Timer;
using App.Scripts.Utility;
using UnityEngine;
namespace App.Scripts.Custom.Manager.Prop {
    public static class PropBox {
        private static readonly Dictionary<PropEnum, BasePropEntity> PropMap = new();
        
        private static readonly Dictionary<PropEnum, Timer.Timer> PropTimerMap = new();

        public static void AddProp(BasePropEntity prop) {
            var propType = prop.PropEnum;
            if (PropMap.TryGetValue(propType, out var activeProp))
            {
                prop.Release();
                var timer = PropTimerMap[propType];
                // The extension uses the active prop's duration, read after the duplicate has been
                // released.
                var duration = activeProp.Data.GetDuration();
                timer.AddDuration(duration);
                activeProp.RefreshAbility();
                MonoSingleton<UIManager>.Instance.StackPropCountDown(activeProp, duration);
            }
            else {
                prop.Hide();
                prop.AddAbility();
                var duration = prop.Data.GetDuration();
                var timer = Timer.Timer.Register(duration, () => RemoveProp(propType));
                PropMap.Add(propType, prop);
                PropTimerMap.Add(propType, timer);
                MonoSingleton<UIManager>.Instance.AddPropCountDown(prop, duration);
            }
        }

        private static void RemoveProp(PropEnum propEnum) {
            if (PropMap.TryGetValue(propEnum, out var prop)) {
                MonoSingleton<UIManager>.Instance.RemovePropCountDown(prop);
                prop.RemoveAbility();
                prop.Release();
                PropMap.Remove(propEnum);
                PropTimerMap.Remove(propEnum);
            }
        }

        public static void ClearAllProp() {
            // Timers are cancelled first so none can fire RemoveProp afterwards. ToArray is needed
            // because RemoveProp removes from PropMap while the loop runs.
            foreach (var timer in PropTimerMap)
                timer.Value.Cancel();
            PropTimerMap.Clear();
            foreach (var prop in PropMap.Values.ToArray()) 
                RemoveProp(prop.PropEnum);
        }
    }
}
