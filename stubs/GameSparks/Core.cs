// Stand-in for the game backend's client core (GameSparks.Core): connection state and response data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameSparks.Core
{
    public static class GS
    {
        public static bool Available { get; private set; } = true;
        public static bool Authenticated { get; internal set; }
        public static Action<bool> GameSparksAvailable { get; set; }
        static GS() => UnityEngine.Engine.Resetting += () => { Available = true; Authenticated = false; GameSparksAvailable = null; };

        // Drops the connection and makes a new one; the player must authenticate again.
        public static void Disconnect()
        {
            ShutDown();
            Available = true;
            GameSparksAvailable?.Invoke(true);
        }

        public static void ShutDown()
        {
            Authenticated = false;
            Available = false;
            GameSparksAvailable?.Invoke(false);
        }
    }

    public class GSData
    {
        public GSData() : this(new Dictionary<string, object>()) { }
        public GSData(IDictionary<string, object> data) { BaseData = data; }

        public IDictionary<string, object> BaseData { get; }
        public string JSON => JsonSerializer.Serialize(BaseData);

        public int? GetInt(string key) => BaseData.TryGetValue(key, out var v) && v is IConvertible && !(v is string) ? Convert.ToInt32(v) : null;
        public string GetString(string key) => BaseData.TryGetValue(key, out var v) ? v as string : null;
        public bool? GetBoolean(string key) => BaseData.TryGetValue(key, out var v) && v is bool b ? b : null;
        public List<string> GetStringList(string key) => BaseData.TryGetValue(key, out var v) && v is IEnumerable<string> l ? l.ToList() : null;
    }
}
