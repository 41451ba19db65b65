/*
 * Forwards every logged string or object to Unity's console through Debug.Log.
 */
namespace Assets.HopliteHero.Scripts.System.Logging
{
	public class ConsoleLogger : ILogger
	{
		public void log(string message)
		{
			UnityEngine.Debug.Log(message);
		}

		public void log(object obj)
		{
			UnityEngine.Debug.Log(obj);
		}
	}
}
