// Stand-in for the keychain plug-in: "key value" lines in keychain.txt in the data folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace FSG.iOSKeychain
{
    /// <summary>
    /// Every call rereads the whole file, and each SetValue rewrites all of it with the new pair
    /// merged in.
    /// </summary>
    public static class Keychain
    {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "keychain.txt");

        private static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? File.ReadLines(FilePath).Select(l => l.Split(' ', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static string GetValue(string key) => Load().GetValueOrDefault(key);

        public static void SetValue(string key, string value)
        {
            var values = Load();
            values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, values.Select(p => p.Key + " " + p.Value));
        }
    }
}
