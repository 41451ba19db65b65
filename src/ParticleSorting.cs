/*
 * On Start, sets the particle system's renderer to sorting layer ID 0 and to the configured
 * sortingOrder.
 */
using UnityEngine;

public class ParticleSorting : MonoBehaviour
{
	public int sortingOrder = 3;

	// Use this for initialization
	void Start ()
	{
	
		gameObject.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerID = 0;
		gameObject.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = sortingOrder;
	}

}
