// Stand-in for UniRx (outside library, not served by NuGet): value observers checked on the engine stand-in's player loop, Pairwise, Subscribe, AddTo, DictionaryDisposable.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>Two successive values.</summary>
    public struct Pair<T> : IEquatable<Pair<T>>
    {
        public T Previous { get; }

        public T Current { get; }

        public Pair(T previous, T current)
        {
            Previous = previous;
            Current = current;
        }

        public bool Equals(Pair<T> other) =>
            EqualityComparer<T>.Default.Equals(Previous, other.Previous) && EqualityComparer<T>.Default.Equals(Current, other.Current);

        public override bool Equals(object obj) => obj is Pair<T> p && Equals(p);

        public override int GetHashCode() => HashCode.Combine(Previous, Current);

        public override string ToString() => $"({Previous}, {Current})";
    }

    /// <summary>Runs an action once on Dispose.</summary>
    internal sealed class ActionDisposable : IDisposable
    {
        private Action dispose;

        public ActionDisposable(Action dispose) => this.dispose = dispose;

        public void Dispose()
        {
            Action a = dispose;
            dispose = null;
            a?.Invoke();
        }
    }

    /// <summary>An observable made of a subscribe function.</summary>
    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) => this.subscribe = subscribe;

        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
    }

    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;
        private readonly Action<Exception> onError;
        private readonly Action onCompleted;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value) => onNext?.Invoke(value);

        public void OnError(Exception error)
        {
            if (onError != null) onError(error);
            else Debug.LogException(error);
        }

        public void OnCompleted() => onCompleted?.Invoke();
    }

    /// <summary>The per-frame work of UniRx: value watchers and AddTo bindings, run after Update.</summary>
    internal static class FrameLoop
    {
        private static readonly List<Func<bool>> watchers = new List<Func<bool>>();

        static FrameLoop()
        {
            EngineLoop.AfterUpdate += Tick;
            EngineLoop.Resetting += () => watchers.Clear();
        }

        /// <summary>Calls the function once a frame until it returns false.</summary>
        internal static void Add(Func<bool> watcher) => watchers.Add(watcher);

        private static void Tick()
        {
            foreach (var w in watchers.ToArray())
            {
                bool keep;
                try
                {
                    keep = w();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    keep = false;
                }
                if (!keep) watchers.Remove(w);
            }
        }
    }

    public static class ObserveExtensions
    {
        /// <summary>Sends the selected value at subscription, then each change, checked once a frame after Update;
        /// completes when the source (a destroyed UnityEngine.Object, or collected) is gone.</summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source,
            Func<TSource, TProperty> propertySelector) where TSource : class
        {
            var comparer = EqualityComparer<TProperty>.Default;
            bool unityObject = source is UnityEngine.Object;
            var weak = new WeakReference<TSource>(source);
            return new AnonymousObservable<TProperty>(observer =>
            {
                bool stopped = false;
                if (!weak.TryGetTarget(out TSource first) || (unityObject && (UnityEngine.Object)(object)first == null))
                {
                    observer.OnCompleted();
                    return new ActionDisposable(null);
                }
                TProperty last = propertySelector(first);
                observer.OnNext(last);
                FrameLoop.Add(() =>
                {
                    if (stopped) return false;
                    if (!weak.TryGetTarget(out TSource s) || (unityObject && (UnityEngine.Object)(object)s == null))
                    {
                        stopped = true;
                        observer.OnCompleted();
                        return false;
                    }
                    TProperty value = propertySelector(s);
                    if (comparer.Equals(value, last)) return true;
                    last = value;
                    try
                    {
                        observer.OnNext(value);
                    }
                    catch (Exception)
                    {
                        stopped = true;
                        throw;
                    }
                    return !stopped;
                });
                return new ActionDisposable(() => stopped = true);
            });
        }
    }

    public static class Observable
    {
        /// <summary>Each value with the one before it (from the second value on).</summary>
        public static IObservable<Pair<T>> Pairwise<T>(this IObservable<T> source) =>
            new AnonymousObservable<Pair<T>>(observer =>
            {
                bool hasPrevious = false;
                T previous = default;
                return source.Subscribe(new AnonymousObserver<T>(value =>
                {
                    if (hasPrevious) observer.OnNext(new Pair<T>(previous, value));
                    previous = value;
                    hasPrevious = true;
                }, observer.OnError, observer.OnCompleted));
            });
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(new AnonymousObserver<T>(onNext, null, null));
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes the disposable when the component's game object is destroyed (checked once a frame).</summary>
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (gameObjectComponent == null)
            {
                disposable.Dispose();
                return disposable;
            }
            return AddTo(disposable, gameObjectComponent.gameObject);
        }

        /// <summary>Disposes the disposable when the game object is destroyed (checked once a frame).</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            FrameLoop.Add(() =>
            {
                if (gameObject != null) return true;
                disposable.Dispose();
                return false;
            });
            return disposable;
        }
    }

    /// <summary>A dictionary of disposables: Remove, Clear and Dispose dispose the values they drop.</summary>
    public sealed class DictionaryDisposable<TKey, TValue> : IDictionary<TKey, TValue>, IDisposable where TValue : IDisposable
    {
        private readonly Dictionary<TKey, TValue> inner;
        private bool disposed;

        public DictionaryDisposable() => inner = new Dictionary<TKey, TValue>();

        public DictionaryDisposable(IEqualityComparer<TKey> comparer) => inner = new Dictionary<TKey, TValue>(comparer);

        /// <summary>Replacing a value does not dispose the old one.</summary>
        public TValue this[TKey key]
        {
            get => inner[key];
            set
            {
                if (disposed) value.Dispose();
                else inner[key] = value;
            }
        }

        public int Count => inner.Count;

        public bool IsReadOnly => false;

        public ICollection<TKey> Keys => inner.Keys;

        public ICollection<TValue> Values => inner.Values;

        /// <summary>After Dispose, added values are disposed at once.</summary>
        public void Add(TKey key, TValue value)
        {
            if (disposed)
            {
                value.Dispose();
                return;
            }
            inner.Add(key, value);
        }

        public bool Remove(TKey key)
        {
            if (!inner.TryGetValue(key, out TValue value)) return false;
            inner.Remove(key);
            value.Dispose();
            return true;
        }

        public void Clear()
        {
            var values = new List<TValue>(inner.Values);
            inner.Clear();
            foreach (var v in values) v.Dispose();
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            Clear();
        }

        public bool ContainsKey(TKey key) => inner.ContainsKey(key);

        public bool TryGetValue(TKey key, out TValue value) => inner.TryGetValue(key, out value);

        public Dictionary<TKey, TValue>.Enumerator GetEnumerator() => inner.GetEnumerator();

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)inner).Contains(item);

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) =>
            ((ICollection<KeyValuePair<TKey, TValue>>)inner).CopyTo(array, arrayIndex);

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item) =>
            ((ICollection<KeyValuePair<TKey, TValue>>)inner).Contains(item) && Remove(item.Key);

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator() => inner.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => inner.GetEnumerator();
    }
}
