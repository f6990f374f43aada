using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

// The quest map (04_Quest) through the Player's scene table against the server stand-in: running a
// quest, the AP-empty way out, the area map, the boss fight with the server's helpers and the
// return from 13_Battle; the tutorial scenes (16_Tutorial, 16_TutorialAfterLoading) and the new
// hero's movie (01_12).
public class QuestTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("quest-").FullName;
	readonly GameServer server = new GameServer();

	public QuestTests()
	{
		server.Start();
	}

	public void Dispose()
	{
		server.Dispose();
		Directory.Delete(dir, true);
	}

	// A new player boots to the title.
	Session Launch()
	{
		var s = new Session(dir, server);
		Assert.True(s.RunUntil(() => s.Find("NewPlayTop") != null, 600));
		Assert.True(s.Tap("NewUserButton"));
		Assert.True(s.RunUntil(() => s.Find("ButtonStart") != null, 3000));
		return s;
	}

	// The save under test: the tutorial done and one hero, as MakingCharacter makes it.
	static void OneHero()
	{
		Player.Tutorial = 7;
		Player.CharacterNum = 1;
		Player.Level[0] = 1;
		Player.Exp[0] = 0;
		Player.HitPoint[0] = LevelMaster.GetHp(1);
		Player.Wp[0] = LevelMaster.GetWp(1);
		Player.CardId[0] = (int)CardId.CARD_01;
		Player.CardLevel[0] = 1;
		Player.CardNowNum = 1;
		Player.EquipCardIndex[0, 0] = 0;
		for (int p = 0; p < 6; p++)
		{
			Player.EquipData[0, p] = p == 0 ? (int)CardId.CARD_01 : -1;
			Player.EquipLevel[0, p] = p == 0 ? 1 : 0;
		}
	}

	// Another player boots on the server, with one hero as the server sends helpers.
	static void OtherPlayer(string login, int hp)
	{
		var hero = new Dictionary<string, object> { { "name", "Ally" }, { "hp", hp }, { "gender", 1 }, { "hair_type", 2 }, { "hair_color", 3 },
			{ "weapon_id", 0 }, { "weapon_level", 1 } };
		string body = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "login_id", login }, { "chara_num", 1 }, { "chara", new List<object> { hero } } });
		var www = new WWW(Const.HOUND_API_BOOT, Dynolib.ZipEncodeStr(body, Dynolib.ZIP_KEY), new Hashtable { { "Content-Type", "application/zip" } });
		Assert.Null(www.error);
	}

	// The quest map as the main menu opens it.
	internal static void OpenQuestMap(Session s)
	{
		Quest.UiStatus = QuestUiStatus.MAP;
		Quest.SelectQuestId = -1;
		Quest.ReleaseNewMap = false;
		SceneBase.IsForceBoot = false;
		EngineHost.LoadScene("04_Quest");
		Assert.True(s.RunUntil(() => s.Scene == "04_Quest" && State(0) == "MapState", 600));
	}

	internal static GameObject Booth(int quest_id)
	{
		var booths = (GameObject[])typeof(Quest).GetField("QuestBooth", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		return booths[quest_id];
	}

	static void Tap(Session s, GameObject go)
	{
		EngineHost.Tap(go);
		s.Wait(2);
	}

	// The name of the state on top of a slot of the scene's machine.
	// Runs one step of a quest whose roll (seed 1) is a gold event, up to its reward dialog.
	static void RunGoldStep(Session s, int quest_id)
	{
		Tap(s, Booth(quest_id));
		Assert.True(s.RunUntil(() => s.Find("QuestWindowButtonAction") != null, 300));
		UnityEngine.Random.seed = 1;
		Assert.True(s.Tap("QuestWindowButtonDecide"));
		Assert.True(s.RunUntil(() => State(0) == "ResultGoldOrStoneDialogState", 600));
	}

	internal static string State(int slot)
	{
		GameObject script = GameObject.Find("Script");
		SceneBase scene = script == null ? null : script.GetComponent<SceneBase>();
		if (scene == null) return null;
		var sm = (jp.co.quaronex.common.StateMachine)typeof(SceneBase).GetField("sm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
		if (sm == null || sm.CurState(slot) == null) return null;
		return sm.CurState(slot).Method.Name;
	}

	// Touches the tutorial's message until the step is reached.
	static void Touch(Session s, TutorialStatus until)
	{
		Assert.True(s.RunUntil(() =>
		{
			if (Tutorial.Status != until) s.Tap("MessageFrame", 1);
			return Tutorial.Status == until;
		}, 600));
	}

	static string Text(Session s, string name)
	{
		GameObject go = s.Find(name);
		return go == null ? null : go.GetComponent<TextMesh>().text;
	}

	// Tap a booth, run its quest: AP is paid, the gauge fills by the quest's share, the reward
	// dialog shows and its button leads back to the quest window.
	[Fact]
	public void RunningAQuestPaysApAndFillsItsGauge()
	{
		using (var s = Launch())
		{
			OneHero();
			Player.QuestRelease[1] = 1;
			int ap = Player.NowAp;
			int gold = Player.Gold;
			OpenQuestMap(s);

			Tap(s, Booth(1));
			Assert.True(s.RunUntil(() => State(0) == "QuestWindowState" && s.Find("QuestWindowButtonAction") != null, 300));
			Assert.Equal("Forest 2", Text(s, "QuestWindowName"));
			UnityEngine.Random.seed = 1;	// a quest event without a battle
			Assert.True(s.Tap("QuestWindowButtonDecide"));

			Assert.True(s.RunUntil(() => State(0) == "ResultGoldOrStoneDialogState", 600));
			s.Wait(5);
			Assert.Equal(ap - QuestMaster.GetApResult(1), Player.NowAp);
			Assert.Equal(QuestMaster.GetAchieveResult(1), Player.QuestProgress[1]);
			Assert.Equal(gold + Quest.ResultGold, Player.Gold);
			Assert.Equal("" + Quest.ResultGold, Text(s, "QuestDialogResultGoldNum"));
			Assert.True(s.Tap("QuestDialogButtonTop"));
			Assert.True(s.RunUntil(() => State(0) == "QuestWindowState", 600));
			Assert.Equal("" + QuestMaster.GetAchieveResult(1) / 10, Text(s, "QuestWindowProgress"));
		}
	}

	// A ring whose quest skill raises gold (skill 141) multiplies a quest step's gold by its value.
	[Fact]
	public void AnEquippedGoldSkillRaisesTheQuestGold()
	{
		using (var s = Launch())
		{
			OneHero();
			Player.EquipData[0, Const.EQUIP_ACCE] = 10001;
			Player.EquipLevel[0, Const.EQUIP_ACCE] = 1;
			Player.QuestRelease[1] = 1;
			int gold = Player.Gold;
			OpenQuestMap(s);

			RunGoldStep(s, 1);
			float rate = SkillMaster.GetValue(CardMaster.GetSkillId(10001, 0));
			int g = QuestMaster.GetGoldResult(1);
			Assert.True(rate > 1.1f / 0.9f);
			Assert.InRange(Player.Gold - gold, (int)(g * 0.9f * rate), (int)(g * 1.1f * rate));
		}
	}

	// Out of AP, the run button opens the AP dialog; holding AP items it leads to the item menu.
	[Fact]
	public void WithoutApTheRunButtonLeadsToTheItemMenu()
	{
		using (var s = Launch())
		{
			OneHero();
			Player.QuestRelease[1] = 1;
			Player.NowAp = 0;
			Player.ItemNum[0] = 1;
			OpenQuestMap(s);

			Tap(s, Booth(1));
			Assert.True(s.RunUntil(() => s.Find("QuestWindowButtonAp") != null, 300));
			Assert.True(s.Tap("QuestWindowButtonDecide"));
			Assert.True(s.RunUntil(() => Text(s, "QuestDialogText1") == "APが不足しています", 300));
			Assert.NotNull(s.Find("QuestDialogButtonItem"));
			Assert.True(s.Tap("QuestDialogButtonTop"));
			Assert.True(s.RunUntil(() => s.Scene == "03_ItemMenu", 600));
			Assert.Equal(0, Player.QuestProgress[1]);
		}
	}

	// The area map offers the maps released so far; one reloads the quest screen on that map.
	[Fact]
	public void TheAreaMapReloadsTheQuestScreenOnTheChosenMap()
	{
		using (var s = Launch())
		{
			OneHero();
			Player.QuestRelease[1] = 1;
			Player.QuestReleaseMap = 1;
			OpenQuestMap(s);
			Assert.NotNull(Booth(1));

			Assert.True(s.Tap("QuestMapButtonAreaMap"));
			Assert.True(s.RunUntil(() => State(0) == "AreaMapDialogState", 60));
			s.Wait(2);
			Assert.Null(s.Find("QuestAreaMapButton3"));
			Assert.Null(s.Find("QuestAreaMapButton4"));
			Assert.True(s.Tap("QuestAreaMapButton2"));
			Assert.True(s.RunUntil(() => s.Loads.Count(l => l == "04_Quest") == 2 && State(0) == "MapState", 600));
			Assert.Equal(1, Player.QuestMapId);
			Assert.True(Booth(1) == null);
			Assert.NotNull(Booth(73));
		}
	}

	// A boss fight: the party and the server's helper go into BattleData's bridge, the boss after
	// them, without paying AP; the battle won, Quest marks the boss beaten and releases the next quest.
	[Fact]
	public void TheBossFightTakesTheServersHelperAndItsWinReleasesTheNextQuest()
	{
		using (var s = Launch())
		{
			OtherPlayer("4242", 777);
			OneHero();
			Player.QuestRelease[4] = 1;
			Player.QuestProgressNum[4] = QuestMaster.GetClearMax(4);
			int ap = Player.NowAp;
			OpenQuestMap(s);

			Tap(s, Booth(4));
			Assert.True(s.RunUntil(() => State(0) == "QuestBossWindowState", 300));
			UnityEngine.Random.seed = 1;
			Assert.True(s.Tap("QuestBossButtonDecide", 300));
			Assert.True(s.RunUntil(() => s.Scene == "13_Battle", 600));

			Assert.Equal(new[] { 2, 1, 3 }, new[] { Battle.TeamNum1, Battle.TeamNum2, Battle.BattleNum });
			Assert.Equal(new[] { -1, -1, QuestMaster.GetBossId(4) }, Battle.VsComId.Take(3));
			Assert.Equal(new[] { Player.HitPoint[0], 777 }, BattleData.MaxHpBridge.Take(2));
			Assert.Equal(new[] { 0, 1, 0 }, BattleData.IsHelperBridge.Take(3));
			Assert.Equal(new[] { 1, 2, 3 }, new[] { BattleData.GenderTypeBridge[1], BattleData.HairTypeBridge[1], BattleData.HairColorBridge[1] });
			Assert.Equal((int)CardId.CARD_01, BattleData.EquipIdBridge[0, 0]);
			Assert.Equal(ap, Player.NowAp);

			Assert.True(s.RunUntil(() => s.Scene == "04_Quest", 10000));
			Assert.True(Battle.BattleResultWin);
			Assert.True(Quest.ResultExp > 0);
			Assert.Equal(Quest.ResultExp, Player.Exp[0]);
			Assert.True(s.RunUntil(() => State(0) == "QuestBossKillState", 300));
			Assert.Equal(1, Player.QuestBoss[4]);
			Assert.Equal(1, Player.QuestRelease[QuestMaster.GetNextId1(4)]);
		}
	}

	// In the boss fight the potion button, once the hero is hurt, spends one potion (item 100004)
	// and heals the hero.
	[Fact]
	public void ThePotionButtonHealsTheHurtHeroForOnePotion()
	{
		using (var s = Launch())
		{
			OneHero();
			Player.QuestRelease[4] = 1;
			Player.QuestProgressNum[4] = QuestMaster.GetClearMax(4);
			Player.ItemNum[4] = 2;
			OpenQuestMap(s);

			Tap(s, Booth(4));
			Assert.True(s.RunUntil(() => State(0) == "QuestBossWindowState", 300));
			UnityEngine.Random.seed = 1;
			Assert.True(s.Tap("QuestBossButtonDecide", 300));
			Assert.True(s.RunUntil(() => s.Scene == "13_Battle", 600));
			BattleHeader header = BattleHeader.GetInstance();
			Assert.True(s.RunUntil(() => State(0) == "BattleMainState" && header.Chara[0].Hp < header.Chara[0].MaxHp, 3000));
			Assert.True(header.Chara[0].Hp > 0);

			Assert.True(s.Tap("BattleUiButtonItem", 1));
			Assert.Equal(1, Player.ItemNum[4]);
			Assert.Equal(header.Chara[0].MaxHp, header.Chara[0].Hp);
		}
	}

	// The first clear of quest 1 releases quest 2 and recruits the second hero: the dialog leads
	// through the movie (01_12) to making the hero (01_41).
	[Fact]
	public void TheFirstClearOfQuest1LeadsToMakingTheSecondHero()
	{
		using (var s = Launch())
		{
			OneHero();
			Player.QuestRelease[1] = 1;
			Player.QuestProgress[1] = 1000 - QuestMaster.GetAchieveResult(1);
			int cards = Player.CardNowNum;
			OpenQuestMap(s);

			RunGoldStep(s, 1);
			Assert.True(s.Tap("QuestDialogButtonTop"));
			Assert.True(s.RunUntil(() => State(0) == "ParameterDetailDialogState", 600));
			Assert.Equal(1, Player.QuestProgressNum[1]);
			Assert.Equal(1, Player.QuestRelease[2]);
			Assert.Equal(cards + 1, Player.CardNowNum);
			Assert.Equal(QuestMaster.GetClearBonus(1, 0), Player.CardId[cards]);
			s.Wait(10);
			Assert.True(s.Tap("ItemDetailButtonCancel"));

			Assert.True(s.RunUntil(() => Text(s, "QuestDialogText1") == "２人目の仲間が合流しました", 600));
			s.Wait(30);
			Assert.True(s.Tap("QuestDialogButtonCancel"));
			Assert.True(s.RunUntil(() => s.Scene == "01_41_MakingCharacter", 1200));
			Assert.Equal(new[] { "01_12_MakingMovieCharacter2", "01_41_MakingCharacter" }, s.Loads.Skip(s.Loads.Count - 2));
		}
	}

	// Clearing the last quest of a map announces the next map; the reward dialog of the next quest
	// run still has its button.
	[Fact]
	public void AfterTheNewMapNoticeTheNextRewardCanStillBeTaken()
	{
		using (var s = Launch())
		{
			OneHero();
			Player.QuestRelease[72] = 1;
			Player.QuestProgressNum[72] = QuestMaster.GetClearMax(72) - 1;
			Player.QuestProgress[72] = 1000 - QuestMaster.GetAchieveResult(72);
			OpenQuestMap(s);

			RunGoldStep(s, 72);
			Assert.True(s.Tap("QuestDialogButtonTop"));
			Assert.True(s.RunUntil(() => State(0) == "ParameterDetailDialogState", 600));
			s.Wait(10);
			Assert.True(s.Tap("ItemDetailButtonCancel"));
			Assert.True(s.RunUntil(() => Text(s, "QuestDialogText2") == "新マップが追加されました", 600));
			Assert.Equal(1, Player.QuestReleaseMap);
			Assert.True(s.Tap("QuestDialogButtonCancel"));
			Assert.True(s.RunUntil(() => State(0) == "MapState", 300));

			RunGoldStep(s, 72);
			Assert.True(s.Tap("QuestDialogButtonTop", 60));
			Assert.True(s.RunUntil(() => State(0) == "QuestWindowState", 600));
		}
	}

	// A new hero starts the tutorial in 16_Tutorial: its messages lead to the main menu and the
	// quest map, where the first quest is scripted: a fixed card and a third of the gauge.
	[Fact]
	public void TheTutorialLeadsThroughTheMainMenuIntoItsScriptedFirstQuest()
	{
		using (var s = Launch())
		{
			OneHero();
			Player.Tutorial = 0;
			Assert.True(s.Tap("ButtonStart"));
			Assert.True(s.RunUntil(() => s.Scene == "16_Tutorial", 600));
			Touch(s, TutorialStatus.NO_01_05);
			Assert.True(s.Tap("ButtonMainMenu", 60));
			Assert.Equal(TutorialStatus.NO_01_06, Tutorial.Status);
			Assert.Null(s.Find("ButtonShop"));
			Assert.True(s.Tap("ButtonQuest", 60));
			Assert.True(s.RunUntil(() => s.Scene == "04_Quest" && Tutorial.Status == TutorialStatus.NO_02_01, 600));
			int ap = Player.NowAp;

			Tap(s, Booth(0));
			Assert.True(s.RunUntil(() => Tutorial.Status == TutorialStatus.NO_02_03, 300));
			Assert.Equal("チュートリアル", Text(s, "QuestWindowButtonAction"));
			Assert.True(s.Tap("QuestWindowButtonDecide"));
			Assert.True(s.RunUntil(() => Tutorial.Status == TutorialStatus.NO_02_05, 600));
			Assert.Equal(8000, Player.CardId[Player.CardNowNum - 1]);
			Assert.Equal(334, Player.QuestProgress[0]);
			Assert.Equal(ap - QuestMaster.GetApResult(0), Player.NowAp);
			s.Wait(10);
			Assert.True(s.Tap("ItemDetailButtonCancel"));
			Touch(s, TutorialStatus.NO_02_09);
			Assert.True(s.Tap("ButtonMainMenu", 60));
			Assert.Equal(TutorialStatus.NO_03_03, Tutorial.Status);
		}
	}

	// The tutorial's third quest fills quest 0 and gives the orb its messages speak of; the orb
	// window's button leads on to the boss in the same run.
	[Fact]
	public void TheTutorialsThirdQuestGivesTheOrbAndLeadsToTheBoss()
	{
		using (var s = Launch())
		{
			OneHero();
			Player.Tutorial = 0;
			Player.QuestProgress[0] = 668;
			int orbs = Player.Orb[0];
			Tutorial.Status = TutorialStatus.NO_05_11;
			Quest.UiStatus = QuestUiStatus.QUEST;
			Quest.SelectQuestId = 0;
			SceneBase.IsForceBoot = false;
			EngineHost.LoadScene("04_Quest");
			Assert.True(s.RunUntil(() => Tutorial.Status == TutorialStatus.NO_06_01, 600));
			Assert.True(s.Tap("QuestWindowButtonDecide"));
			Assert.True(s.RunUntil(() => State(0) == "ResultGoldOrStoneDialogState", 600));
			Assert.True(s.Tap("QuestDialogButtonTop"));
			Assert.True(s.RunUntil(() => GameObject.Find("get_window_orb_useitem(Clone)") != null, 600));
			Assert.Equal(orbs + 1, Player.Orb[0]);
			s.Wait(10);
			Tap(s, GameObject.Find("get_window_orb_useitem(Clone)").GetComponent<GetWindowItemAndOrb>().GetButton());
			Assert.True(s.RunUntil(() => State(0) == "QuestBossWindowState", 600));
		}
	}

	// A launch resumes the tutorial at its boss: the brigade's soldiers fight at the hero's side;
	// the tutorial ends (6) into 16_TutorialAfterLoading, where a free card is drawn; the touch
	// after it ends the tutorial (7) and opens the quest map.
	[Fact]
	public void TheTutorialBossEndsTheTutorialThroughTheFreeDrawIntoTheQuestMap()
	{
		using (var s = Launch())
		{
			OneHero();
			Player.Tutorial = 0;
			Player.QuestProgressNum[0] = 1;
			for (int c = Player.CardNowNum; c < 12; c++) Player.AddCard(8000);
			Assert.True(s.Tap("ButtonStart"));
			Assert.True(s.RunUntil(() => s.Scene == "04_Quest" && State(0) == "QuestBossWindowState", 600));
			Touch(s, TutorialStatus.NO_06_08);
			Assert.True(s.Tap("QuestBossButtonDecide", 300));
			Assert.True(s.RunUntil(() => s.Scene == "13_Battle", 600));
			Assert.Equal(Player.CharacterNum + 3, Battle.TeamNum1);
			Assert.Equal(new[] { -1, 440, 399, 441, QuestMaster.GetBossId(0) }, Battle.VsComId.Take(5));

			Assert.True(s.RunUntil(() => s.Scene == "04_Quest", 10000));
			Assert.True(s.RunUntil(() => Tutorial.Status == TutorialStatus.NO_06_10, 600));
			Assert.Equal(1, Player.QuestBoss[0]);
			Touch(s, TutorialStatus.NO_06_17);
			Assert.True(s.RunUntil(() => GameObject.Find("get_window_orb_useitem(Clone)") != null, 300));
			s.Wait(10);
			Tap(s, GameObject.Find("get_window_orb_useitem(Clone)").GetComponent<GetWindowItemAndOrb>().GetButton());
			Touch(s, TutorialStatus.END + 1);
			Assert.True(s.RunUntil(() => s.Scene == "16_TutorialAfterLoading", 600));
			Assert.Equal(6, Player.Tutorial);

			Assert.True(s.RunUntil(() =>
			{
				if (State(0) == "PreLoopState") s.Tap("MessageFrame", 1);
				return State(0) == "LoopState";
			}, 600));
			Assert.True(s.Tap("GrimoireButtonOn"));
			Assert.True(s.RunUntil(() => Player.CardNowNum == 13, 60));
			Assert.Contains(Player.CardId[12], Enumerable.Range(0, GachaMaster2.CalcItemIndex(1000, -1) + 1).Select(i => GachaMaster2.GetItemId(1000, i)));
			Assert.True(s.RunUntil(() =>
			{
				s.Tap("Message_window/11_01_01_window_msg", 1);
				return Player.Tutorial == 7;
			}, 600));
			Assert.True(s.RunUntil(() =>
			{
				if (s.Scene == "16_TutorialAfterLoading") s.Tap("MessageFrame", 1);
				return s.Scene == "04_Quest";
			}, 600));
			Assert.True(s.RunUntil(() => State(0) == "MapState", 300));
			Assert.Equal(7L, Convert.ToInt64(server.FindLogin(Player.HspMemberId.ToString()).Data["tutorial"]));
		}
	}
}
