namespace Assets.TowarIO.Cards.Behaviours
{
	/// <summary>
	/// The most a card may take from a tower it empties: nothing, one level (only while the
	/// tower is above level 1), or down to neutral.
	/// </summary>
	public enum DowngradeType
	{
		None,
		Level,
		Neutral
	}
}
