/*
 * Switches the sibling Animator on or off through two public methods that events can call.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class DisableAnimator : MonoBehaviour
{
	public void Enable()
	{
		GetComponent<Animator>().enabled = true;
	}

	public void Disable()
	{
		GetComponent<Animator>().enabled = false;
	}
}
