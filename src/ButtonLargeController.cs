/*
 * Drives a large 3D button from mouse raycasts each frame. Holding the left button over this
 * object's collider plays the press animation. Releasing over it, sliding off it, or an active
 * BlackOut plays the release animation. ButtonAction records whether the press animation is
 * showing, so a slide-off or BlackOut release plays only once.
 */
using UnityEngine;

public class ButtonLargeController : MonoBehaviour
{
	
	public GameObject BlackOut;
	
	GameObject selectedGameObject;
	bool ButtonAction  = false;
	
	void Update() 
	{
		// While BlackOut is active, all input is ignored, and a held press is undone first.
		if (BlackOut!=null && BlackOut.activeSelf) {
			if (ButtonAction)
			{
				ButtonAction = false;
				gameObject.animation.Play("Tap_reaction_largeB");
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
					gameObject.animation.Play("Tap_reaction_largeB");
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
						gameObject.animation.Play("Tap_reaction_large");
					}	
					else if(selectedGameObject != gameObject && ButtonAction == true)
					{
						ButtonAction = false;
						gameObject.animation.Play("Tap_reaction_largeB");
					}
				
				}
			
				else if(!Physics.Raycast(ray, out hit) && ButtonAction == true)
				{
					ButtonAction = false;
					gameObject.animation.Play("Tap_reaction_largeB");
				}
			}
 	}
}
