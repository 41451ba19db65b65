using UnityEngine;

namespace Assets.TowarIO.Scripts.Cards
{
	/// <summary>
	/// A specific card that can be played in a match.
	/// 
	/// This is an asset, which means it doesn't hold state about whether the player owns this card or has
	/// equipped it for a match, for example. It contains stuff that's independent of the player: the
	/// card's name, rarity, appearance and behaviour.
	/// </summary>
	[CreateAssetMenu(fileName = "Card", menuName = "Cards/Card", order = 1)]
	public class CardAsset : ScriptableObject
	{
		/// <summary>
		/// nameKey must be unique across all loaded cards, because CardService stores them in a
		/// dictionary keyed by it.
		/// </summary>
		[Tooltip("Key for the name of this card in the localization files, and key used to activate this card through Photon RPCs")]
		[SerializeField]
		private string nameKey;
		[SerializeField]
		private string actionKey;
		[SerializeField]
		private CardRarityAsset rarity;
		[SerializeField]
		private Sprite image;
		[SerializeField]
		[Tooltip("A prefab which contains the behaviour of this card")]
		private GameObject prefab;

		public string NameKey { get { return nameKey; } }

		public CardRarityAsset Rarity { get { return rarity; } }

		/// <summary>
		/// The description key is derived from nameKey, e.g. "shield" gives "shield-desc". Renaming
		/// nameKey changes both lookups.
		/// </summary>
		public string DescriptionKey { get { return nameKey + "-desc"; } }

		public string ActionKey { get { return actionKey; } }

		public GameObject Prefab { get { return prefab; } }

		public Sprite Image { get { return image; } }

		/// <summary>
		/// Returns the asset name, not the localized card name.
		/// </summary>
		public override string ToString()
		{
			return base.name;
		}
	}
}
