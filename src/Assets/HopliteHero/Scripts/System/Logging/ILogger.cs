/*
 * Declares an empty interface in the logging namespace. It has no members.
 */
namespace Assets.HopliteHero.Scripts.System.Logging
{
	public interface ILogger
	{
	}
}
