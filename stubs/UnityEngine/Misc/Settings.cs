// Stand-in for the engine's QualitySettings, SystemInfo and Screen: plain values of a 1280x720 device.
using System;
using System.IO;

namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level = 1;
        static QualitySettings() => Engine.Resetting += () => level = 1;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }

    public static class SystemInfo
    {
        // A random id kept in the data folder, so it stays the same for that folder.
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "device_id.txt");
                if (File.Exists(path)) return File.ReadAllText(path).Trim();
                string id = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, id);
                return id;
            }
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }
}
