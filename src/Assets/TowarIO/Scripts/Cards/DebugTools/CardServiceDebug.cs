using System.Collections.Generic;
using UnityEngine;

namespace Assets.TowarIO.Scripts.Cards.DebugTools
{
	/// <summary>
	/// Used with CardService prefab
	/// </summary>
	[RequireComponent(typeof(CardService))]
	public class CardServiceDebug : MonoBehaviour
	{
		public List<CardAsset> selectedCards = new List<CardAsset>();

		/// <summary>
		/// Start runs after every Awake, and RequireComponent keeps cardService non-null. Cards are
		/// selected in list order.
		/// </summary>
		private void Start()
		{
			CardService cardService = GetComponent<CardService>();

			// auto-select any designated cards
			foreach (var card in selectedCards)
			{
				cardService.SelectCard(card);
			}
		}
	}
}
