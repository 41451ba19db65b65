/*
 * An empty component with no fields or methods.
 */
using Assets.TowarIO.Scripts.Cards;
using Telsafen.Kepler.Photon;
using UnityEngine;
using UnityEngine.UI;

public class CheatManager : MonoBehaviour
{
}
