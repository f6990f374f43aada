using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using StandIn;
using UnityEngine;
using Xunit;

// The battle through the Player's scene table: a quest boss from its booth, fought out by
// BattleLogic on BattleData's tables; an arena fight, back to 06_Arena with its result; and the
// bridge as Friend and Ranking fill it from chara_retrieve.
public class BattleTests : IDisposable
{
	const int Water = 2, Fire = 1;

	readonly string mastersDir = Path.Combine(Path.GetTempPath(), "battle-masters-" + Guid.NewGuid().ToString("N")) + "/";

	public BattleTests()
	{
		EngineHost.Reset();
		LoadMasters();
	}

	public void Dispose()
	{
		NewBattle();
		try { Directory.Delete(mastersDir, true); } catch { }
	}

	// A fresh engine and battle state, as between two battles of the game.
	static void NewBattle()
	{
		EngineHost.Reset();
		BattleHeader.GetInstance();
		BattleHeader.DeleteInstance();
	}

	static string StaticDir([CallerFilePath] string source = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../../static"));
	}

	// The static master files, zipped as the boot downloads them, through the game's loader.
	void LoadMasters()
	{
		foreach (string name in File.ReadAllLines(Path.Combine(StaticDir(), "list/list_0001.csv")))
		{
			if (name.Trim().Length == 0) continue;
			Directory.CreateDirectory(Path.GetDirectoryName(mastersDir + name));
			File.WriteAllBytes(mastersDir + name, Dynolib.ZipEncodeStr(File.ReadAllText(Path.Combine(StaticDir(), name)), Dynolib.ZIP_KEY));
		}
		IEnumerator load = MasterDataManager.LoadCSV(mastersDir);
		while (load.MoveNext()) { }
		Assert.False(MasterDataManager.IsError);
	}

	// A card row of the weapon/armour CSVs (47 columns): one attack pattern (motion_atk1), no skills.
	static string Card(int id, int type, int atk, int def, int element)
	{
		var c = new List<string> { "" + id, "Test " + id, "" + type, "0", "1", "10", "" + atk, "0", "" + def, "" + def, "0", "0", "0", "0",
			"1", "" + element, "0", "0", type == 0 ? "1" : "0" };
		c.AddRange(Enumerable.Repeat("0", 12));			// motion_atk2 .. motion_dash, move_type
		for (int s = 0; s < 3; s++) c.AddRange(new[] { "-1", "0", "0" });
		c.AddRange(new[] { "pc/sword/sword_00_000", "icon/card/ico_00_000", "-1", "-1", "-1", "-1", "-1" });
		return string.Join(",", c);
	}

	// Six cards of one element, ids id to id + 5: a weapon, then five armour pieces.
	static int[] Kit(int id, int element)
	{
		CardMaster.SetCardDataCsv("sword_data", Card(id, 0, 1000, 0, element) + "\n");
		for (int p = 1; p < 6; p++) CardMaster.SetCardDataCsv("armor_data", Card(id + p, 0, 0, 100, element) + "\n");
		return Enumerable.Range(id, 6).ToArray();
	}

	// Quest 4's boss becomes a fighter as strong as the player, in the given kit.
	static void BossWears(int[] kit)
	{
		int boss = QuestMaster.GetBossId(4);
		string equip = string.Join(",", kit[0], kit[1], kit[2], kit[3], kit[4], kit[5]);
		string row = boss + ",Test Boss,1,1.0,100000,1,10," + equip + "," + equip + "," + equip + ",1.0,0.0,0.5,0.5,0,0,0,0,0,1.0,0";
		List<string> lines = EnemyMaster.EnemyDataFile.Split('\n').ToList();
		lines[lines.FindIndex(l => l.StartsWith(boss + ","))] = row;
		EnemyMaster.EnemyDataFile = string.Join("\n", lines);
	}

	// The hero holds the kit's cards and wears them, as the dock equips them.
	static void PlayerWears(int[] kit)
	{
		Player.CharacterNum = 1;
		Player.Tutorial = 7;
		Player.HitPoint[0] = 1000;
		for (int p = 0; p < 6; p++)
		{
			Player.CardId[p] = kit[p];
			Player.CardLevel[p] = 1;
			Player.EquipCardIndex[0, p] = p;
		}
		Player.CardNowNum = 6;
		Player.SyncEquipCard();
	}

