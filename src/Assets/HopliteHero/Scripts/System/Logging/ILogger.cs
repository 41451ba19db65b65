namespace Assets.HopliteHero.Scripts.System.Logging
{
	public interface ILogger
	{
		void log(string message);
		void log(object obj);
	}
}
