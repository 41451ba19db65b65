// Stand-in for the engine's Input: mouse and touches fed by the host; button down/up derive from frame changes.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Ended }
    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static bool held, wasHeld;
        static KeyCode? key;
        static Touch[] current = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static void SetMouse(Vector3 screenPosition, bool held) { mousePosition = screenPosition; Input.held = held; }
        public static void SetTouches(params Touch[] touches) => current = touches ?? new Touch[0];

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static int touchCount => current.Length;
        public static Touch GetTouch(int index) => current[index];
        // A key pressed by the host is down for the next frame only.
        public static void PressKey(KeyCode key) => Input.key = key;
        public static bool GetKeyDown(KeyCode key) => Input.key == key;

        internal static void EndFrame() { wasHeld = held; key = null; }
        internal static void Clear() { held = wasHeld = false; key = null; mousePosition = Vector3.zero; current = new Touch[0]; }
    }
}
