/*
 * Pooled event that carries one Action for its handler to run. Acquire(Action) takes an instance
 * from the base pool and stores the action, and Clear sets the action back to null.
 */
using System;
using App.Scripts.Utility;

namespace App.Scripts.Custom.Manager.Mobile
{
    public class AdvertisementEvent : BaseEventArgs<AdvertisementEvent>
    {
        public Action action;
        public static AdvertisementEvent Acquire(Action _action)
        {
            var advertisementEvent = Acquire();
            advertisementEvent.action = _action;
            return advertisementEvent;
        }

        public override void Clear()
        {
            action = null;
        }
    }
}
