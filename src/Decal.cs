/*
 * Leaves the sprite untouched for `lifetime` seconds, fades its alpha linearly to zero over
 * `fadeDuration` seconds, then destroys the whole GameObject.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class Decal : MonoBehaviour
{
	[SerializeField]
	protected float lifetime = 4.0f;
	[SerializeField]
	protected float fadeDuration = 1.0f;

	private SpriteRenderer renderer;

	void Start ()
	{
		renderer = GetComponent<SpriteRenderer> ();
		StartCoroutine (animate ());
	}

	IEnumerator animate ()
	{
		yield return new WaitForSeconds (lifetime);

		var startColor = renderer.color;
		var endColor = renderer.color;
		endColor.a = 0;

		var t = 0f;
		while (t < fadeDuration)
		{
			yield return null;

			t += Time.deltaTime;
			// On the final frame t may pass fadeDuration. Color.Lerp clamps at 1, so alpha ends at
			// exactly 0.
			renderer.color = Color.Lerp (startColor, endColor, t / fadeDuration);
		}

		Destroy (gameObject);
	}
}
