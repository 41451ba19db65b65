using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// The game's English texts, read from Data/strings.txt beside the program: one "key text" or
/// "key=text" a line. A missing key shows as [key].
/// </summary>
public static class Localization
{
	private static Dictionary<string, string> strings;

	public static string Get(string key)
	{
		return GetOrDefault(key, "[" + key + "]");
	}

	public static string GetFormatted(string key, params object[] args)
	{
		return string.Format(CultureInfo.InvariantCulture, Get(key), args);
	}

	public static string GetOrDefault(string key, string defaultValue = "")
	{
		if (strings == null)
			strings = load(Path.Combine(AppContext.BaseDirectory, "Data", "strings.txt"));

		string text;
		return key != null && strings.TryGetValue(key, out text) ? text : defaultValue;
	}

	private static Dictionary<string, string> load(string path)
	{
		var result = new Dictionary<string, string>();
		if (!File.Exists(path))
		{
			UnityEngine.Debug.LogError("No strings file at " + path);
			return result;
		}

		foreach (string line in File.ReadAllLines(path))
		{
			int separator = line.IndexOfAny(new[] { ' ', '=' });
			if (separator > 0)
				result[line.Substring(0, separator)] = line.Substring(separator + 1);
		}
		return result;
	}
}
