/*
 * Adds helpers for lists and arrays: last element, random element or index, and linear search. It
 * also adds a facing test for transforms and a random point inside bounds. Empty collections
 * return default(T) or -1 instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ExtensionMethods
{
	/// <summary>
	/// Returns the last element in the array, or null if the array is empty
	/// </summary>
	/// <returns>The last.</returns>
	/// <param name="list">List.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetLast<T>(this List<T> list)
	{
		if(list.Count == 0)
		{
			return default(T);
		}
		
		return list[list.Count-1];
	}
	
	public static T GetLast<T>(this T[] array)
	{
		if(array.Length == 0)
		{
			return default(T);
		}
		
		return array[array.Length-1];
	}
	
	public static T GetRandomElement<T>(this List<T> list)
	{
		if(list.Count == 0)
		{
			return default(T);
		}
		
		// The int overload of Random.Range leaves out its upper bound, so for a Count of 4 the
		// index is 0 to 3.
		int index = UnityEngine.Random.Range(0, list.Count);
		
		return list[index];
	}
	
	public static T GetRandomElement<T>(this T[] array)
	{
		if(array.Length == 0)
		{
			return default(T);
		}
		
		int index = UnityEngine.Random.Range(0, array.Length);
		
		return array[index];
	}
	
	public static int GetRandomIndex<T>(this List<T> list)
	{
		if(list.Count == 0)
		{
			return -1;
		}
		
		return UnityEngine.Random.Range(0, list.Count);
	}
	
	public static int GetRandomIndex<T>(this T[] array)
	{
		if(array.Length == 0)
		{
			return -1;
		}
		
		return UnityEngine.Random.Range(0, array.Length);
	}
	
	public static int IndexOf<T>(this T[] array, T search)
	{
		for(int i = 0; i < array.Length; i++)
		{
			if(array[i].Equals(search))
			{
				return i;
			}
		}
		
		return -1;
	}
	
	public static bool IsLookingAt(this Transform transform, Vector3 target, float degreesTolerance = 15)
	{
		// Compares the forward direction with the direction to the target. With the default of 15,
		// a target 10 degrees off counts and one 20 degrees off does not.
		if(Vector3.Angle(transform.forward, target-transform.position) < degreesTolerance)
		{
			return true;
		}
		
		return false;
	}

	public static Vector3 GetRandomPoint(this Bounds bounds)
	{
		// Each axis lands between center minus extents and center plus extents. For a center of 2
		// and extents of 1 on x, x falls between 1 and 3.
		float x = bounds.center.x + Random.Range(-1f, 1f) * bounds.extents.x;
		float y = bounds.center.y + Random.Range(-1f, 1f) * bounds.extents.y;
		float z = bounds.center.z + Random.Range(-1f, 1f) * bounds.extents.z;

		return new Vector3(x, y, z); 
	}
}
