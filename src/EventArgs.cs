/*
 * Declares concrete [Serializable] UnityEvent subclasses for common argument types, so that fields
 * of these types can be serialized by Unity and edited in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class StringEvent : UnityEvent<string>{}

[System.Serializable]
public class ShortEvent : UnityEvent<short>{}

[System.Serializable]
public class IntEvent : UnityEvent<int>{}

/// <summary>
/// Listeners receive both ints in the order they are passed to Invoke.
/// </summary>
[System.Serializable]
public class IntPairEvent : UnityEvent<int,int>{}

[System.Serializable]
public class UintEvent : UnityEvent<uint>{}

[System.Serializable]
public class FloatEvent : UnityEvent<float>{}

[System.Serializable]
public class BoolEvent : UnityEvent<bool>{}

[System.Serializable]
public class Vector2Event : UnityEvent<Vector2>{}

[System.Serializable]
public class Vector3Event : UnityEvent<Vector3>{}

[System.Serializable]
public class QuaternionEvent : UnityEvent<Quaternion>{}

[System.Serializable]
public class GameObjectEvent : UnityEvent<GameObject>{}

/// <summary>
/// The 3D Collider and the 2D Collider2D are unrelated types, so each needs its own event class.
/// </summary>
[System.Serializable]
public class ColliderEvent : UnityEvent<Collider>{}

[System.Serializable]
public class Collider2DEvent : UnityEvent<Collider2D>{}
