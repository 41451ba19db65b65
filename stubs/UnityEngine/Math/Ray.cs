// Stand-in for the engine's Ray and RaycastHit: plain values (the physics stand-in fills hits).
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }
}
