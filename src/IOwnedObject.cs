/// <summary>
/// Something a player owns; an empty OwnerId means nobody.
/// </summary>
public interface IOwnedObject
{
	string OwnerId { get; }
}
