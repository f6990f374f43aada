/*
 * Plays TapAnimA each frame the button is held over this object's collider, and TapAnimB on
 * release over it or when the pointer moves off while pressed, with ButtonAction marking the
 * pressed pose. Either active blackout stops input and releases a pressed button; Active(false)
 * stops input but leaves the pose. Scale is reset to 1 on enable and when Active turns input back
 * on.
 */
using UnityEngine;

public class ButtonController : MonoBehaviour 
{
	public GameObject BlackOut;
	public GameObject BlackOut2;
	protected string TapAnimA;
	protected string TapAnimB;
	private GameObject selectedGameObject;
	private bool ButtonAction;
	private bool isActive = true;

	//-------------------------------------------

	void Awake() 
	{
		// Default clip names; both fields are protected, so derived classes can read or replace
		// them.
		TapAnimA = "Tap_reaction";
		TapAnimB = "Tap_reactionB";
	}

	void Update() 
	{
		if (!isActive) {
			return;
		}

		if (BlackOut != null && BlackOut.activeSelf){
			if(ButtonAction){
				ButtonAction = false;
				gameObject.animation.Play(TapAnimB); 
			}
			return;
		}
		
		if (BlackOut2 != null && BlackOut2.activeSelf) {
			if (ButtonAction) {
				ButtonAction = false;
				gameObject.animation.Play(TapAnimB); 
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
					gameObject.animation.Play(TapAnimB); 
				}
			}
		}
		if(Input.GetMouseButton(0)) {			
			if (Physics.Raycast(ray, out hit)){
				selectedGameObject = hit.collider.gameObject;
				if (selectedGameObject == gameObject) {					
					ButtonAction = true;
					gameObject.animation.Play(TapAnimA); 
				}
				else if (selectedGameObject != gameObject) {
					if(ButtonAction){
						ButtonAction = false;
						gameObject.animation.Play(TapAnimB); 
					}
				}
			}
			else if (!Physics.Raycast(ray, out hit)) {
				if(ButtonAction){
					ButtonAction = false;
					gameObject.animation.Play(TapAnimB); 
				}
			}
		}
	}

	void OnEnable()
	{
		gameObject.transform.SetLocalScale(1.0f, 1.0f, 1.0f);
	}

	public void Active(bool flag)
	{
		// Only a false-to-true change resets the scale; repeated Active(true) calls leave it as it
		// is.
		if (!isActive && flag) {
			gameObject.transform.SetLocalScale(1.0f, 1.0f, 1.0f);
		}

		isActive = flag;
	}
}
