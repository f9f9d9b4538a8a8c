/*
 * Lets Unity store a Dictionary. Before serialization the entries are copied into two parallel
 * lists, and after deserialization the dictionary is rebuilt from them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.Scripts.Custom.Manager.Level.Edit
{
    public abstract class UnitySerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
    {
        [SerializeField, HideInInspector]
        private List<TKey> keyData = new List<TKey>();

        [SerializeField, HideInInspector]
        private List<TValue> valueData = new List<TValue>();

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            this.Clear();

            // Pairs up entries only as far as the shorter list goes. A repeated key keeps the
            // later value, because the indexer overwrites instead of throwing.
            for (int i = 0; i < this.keyData.Count && i < this.valueData.Count; i++)
            {
                this[this.keyData[i]] = this.valueData[i];
            }
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            this.keyData.Clear();
            this.valueData.Clear();

            foreach (var item in this)
            {
                this.keyData.Add(item.Key);
                this.valueData.Add(item.Value);
            }
        }
    }
}
