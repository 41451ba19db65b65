using System;
using System.Collections.Generic;

namespace Assets.HopliteHero.Scripts.System
{
	/// <summary>
	/// Creates a cache that retires key-value pairs after the specified max size is met
	/// </summary>
	public class ObjectCache<K, V>
	{
		private Dictionary<K, V> dictionary;
		private int maxCapacity;
		private List<K> orderedKeys;

		public ObjectCache(int startingCapacity, int maxCapacity)
		{
			if (maxCapacity < startingCapacity)
			{
				// startingCapacity must not exceed maxCapacity.
				throw new ArgumentException("startingCapacity cannot exceed maxCapacity");
			}

			dictionary = new Dictionary<K, V>(startingCapacity);
			orderedKeys = new List<K>(startingCapacity);
			this.maxCapacity = maxCapacity;
		}

		public void Add(K key, V value)
		{
			// check if new addition exceeds capacity w/o key update
			if (dictionary.Count == maxCapacity)
			{
				var oldestKey = orderedKeys[0];
				orderedKeys.RemoveAt(0);
				dictionary.Remove(oldestKey);
			}

			// Keys must be new; Dictionary.Add throws on a duplicate.
			dictionary.Add(key, value);
			orderedKeys.Add(key);
		}

		public int Count
		{
			get
			{
				return dictionary.Count;
			}
		}

		/// <summary>
		/// A missing key yields default(V).
		/// </summary>
		public V Get(K key)
		{
			V value;
			dictionary.TryGetValue(key, out value);
			return value;
		}

		public bool ContainsKey(K key)
		{
			// Dictionary.ContainsKey throws on a null key, so null reports false.
			if(key == null)
			{
				return false;
			}
			return dictionary.ContainsKey(key);
		}

		public void Clear()
		{
			dictionary.Clear();
			orderedKeys.Clear();
		}
	}
}
