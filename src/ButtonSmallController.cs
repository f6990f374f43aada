/*
 * Handles presses and releases like the large button, but with the small tap animations. Holding
 * the left mouse button over this collider plays the press clip. Releasing over it, moving off it
 * while pressed, or an active overlay plays the release clip. ButtonAction marks the pressed
 * state, so slide-off and overlay releases fire once.
 */
using UnityEngine;

public class ButtonSmallController : MonoBehaviour
{
	
	public GameObject BlackOut;
	public GameObject BlackOut2;
	
	GameObject selectedGameObject;
	bool ButtonAction = false;
	
	void Update() 
	{
		if (BlackOut!=null && BlackOut.activeSelf) {
			if (ButtonAction){
				ButtonAction = false;
				gameObject.animation.Play("Tap_reaction smallB");	
			}
			return;
		}
		
		// A second overlay blocks input the same way, and either one being active is enough.
		if (BlackOut2!=null && BlackOut2.activeSelf) {
			if (ButtonAction){
				ButtonAction = false;
				gameObject.animation.Play("Tap_reaction smallB");	
			}
			return;
		}
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;

			if(Input.GetMouseButtonUp(0) && Physics.Raycast(ray, out hit))
			{
				selectedGameObject = hit.collider.gameObject;
			
				if(selectedGameObject == gameObject)
				{
					ButtonAction = false;
					gameObject.animation.Play("Tap_reaction smallB");
				}
			}
		
			if(Input.GetMouseButton(0))
			{
				if(Physics.Raycast(ray, out hit))
				{
					selectedGameObject = hit.collider.gameObject;
				
					if(selectedGameObject == gameObject)
					{
						ButtonAction = true;
						gameObject.animation.Play("Tap_reaction small");
					}	
					else if(selectedGameObject != gameObject && ButtonAction == true)
					{
						ButtonAction = false;
						gameObject.animation.Play("Tap_reaction smallB");
					}
				
				}
			
				else if(!Physics.Raycast(ray, out hit) && ButtonAction == true)
				{
					ButtonAction = false;
					gameObject.animation.Play("Tap_reaction smallB");
				}
			}
 	}
}
