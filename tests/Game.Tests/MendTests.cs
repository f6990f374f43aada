using System.Collections.Generic;
using jp.co.quaronex.common;
using UnityEngine;
using Xunit;

// Rules decided where the game's files disagreed, as their callers use them.
public class MendTests
{
	[Fact]
	public void PushStateShortFormsRunAStateAndPushAnEmptyOneThatPopGivesBack()
	{
		var sm = new StateMachine(1, 8);
		var loops = new List<uint>();
		sm.PushState(0, (idx, loop, dlv) => loops.Add(loop));
		sm.UpdateAll();
		sm.UpdateAll();

		// PushState(idx) alone pushes an empty state: the one below stops running.
		sm.PushState(0);
		sm.UpdateAll();
		Assert.Null(sm.CurState(0));
		Assert.Equal(new uint[] { 0, 1 }, loops);

		// Popping the empty state resumes the first with its own count.
		sm.PopState(0);
		sm.UpdateAll();
		Assert.Equal(new uint[] { 0, 1, 2 }, loops);
	}

	[Fact]
	public void ReplaceStateShortFormSwapsTheTopStateWithoutDeepeningTheStack()
	{
		var sm = new StateMachine(1, 8);
		var ran = new List<string>();
		sm.PushState(0, (idx, loop, dlv) => ran.Add("base"));
		sm.PushState(0, (idx, loop, dlv) => ran.Add("dialog"));
		sm.ReplaceState(0, (idx, loop, dlv) => ran.Add("level up:" + loop));
		sm.UpdateAll();

		// One pop leaves the replacement and lands on the state under it.
		sm.PopState(0);
		sm.UpdateAll();
		Assert.Equal(new[] { "level up:0", "base" }, ran);
	}

	[Fact]
	public void SetHistoryShortFormSkipsARepeatedSceneSoBackHistoryReturnsThePreviousOne()
	{
		Player.HistoryIdx = 0;
		Player.HistoryNum = 0;
		Player.History = new string[Player.HISTORY_MAX];

		Player.SetHistory("03_Home");
		Player.SetHistory("04_Quest");
		Player.SetHistory("04_Quest");

		Assert.Equal(2, Player.HistoryNum);
		Assert.Equal("03_Home", Player.BackHistory());
		Assert.Equal("04_Quest", Player.GetLastHistory());
	}

	[Fact]
	public void QuestEnemyWearsTheEquipmentSetOfAnotherNationAndAHelperTheOwn()
	{
		// Sets 1, 2 and 3 of the enemy master are worn for countries 0, 1 and 2.
		EnemyMaster.EnemyDataFile =
			"0,Goblin,1,100,100000,1,10,101,-1,-1,-1,-1,-1,202,-1,-1,-1,-1,-1,303,-1,-1,-1,-1,-1,10,0,5,0,0,30,0,0,0,1.0,0\n";
		CardMaster.SetCardDataCsv("sword", CardRow(101) + "\n" + CardRow(202) + "\n" + CardRow(303));
		Player.CharacterNum = 1;
		Player.Country = Const.COUNTRY_VAS;

		QuestMaster.SetEnemyEquipBridge(0, 3, 0);
		Assert.Equal(202, BattleData.EquipIdBridge[3, 0]);
		QuestMaster.SetEnemyEquipBridge(0, 3, 1);
		Assert.Equal(303, BattleData.EquipIdBridge[3, 0]);
		QuestMaster.SetEnemyEquipBridge(0, 3, 0, true);
		Assert.Equal(101, BattleData.EquipIdBridge[3, 0]);

		Player.Country = Const.COUNTRY_LED;
		QuestMaster.SetEnemyEquipBridge(0, 3, 1);
		Assert.Equal(101, BattleData.EquipIdBridge[3, 0]);
	}

	// A master weapon row: 47 columns, no skills.
	static string CardRow(int id)
	{
		var f = new string[47];
		for (int i = 0; i < f.Length; i++) f[i] = "0";
		f[0] = "" + id;
		f[31] = f[34] = f[37] = "";
		return string.Join(",", f);
	}

	[Fact]
	public void NotShowGaugeHidesItsRootAndIgnoresUpdates()
	{
		var gauge = new GameObject("Gauge").AddComponent<CSCharacterLifeGauge>();
		gauge.GaugeObjectRoot = new GameObject("Root");

		gauge.setGaugeColorType(HPGaugeType.NotShow);
		gauge.UpdateGauge(100, 50);

		Assert.False(gauge.GaugeObjectRoot.activeSelf);
	}

	class Inbox : IGameEntity
	{
		public readonly List<int> Got = new List<int>();
		public string GameEntityId { get { return "inbox"; } }
		public void OnUpdate(MonoBehaviour mb) { }
		public void OnMessage(Message msg) { Got.Add(msg.msgId); }
	}

	// Messages reach their entity's OnMessage, two sent alike in one frame included, in the order sent.
	[Fact]
	public void GmHandsEveryMessageToItsEntity()
	{
		GM.Clear();
		var inbox = new Inbox();
		GM.Add(inbox, 0);
		GM.MessageTo("inbox", new Message(1, null, null), 0f, 0);
		GM.MessageTo("inbox", new Message(2, null, null), 0f, 0);
		GM.Dispatch(null);

		Assert.Equal(new[] { 1, 2 }, inbox.Got);
	}
}
