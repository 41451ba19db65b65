/// <summary>
/// A service registered with the ServiceLocator. It fires DestroyedEvent when it goes away.
/// </summary>
public interface IService
{
	IServiceEvent DestroyedEvent { get; }
}
