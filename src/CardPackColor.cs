/// <summary>
/// Three card pack colours: Default, which is zero, then Silver and Gold.
/// </summary>
public enum CardPackColor
{
	Default,
	Silver,
	Gold
}
