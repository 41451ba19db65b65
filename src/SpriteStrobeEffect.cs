/*
 * Implements the strobe's on and off states by toggling the SpriteRenderer's visibility.
 */
using UnityEngine;

[RequireComponent (typeof (SpriteRenderer))]
public class SpriteStrobeEffect : StrobeEffectBase
{
	private SpriteRenderer renderer;

	void Start ()
	{
		renderer = GetComponent<SpriteRenderer> ();
	}

	public override void TurnOn ()
	{
		renderer.enabled = true;
	}

	public override void TurnOff ()
	{
		renderer.enabled = false;
	}
}
