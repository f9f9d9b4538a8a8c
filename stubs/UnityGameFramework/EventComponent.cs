// Stand-in for UnityGameFramework's EventComponent (outside library, not served by NuGet): GameFramework's event pool pumped each frame.
using System;
using GameFramework;
using GameFramework.Event;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Handlers per event id over GameFramework's EventPool. Fire queues the event, which is
    /// dispatched by this component's next Update (the next frame, or later this frame when the
    /// component updates after the sender); FireNow dispatches at once. Either way the event goes
    /// back to the ReferencePool after the dispatch. Fire is safe from any thread.
    /// </summary>
    public class EventComponent : GameFrameworkComponent
    {
        private readonly EventPool<GameEventArgs> eventPool = new EventPool<GameEventArgs>();

        public bool Check(int id, EventHandler<GameEventArgs> handler) => eventPool.Check(id, handler);

        /// <summary>Subscribing the same handler to the same id twice is an error.</summary>
        public void Subscribe(int id, EventHandler<GameEventArgs> handler) => eventPool.Subscribe(id, handler);

        public void Unsubscribe(int id, EventHandler<GameEventArgs> handler) => eventPool.Unsubscribe(id, handler);

        public void Fire(object sender, GameEventArgs e) => eventPool.Fire(sender, e);

        public void FireNow(object sender, GameEventArgs e) => eventPool.FireNow(sender, e);

        private void Update() => eventPool.Update(Time.deltaTime, Time.unscaledDeltaTime);

        private void OnDestroy() => eventPool.Shutdown();
    }
}
