using System.Collections.Generic;

public static class DictionaryExtensions
{
	/// <summary>
	/// Removes the entries whose value is null or a destroyed engine object.
	/// </summary>
	public static void StripKeysWithNullValues<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
	{
		var keys = new List<TKey>();
		foreach (var pair in dictionary)
		{
			if (pair.Value == null || (pair.Value is UnityEngine.Object o && o == null))
				keys.Add(pair.Key);
		}
		foreach (TKey key in keys)
			dictionary.Remove(key);
	}
}