	// Quest 4's boss fight from its booth on the quest map, until the map is back: true when won.
	static bool FightQuestBoss(Session s)
	{
		Player.QuestRelease[4] = 1;
		Player.QuestProgressNum[4] = QuestMaster.GetClearMax(4);
		Player.QuestBoss[4] = 0;
		QuestTests.OpenQuestMap(s);
		EngineHost.Tap(QuestTests.Booth(4));
		Assert.True(s.RunUntil(() => QuestTests.State(0) == "QuestBossWindowState", 300));
		UnityEngine.Random.seed = 7;
		Assert.True(s.Tap("QuestBossButtonDecide", 300));
		Assert.True(s.RunUntil(() => s.Scene == "13_Battle", 600));
		Assert.True(s.RunUntil(() => s.Scene == "04_Quest", 20000));
		return Battle.BattleResultWin;
	}

	// Same fighters, same stats, same dice: only the elements differ, and the element table
	// decides. Water beats fire, so the water side wins either way round.
	[Fact]
	public void QuestBattleIsDecidedByTheElementTable()
	{
		string dir = Directory.CreateTempSubdirectory("battle-").FullName;
		using (var server = new GameServer())
		{
			server.Start();
			using (var s = Launch(dir, server))
			{
				PlayerWears(Kit(90000, Water));
				BossWears(Kit(90010, Fire));
				Assert.True(FightQuestBoss(s));

				PlayerWears(Kit(90020, Fire));
				BossWears(Kit(90030, Water));
				Assert.False(FightQuestBoss(s));
			}
		}
		Directory.Delete(dir, true);
	}

