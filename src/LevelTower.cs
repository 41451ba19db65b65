using System;

/// <summary>
/// An entry of a tower's per-level objects; nothing reads it yet.
/// </summary>
[Serializable]
public class LevelTower
{
}
