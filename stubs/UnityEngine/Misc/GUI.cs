// Stand-in for the engine's immediate-mode GUI: keeps the labels drawn in this frame's OnGUI calls, nothing else.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle { }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle[] customStyles = { new GUIStyle() };
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
    }

    public static class GUILayout
    {
        // Cleared before each frame's OnGUI calls; the host's screen prints them.
        public static readonly List<string> Labels = new List<string>();

        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void Label(string text) => Labels.Add(text);
        public static void Label(string text, GUIStyle style) => Labels.Add(text);
        public static bool Button(string text) => false;
    }
}
