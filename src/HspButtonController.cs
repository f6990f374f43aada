/*
 * Swaps a button's texture while the mouse is held over this object. TextureOn shows while pressed
 * on it. TextureOff returns on release over it, or when the pointer leaves it or hits nothing
 * while ButtonAction is set.
 */
using UnityEngine;

public class HspButtonController : MonoBehaviour {

public UnityEngine.Texture TextureOff;
public UnityEngine.Texture TextureOn;

	private GameObject selectedGameObject;
	private bool ButtonAction = false;

	void Update()
	{
		// One ray per frame serves both the release check and the hold check.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// Release is handled first. On the release frame GetMouseButton is false, so the hold
		// block cannot switch the texture back on.
		if (Input.GetMouseButtonUp(0))
		{
			if (Physics.Raycast(ray,out hit))
			{
				selectedGameObject = hit.collider.gameObject;
				if (selectedGameObject == gameObject)
				{
					ButtonAction = false;
					gameObject.renderer.material.mainTexture = TextureOff;
				 }
			 }
		 }

		if (Input.GetMouseButton(0))
		{

			if (Physics.Raycast(ray, out hit))
			{
				selectedGameObject = hit.collider.gameObject;
				if (selectedGameObject == gameObject)
				{
					ButtonAction = true;
					gameObject.renderer.material.mainTexture = TextureOn;

				}
				else if (selectedGameObject != gameObject && ButtonAction)
				{
					ButtonAction = false;
					gameObject.renderer.material.mainTexture = TextureOff;

					
				}
			}
			else if (!Physics.Raycast(ray,out hit)&&ButtonAction)
			{
				ButtonAction =false;
					gameObject.renderer.material.mainTexture = TextureOff;

			}

		 }

	}

}
