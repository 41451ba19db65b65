using UnityEngine;
using UnityEngine.UI;

namespace Assets.HopliteHero.Scripts.System.Logging
{
	public class UITextLogger : MonoBehaviour, ILogger
	{
		public Text text;
		/// <summary>
		/// Trims off enough characters to keep the text string less than maxLength.
		/// Note that maxLength must be at least the length of the longest message.
		/// Set maxLength to -1 to disable this feature. [Default: -1]
		/// </summary>
		public int maxLength = -1;

		/// <summary>
		/// A Text assigned in the inspector wins; otherwise the sibling Text is used.
		/// </summary>
		private void Awake()
		{
			if (text == null)
			{
				initText();
			}
		}

		private void initText()
		{
			text = GetComponent<Text>();
		}

		public void log(string message)
		{
			Debug.Log(message);
			if (text == null)
			{
				initText();
			}
			// NOTE: Might cause poor performance if used frequently.
			text.text += "\n" + message;

			// Any maxLength of zero or less turns trimming off.
			if (maxLength > 0)
			{
				var numCharactersToTrim = text.text.Length - maxLength;
				if (numCharactersToTrim > 0)
				{
					// Keeps the newest text: at 120 characters with maxLength 100, the first 20
					// are dropped.
					text.text = text.text.Substring(numCharactersToTrim);
				}
			}
		}

		// note: object is a rserved keyword in C#
		public void log(object obj)
		{
			log(obj.ToString());
		}
	}
}
