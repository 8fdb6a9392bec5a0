/*
 * Turns the first touch into mouse callbacks. Each frame it raycasts up to 1000 units from the
 * main camera and, by touch phase, sends OnMouseDown, OnMouseDrag or OnMouseUp to the hit
 * collider. Stationary and canceled touches send nothing.
 */
using UnityEngine;

public class TouchToMouse : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		if(Input.touchCount > 0){
			Touch touch = Input.touches [0];
			Ray ray = Camera.main.ScreenPointToRay (touch.position);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, 1000)) {
				if(touch.phase == TouchPhase.Began){
					hit.collider.SendMessage("OnMouseDown",SendMessageOptions.DontRequireReceiver);
				} else if(touch.phase == TouchPhase.Moved){
					hit.collider.SendMessage("OnMouseDrag",SendMessageOptions.DontRequireReceiver);
				} else if(touch.phase == TouchPhase.Ended){
					hit.collider.SendMessage("OnMouseUp",SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
