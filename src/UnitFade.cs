/*
 * Fades a unit's mesh alpha as it passes through towers. The first tower contact hides it at once,
 * for a unit spawning inside its tower, and sets isSpawn. Later entries fade it out and exits fade
 * it back in. Each trigger stops the running fade before starting the next, so they never overlap.
 */
using UnityEngine;
using System.Collections;

public class UnitFade : MonoBehaviour
{

	[SerializeField]
	private bool isMainUnit;
	[SerializeField]
	private CanvasGroup unitCounter;
	[SerializeField]
	private MeshRenderer[] allMesh;
	private bool isSpawn;


	private void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Tower") {
			// The spawn tower's own trigger takes the else branch, so the fade-in on leaving
			// starts from fully transparent.
			if (isSpawn) {
				StopAllCoroutines ();
				StartCoroutine (FadeObject (false));
			} else {
				for (int i = 0; i < allMesh.Length; i++) {
					Color color = allMesh [i].material.color;
					color.a = 0;
					allMesh [i].material.color = color;
				}
				isSpawn = true;
			}
		}
	}

	private void OnTriggerExit (Collider other)
	{
		if (other.tag == "Tower") {
			StopAllCoroutines ();
			StartCoroutine (FadeObject (true));
		}
	}

	private IEnumerator FadeObject(bool fadeIn)
	{	
		// Five steps of 0.2 every 0.05 s cover the full 0 to 1 range in 0.25 s. Mesh alpha is
		// clamped, and the counter changes once per step, only for the main unit.
		for (int i = 0; i < 5; i++)
		{
			for (int j = 0; j < allMesh.Length; j++) {
				Color color = allMesh [j].material.color;
				if (fadeIn == true) {
					color.a += 0.2f;
					if (isMainUnit && j == 0) {
						unitCounter.alpha += 0.2f;
					}
				} else {
					color.a -= 0.2f;
					if (isMainUnit && j == 0) {
						unitCounter.alpha -= 0.2f;
					}
				}
				if (color.a > 1) {
					color.a = 1;
				} else if (color.a < 0) {
					color.a = 0;
				}
				allMesh [j].material.color = color;
			}
			yield return new WaitForSeconds(0.05f);

		}
	}
}
