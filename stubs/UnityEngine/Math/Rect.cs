// Stand-in for the engine's Rect and RectOffset: plain 2D rectangle and padding values.
namespace UnityEngine
{
    public struct Rect
    {
        public float width, height;
        public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
    }

    public class RectOffset
    {
        public int top, bottom;
    }
}
