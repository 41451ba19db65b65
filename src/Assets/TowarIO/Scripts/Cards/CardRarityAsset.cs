using UnityEngine;

namespace Assets.TowarIO.Scripts.Cards
{
	/// <summary>
	/// The rarity of a card. This determines the card's background image, the camera shake and host light
	/// during purchase, and how long a card needs to be selected in a match before being fully available.
	/// </summary>
	[CreateAssetMenu(fileName = "Card Rarity", menuName = "Cards/Rarity", order = 2)]
	public class CardRarityAsset : ScriptableObject
	{
		[Tooltip("Key for the name of this rarity in the localization files")]
		[SerializeField]
		private string nameKey;
		[Tooltip("Color of this rarity")]
		[SerializeField]
		private Color color;
		/// <summary>
		/// Limited to 0 to 360 seconds after the round starts. The default is 60.
		/// </summary>
		[Range(0, 360), Tooltip("The duration in seconds after a round starts before cards of this rarity become available for use")]
		[SerializeField]
		private float delayBeforeAvailable = 60f;
		[Tooltip("The card background image for this rarity")]
		[SerializeField]
		private Sprite image;
		[SerializeField]
		private bool infinite;
		/// <summary>
		/// Resources folder that CardService loads this rarity's cards from. A card reachable from
		/// two rarities' paths would be added twice, and Dictionary.Add throws on the second.
		/// </summary>
		[SerializeField]
		private string resourcesPath;

		public string NameKey { get { return nameKey; } }

		public Color Color { get { return color; } }

		public float DelayBeforeAvailable { get { return delayBeforeAvailable; } }

		public bool Infinite { get { return infinite; } }

		public Sprite Image { get { return image; } }

		public string ResourcesPath { get { return resourcesPath; } }
	}
}
