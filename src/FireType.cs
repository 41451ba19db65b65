/// <summary>
/// Ordered by strength: a stronger fire replaces a weaker one.
/// </summary>
public enum FireType
{
	Fire,
	Napalm
}
