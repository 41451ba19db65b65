/*
 * Holds inspector-set skin purchase names, a loading indicator and a string-carrying login event.
 * Its only behaviour is to announce itself through DestroyedEvent when Unity destroys it.
 */
using UnityEngine;
using UnityEngine.Events;

public class FacebookService : MonoBehaviour, IService
{
	private static FacebookService instance;

    [SerializeField]
    protected Loading loader;

    [SerializeField]
    protected string zombiesSkinIAPName = "skin_zombies";

    [SerializeField]
    protected string xmasSkinIAPName = "skin_xmas";

    [SerializeField]
    protected string hipstersSkinIAPName = "skin_hipsters";

    [SerializeField]
    protected string vampiresSkinIAPName = "skin_vamp";

    [SerializeField]
    protected string piratesSkinIAPName = "skin_pirates";

    [SerializeField]
    protected StringEvent loggedInEvent = new StringEvent();
    public StringEvent LoggedInEvent
    {
        get
        {
            return this.loggedInEvent;
        }
    }

    [SerializeField]
    private IServiceEvent destroyedEvent = new IServiceEvent();
    public IServiceEvent DestroyedEvent
    {
        get
        {
            return this.destroyedEvent;
        }
    }

	/// <summary>
	/// Passes this instance to DestroyedEvent listeners so they can drop any IService reference to
	/// it.
	/// </summary>
	void OnDestroy()
	{
        this.destroyedEvent.Invoke(this);
	}
}
