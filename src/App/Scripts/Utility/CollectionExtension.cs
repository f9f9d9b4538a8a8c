using System.Collections.Generic;

namespace App.Scripts.Utility
{
    public static class CollectionExtension
    {
        /// <summary>Copies every pair of other into dictionary, replacing the values of keys it has.</summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> other)
        {
            foreach (var pair in other)
            {
                dictionary[pair.Key] = pair.Value;
            }
        }
    }
}