	// Friend's and Ranking's test battle: the own party first, then chara_retrieve's list as
	// team 2 with the looks, equipment and levels the server sent (level 1 where none is sent).
	[Fact]
	public void SetupBridgeDataFillsTheBridgeFromCharaRetrieve()
	{
		PlayerWears(Kit(90000, Water));
		BattleData.EquipIdBridge[3, 0] = 90000;	// left over from an earlier battle
		BattleData.IsHelperBridge[3] = 1;
		var resp = MiniJSON.Json.Deserialize("{\"reply_flag\":1,\"chara_list\":["
			+ "{\"hp\":800,\"gender\":1,\"hair_type\":2,\"hair_color\":3,\"weapon_id\":90010,\"weapon_level\":5,\"helmet_id\":90011,\"helmet_level\":2,"
			+ "\"mask_id\":-1,\"mask_level\":0,\"armor_id\":90013,\"armor_level\":3,\"shield_id\":90014,\"shield_level\":4,\"acce_id\":90015,\"acce_level\":6},"
			+ "{\"hp\":700,\"gender\":0,\"hair_type\":0,\"hair_color\":1,\"weapon_id\":90010,\"helmet_id\":-1,\"mask_id\":-1,\"armor_id\":-1,\"shield_id\":-1,\"acce_id\":-1}]}")
			as Dictionary<string, object>;
		Kit(90010, Fire);

		BattleData.SetupBridgeData(resp.GetList("chara_list"));

		Assert.Equal(1, Battle.TeamNum1);
		Assert.Equal(2, Battle.TeamNum2);
		Assert.Equal(3, Battle.BattleNum);
		Assert.Equal(1000, BattleData.MaxHpBridge[0]);
		Assert.Equal(90000, BattleData.EquipIdBridge[0, 0]);
		Assert.Equal(90005, BattleData.EquipIdBridge[0, 5]);
		Assert.Equal(800, BattleData.MaxHpBridge[1]);
		Assert.Equal(new[] { 1, 2, 3 }, new[] { BattleData.GenderTypeBridge[1], BattleData.HairTypeBridge[1], BattleData.HairColorBridge[1] });
		Assert.Equal(new[] { 90010, 90011, -1, 90013, 90014, 90015 }, Enumerable.Range(0, 6).Select(p => BattleData.EquipIdBridge[1, p]));
		Assert.Equal(new[] { 5, 2, 0, 3, 4, 6 }, Enumerable.Range(0, 6).Select(p => BattleData.EquipLevelBridge[1, p]));
		Assert.Equal(700, BattleData.MaxHpBridge[2]);
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, Enumerable.Range(0, 6).Select(p => BattleData.EquipLevelBridge[2, p]));
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(-1, Battle.VsComId[i]);
			Assert.Equal(0, BattleData.IsHelperBridge[i]);
			Assert.Equal(0, BattleData.CharaTypeBridge[i]);
		}
		// The weapon reaches the battle's model parts and weapon type through CardMaster.
		Assert.Equal(90010, BattleData.PartsDataBridge[1, 17]);
		Assert.Equal(0, CardMaster.EquipWeaponType(2));
		Assert.Equal(-1, BattleData.EquipIdBridge[3, 0]);
		Assert.Equal(0, BattleData.IsHelperBridge[3]);
	}

	// ---- 13_Battle through the Player's scene table, against the server stand-in

	// A new player booted to the title as a launch leaves it: tips, sound objects, masters. The
	// save under test: one hero with the starting sword.
	static Session Launch(string dir, GameServer server)
	{
		var s = new Session(dir, server);
		Assert.True(s.RunUntil(() => s.Find("NewPlayTop") != null, 600));
		Assert.True(s.Tap("NewUserButton"));
		Assert.True(s.RunUntil(() => s.Find("ButtonStart") != null, 3000));
		Player.Tutorial = 7;
		Player.CharacterNum = 1;
		Player.Level[0] = 1;
		Player.HitPoint[0] = LevelMaster.GetHp(1);
		Player.CardId[0] = (int)CardId.CARD_01;
		Player.CardLevel[0] = 1;
		Player.CardNowNum = 1;
		Player.EquipCardIndex[0, 0] = 0;
		Player.SyncEquipCard();
		return s;
	}

	// The arena room of the running tournament, entered earlier: a computer opponent's row
	// starts the battle, skipped through until it leaves. The fighters as the battle had them.
	static BattleHeader FightInArena(Session s, string opponent)
	{
		APIConnecter entry = APIConnecter.Create(Const.HOUND_API_ARENA_ENTRY);
		entry.AddField("pid", "" + Player.Pid);
		entry.AddField("open_id", 1);
		entry.StartCoroutine(entry.connect());
		s.Wait(2);
		SceneBase.IsForceBoot = false;
		EngineHost.LoadScene("06_Arena");
		Assert.True(s.RunUntil(() => s.Scene == "06_InArena", 600));
		GameObject row = null;
		Assert.True(s.RunUntil(() => (row = EngineHost.Objects.FirstOrDefault(go => go.activeInHierarchy && go.name == "ArenaMemberOpenCell(Clone)"
			&& go.transform.Cast<Transform>().Any(t => t.name == "ArenaMemberName" && t.GetComponent<TextMesh>().text == opponent))) != null, 120));
		GameObject button = row.transform.Find("ArenaMemberButton").gameObject;
		UnityEngine.Random.seed = 3;
		Assert.True(s.RunUntil(() => { EngineHost.Tap(button); return s.Scene == "13_Battle"; }, 300));
		// The skip button shows once the fight is on.
		Assert.True(s.RunUntil(() => s.Find("BattleUiButtonSkip") == null, 300));
		Assert.True(s.Tap("BattleUiButtonSkip", 600));
		BattleHeader header = BattleHeader.GetInstance();
		Assert.True(s.RunUntil(() => s.Scene != "13_Battle", 3000));
		return header;
	}

	// Taps the named object until the scene answers: its states read taps only once they are ready.
	static void TapUntil(Session s, string name, Func<bool> done, int tries = 60)
	{
		for (int i = 0; i < tries && !done(); i++)
		{
			if (s.Find(name) != null) EngineHost.Tap(s.Find(name));
			s.RunUntil(done, 10);
		}
		Assert.True(done());
	}

	// The weekly tower's boss from booth 1 of the map, fought until the hero falls (the boss
	// outlasts one battle): the damage done becomes event points, posted by the sync that
	// brings the map back, and the boss keeps the HP it was left with.
	[Fact]
	public void WeeklyEventBattleReturnsToTheMapWithItsEventPoints()
	{
		string dir = Directory.CreateTempSubdirectory("battle-").FullName;
		using (var server = new GameServer())
		{
			server.Start();
			using (var s = Launch(dir, server))
			{
				Player.EntryEventQuest(2, 2);
				Player.EventBoothNo = 0;
				Player.NowAp = Player.MaxAp = 99;	// the booth costs more than a new hero's AP
				EventQuest.UiStatus = QuestUiStatus.MAP;
				SceneBase.IsForceBoot = false;
				EngineHost.LoadScene("20_WeeklyEventQuest");
				TapUntil(s, "PrefabBoothL(Clone)", () => s.Find("QuestWindowQuestId2") != null && s.Find("QuestWindowQuestId2").GetComponent<TextMesh>().text == "1");
				UnityEngine.Random.seed = 3;
				TapUntil(s, "QuestWindowButtonDecide", () => s.Scene == "13_Battle");
				BattleHeader header = BattleHeader.GetInstance();
				int bossHp = int.Parse(EventQuestEnemyMaster.GetEnemyData(Battle.VsComId[1])["hp"]);
				// Watched without skipping, it is over in 200 s of game time (6000 frames); the
				// results (and a level-up window) close with a touch.
				TapUntil(s, "WindowFrame", () => s.Scene != "13_Battle", 600);

				Assert.Equal("20_WeeklyEventQuest", s.Scene);
				Assert.False(Battle.BattleResultWin);
				int damage = bossHp - (int)header.Chara[1].Hp;
				Assert.True(damage > 0);
				int points = (int)EventQuestMaster.CalcEventPoint(damage);
				GameServer.Account me = server.FindLogin(Player.HspMemberId.ToString());
				Assert.True(s.RunUntil(() => me.EventPoint == points && Player.EventPoint == points, 300));
				Assert.Equal(bossHp - damage, WeeklyEventQuest.BossHp);
			}
		}
		Directory.Delete(dir, true);
	}

	// Ranking's test battle with another player's hero: won, it earns nothing (no experience, no
	// win counted) and returns to the ranking list.
	[Fact]
	public void RankingTestBattleReturnsToTheRanking()
	{
		string dir = Directory.CreateTempSubdirectory("battle-").FullName;
		string rivalDir = Directory.CreateTempSubdirectory("battle-rival-").FullName;
		using (var server = new GameServer())
		{
			server.Start();
			using (var rival = new Session(rivalDir, server))
				HomeStart.ToHome(rival, "Bruno");
			using (var s = new Session(dir, server))
			{
				HomeStart.ToIdle(s);
				Assert.True(s.Tap("ButtonRanking"));
				Func<GameObject> row = () => EngineHost.Objects.FirstOrDefault(go => go.activeInHierarchy && go.name == "PrefabListCell(Clone)"
					&& go.GetComponent<RankingCell>().CellName.GetComponent<TextMesh>().text == "Bruno" && go.transform.localPosition.y < 0);
				Assert.True(s.RunUntil(() => s.Scene == "03_Ranking" && row() != null, 300));
				s.Wait(15);
				PlayerWears(Kit(90000, Water));
				int exp = Player.Exp[0];
				EngineHost.Tap(row());
				Ranking ranking = GameObject.Find("Script").GetComponent<Ranking>();
				Assert.True(s.RunUntil(() => ranking.EquipWeapon.GetComponent<TextMesh>().text == CardMaster.GetName((int)CardId.CARD_01), 120));
				Assert.True(s.RunUntil(() => ranking.EquipUiTop.activeSelf, 60));
				UnityEngine.Random.seed = 3;
				Assert.True(s.Tap("BattleButton"));
				Assert.True(s.RunUntil(() => s.Scene == "13_Battle", 300));
				Assert.True(s.RunUntil(() => s.Scene != "13_Battle", 3000));

				Assert.Equal("03_Ranking", s.Scene);
				Assert.True(Battle.BattleResultWin);
				Assert.Equal(exp, Player.Exp[0]);
				Assert.Equal(new[] { 0, 0 }, new[] { Player.Win, Player.Lose });
				Assert.True(s.RunUntil(() => row() != null, 300));
			}
		}
		Directory.Delete(dir, true);
		Directory.Delete(rivalDir, true);
	}

	// An arena win: the opponent fights with its row of the arena enemy master, the win and its
	// points go to arena_battle_result, and the battle returns to the arena.
	[Fact]
	public void ArenaWinPostsItsPointsAndReturnsToTheArena()
	{
		string dir = Directory.CreateTempSubdirectory("battle-").FullName;
		using (var server = new GameServer())
		{
			server.Start();
			using (var s = Launch(dir, server))
			{
				PlayerWears(Kit(90000, Water));
				int bp = Player.NowBp;

				BattleHeader battle = FightInArena(s, "Gladiator 2");

				Assert.Equal(400f, battle.Chara[1].MaxHp);
				Assert.True(Battle.BattleResultWin);
				Assert.Equal("06_Arena", s.Scene);
				Assert.Equal(new[] { 1, 0 }, new[] { Player.Win, Player.Lose });
				Assert.Equal(bp - 1, Player.NowBp);
				Assert.Equal(50, server.FindLogin(Player.HspMemberId.ToString()).ArenaPoint);
				Assert.True(s.RunUntil(() => s.Scene == "06_InArena", 600));
			}
		}
		Directory.Delete(dir, true);
	}

	// A loss under the normal rule earns no points: nothing is counted and the battle still
	// returns to the arena, with the loss posted.
	[Fact]
	public void ArenaLossWithoutPointsReturnsToTheArena()
	{
		string dir = Directory.CreateTempSubdirectory("battle-").FullName;
		using (var server = new GameServer())
		{
			server.Start();
			using (var s = Launch(dir, server))
			{
				FightInArena(s, "Gladiator 5");

				Assert.False(Battle.BattleResultWin);
				Assert.Equal("06_Arena", s.Scene);
				Assert.Equal(new[] { 0, 1 }, new[] { Player.Win, Player.Lose });
				GameServer.Account me = server.FindLogin(Player.HspMemberId.ToString());
				Assert.Equal(0, me.ArenaPoint);
				Assert.Equal(1L, Convert.ToInt64(me.Data["lose"]));
			}
		}
		Directory.Delete(dir, true);
	}
}
