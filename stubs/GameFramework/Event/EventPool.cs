// Stand-in for GameFramework's EventPool<T> (outside library, not served by NuGet): the members the game calls.
using System;
using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// Handlers subscribed per event id. Fire queues an event for the next Update, FireNow
    /// dispatches at once; either way the event goes back to the ReferencePool afterwards, so the
    /// sender must not touch it again. A handler that throws is logged and the others still run.
    /// Handlers are called from a copy of the list: one subscribed during a dispatch waits for the
    /// next event, one unsubscribed during a dispatch is not called after its removal.
    /// </summary>
    public sealed class EventPool<T> where T : BaseEventArgs
    {
        private readonly Dictionary<int, List<EventHandler<T>>> m_EventHandlers = new Dictionary<int, List<EventHandler<T>>>();
        private Queue<QueuedEvent> m_Events = new Queue<QueuedEvent>();
        private Queue<QueuedEvent> m_DispatchingEvents = new Queue<QueuedEvent>();
        private readonly object m_Lock = new object();

        /// <summary>
        /// Dispatches, in firing order, the events queued before this call. Events fired by the
        /// handlers meanwhile wait for the next Update.
        /// </summary>
        public void Update(float elapseSeconds, float realElapseSeconds)
        {
            Queue<QueuedEvent> events;
            lock (m_Lock)
            {
                if (m_Events.Count == 0)
                {
                    return;
                }

                events = m_Events;
                m_Events = m_DispatchingEvents;
                m_DispatchingEvents = events;
            }

            while (events.Count > 0)
            {
                QueuedEvent queuedEvent = events.Dequeue();
                HandleEvent(queuedEvent.Sender, queuedEvent.EventArgs);
            }
        }

        /// <summary>
        /// Drops the queued events (releasing them) and all handlers.
        /// </summary>
        public void Shutdown()
        {
            Clear();
            lock (m_Lock)
            {
                m_EventHandlers.Clear();
            }
        }

        /// <summary>
        /// Drops the queued events without dispatching them and releases them to the pool.
        /// </summary>
        public void Clear()
        {
            List<T> dropped = new List<T>();
            lock (m_Lock)
            {
                while (m_Events.Count > 0)
                {
                    dropped.Add(m_Events.Dequeue().EventArgs);
                }
            }

            foreach (T e in dropped)
            {
                ReferencePool.Release(e);
            }
        }

        /// <summary>
        /// Whether handler is subscribed to id.
        /// </summary>
        public bool Check(int id, EventHandler<T> handler)
        {
            if (handler == null)
            {
                throw new GameFrameworkException("Event handler is invalid.");
            }

            lock (m_Lock)
            {
                return m_EventHandlers.TryGetValue(id, out List<EventHandler<T>> handlers) && handlers.Contains(handler);
            }
        }

        /// <summary>
        /// Adds handler for id. Subscribing the same handler to the same id twice is an error.
        /// </summary>
        public void Subscribe(int id, EventHandler<T> handler)
        {
            if (handler == null)
            {
                throw new GameFrameworkException("Event handler is invalid.");
            }

            lock (m_Lock)
            {
                if (!m_EventHandlers.TryGetValue(id, out List<EventHandler<T>> handlers))
                {
                    handlers = new List<EventHandler<T>>();
                    m_EventHandlers.Add(id, handlers);
                }
                else if (handlers.Contains(handler))
                {
                    throw new GameFrameworkException("Event handler is duplicate for event id '" + id + "'.");
                }

                handlers.Add(handler);
            }
        }

        /// <summary>
        /// Removes handler from id; a handler that is not subscribed is ignored.
        /// </summary>
        public void Unsubscribe(int id, EventHandler<T> handler)
        {
            if (handler == null)
            {
                throw new GameFrameworkException("Event handler is invalid.");
            }

            lock (m_Lock)
            {
                if (m_EventHandlers.TryGetValue(id, out List<EventHandler<T>> handlers))
                {
                    handlers.Remove(handler);
                    if (handlers.Count == 0)
                    {
                        m_EventHandlers.Remove(id);
                    }
                }
            }
        }

        /// <summary>
        /// Queues e for the next Update. Safe to call from any thread.
        /// </summary>
        public void Fire(object sender, T e)
        {
            if (e == null)
            {
                throw new GameFrameworkException("Event is invalid.");
            }

            lock (m_Lock)
            {
                m_Events.Enqueue(new QueuedEvent(sender, e));
            }
        }

        /// <summary>
        /// Dispatches e at once on the calling thread, then releases it.
        /// </summary>
        public void FireNow(object sender, T e)
        {
            if (e == null)
            {
                throw new GameFrameworkException("Event is invalid.");
            }

            HandleEvent(sender, e);
        }

        private void HandleEvent(object sender, T e)
        {
            try
            {
                int id = e.Id;
                EventHandler<T>[] handlers;
                lock (m_Lock)
                {
                    if (!m_EventHandlers.TryGetValue(id, out List<EventHandler<T>> list))
                    {
                        return;
                    }

                    handlers = list.ToArray();
                }

                foreach (EventHandler<T> handler in handlers)
                {
                    if (!Check(id, handler))
                    {
                        continue;
                    }

                    try
                    {
                        handler(sender, e);
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine("Event handler for event id '" + id + "' (" + e.GetType().FullName + ") threw: " + exception);
                    }
                }
            }
            finally
            {
                ReferencePool.Release(e);
            }
        }

        private readonly struct QueuedEvent
        {
            public QueuedEvent(object sender, T eventArgs)
            {
                Sender = sender;
                EventArgs = eventArgs;
            }

            public object Sender
            {
                get;
            }

            public T EventArgs
            {
                get;
            }
        }
    }
}
