/*
 * Plays the 0.375 press clip each frame the button is held with the pointer over this object's
 * collider, and the 0.375B clip on release over it or when the pointer moves off while pressed;
 * ButtonAction marks the pressed pose. BlackOut is checked with activeSelf, so only its own flag
 * matters; while it is set, input is ignored and a pressed button is released.
 */
using UnityEngine;

public class Button03Controller : MonoBehaviour 
{
	public GameObject BlackOut;

	private GameObject selectedGameObject;
	private bool ButtonAction;

	void Update() 
	{
		if (BlackOut != null && BlackOut.activeSelf) {
			if (ButtonAction) {
				ButtonAction = false;
				gameObject.animation.Play("Tap_reaction_item_0.375B"); 
			}
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Input.GetMouseButtonUp(0)) {	
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);	
			if (Physics.Raycast(ray, out hit)){
				selectedGameObject = hit.collider.gameObject;
				if (selectedGameObject == gameObject) {	
					ButtonAction = false;
					gameObject.animation.Play("Tap_reaction_item_0.375B"); 
				}
			}
		}
		if(Input.GetMouseButton(0)) {			
			if (Physics.Raycast(ray, out hit)){
				selectedGameObject = hit.collider.gameObject;
				if (selectedGameObject == gameObject) {					
					ButtonAction = true;
					gameObject.animation.Play("Tap_reaction_item_0.375"); 
				}
				else if (selectedGameObject != gameObject) {
					if(ButtonAction){
						ButtonAction = false;
						gameObject.animation.Play("Tap_reaction_item_0.375B"); 
					}
				}
			}
			else if (!Physics.Raycast(ray, out hit)) {
				if(ButtonAction){
					ButtonAction = false;
					gameObject.animation.Play("Tap_reaction_item_0.375B"); 
				}
			}
		}
	}
}
