using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The reward list of an arena or event detail. SetPrizeList keeps the prizes, ApplyPrizeList
/// builds one cell per prize (Prefabs/Prize_cell, named Prize&lt;index&gt;) under the list object,
/// and CheckClick opens the detail of a tapped card prize.
/// </summary>
public class PrizeListController
{
	protected const float CELL_HEIGHT = 40.0f;

	private static PrizeListController instance;

	protected int PrizeMax = 0;
	protected int[] PrizeItem;
	protected int[] PrizeType;
	protected int[] PrizePoint;
	protected int[] PrizeNum;

	// The rows built by the last ApplyPrizeList; CellIndex holds the prize index of each cell.
	private List<GameObject> Rows = new List<GameObject>();
	private List<GameObject> Cells = new List<GameObject>();
	private List<int> CellIndex = new List<int>();
	private ScrollController Scroller;

	public static PrizeListController getInstance()
	{
		if (instance == null) {
			instance = new PrizeListController();
		}
		return instance;
	}

	public void SetPrizeList(int prizeMax, int[] prizeItem, int[] prizeType, int[] prizePoint, int[] prizeNum)
	{
		PrizeMax = prizeMax;
		PrizeItem = prizeItem;
		PrizeType = prizeType;
		PrizePoint = prizePoint;
		PrizeNum = prizeNum;
	}

	/// <summary>
	/// Builds the list and lets the detail's scroller reach its end; the scroller stops while
	/// blackOut (behind a prize detail) is up.
	/// </summary>
	public void ApplyPrizeList(GameObject prizeListObj, GameObject detailTop, GameObject blackOut)
	{
		ClearRows();
		int rows = Layout(prizeListObj);
		Scroller = detailTop.GetComponent<ScrollController>();
		if (Scroller != null) {
			Scroller.BlackOut = blackOut;
			Scroller.Limit_y_max = Scroller.Limit_y_min + rows * CELL_HEIGHT;
		}
	}

	/// <summary>
	/// Returns the prize index of the tapped cell, or -1 when the tap is not on the list. A card
	/// prize opens in bonusDetail (its count is the card's rank) over blackOut.
	/// </summary>
	public int CheckClick(GameObject clicked, SoundSe se, GameObject blackOut, GameObject bonusDetail)
	{
		// A drag of the detail or an open blackout is no tap on the list.
		if (clicked == null || blackOut.activeSelf || (Scroller != null && Scroller.isMoved)) {
			return -1;
		}
		int idx = -1;
		for (var t = clicked.transform; t != null && idx < 0; t = t.parent) {
			int c = Cells.IndexOf(t.gameObject);
			if (c >= 0) {
				idx = CellIndex[c];
			}
		}
		if (idx < 0) {
			return -1;
		}
		se.Play(SoundSe.SE_CMN_DECISION);
		if (PrizeItem[idx] < 100000) {
			blackOut.SetActive(true);
			bonusDetail.SetActive(true);
			bonusDetail.GetComponent<ItemDetailController>().Set(PrizeItem[idx], (PrizeNum[idx] > 1) ? PrizeNum[idx] : 1, 0, false, true);
			bonusDetail.animation.Play("Window_zoom_in");
		}
		return idx;
	}

	/// <summary>
	/// Puts the rows under the list object and returns how many there are.
	/// </summary>
	protected virtual int Layout(GameObject prizeListObj)
	{
		for (int i = 0; i < PrizeMax; i++) {
			AddCell(prizeListObj, i, i);
		}
		return PrizeMax;
	}

	protected void AddCell(GameObject parent, int index, int row)
	{
		var cell = AddRow(parent, "Prefabs/Prize_cell", "Prize" + index, row);
		// A rank prize names its rank, a point prize the points it needs (BonusType numbers).
		string point = PrizePoint[index] + ((PrizeType[index] == (int)BonusType.ArenaRankBonus) ? "位" : "PT");
		cell.transform.Find("Point").GetComponent<TextMesh>().text = point;
		cell.transform.Find("Name").GetComponent<TextMesh>().text = BonusEffectController.MakeGotItemStr(PrizeItem[index], PrizeNum[index]);
		// Currencies have no row in the item master, so they show no picture.
		var icon = cell.transform.Find("Icon").GetComponent<IconController>();
		if (PrizeItem[index] < Const.ITEM_GEM2) {
			icon.Set(PrizeItem[index]);
		} else {
			icon.Clear();
		}
		Cells.Add(cell);
		CellIndex.Add(index);
	}

	protected GameObject AddRow(GameObject parent, string prefab, string name, int row)
	{
		var go = Object.Instantiate(Resources.Load(prefab)) as GameObject;
		go.name = name;
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(0.0f, -row * CELL_HEIGHT, 0.0f);
		go.SetActive(true);
		Rows.Add(go);
		return go;
	}

	protected void ClearRows()
	{
		foreach (var go in Rows) {
			// Rows of an earlier scene are gone already.
			if (go != null) {
				Object.Destroy(go);
			}
		}
		Rows.Clear();
		Cells.Clear();
		CellIndex.Clear();
	}
}
