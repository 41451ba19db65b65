using System;

namespace Assets.TowarIO.Scripts.Cards
{
	/// <summary>
	/// A class used to store how many of each card a player owns, or whether they selected a card
	/// for a match. This is a value type rather than a class since CardAsset is immutable and
	/// only quantity changes.
	/// </summary>
	public struct CardQuantity
	{
		private CardAsset card;
		private int quantity;

		/// <summary>
		/// The constructor rejects a negative quantity and a null card. The property setters below
		/// do not repeat these checks.
		/// </summary>
		public CardQuantity(CardAsset card, int quantity)
		{
			if (quantity < 0)
				throw new ArgumentOutOfRangeException("quantity", "Quantity cannot be negative");

			if (card == null)
				throw new ArgumentNullException("card", "Card cannot be null");
			this.card = card;
			this.quantity = quantity;
		}

		public CardAsset Card
		{
			get { return card; }
			set { this.card = value; }
		}

		public int Quantity
		{
			get { return quantity; }
			set { this.quantity = value; }
		}

		public override string ToString()
		{
			// Formats as name and count, e.g. "Shield (3)".
			return card.name + " (" + quantity + ")";
		}
	}
}
