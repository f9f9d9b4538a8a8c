using System;
using App.Scripts.Utility;

namespace App.Scripts.Custom.Manager.Mobile
{
    /// <summary>
    /// Pooled event carrying a callback. Clear drops the callback so a reused instance cannot run
    /// an old action.
    /// </summary>
    public class AdvertisementEvent : BaseEventArgs<AdvertisementEvent>
    {
        public Action action;
        public static AdvertisementEvent Acquire(Action _action)
        {
            var _rewardED = Acquire();
            _rewardED.action = _action;
            return _rewardED;
        }

        public override void Clear()
        {
            action = null;
        }
    }
}
