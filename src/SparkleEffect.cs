using UnityEngine;

/// <summary>
/// The sparkles over a card pack that invite a tap; its particles show while it is active.
/// </summary>
public class SparkleEffect : MonoBehaviour
{
}
