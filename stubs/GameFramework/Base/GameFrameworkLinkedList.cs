// Stand-in for GameFramework's GameFrameworkLinkedList<T> (outside library, not served by NuGet): the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace GameFramework
{
    /// <summary>
    /// A linked list kept in insertion order: Add appends at the end.
    /// </summary>
    public sealed class GameFrameworkLinkedList<T> : ICollection<T>, IEnumerable<T>
    {
        private readonly LinkedList<T> m_LinkedList = new LinkedList<T>();

        public int Count
        {
            get
            {
                return m_LinkedList.Count;
            }
        }

        bool ICollection<T>.IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public void Add(T value)
        {
            m_LinkedList.AddLast(value);
        }

        public bool Remove(T value)
        {
            return m_LinkedList.Remove(value);
        }

        public bool Contains(T value)
        {
            return m_LinkedList.Contains(value);
        }

        public void Clear()
        {
            m_LinkedList.Clear();
        }

        public void CopyTo(T[] array, int index)
        {
            m_LinkedList.CopyTo(array, index);
        }

        /// <summary>
        /// Calls action for each value in order. The next node is taken before the call, so the
        /// action may remove the current value; values it adds at the end are visited too.
        /// </summary>
        public void ForEach(Action<T> action)
        {
            if (action == null)
            {
                throw new GameFrameworkException("Action is invalid.");
            }

            LinkedListNode<T> current = m_LinkedList.First;
            while (current != null)
            {
                LinkedListNode<T> next = current.Next;
                action(current.Value);
                current = next;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_LinkedList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
