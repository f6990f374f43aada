using UnityEngine;

/// <summary>
/// The reward list of the event screens: like PrizeListController, with one section per prize
/// type, each headed by its title (Prefabs/Prize_title, named Title&lt;type&gt;).
/// </summary>
public class PrizeListController2 : PrizeListController
{
	private static PrizeListController2 instance;

	// Indexed by prize type (BonusType numbers: 0 rank, 1 point).
	private string[] Titles = new string[0];

	public new static PrizeListController2 getInstance()
	{
		if (instance == null) {
			instance = new PrizeListController2();
		}
		return instance;
	}

	public void SetPrizeList(int prizeMax, int[] prizeItem, int[] prizeType, int[] prizePoint, int[] prizeNum, string[] titles)
	{
		SetPrizeList(prizeMax, prizeItem, prizeType, prizePoint, prizeNum);
		Titles = titles;
	}

	/// <summary>
	/// Forgets the prizes and removes the rows.
	/// </summary>
	public void Clear()
	{
		PrizeMax = 0;
		ClearRows();
	}

	protected override int Layout(GameObject prizeListObj)
	{
		int row = 0;
		for (int type = 0; type < Titles.Length; type++) {
			bool titled = false;
			for (int i = 0; i < PrizeMax; i++) {
				if (PrizeType[i] != type) {
					continue;
				}
				if (!titled) {
					var title = AddRow(prizeListObj, "Prefabs/Prize_title", "Title" + type, row++);
					title.transform.Find("Title").GetComponent<TextMesh>().text = Titles[type];
					titled = true;
				}
				AddCell(prizeListObj, i, row++);
			}
		}
		return row;
	}
}
