using UnityEngine;
using System.Collections;

/// <summary>
/// The "new arrival" banner of a campaign card on the gacha result screen.
/// </summary>
public class GachaNewArrivalController : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
		animation.Play("Window_zoom_in");
	}

	public void Hide()
	{
		StartCoroutine(_Hide());
	}

	// The banner is turned off once the zoom-out has had its 0.4 seconds, as CloseController does.
	private IEnumerator _Hide()
	{
		animation.Play("Window_zoom_out");
		yield return new WaitForSeconds(0.4f);
		gameObject.SetActive(false);
	}
}
