using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Assets.TowarIO.Scripts.Cards
{
	// This is the way to serialise a generic type with Unity
	[Serializable]
	public class CardAssetEvent : UnityEvent<CardAsset> { }

	/// <summary>
	/// The same pattern is used for events that carry several cards, such as a pack's contents.
	/// </summary>
	[Serializable]
	public class CardCollectionEvent : UnityEvent<ICollection<CardAsset>> { }
}
