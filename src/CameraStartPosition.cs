using System;
using UnityEngine;

/// <summary>
/// A map's camera start position for each player (index: player id - 1).
/// </summary>
[Serializable]
public class CameraStartPosition
{
	public Vector3[] cameraStartPosition;
}

/// <summary>
/// A map's camera bounds: max x, min x, max z, min z.
/// </summary>
[Serializable]
public class MaxCameraPosition
{
	public float[] maxCameraPosition;
}
