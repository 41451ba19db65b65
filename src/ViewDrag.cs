/*
 * Pans this transform while the left mouse button is held. The press records the mouse and
 * transform positions, and each held frame sets the position to the start position minus the drag,
 * measured in world space.
 */
using UnityEngine;

public class ViewDrag : MonoBehaviour {

	void Start () {
	
	}

	Vector3 hitPosition = Vector3.zero;
	Vector3 currentPosition = Vector3.zero;
	Vector3 cameraPosition = Vector3.zero;

	void Update ()
	{
		if(Input.GetMouseButtonDown(0))
		{
			hitPosition = Input.mousePosition;
			cameraPosition = transform.position;
		}
		if(Input.GetMouseButton(0))
		{
			currentPosition = Input.mousePosition;
			LeftMouseDrag();
		}
	}

	void LeftMouseDrag()
	{
		// The camera height is used as the projection depth, so both screen points map to the same
		// plane.
		currentPosition.z = hitPosition.z = cameraPosition.y;

		Vector3 direction = Camera.main.ScreenToWorldPoint(currentPosition) - Camera.main.ScreenToWorldPoint(hitPosition);
		direction = direction * -1.0f;
 
		transform.position = cameraPosition + direction;
	}
}
