/// <summary>
/// What SpawnObject does when a full pool has no inactive object.
/// </summary>
public enum PoolFullBehavior
{
	ReturnNull,
	ReturnOldest,
	ThrowError
}
