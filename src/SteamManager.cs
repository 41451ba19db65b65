using UnityEngine;

/// <summary>
/// The attribute allows one per GameObject, not one per scene.
/// </summary>
[DisallowMultipleComponent] // only one instance of this class should exist
public class SteamManager : MonoBehaviour {
}
