/*
 * Drives the card dock and the two prize list controllers the way their screens do, with masters
 * read from the plain CSVs beside the tests. Every test starts from a reset engine host. The dock
 * tests build the dock through NewDock, show its cards, open the filter tab, then tap the panel's
 * checkboxes and read the shown list back through the DisplayCards callback. The prize tests fill
 * a TArenaInfo with three prizes, then check the rows, labels, scroll limit and tap results that
 * each controller produces from it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using StandIn;
using UnityEngine;
using Xunit;

// The game's own UI components, through the screens that use them: the card dock with its filter
// panel, and the prize lists of the arena and event details.
public class UiTests
{
	static string DataPath(string file, [CallerFilePath] string source = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../../static/data", file));
	}

	// Swords 0-4 and helmets 6000-6004 from the plain master files (rarity = last digit).
	static void LoadCards()
	{
		SkillMaster.Initialize(File.ReadAllText(DataPath("Hound_Data_Skill.csv")));
		// The card master is cleared first, so only the sword and helmet files loaded next are in
		// it.
		CardMaster.ClearCardData();
		CardMaster.SetCardDataCsv("sword_data", File.ReadAllText(DataPath("Hound_Data2_WpSword.csv")));
		CardMaster.SetCardDataCsv("helmet_data", File.ReadAllText(DataPath("Hound_Data2_WpHead.csv")));
		CardMaster.SynthesisDataFile = File.ReadAllText(DataPath("Hound_Data2_Synthesis.csv"));
	}

	// As the Player builds a scene object: fields filled before Awake, then its NGUI buttons wired;
	// the scene's UI camera sends them the clicks.
	static CardDockController NewDock(CardList cards)
	{
		var go = EngineHost.NewPlaceholder("CardDock");
		// The object stays inactive while its fields are filled, so Awake, which runs on
		// activation, finds them set.
		go.SetActive(false);
		var dock = go.AddComponent<CardDockController>();
		// The lambda gives each serialized field its count: six for SideBtnCtls and none for every
		// other field.
		EngineHost.FillSerializedFields(dock, f => f.Name == "SideBtnCtls" ? 6 : 0);
		go.SetActive(true);
		SceneTable.Wire(dock);
		// Its rows of three icons.
		foreach (Transform row in dock.WrapContent.transform)
			EngineHost.FillSerializedFields(row.gameObject.AddComponent<CardDockSubController>(), f => 3);
		EngineHost.NewPlaceholder("UICamera").AddComponent<UICamera>();
		// The cards are set only after the buttons are wired and the rows filled, so the dock has
		// its full tree to lay them into.
		dock.SetCardList(cards);
		return dock;
	}

	static void TapAndStep(Component panel, string path)
	{
		// A tap presses on one frame and releases on the next.
		EngineHost.Tap(panel.transform.Find(path).gameObject);
		// Two frames cover both the press and the release, so the button's handler has run before
		// the caller asserts.
		EngineHost.Run(2);
	}

	static List<TCard> Display(CardDockController dock)
	{
		List<TCard> shown = null;
		// The callback hands back the list it is given, so the dock shows exactly what the test
		// reads.
		dock.DisplayCards(true, l => { shown = l; return l; });
		return shown;
	}

	static string Text(GameObject parent, string path)
	{
		return parent.transform.Find(path).GetComponent<TextMesh>().text;
	}

	/// <summary>
	/// Builds a dock holding sword 0 and helmets 6000, 6002 and 6004, records every bool the filter
	/// callback reports into changes, and returns with the filter panel opened from its tab.
	/// </summary>
	static CardDockController SetupDock(List<bool> changes)
	{
		EngineHost.Reset();
		// As SceneBase.Awake leaves it.
		Clicker.SetEnabled(true);
		LoadCards();
		int[] ids = { 0, 6000, 6002, 6004 };
		Player.CardMaxNum = 90;
		Player.CardNowNum = ids.Length;
		var cards = new CardList().SetCardData(ids.Length, ids, new int[4], new[] { 1, 1, 1, 1 }, new int[4]);
		var dock = NewDock(cards);
		dock.SetFilterCallback(c => changes.Add(c));
		EngineHost.Step();
		Display(dock);
		TapAndStep(dock, "FilterTab");
		return dock;
	}

	[Fact]
	public void CardDockFilterPanelChoiceFiltersAndSortsTheDock()
	{
		var changes = new List<bool>();
		var dock = SetupDock(changes);
		var panel = dock.CardFilterCtl;
		Assert.True(panel.gameObject.activeSelf);

		TapAndStep(panel, "Parts/Helmet");
		TapAndStep(panel, "Elements/All");
		TapAndStep(panel, "Sort/RareDesc");
		// Picking a part unchecks All in the same group.
		Assert.True(panel.transform.Find("Parts/Helmet").GetComponent<CheckBoxController>().check);
		Assert.False(panel.transform.Find("Parts/All").GetComponent<CheckBoxController>().check);
		TapAndStep(panel, "ButtonDecide");

		Assert.False(panel.gameObject.activeSelf);
		// With rarity as the last digit, the three helmets sort 6004, 6002, 6000 and the sword is
		// filtered out, so the count reads 3 of the 4 cards.
		Assert.Equal(new[] { 6004, 6002, 6000 }, Display(dock).Select(c => c.Id));
		Assert.Equal("Lower Rare\nHelmet", dock.UiLblFilter.text);
		Assert.Equal("3/4", dock.UiLblCount.text);
		// Decide reports one change, true.
		Assert.Equal(new[] { true }, changes);
	}

	[Fact]
	public void CardDockFilterPanelClosedKeepsTheChoice()
	{
		var changes = new List<bool>();
		var dock = SetupDock(changes);
		var panel = dock.CardFilterCtl;
		var before = Display(dock).Select(c => c.Id).ToList();
		var label = dock.UiLblFilter.text;

		TapAndStep(panel, "Parts/Weapon");
		TapAndStep(panel, "ButtonClose");

		// Close reports false and leaves both the shown list and the label as they were, even
		// though Weapon was checked.
		Assert.Equal(new[] { false }, changes);
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal(before, Display(dock).Select(c => c.Id));
		Assert.Equal(label, dock.UiLblFilter.text);
	}

	/// <summary>
	/// Each row is type, point or rank, item, count: a 1000-point prize of 50 ITEM_GEM2, a rank-1
	/// prize of three card 0, and a rank-2 prize of one helmet 6000.
	/// </summary>
	static TArenaInfo ArenaPrizes()
	{
		var info = new TArenaInfo();
		info.PrizeMax = 3;
		int[][] prizes = {
			new[] { (int)BonusType.ArenaPointBonus, 1000, Const.ITEM_GEM2, 50 },
			new[] { (int)BonusType.ArenaRankBonus, 1, 0, 3 },
			new[] { (int)BonusType.ArenaRankBonus, 2, 6000, 1 },
		};
		for (int i = 0; i < prizes.Length; i++) {
			info.PrizeType[i] = prizes[i][0];
			info.PrizePoint[i] = prizes[i][1];
			info.PrizeItem[i] = prizes[i][2];
			info.PrizeNum[i] = prizes[i][3];
		}
		return info;
	}

	[Fact]
	public void ArenaPrizeListShowsThePrizesAndOpensATappedCard()
	{
		EngineHost.Reset();
		LoadCards();
		var info = ArenaPrizes();
		var detailTop = EngineHost.NewPlaceholder("ArenaDetailTop");
		var list = detailTop.transform.Find("Arena_detail/Prize_list").gameObject;
		var blackOut = EngineHost.NewPlaceholder("BlackOut");
		blackOut.SetActive(false);
		var bonusDetail = EngineHost.NewPlaceholder("BonusDetail");
		bonusDetail.SetActive(false);
		var se = EngineHost.NewPlaceholder("GameSe").GetComponent<SoundSe>();

		// As Arena's detail state does.
		var ctl = PrizeListController.getInstance();
		ctl.SetPrizeList(info.PrizeMax, info.PrizeItem, info.PrizeType, info.PrizePoint, info.PrizeNum);
		ctl.ApplyPrizeList(list, detailTop, blackOut);

		Assert.Equal("1000PT", Text(list, "Prize0/Point"));
		Assert.Equal("50GEM", Text(list, "Prize0/Name"));
		Assert.Equal("1位", Text(list, "Prize1/Point"));
		Assert.Equal("Bronze Sword", Text(list, "Prize1/Name"));
		Assert.Equal(120f, detailTop.GetComponent<ScrollController>().Limit_y_max);

		// CheckClick gives -1 for a tap on no prize, 0 for a prize that has no detail, and 1 when
		// it opens a detail.
		Assert.Equal(-1, ctl.CheckClick(detailTop, se, blackOut, bonusDetail));
		// A currency has no detail.
		Assert.Equal(0, ctl.CheckClick(list.transform.Find("Prize0").gameObject, se, blackOut, bonusDetail));
		Assert.False(bonusDetail.activeSelf);

		Assert.Equal(1, ctl.CheckClick(list.transform.Find("Prize1/Icon").gameObject, se, blackOut, bonusDetail));
		Assert.True(blackOut.activeSelf);
		Assert.True(bonusDetail.activeSelf);
		var detail = bonusDetail.GetComponent<ItemDetailController>();
		Assert.Equal("Bronze Sword", detail.ItemDetailName.GetComponent<TextMesh>().text);
		Assert.Equal("3", detail.ItemDetailRank.GetComponent<TextMesh>().text);
		// Behind the open detail the list takes no taps.
		Assert.Equal(-1, ctl.CheckClick(list.transform.Find("Prize2").gameObject, se, blackOut, bonusDetail));
	}

	[Fact]
	public void EventPrizeListGroupsThePrizesUnderTheirTitles()
	{
		EngineHost.Reset();
		LoadCards();
		var info = ArenaPrizes();
		var detailTop = EngineHost.NewPlaceholder("ArenaDetailTop");
		var list = detailTop.transform.Find("Prize_list").gameObject;
		var blackOut = EngineHost.NewPlaceholder("BlackOut");

		var ctl = PrizeListController2.getInstance();
		ctl.SetPrizeList(info.PrizeMax, info.PrizeItem, info.PrizeType, info.PrizePoint, info.PrizeNum, Const.EVENT_PRIZE_TITLES);
		ctl.ApplyPrizeList(list, detailTop, blackOut);

		// Rows are read top to bottom by their height: the two rank prizes sit under Title0 and
		// the point prize under Title1.
		var rows = list.transform.Cast<Transform>().OrderByDescending(t => t.localPosition.y).Select(t => t.name);
		Assert.Equal(new[] { "Title0", "Prize1", "Prize2", "Title1", "Prize0" }, rows);
		Assert.Equal(Const.EVENT_PRIZE_TITLES[1], Text(list, "Title1/Title"));

		ctl.Clear();
		// Destroyed children leave only at the end of a frame, so the count is checked after a
		// step.
		EngineHost.Step();
		Assert.Equal(0, list.transform.childCount);
	}
}
