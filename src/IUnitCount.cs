/// <summary>
/// Something that holds units: a tower or a moving unit.
/// </summary>
public interface IUnitCount
{
	int UnitCount { get; }
}
