/*
 * Points the attached Canvas's world camera at the scene's main camera once, when the component
 * starts.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class AssignCanvasToMainCamera : MonoBehaviour
{
	void Start ()
	{
		GetComponent<Canvas>().worldCamera = Camera.main;
	}
}
