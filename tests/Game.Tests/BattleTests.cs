using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;
using UnityEngine;
using Xunit;

// The battle: Quest fills BattleData's bridge and enters 13_Battle, BattleLogic fights it out on
// BattleData's tables; the bridge as Friend and Ranking fill it from chara_retrieve; and an arena
// fight through the Player's scene table, back to 06_Arena with its result.
public class BattleTests : IDisposable
{
	const int Water = 2, Fire = 1;

	// DataMgr fixes its save path on first use (the scene change saves), so the data folder lives
	// as long as the run.
	static readonly string DataDir = Path.Combine(Path.GetTempPath(), "battle-tests-" + Environment.ProcessId);
	readonly string mastersDir = Path.Combine(Path.GetTempPath(), "battle-masters-" + Guid.NewGuid().ToString("N")) + "/";
	readonly string oldServer = Environment.GetEnvironmentVariable("GAME_SERVER");

	public BattleTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		// No server: Quest's helper request fails and the boss is fought alone.
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		EngineHost.Reset();
		LoadMasters();
	}

	public void Dispose()
	{
		NewBattle();
		Environment.SetEnvironmentVariable("GAME_SERVER", oldServer);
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
			File.WriteAllBytes(mastersDir + name, Dynolib.ZipEncodeStr(File.ReadAllText(Path.Combine(StaticDir(), name)), "cheese_cake"));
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

	// Quest 0's boss (enemy 2) becomes a fighter as strong as the player, in the given kit.
	static void BossWears(int[] kit)
	{
		string equip = string.Join(",", kit[0], kit[1], kit[2], kit[3], kit[4], kit[5]);
		string row = "2,Test Boss,1,1.0,100000,1,10," + equip + "," + equip + "," + equip + ",1.0,0.0,0.5,0.5,0,0,0,0,0,1.0,0";
		List<string> lines = EnemyMaster.EnemyDataFile.Split('\n').ToList();
		lines[2] = row;
		EnemyMaster.EnemyDataFile = string.Join("\n", lines);
	}

	static void PlayerWears(int[] kit)
	{
		Player.CharacterNum = 1;
		Player.Tutorial = 7;
		Player.HitPoint[0] = 1000;
		for (int p = 0; p < 6; p++)
		{
			Player.EquipData[0, p] = kit[p];
			Player.EquipLevel[0, p] = 1;
		}
	}

	// 13_Battle as the scene holds it: Battle on Script; BattleLogic, BattleSkill and BattleMovie
	// on one ScriptRoot that they name each other by.
	static void BuildBattleScene()
	{
		GameObject root = EngineHost.NewPlaceholder("ScriptRoot");
		root.SetActive(false);
		var logic = root.AddComponent<BattleLogic>();
		var skill = root.AddComponent<BattleSkill>();
		var movie = root.AddComponent<BattleMovie>();
		logic.ScriptRoot = root;
		skill.ScriptMain = root;
		EngineHost.FillSerializedFields(logic);
		EngineHost.FillSerializedFields(skill);
		EngineHost.FillSerializedFields(movie);
		root.SetActive(true);

		GameObject script = EngineHost.NewPlaceholder("Script");
		script.SetActive(false);
		var battle = script.AddComponent<Battle>();
		battle.ScriptRoot = root;
		EngineHost.FillSerializedFields(battle);
		battle.BattleUiResultWin.SetActive(false);
		battle.BattleUiResultLose.SetActive(false);
		script.SetActive(true);
	}

	// The player's models live across scenes, as Home leaves them.
	static void PlayerModels()
	{
		foreach (string name in new[] { "Player0", "Player0R", "Player1", "Player1R", "Player2", "Player2R" })
		{
			GameObject go = EngineHost.NewPlaceholder(name);
			go.GetComponent<PartsController>();
			GameObject.DontDestroyOnLoad(go);
		}
		Player.SetupGameObject();
	}

	// Quest's own battle start for the boss of quest 0, then frames until the result shows.
	static bool FightQuestBoss()
	{
		EngineHost.RegisterScene("13_Battle", BuildBattleScene);
		PlayerModels();
		// Boot's preload of the effect prefabs.
		for (int i = 0; i < Effect.EffectNum; i++) Effect.EffectLoadAt(i);
		Battle.SetTipsData("tip");
		SceneBase.IsForceBoot = false;	// booted
		UnityEngine.Random.seed = 7;
		Player.Menu = Player.MENU_QUEST;
		Quest.SelectQuestId = 0;
		Quest.ResultBoss = 1;
		Battle.TeamNum1 = Player.CharacterNum;	// as the quest screen sets it on start

		GameObject go = EngineHost.NewPlaceholder("QuestScript");
		go.SetActive(false);
		var quest = go.AddComponent<Quest>();
		EngineHost.FillSerializedFields(quest);
		quest.enabled = false;	// its map screen stays off; only the battle start runs
		go.SetActive(true);
		var start = (IEnumerator)typeof(Quest).GetMethod("_BattleStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(quest, null);
		quest.StartCoroutine(start);

		for (int i = 0; i < 300 && Application.loadedLevelName != "13_Battle"; i++) EngineHost.Step();
		Assert.Equal("13_Battle", Application.loadedLevelName);
		Battle battle = GameObject.Find("Script").GetComponent<Battle>();
		for (int i = 0; i < 20000 && !battle.BattleUiResultWin.activeSelf && !battle.BattleUiResultLose.activeSelf; i++) EngineHost.Step();
		Assert.True(battle.BattleUiResultWin.activeSelf || battle.BattleUiResultLose.activeSelf);
		return battle.BattleUiResultWin.activeSelf;
	}

	// Same fighters, same stats, same dice: only the elements differ, and the element table
	// decides. Water beats fire, so the water side wins either way round.
	[Fact]
	public void QuestBattleIsDecidedByTheElementTable()
	{
		PlayerWears(Kit(90000, Water));
		BossWears(Kit(90010, Fire));
		Assert.True(FightQuestBoss());
		Assert.True(BattleHeader.GetInstance().Chara[1].Hp <= 0f);

		NewBattle();
		PlayerWears(Kit(90020, Fire));
		BossWears(Kit(90030, Water));
		Assert.False(FightQuestBoss());
		Assert.True(BattleHeader.GetInstance().Chara[0].Hp <= 0f);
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
		Player.Init(true);
		Tutorial.isTouch = false;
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
