using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

// The arena, the friends screen, the event quests with their ranking, and the error page: each
// scene loaded through the Player's scene table with a save in place, against the server stand-in.
public class SocialTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("social-").FullName;
	readonly GameServer server = new GameServer();
	Session s;

	public SocialTests()
	{
		server.Start();
	}

	public void Dispose()
	{
		if (s != null) s.Dispose();
		server.Dispose();
		Directory.Delete(dir, true);
	}

	// The game as the boot leaves it, then the saved player booted on the server.
	// setup changes the save before it is loaded.
	void Boot(Action setup = null)
	{
		s = new Session(dir, server);
		// A new player boots to the title: masters, effects and tips loaded, the player models kept.
		HomeStart.ToTitle(s);

		// A hero past the tutorial with a sword (card 0) equipped.
		Player.Init(true);
		Player.HspMemberId = 4242;
		Player.Tutorial = 7;
		Player.CharacterNum = 1;
		Player.Name[0] = "Aldo";
		Player.Level[0] = 5;
		Player.HitPoint[0] = 200;
		Player.CardId[0] = 0;
		Player.CardLevel[0] = 1;
		Player.CardNowNum = 1;
		Player.EquipCardIndex[0, 0] = 0;
		Player.SyncEquipCard();
		Player.ExitEventQuest();
		if (setup != null) setup();
		Player.SaveAll();
		Player.Init(false);
		Assert.True(Player.Load());

		Dictionary<string, object> resp = null;
		var runner = new GameObject("runner").AddComponent<Runner>();
		runner.StartCoroutine(Player._UploadAllData(true, (ok, r) => resp = r));
		Assert.True(s.RunUntil(() => resp != null, 30));
		UnityEngine.Object.Destroy(runner.gameObject);
		Player.ReflectData(resp);
		Player.SetupGameObject(false);
		SceneBase.IsBooted = true;
		SceneBase.IsForceBoot = false;
	}

	class Runner : MonoBehaviour
	{
	}

	void Load(string scene)
	{
		EngineHost.LoadScene(scene);
		s.Step();
	}

	GameServer.Account Me
	{
		get { return server.FindLogin("4242"); }
	}

	// One request as the game sends it; pid is the caller's.
	Dictionary<string, object> Call(string api, params object[] fields)
	{
		APIConnecter conn = APIConnecter.Create(api);
		for (int i = 0; i < fields.Length; i += 2) conn.AddField((string)fields[i], fields[i + 1]);
		Dictionary<string, object> resp = null;
		conn.StartCoroutine(conn.connect((ok, r) => resp = r ?? new Dictionary<string, object>()));
		Assert.True(s.RunUntil(() => resp != null, 30));
		return resp;
	}

	// Another player, booted from its own device: level 7, a sword and a helmet (card 6000).
	long Rival()
	{
		var chara = new Dictionary<string, object> { { "name", "Rival" }, { "level", 7 }, { "hp", 300 }, { "gender", 1 },
			{ "weapon_id", 0 }, { "weapon_level", 1 }, { "helmet_id", 6000 }, { "helmet_level", 2 },
			{ "mask_id", -1 }, { "armor_id", -1 }, { "shield_id", -1 }, { "acce_id", -1 } };
		Dictionary<string, object> resp = Call(Const.HOUND_API_BOOT, "login_id", "777", "save_cnt", "1", "chara_num", 1, "country", 1,
			"chara", new List<object> { chara });
		return resp.GetDictionary("player").GetLong("pid");
	}

	string Text(string name)
	{
		GameObject go = s.Find(name);
		return go == null ? null : go.GetComponent<TextMesh>().text;
	}

	// The active copy of a prefab whose child label shows text.
	static GameObject Cell(string clone, string label, string text)
	{
		return EngineHost.Objects.FirstOrDefault(go => go.activeInHierarchy && go.name == clone
			&& go.transform.Cast<Transform>().Any(t => t.name == label && t.GetComponent<TextMesh>() != null && t.GetComponent<TextMesh>().text == text));
	}

	static GameObject Child(GameObject go, string name)
	{
		return go == null ? null : go.transform.Cast<Transform>().First(t => t.name == name).gameObject;
	}

	// Taps until the scene answers: its states read taps only once they are ready.
	void TapUntil(Func<GameObject> target, Func<bool> done, int tries = 30)
	{
		for (int i = 0; i < tries; i++)
		{
			GameObject go = target();
			if (go != null) EngineHost.Tap(go);
			if (s.RunUntil(done, 10)) return;
		}
		Assert.True(done());
	}

	void TapUntil(string name, Func<bool> done, int tries = 30)
	{
		TapUntil(() => s.Find(name), done, tries);
	}

	// The name of the state on top of slot 0 of the scene's machine.
	static string State()
	{
		GameObject script = GameObject.Find("Script");
		SceneBase scene = script == null ? null : script.GetComponent<SceneBase>();
		var sm = scene == null ? null : (jp.co.quaronex.common.StateMachine)typeof(SceneBase).GetField("sm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
		return sm == null || sm.CurState(0) == null ? null : sm.CurState(0).Method.Name;
	}

	bool Loaded(string scene, int frames = 600)
	{
		return s.RunUntil(() => s.Scene == scene, frames);
	}

	// ---- 06_Arena

	GameObject Panel(string name)
	{
		return Cell("ArenaProgramOpen(Clone)", "ArenaProgramName", name) ?? Cell("ArenaProgramClose(Clone)", "ArenaProgramName", name);
	}

	// Taps a panel of the arena or event list until its detail shows, then joins until the server has the entry.
	void Join(string panel, Func<bool> entered)
	{
		TapUntil(() => Panel(panel), () => s.Find("ArenaDetailTop") != null
			&& (Text("ArenaDetailName") == panel || Text("EventQuestDetail/ArenaProgramName") == panel), 60);
		TapUntil("ArenaDetailButtonDecide", entered);
	}

	[Fact]
	public void ArenaEntryTakesThePlayerIntoTheRunningTournament()
	{
		Boot();
		Load("06_Arena");
		Join("Weekly Arena", () => Me.ArenaEntry);

		Assert.True(Loaded("06_InArena"));
		Assert.Equal(1, Me.ArenaOpenId);
		Assert.Equal(new[] { "06_Arena", "06_Arena", "06_InArena" }, s.Loads.Skip(s.Loads.Count - 3));
		Assert.True(Arena.IsEntry);
		Assert.Equal(Player.Pid, Arena.MemberMe.Id);
		Assert.True(s.RunUntil(() => Row("Aldo") != null, 120));
	}

	// A finished tournament's prize comes with the list, once: its items are added and uploaded.
	[Fact]
	public void ArenaPrizeOfAFinishedTournamentIsGranted()
	{
		server.ArenaReward.Add(new Dictionary<string, object> { { "id", 100001 }, { "num", 2 }, { "type", (int)BonusType.ArenaRankBonus }, { "rank", 1 } });
		Boot();
		int items = Player.ItemNum[1];
		Load("06_Arena");
		Assert.True(s.RunUntil(() => GameObject.Find("bonus_eff") != null, 300));
		Assert.Equal(items + 2, Player.ItemNum[1]);
		Assert.True(s.RunUntil(() => Me.Data.ContainsKey("item") && Convert.ToInt32(((List<object>)Me.Data["item"])[1]) == items + 2, 60));
	}

	[Fact]
	public void ArenaClosedTournamentShowsItsResults()
	{
		Boot();
		Load("06_Arena");
		TapUntil(() => Panel("Last Week's Arena"), () => s.Scene == "06_InArena", 60);

		Assert.False(Arena.IsEntry);
		Assert.False(Me.ArenaEntry);
		Assert.True(s.RunUntil(() => Cell("ArenaMemberCloseCell(Clone)", "ArenaMemberName", "Gladiator 5") != null, 120));
		Assert.NotNull(s.Find("ArenaTabCloseText"));
		Assert.Null(s.Find("ArenaTabOpenText"));
		// The rules tab shows the final rank.
		TapUntil("ArenaTabButtonOff2", () => s.Find("ArenaTabButtonOn2") != null);
		Assert.Equal("" + Arena.SelectInfo.MyRank, Text("ArenaDetailResultRank"));
	}

	// ---- 06_InArena / 06_InArenaGrandprix

	GameObject Row(string name)
	{
		return Cell("ArenaMemberOpenCell(Clone)", "ArenaMemberName", name);
	}

	// The player entered earlier (and rival, if given, leads it): the arena goes straight to the room.
	void EnterRoom(long rival = 0)
	{
		if (rival != 0)
		{
			Call(Const.HOUND_API_ARENA_ENTRY, "pid", "" + rival, "open_id", 1, "com_level", 6);
			Call(Const.HOUND_API_ARENA_BATTLE_RESULT, "pid", "" + rival, "point", "500", "win", "1", "lose", "0");
		}
		Call(Const.HOUND_API_ARENA_ENTRY, "pid", "" + Player.Pid, "open_id", 1, "com_level", 4);
		// The room opens on the player's page: with the rival on top, 150 points keep the player on the first.
		if (rival != 0) Call(Const.HOUND_API_ARENA_BATTLE_RESULT, "pid", "" + Player.Pid, "point", "150", "win", "1", "lose", "0");
		Load("06_Arena");
		Assert.True(Loaded("06_InArena"));
		Assert.True(s.RunUntil(() => Row("Gladiator 5") != null, 120));
	}

	// A computer opponent's row starts a battle against its row of the arena enemy master.
	[Fact]
	public void InArenaFightsAComputerOpponent()
	{
		Boot();
		EnterRoom();
		TapUntil(() => Child(Row("Gladiator 5"), "ArenaMemberButton"), () => s.Scene == "13_Battle");

		Assert.Equal(8, Battle.BgType);
		Assert.Equal(1, Battle.TeamNum1);
		Assert.Equal(1, Battle.TeamNum2);
		Assert.Equal(0, BattleData.EquipIdBridge[0, 0]);
		Assert.Equal(200, BattleData.MaxHpBridge[0]);
		// Gladiator 5: hp 1150, weapon 4000, helmet 6000, armour 8000, gear at level 1.
		Assert.Equal(1150, BattleData.MaxHpBridge[1]);
		Assert.Equal(4000, BattleData.EquipIdBridge[1, 0]);
		Assert.Equal(6000, BattleData.EquipIdBridge[1, 1]);
		Assert.Equal(8000, BattleData.EquipIdBridge[1, 3]);
		Assert.Equal(1, BattleData.EquipLevelBridge[1, 0]);
	}

	// A player opponent comes from the server's vs_chara_data.
	[Fact]
	public void InArenaFightsAPlayerWithTheGearTheServerSends()
	{
		Boot();
		long rival = Rival();
		EnterRoom(rival);
		TapUntil(() => Child(Row("Rival"), "ArenaMemberButton"), () => s.Scene == "13_Battle");

		Assert.Equal(rival, Battle.ArenaMemberId);
		Assert.Equal(1, Battle.TeamNum2);
		Assert.Equal(300, BattleData.MaxHpBridge[1]);
		Assert.Equal(6000, BattleData.EquipIdBridge[1, 1]);
		Assert.Equal(2, BattleData.EquipLevelBridge[1, 1]);
		Assert.Equal(-1, Battle.VsComId[1]);
	}

	// A bonus time that a battle rolled starts on entering the room: its multiplier shows, then the rows take taps.
	[Fact]
	public void InArenaStartsTheBonusTimeARollGave()
	{
		Boot();
		Arena.BonusStart = true;
		EnterRoom();
		Assert.True(s.RunUntil(() => Regex.IsMatch(Text("ArenaBonusTextObject"), @"^\d(\.\d)?$"), 200));
		TapUntil(() => Child(Row("Gladiator 5"), "ArenaMemberButton"), () => s.Scene == "13_Battle");
	}

	// Another player's gear view offers a follow, which the server keeps.
	[Fact]
	public void InArenaFollowsAnOpponent()
	{
		Boot();
		long rival = Rival();
		EnterRoom(rival);
		TapUntil(() => Child(Row("Rival"), "ThumbHitArea"), () => Text("EquipHelmet") == CardMaster.GetName(6000));

		TapUntil("FollowButton", () => Me.Follows.Contains(rival));
		Assert.True(s.RunUntil(() => Text("ArenaDialogText1").StartsWith("フォローしました"), 60));
		Assert.Null(s.Find("FollowButton"));
	}

	// Without BP no request is sent: the dialog offers the item menu, as recovery items are owned.
	[Fact]
	public void InArenaWithoutBpOffersTheItemMenu()
	{
		Boot(() => Player.NowBp = 0);
		EnterRoom();
		TapUntil(() => Child(Row("Gladiator 5"), "ArenaMemberButton"), () => Text("QuestDialogText1") == "BPが不足しています");

		Assert.NotNull(s.Find("QuestDialogButtonItem"));
		TapUntil("QuestDialogButtonFrame", () => s.Scene == "03_ItemMenu");
		Assert.DoesNotContain("13_Battle", s.Loads);
	}

	// A tournament with a WP cap warns on entering the room when the hero's gear is over it.
	[Fact]
	public void InArenaWarnsOfAHeroOverTheWpCap()
	{
		server.ArenaWpLimit = 0;
		Boot();
		EnterRoom();
		int wp = CardMaster.GetCardWp(0);
		Assert.True(s.RunUntil(() => Text("ArenaDialogText1") == "WPのオーバーしている\nキャラクターがいます。\n\nキャラ1: " + wp + " / 0", 120));
		Assert.True(wp > 0);
	}

	// Closing the room's dialog takes its own dim layer away with it.
	[Fact]
	public void InArenaClosesADialogWithItsDimLayer()
	{
		server.ArenaWpLimit = 0;
		Boot();
		EnterRoom();
		Assert.True(s.RunUntil(() => Text("ArenaDialogText1") != null && Text("ArenaDialogText1").StartsWith("WPの"), 120));
		Assert.NotNull(s.Find("ArenaDialogBlackOut"));
		TapUntil("ArenaDialogButtonCancel", () => s.Find("ArenaDialogTop") == null);
		Assert.Null(s.Find("ArenaDialogBlackOut"));
	}

	// The opponent the server picks is fought and named in the result.
	[Fact]
	public void GrandPrixEntryFightsTheOpponentTheServerPicks()
	{
		server.GrandPrixComId = 1;
		Boot();
		Load("06_Arena");
		Join("Grand Prix", () => Me.ArenaEntry);
		Assert.True(Loaded("06_InArenaGrandprix"));
		Assert.Equal(ArenaRule.Grandprix, Arena.SelectInfo.Rule);
		Assert.Equal("Aldo", Arena.MemberMe.Name);

		TapUntil("AllArenaBattleButton", () => s.Scene == "13_Battle");
		Assert.Equal(8, Battle.BgType);
		// One hero against com 1 of the arena enemy master (Gladiator 2: hp 400, helmet 6000).
		Assert.Equal(1, Battle.TeamNum1);
		Assert.Equal(1, Battle.TeamNum2);
		Assert.Equal(400, BattleData.MaxHpBridge[1]);
		Assert.Equal(6000, BattleData.EquipIdBridge[1, 1]);
		Assert.Equal(-1, BattleData.EquipIdBridge[0, 1]);
		TapUntil("BattleUiButtonSkip", () => server.LastEnemyComId == 1, 300);
	}

	// ---- 08_Friend

	void Search(string code)
	{
		Load("08_Friend");
		TapUntil("TabSearch", () => Text("SearchMyCode") == Player.FriendCode, 60);
		s.Type(code);
		TapUntil("SearchFriendCodeFrame", () => Text("SearchFriendCode") == code);
		Assert.True(s.Tap("ButtonSearch"));
	}

	[Fact]
	public void FriendSearchByCodeAndFollow()
	{
		Boot();
		long rival = Rival();
		Search(server.FindLogin("777").FriendCode);
		// A stranger's detail offers to follow.
		Assert.True(s.RunUntil(() => Text("DetailName") == "Rival" && Text("DetailButtonTextOn") == "フォローする", 120));

		TapUntil("DetailButtonOn", () => s.Find("Decide_Button_ON") != null);
		TapUntil("Decide_Button_ON", () => Me.Follows.Contains(rival));
		Assert.True(s.RunUntil(() => Text("common/text") == "フォローしました", 60));
		TapUntil("cancelButton", () => Text("TabFriendNum") == "1");
	}

	[Fact]
	public void FriendSearchForAnUnknownCodeFindsNobody()
	{
		Boot();
		Search("0000000001");
		Assert.True(s.RunUntil(() => Text("common/text") == "プレイヤーが\n見つかりませんでした", 60));
		Assert.True(string.IsNullOrEmpty(Text("DetailName")));
	}

	// A mutual friend's cell has the test battle button: their gear from chara_retrieve fills the
	// bridge after the hero.
	[Fact]
	public void FriendTestBattleFillsTheBridgeWithTheFriend()
	{
		Boot();
		long rival = Rival();
		Call(Const.HOUND_API_RELATIONSHIP_FOLLOW, "pid", "" + rival, "follow_id", "" + Player.Pid);
		Call(Const.HOUND_API_RELATIONSHIP_FOLLOW, "pid", "" + Player.Pid, "follow_id", "" + rival);
		Load("08_Friend");
		TapUntil("TabFriend", () => Cell("ListCell(Clone)", "CellName", "Rival") != null, 60);
		TapUntil(() => Child(Cell("ListCell(Clone)", "CellName", "Rival"), "CellButtonCall"), () => s.Scene == "13_Battle");

		Assert.Equal(200, BattleData.MaxHpBridge[0]);
		Assert.Equal(300, BattleData.MaxHpBridge[1]);
		Assert.Equal(6000, BattleData.EquipIdBridge[1, 1]);
		Assert.Equal(2, BattleData.EquipLevelBridge[1, 1]);
	}

	// ---- 20_EventQuestEntry

	[Fact]
	public void EventEntryJoinsTheDailyEvent()
	{
		Boot();
		Load("20_EventQuestEntry");
		Join("Daily Trial", () => Me.EventId == 1);

		Assert.True(Loaded("20_DailyEventQuest"));
		Assert.Equal(1, Player.EventId);
		Assert.Equal(1, Player.EventOpenId);
	}

	// A joined event that is still open is resumed without the list.
	[Fact]
	public void EventEntryResumesTheJoinedEvent()
	{
		Boot(() => Player.EntryEventQuest(1, 1));
		Load("20_EventQuestEntry");
		Assert.True(Loaded("20_DailyEventQuest", 120));
		Assert.Null(Panel("Daily Trial"));
	}

	// ---- 20_DailyEventQuest / 20_WeeklyEventQuest

	// The quest window names the booth it opened and charges the AP it shows.
	[Fact]
	public void DailyEventBoothRunsItsQuest()
	{
		Boot(() => Player.EntryEventQuest(1, 1));
		EventQuest.UiStatus = QuestUiStatus.MAP;
		Load("20_DailyEventQuest");
		TapUntil("PrefabBoothS(Clone)", () => s.Find("QuestWindowTop") != null && Text("QuestWindowQuestId2") == "1", 60);
		Assert.Equal(EventQuestMaster.GetName(0), Text("QuestWindowName"));
		int ap = int.Parse(Text("QuestWindowAp"));

		UnityEngine.Random.seed = 1;	// a quest event without a battle
		TapUntil("QuestWindowButtonDecide", () => Player.NowAp < Player.MaxAp);
		Assert.Equal(Player.MaxAp - ap, Player.NowAp);
		Assert.True(s.RunUntil(() => Player.EventBoothProgress[0] == EventQuestMaster.GetAchieveResult(0), 300));
	}

	// A booth without a boss rolls no boss quest: the top of the roll is a battle with enemies.
	[Fact]
	public void DailyEventBoothWithoutABossFightsItsEnemies()
	{
		Boot(() => Player.EntryEventQuest(1, 1));
		EventQuest.UiStatus = QuestUiStatus.MAP;
		Load("20_DailyEventQuest");
		TapUntil("PrefabBoothS(Clone)", () => s.Find("QuestWindowTop") != null && Text("QuestWindowQuestId2") == "1", 60);
		Assert.True(EventQuestMaster.GetBossId(0) < 0);

		UnityEngine.Random.seed = 12;	// the roll's top value, 99
		TapUntil("QuestWindowButtonDecide", () => s.Scene == "13_Battle");
		Assert.True(Battle.TeamNum2 > 0);
	}

	// A booth whose first path leads up a floor still opens its second path, read from that booth.
	[Fact]
	public void DailyEventBoothOpensItsSecondPathBesideANewFloor()
	{
		Boot(() => Player.EntryEventQuest(1, 1));
		string data = Path.Combine(server.StaticDir, "data", "Hound_Data3_");
		// Booth 0 (floor 0) leads to booth 2 (floor 1) and to booth 1 (floor 0).
		string booths = File.ReadAllText(data + "Daily1.csv").Replace(",1,-1,100,200", ",2,1,100,200");
		EventQuestMaster.SetCsv(typeof(DailyEventQuest), booths, File.ReadAllText(data + "KindTable.csv"), File.ReadAllText(data + "DailyBG.csv"));
		EventQuest.UiStatus = QuestUiStatus.MAP;
		Load("20_DailyEventQuest");
		Assert.True(s.RunUntil(() => State() == "MapState", 300));

		Player.EventBoothNo = 0;
		typeof(EventQuest).GetMethod("SetBoothRelease", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(GameObject.Find("Script").GetComponent<EventQuest>(), null);
		Assert.Equal(2, Player.EventBoothNo);
		Assert.True(EventQuest.IsReleaseNewFloor);
		Assert.Equal(1, Player.EventBoothRelease[1]);
		Assert.Equal(1, EventQuest.ReleaseAnimation2);
		// The map's new-floor dialog and release animation would take these; later tests start without them.
		EventQuest.IsReleaseNewFloor = false;
		EventQuest.ReleaseAnimation2 = -1;
	}

	// Giving up wipes the run; the server learns it from the upload, so the list shows again.
	[Fact]
	public void DailyEventGiveUpReturnsToTheList()
	{
		Boot(() => Player.EntryEventQuest(1, 1));
		Assert.Equal(1, Me.EventId);
		EventQuest.UiStatus = QuestUiStatus.MAP;
		Load("20_DailyEventQuest");
		TapUntil("EventOptionalButton", () => Text("EventQuestInfoButtonDecideOnText") == "ギブアップ" && s.Find("EventQuestInfoTop") != null, 60);
		TapUntil("EventQuestInfoButtonDecide", () => s.Find("Decide_Button_ON") != null);
		TapUntil("Decide_Button_ON", () => s.Scene == "20_EventQuestEntry");

		Assert.Equal(-1, Player.EventId);
		Assert.Equal(-1, Me.EventId);
		Assert.True(s.RunUntil(() => Panel("Daily Trial") != null, 120));
		Assert.Equal("20_EventQuestEntry", s.Scene);
	}

	// A first weekly join greets the player, then shows the team in the ranking.
	[Fact]
	public void WeeklyEventFirstJoinShowsTheTeam()
	{
		Boot();
		Load("20_EventQuestEntry");
		Join("Weekly Tower", () => Me.EventId == 2);
		Assert.True(Loaded("20_WeeklyEventQuest"));
		Assert.True(s.RunUntil(() => Text("QuestDialogText1") == "Welcome to the team!", 300));

		TapUntil("QuestDialogButtonCancel", () => s.Scene == "20_EventQuestRanking");
		Assert.True(s.RunUntil(() => Cell("ArenaMemberOpenCell(Clone)", "memberNameObject", "Aldo") != null, 120));
	}

	// A weekly battle takes a team mate along as helper, after the hero.
	[Fact]
	public void WeeklyEventBattleBringsATeamMate()
	{
		Boot(() => { Player.EntryEventQuest(2, 2); Player.EventBoothNo = 0; Player.SaveEventQuestAll(); });
		long rival = Rival();
		Call(Const.HOUND_API_EVENT_QUEST_ENTRY, "pid", rival, "event_id", 2, "open_id", 2);
		EventQuest.UiStatus = QuestUiStatus.MAP;
		Load("20_WeeklyEventQuest");
		TapUntil("PrefabBoothL(Clone)", () => s.Find("QuestWindowTop") != null && Text("QuestWindowQuestId2") == "1", 60);
		TapUntil("QuestWindowButtonDecide", () => s.Scene == "13_Battle");

		Assert.Equal(2, Battle.TeamNum1);
		Assert.Equal(1, BattleData.IsHelperBridge[1]);
		Assert.Equal(300, BattleData.MaxHpBridge[1]);
		Assert.Equal(6000, BattleData.EquipIdBridge[1, 1]);
		Assert.Equal(EventQuestMaster.GetEnemyId(0, 1)[0], Battle.VsComId[2]);
		Assert.Equal(Battle.TeamNum1 + Battle.TeamNum2, Battle.BattleNum);
	}

	// ---- 20_EventQuestRanking

	// From the weekly map to the ranking's member tab, with a team mate.
	long OpenTeamRanking()
	{
		Boot(() => { Player.EntryEventQuest(2, 2); Player.EventBoothNo = 0; Player.SaveEventQuestAll(); });
		long rival = Rival();
		Call(Const.HOUND_API_EVENT_QUEST_ENTRY, "pid", rival, "event_id", 2, "open_id", 2);
		EventQuest.UiStatus = QuestUiStatus.MAP;
		Load("20_WeeklyEventQuest");
		// The map takes taps once its overlay has cleared, two frames after its state starts.
		Assert.True(s.RunUntil(() => State() == "MapState", 300));
		s.Wait(3);
		TapUntil("EventOptionalButton", () => s.Scene == "20_EventQuestRanking", 60);
		TapUntil("ArenaTabButtonOff3", () => Member("Rival") != null, 60);
		return rival;
	}

	GameObject Member(string name)
	{
		return Cell("ArenaMemberOpenCell(Clone)", "memberNameObject", name);
	}

	// The player's own row takes a message, posted when the screen is left.
	[Fact]
	public void RankingPostsTheTeamMessage()
	{
		OpenTeamRanking();
		s.Type("Onward!");
		TapUntil(() => Child(Member("Aldo"), "messageSelfTextObject"), () => Text("messageSelfTextObject") == "Onward!");
		TapUntil("ButtonBack", () => Me.Word != null);

		Assert.Equal("Onward!", Me.Word);
	}

	[Fact]
	public void RankingFollowsATeamMate()
	{
		long rival = OpenTeamRanking();
		TapUntil(() => Child(Member("Rival"), "ThumbHitArea"), () => Text("EquipHelmet") == CardMaster.GetName(6000));
		TapUntil("FollowButton", () => Me.Follows.Contains(rival));

		Assert.True(s.RunUntil(() => Text("DialogText").StartsWith("フォローしました"), 60));
	}

	// A team mate's gear that the server does not send lifts the dim layer and says why; the list goes on.
	[Fact]
	public void RankingTeamMateGearRefusedLiftsTheDimLayer()
	{
		OpenTeamRanking();
		server.Maintenance = true;
		TapUntil(() => Child(Member("Rival"), "ThumbHitArea"), () => Text("DialogText") == "ただいまメンテナンス中です");
		Assert.Null(s.Find("BlackOutEquip"));
		Assert.Null(s.Find("EquipUiTop"));

		// Once the dialog is closed, the list opens the gear again.
		server.Maintenance = false;
		TapUntil("DialogButtonCancel", () => State() != "MainteDialogState");
		TapUntil(() => Child(Member("Rival"), "ThumbHitArea"), () => Text("EquipHelmet") == CardMaster.GetName(6000));
	}

	// ---- 00_ReplyFlagErrPage

	// Reply 99 ends in the page that asks for a restart; other replies go on.
	[Fact]
	public void ReplyFlag99LeadsToTheErrorPage()
	{
		Boot();
		Assert.False(ReplyFlagErrPage.CheckReplyFlag99(APIResponseReply.RESPONSE_REPLAY_SUCCESS));
		Assert.True(ReplyFlagErrPage.CheckReplyFlag99((APIResponseReply)99));

		Assert.True(Loaded("00_ReplyFlagErrPage", 10));
		Assert.True(s.RunUntil(() => Text("DialogText") == "データ不整合が発生したため\nゲームの続行が不可能です\n\n再起動をお願いいたします", 60));
		s.Wait(60);
		Assert.Equal("00_ReplyFlagErrPage", s.Scene);
	}
}
