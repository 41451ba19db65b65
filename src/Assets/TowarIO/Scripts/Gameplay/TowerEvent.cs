/*
 * A serializable UnityEvent subclass whose listeners receive a Tower.
 */
using System;
using UnityEngine.Events;

namespace Assets.TowarIO.Scripts.Gameplay
{
	[Serializable]
	public class TowerEvent : UnityEvent<Tower> { }
}
