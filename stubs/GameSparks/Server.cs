// Stand-in for the game backend's server: one account for this device, kept in gamesparks.json beside PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace GameSparks.Core
{
    internal class GSAccount
    {
        public string DisplayName;
        public int Trophies;
        public Dictionary<string, int> Goods = new Dictionary<string, int>();
        public string LoginDay, MatchDay;
        public bool ReceivedLoginCards;

        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        private static Dictionary<string, string> config;
        static GSAccount() => Engine.Resetting += () => config = null;

        private static string DataDir => Application.persistentDataPath;
        internal static string FilePath => Path.Combine(DataDir, "gamesparks.json");
        internal static string Today => DateTime.UtcNow.ToString("yyyy-MM-dd");

        internal static GSAccount Load() =>
            File.Exists(FilePath) ? JsonSerializer.Deserialize<GSAccount>(File.ReadAllText(FilePath), options) : new GSAccount();

        internal void Save()
        {
            Directory.CreateDirectory(DataDir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this, options));
        }

        internal void AddGood(string shortCode, int quantity) => Goods[shortCode] = Goods.GetValueOrDefault(shortCode) + quantity;

        // "key value" lines of the stand-in's data file.
        internal static string Config(string key)
        {
            // The file is read once and kept until Engine.Resetting clears it. A line with no
            // space is dropped, and a key given twice makes ToDictionary throw.
            config ??= File.ReadLines(Path.Combine(AppContext.BaseDirectory, "gamesparks.txt"))
                .Select(l => l.Trim().Split(' ', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1].Trim());
            return config.GetValueOrDefault(key);
        }

        internal static string[] ConfigList(string key) => Config(key).Split(' ', StringSplitOptions.RemoveEmptyEntries);
    }
}
