using System;

namespace Assets.AlteRia.Scripts.Types
{
	[System.Serializable]
	public struct FloatRange
	{
		public float min;
		public float max;

		/// <summary>
		/// Use this to explicitly check if a range is valid, i.e. min is less than or equal to max.
		/// This wil also fix invalid data.
		/// </summary>
		public void Validate()
		{
			// Raises max to min, so min 5 and max 3 become 5..5.
			if (max < min)
			{
				max = min;
			}
		}
	}
}
