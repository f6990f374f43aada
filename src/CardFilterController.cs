using UnityEngine;
using System;

/// <summary>
/// The filter and sort panel of the card dock. Its children are one check box per choice,
/// Parts/&lt;CardFilterParts&gt;, Elements/&lt;CardFilterElements&gt; and Sort/&lt;CardSortType&gt;, and
/// the buttons ButtonDecide and ButtonClose. While shown it reads taps through Clicker.
/// </summary>
public class CardFilterController : MonoBehaviour
{
	public delegate void ClosingCallback(bool isChanged, CardFilterParts parts, CardFilterElements elements, CardSortType sortType);
	public delegate void UiClickCallback(int no);

	private ClosingCallback OnClosing;
	private UiClickCallback OnUiClick;
	private bool IsShown = false;

	// The choice in force, and the one being edited while the panel is shown.
	private CardFilterParts Parts = CardFilterParts.All;
	private CardFilterElements Elements = CardFilterElements.All;
	private CardSortType SortType = CardSortType.None;
	private CardFilterParts EditParts = CardFilterParts.All;
	private CardFilterElements EditElements = CardFilterElements.All;
	private CardSortType EditSortType = CardSortType.None;

	public CardFilterController SetClosingCallback(ClosingCallback cb)
	{
		OnClosing = cb;
		return this;
	}

	public CardFilterController SetUiClickCallback(UiClickCallback cb)
	{
		OnUiClick = cb;
		return this;
	}

	public CardFilterController SetChecked(CardFilterParts parts, CardFilterElements elements, CardSortType sortType)
	{
		Parts = EditParts = parts;
		Elements = EditElements = elements;
		SortType = EditSortType = sortType;
		Redraw();
		return this;
	}

	public void Show()
	{
		EditParts = Parts;
		EditElements = Elements;
		EditSortType = SortType;
		Redraw();
		gameObject.SetActive(true);
		IsShown = true;
	}

	public void Hide()
	{
		IsShown = false;
		gameObject.SetActive(false);
	}

	// The panel starts closed.
	void Start()
	{
		if (!IsShown) {
			gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if (!IsShown) {
			return;
		}
		GameObject clk = Clicker.Get();
		if (clk == null) {
			return;
		}
		if (clk == Child("ButtonDecide")) {
			Close(EditParts != Parts || EditElements != Elements || EditSortType != SortType);
			return;
		}
		if (clk == Child("ButtonClose")) {
			EditParts = Parts;
			EditElements = Elements;
			EditSortType = SortType;
			Close(false);
			return;
		}
		// The number handed to UiClickCallback is the group: 0 parts, 1 elements, 2 sort.
		int no = Pick(clk, "Parts", ref EditParts) ? 0
			: Pick(clk, "Elements", ref EditElements) ? 1
			: Pick(clk, "Sort", ref EditSortType) ? 2 : -1;
		if (no < 0) {
			return;
		}
		Redraw();
		if (OnUiClick != null) {
			OnUiClick(no);
		}
	}

	/// <summary>
	/// Hides the panel, keeps a changed choice and reports it.
	/// </summary>
	private void Close(bool isChanged)
	{
		Hide();
		Parts = EditParts;
		Elements = EditElements;
		SortType = EditSortType;
		if (OnClosing != null) {
			OnClosing(isChanged, Parts, Elements, SortType);
		}
	}

	private GameObject Child(string path)
	{
		return transform.Find(path).gameObject;
	}

	// Takes the tapped choice of one group; false when the tap is not one of its check boxes.
	private bool Pick<T>(GameObject clk, string group, ref T edit)
	{
		foreach (T v in Enum.GetValues(typeof(T))) {
			if (clk == Child(group + "/" + v)) {
				edit = v;
				return true;
			}
		}
		return false;
	}

	private void Redraw()
	{
		Check("Parts", EditParts);
		Check("Elements", EditElements);
		Check("Sort", EditSortType);
	}

	private void Check<T>(string group, T chosen)
	{
		foreach (T v in Enum.GetValues(typeof(T))) {
			Child(group + "/" + v).GetComponent<CheckBoxController>().check = v.Equals(chosen);
		}
	}
}
