using System;
using App.Scripts.Custom;
using GameFramework;
using GameFramework.Event;

namespace App.Scripts.Utility
{
    /// <summary>
    /// A pooled game event with one id per event type, fired through GameRoot.Event.
    /// </summary>
    public abstract class BaseEventArgs<T> : GameEventArgs where T : BaseEventArgs<T>, new()
    {
        public static readonly int EventId = typeof(T).GetHashCode();

        public override int Id => EventId;

        public static T Acquire()
        {
            return ReferencePool.Acquire<T>();
        }

        public static void Register(EventHandler<GameEventArgs> handler)
        {
            GameRoot.Event.Subscribe(EventId, handler);
        }

        /// <summary>Queued to the next frame; the event goes back to the pool after its dispatch.</summary>
        public void Fire(object sender = null)
        {
            GameRoot.Event.Fire(sender, this);
        }

        public override void Clear()
        {
        }
    }
}
