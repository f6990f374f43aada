using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on a UILabel and pops a floating "+n" or "-n" above it, which rises and is removed after
/// the given duration. The colour goes into the text as NGUI colour markup.
/// </summary>
public class HeadUpText : MonoBehaviour
{
	private const float RISE = 30.0f;

	public void Add(int value, Color32 plusColor, Color32 minusColor, float duration)
	{
		// Nothing changed, nothing to show.
		if (value == 0) {
			return;
		}
		Color32 c = (value > 0) ? plusColor : minusColor;
		var go = new GameObject("HeadUpText");
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		var label = go.AddComponent<UILabel>();
		label.text = "[" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + "]" + ((value > 0) ? "+" : "") + value + "[-]";
		StartCoroutine(_Float(go, duration));
	}

	private IEnumerator _Float(GameObject go, float duration)
	{
		iTween.MoveTo(go, iTween.Hash(
			"y", RISE,
			"islocal", true,
			"time", duration
		));
		yield return new WaitForSeconds(duration);
		Destroy(go);
	}
}
