// Replaces NGUI: UIWrapContent, a vertical list of reused rows that reports each row's index.
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	void Start()
	{
		WrapContent(true, true);
	}

	// resetPosition lays the rows out from the top (row i at y = -i * itemSize, as NGUI does);
	// updateItems reports every row with its real index (its y / itemSize: 0, -1, -2...).
	public void WrapContent(bool updateItems, bool resetPosition)
	{
		Transform t = transform;
		int count = t.childCount;
		if (resetPosition)
		{
			for (int i = 0; i < count; i++)
			{
				t.GetChild(i).localPosition = new Vector3(0f, -i * itemSize, 0f);
			}
		}
		if (!updateItems || onInitializeItem == null) return;
		for (int i = 0; i < count; i++)
		{
			Transform child = t.GetChild(i);
			onInitializeItem(child.gameObject, i, Mathf.RoundToInt(child.localPosition.y / itemSize));
		}
	}
}
