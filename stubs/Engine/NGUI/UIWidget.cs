// Replaces NGUI: UIWidget, a drawn element with a depth and an alpha.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth { get; set; }

	public float alpha { get; set; } = 1f;
}
