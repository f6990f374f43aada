// Stands in for the game's server: the API answers, computed from the request and a little memory per player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public partial class GameServer
{
	public class Account
	{
		public long Pid;
		public string FriendCode;
		public int Gem1, Gem2 = 100;
		// The player data of the last /boot/ and every /upload_data/, as sent.
		public Dictionary<string, object> Data = new Dictionary<string, object>();
		public HashSet<long> Follows = new HashSet<long>(), Buddies = new HashSet<long>();
		public bool Located, ArenaEntry, TokutenDone;
		public int ArenaPoint, ArenaOpenId, EventId = -1, OpenId = -1, EventPoint;
		public string Word;
		// Someone followed the player since the client last cleared its friend badge.
		public bool NewFollower;
	}

	readonly Dictionary<long, Account> accounts = new Dictionary<long, Account>();
	// The daily login bonus every boot hands out: {item_id, item_num} entries; none unless a test adds some.
	public readonly List<object> DailyBonus = new List<object>();
	// When set, the player status asks the clients to reboot and sync again (a test sets it).
	public volatile bool Reboot;
	// The WP cap of the running tournament (-1: none; a test sets one).
	public int ArenaWpLimit = -1;
	// The computer opponent the Grand Prix picks (a test sets another), and the one the last arena result named.
	public int GrandPrixComId;
	public long LastEnemyComId = -1;
	// The prize of a finished tournament, {id, num, type, rank|point} entries: the next arena list hands it out once.
	public readonly List<object> ArenaReward = new List<object>();
	// The notices every boot sends, in the order of their slots: the perk's image notice unless a test adds some.
	public readonly List<object> Notices = new List<object> { Obj("is_read_flag", 0, "url", "/info/tokuten.png", "tokuten_flag", 1, "html_url", "", "end_date", Now() + 86400) };
	Dictionary<string, Func<Dictionary<string, object>, Dictionary<string, object>>> handlers;

	// The account of a login (its member number), or null before its first /boot/.
	public Account FindLogin(string loginId)
	{
		lock (accounts)
		{
			Account a;
			return accounts.TryGetValue(PidOf(loginId), out a) ? a : null;
		}
	}

	// The pid follows the login, so a restarted server knows a returning player by the data it sends.
	static long PidOf(string login)
	{
		long no;
		if (long.TryParse(login, out no) && no > 0 && no <= int.MaxValue) return no;
		return 100000 + (long)((uint)StringComparer.Ordinal.GetHashCode(login ?? "") % 900000);
	}

	// A call without a player id (pid -1 before the first boot) gets a blank account that is not kept.
	Account Get(long pid)
	{
		Account a;
		if (!accounts.TryGetValue(pid, out a))
		{
			a = new Account { Pid = pid, FriendCode = pid.ToString("D10") };
			if (pid > 0) accounts[pid] = a;
		}
		return a;
	}

	Account Of(Dictionary<string, object> q)
	{
		return Get(L(q, "pid"));
	}

	IEnumerable<Account> Others(Account a)
	{
		return accounts.Values.Where(o => o != a && o.Data.Count > 0);
	}

	void MapApi()
	{
		Func<Dictionary<string, object>, Dictionary<string, object>> ok = q => Reply(1);
		handlers = new Dictionary<string, Func<Dictionary<string, object>, Dictionary<string, object>>>
		{
			{ "maintenance", ok },
			{ "boot", Boot },
			{ "upload_data", q => { Keep(Of(q), q); return Reply(1); } },
			{ "grimoire_data", q => Reply(1, "gacha_master2", Grimoires()) },
			{ "new_mark", q => { Account a = Of(q); if (q.ContainsKey("is_new_friend_flag")) a.NewFollower = L(q, "is_new_friend_flag") != 0; return Reply(1, "player", Obj("status", Status(a))); } },
			{ "tutorial_log", ok }, { "various_log", ok }, { "device_token_register", ok },
			{ "option_notice_flag", q => { Keep(Of(q), q); return Reply(1); } },
			{ "item_use_log", ok }, { "synthesis_log", ok },
			{ "quest_helper", q => Reply(1, "helper_chara_data", Helpers(Of(q))) },
			// arena
			{ "arena", Arena },
			{ "arena_entry", q => { Account a = Of(q); a.ArenaEntry = true; a.ArenaOpenId = (int)L(q, "open_id", 1); return Reply(1, "room_id", 1); } },
			{ "arena_result", q => Reply(1, "member", ArenaMembers(Of(q))) },
			{ "arena_battle", ArenaBattle },
			{ "arena_battle_grandprix", q => Reply(1, "member_pid", 0, "com_id", GrandPrixComId, "win_point", 50, "lose_point", 10, "is_boss_flag", 0,
				"battle_cnt_boss", 0, "streak_num", 0, "buddy_helper_cnt", 0, "friend_helper_cnt", 0, "char_cnt", 1,
				"helper_chara_data", new List<object>(), "vs_chara_data", new List<object>()) },
			{ "arena_battle_result", q => { Of(q).ArenaPoint += (int)L(q, "point"); LastEnemyComId = L(q, "enemy_com_id"); return Reply(1, "surprise_bonus_id", -1, "surprise_bonus_num", -1); } },
			// social
			{ "player/relationship/status", q => Reply(1, "buddy_num", Of(q).Buddies.Count, "friend_num", Of(q).Follows.Count, "guide_text_1", "") },
			{ "player/buddy", q => Reply(1, "members", Buddies(Of(q))) },
			{ "player/friend", q => Reply(1, "members", Friends(Of(q))) },
			{ "player/friend_request", q => Reply(1, "members", Followers(Of(q))) },
			{ "player/search", Search },
			{ "player/friend_request/create", q => { Account f; Of(q).Follows.Add(L(q, "follow_id")); if (accounts.TryGetValue(L(q, "follow_id"), out f)) f.NewFollower = true; return Reply(1); } },
			{ "player/relationship/remove", q => { Of(q).Follows.Remove(L(q, "follow_id")); return Reply(1); } },
			{ "player/location/update", q => { Of(q).Located = true; return Reply(1); } },
			{ "player/location/search", q => Reply(1, "members", Others(Of(q)).Where(o => o.Located).Select(o => Member(o, 5)).ToList()) },
			{ "player/buddy_request/create", BuddyRequest },
			{ "player/buddy/status", q => { Account a = Of(q); return Reply(1, "is_buddy", a.Buddies.Contains(L(q, "follow_id")) ? 1 : 0, "gem", a.Gem1 + a.Gem2, "gem2", a.Gem2); } },
			{ "chara_retrieve", q => Reply(1, "chara_list", Charas(Get(L(q, "other_pid"))).Select(c => (object)Equip(c)).ToList()) },
			{ "ranking", Ranking },
			// event quests
			{ "event_quest", q => Reply(1, "event_list", new List<object> { EventInfo(1), EventInfo(2) }, "event_id", Of(q).EventId, "open_id", Of(q).OpenId) },
			{ "event_quest/entry", q => { Account a = Of(q); a.EventId = (int)L(q, "event_id"); a.OpenId = (int)L(q, "open_id"); return Reply(1); } },
			{ "weekly_event_quest/sync", WeeklySync },
			{ "weekly_event_quest/get_word", q => Reply(1, "time", Now(), "word_list",
				accounts.Values.Where(o => o.Word != null).Select(o => (object)Obj("word", o.Word, "name", S(Chara(o), "name"))).ToList()) },
			{ "weekly_event_quest/post_word", q => { Of(q).Word = S(q, "word"); return Reply(1); } },
			{ "weekly_event_quest/ranking", WeeklyRanking },
			{ "weekly_event_quest/battle", q => { Account a = Of(q); return Reply(1, "is_need_sync", 0, "bonus_rate", 1.0, "helper_chara_data",
				Others(a).Where(o => o.EventId == a.EventId).Take(2).Select(o => (object)Battler(o, 1)).ToList()); } },
			// shop (the billing plug-in credits nothing, so balances change only by spending)
			{ "buy_item_log", BuyItem },
			{ "shop_gem_list", q => Reply(1, "gem", Of(q).Gem1 + Of(q).Gem2, "item", new List<object> {
				Obj("product_id", "gem_100", "gem", 100, "gem1", 100, "gem2", 0), Obj("product_id", "gem_550", "gem", 550, "gem1", 500, "gem2", 50) }) },
			// the perk of the notice: granted once a player
			{ "tokuten", Tokuten },
			{ "shop_gem", q => { Account a = Of(q); return Reply(1, "gem", a.Gem1 + a.Gem2, "gem1", a.Gem1, "gem2", a.Gem2); } },
		};
	}

	// ---- boot and saves

	// A login new to the server gets a new account (reply 2), unless its save was already synced
	// (a save count or a character): then the server was restarted and takes the player back as sent.
	Dictionary<string, object> Boot(Dictionary<string, object> q)
	{
		long pid = PidOf(S(q, "login_id"));
		bool known = accounts.ContainsKey(pid) || L(q, "save_cnt") > 0 || L(q, "chara_num") > 0;
		Account a = Get(pid);
		if (known) Keep(a, q);
		Dictionary<string, object> r = Reply(known ? 1 : 2, "time", Now(), "player", PlayerBlock(a));
		r["orb"] = a.Data.ContainsKey("orb") ? a.Data["orb"] : Enumerable.Range(0, 10).Select(i => (object)Obj("num", i == 0 ? 5 : i == 1 ? 20 : 0, "level", 0)).ToList();
		if (known)
		{
			r["chara"] = Charas(a).Select(c => { Dictionary<string, object> e = new Dictionary<string, object>(c); e["name"] = Uri.EscapeDataString(S(c, "name") ?? ""); return (object)e; }).ToList();
			r["item"] = List(a.Data, "item").Select(n => (object)Obj("num", n)).ToList();
			foreach (string k in new[] { "card", "quest", "event_quest" })
				if (a.Data.ContainsKey(k)) r[k] = a.Data[k];
		}
		int rank = Rank(a);
		r["ranking_simple"] = Obj("weekly", Obj("rank_total", rank, "old_rank_total", rank), "monthly", Obj("total_point", 10 * L(a.Data, "win")));
		r["battle_param"] = Obj("ajust_flag", 0, "ajust_num", 0, "ajust_rate", 1.0, "avoid_num", 0, "guard_num", 0);
		string[] ranks = { "bronze", "silver", "gold", "platinum", "splatinum", "ssplatinum" };
		double[] evo = { 1.0, 0.75, 0.3, 0.05, 0.01, 0.0 };
		Dictionary<string, object> syn = new Dictionary<string, object>();
		for (int i = 0; i < ranks.Length; i++) syn[ranks[i]] = Obj("buy_param_a", 50.0 * (i + 1), "buy_param_b", 5.0 * (i + 1), "evo_rate", evo[i]);
		r["synthesis"] = syn;
		r["invite_lv"] = 15;
		r["can_invite"] = 1;
		r["information"] = Notices;
		foreach (string k in new[] { "info2", "noah_incentive", "itembuf_list", "buddy_incentive", "friend_incentive", "ranking_bonus_list", "tomorrow_daily_bonus_list" })
			r[k] = new List<object>();
		r["daily_bonus_list"] = DailyBonus;
		return r;
	}

	Dictionary<string, object> Tokuten(Dictionary<string, object> q)
	{
		Account a = Of(q);
		if (a.TokutenDone || string.IsNullOrEmpty(S(q, "code"))) return Reply(a.TokutenDone ? 24 : 11);
		a.TokutenDone = true;
		return Reply(1, "item_list", new List<object> { Obj("item_id", 1, "item_num", 1) }, "alert", "");
	}

	static void Keep(Account a, Dictionary<string, object> q)
	{
		foreach (KeyValuePair<string, object> kv in q)
			if (kv.Key != "pid" && kv.Key != "login_id" && kv.Key != "app_ver") a.Data[kv.Key] = kv.Value;
		// The save's event entry is the player's (leaving an event uploads -1).
		Dictionary<string, object> ev = q.ContainsKey("event_quest") ? q["event_quest"] as Dictionary<string, object> : null;
		if (ev != null)
		{
			a.EventId = (int)L(ev, "event_id", -1);
			a.OpenId = (int)L(ev, "open_id", -1);
		}
	}

	Dictionary<string, object> PlayerBlock(Account a)
	{
		Dictionary<string, object> p = Obj("save_cnt", L(a.Data, "save_cnt"), "pid", a.Pid, "gem", a.Gem1 + a.Gem2, "gem1", a.Gem1, "gem2", a.Gem2,
			"friend_code", a.FriendCode, "status", Status(a), "play_1st_app_version", 2.9);
		foreach (string k in new[] { "country", "gold", "quest_id", "win", "lose", "stone", "ap_max", "ap_now", "bp_max", "bp_now", "card_max", "card_now", "release_map", "tutorial" })
			if (a.Data.ContainsKey(k)) p[k] = a.Data[k];
		return p;
	}

	Dictionary<string, object> Status(Account a)
	{
		return Obj("is_new_friend_flag", a.NewFollower ? 1 : 0, "is_new_arena_flag", 0, "is_new_event_quest_flag", 0, "is_new_shop_flag", 0, "is_new_quest_flag", 0, "is_reboot_flag", Reboot ? 1 : 0);
	}

	static List<object> Grimoires()
	{
		return new List<object>
		{
			Grimoire(1, "Grimoire of Steel", "Weapons and armour", 0, "l", "data/gacha/grimoire_1.csv", "data/gacha/omake_1.csv", 0, 5),
			Grimoire(2, "Grimoire of Magic", "Staves and wands", 0, "r", "data/gacha/grimoire_2.csv", "", 50, 0),
			// The tutorial's draw; hidden from the list.
			Grimoire(1000, "First Grimoire", "The first card", -1, "l", "data/gacha/grimoire_1000.csv", "", 0, 0),
			// The yellow pool, listed only in the yellow mode that the ranking opens; paid in yellow orbs.
			Grimoire(3, "Yellow Grimoire", "Drawn with yellow orbs", 0, "l", "data/gacha/grimoire_1.csv", "", 0, 5, 4),
		};
	}

	static Dictionary<string, object> Grimoire(int id, string name, string text, int column, string side, string csv, string omake, int gem, int orb, int color = 0)
	{
		return Obj("grimoire_id", id, "name", name, "description", text, "color_type", color, "book_vol", 1, "column_index", column, "column_side", side,
			"upper_lv", 99, "lower_lv", 0, "quest_release", 0, "gacha_cnt", 1, "gacha_last_cnt", 0, "gacha_csv_path", csv, "gacha_last_csv_path", "",
			"omake_csv_path", omake, "omake_csv_2_path", "", "omake_csv_3_path", "", "limit_count", -1, "gem_cost", gem, "orb_cost", orb, "is_overlap_flag", 0);
	}

	// ---- players as others see them

	static List<Dictionary<string, object>> Charas(Account a)
	{
		List<Dictionary<string, object>> l = List(a.Data, "chara").OfType<Dictionary<string, object>>().ToList();
		if (l.Count == 0) l.Add(Obj("name", "Guest", "level", 1, "hp", 100, "exp", 0, "wp", 20, "gender", 0, "hair_type", 0, "hair_color", 0,
			"weapon_id", 0, "weapon_level", 1, "helmet_id", -1, "helmet_level", 0, "mask_id", -1, "mask_level", 0,
			"armor_id", -1, "armor_level", 0, "shield_id", -1, "shield_level", 0, "acce_id", -1, "acce_level", 0));
		return l;
	}

	static Dictionary<string, object> Chara(Account a)
	{
		return Charas(a)[0];
	}

	static readonly string[] Parts = { "weapon", "helmet", "mask", "armor", "shield", "acce" };

	// Looks and equipment of a character, as chara_retrieve and the battle helpers give them.
	static Dictionary<string, object> Equip(Dictionary<string, object> c)
	{
		Dictionary<string, object> e = Obj("hp", L(c, "hp"), "gender", L(c, "gender"), "hair_type", L(c, "hair_type"), "hair_color", L(c, "hair_color"));
		foreach (string p in Parts)
		{
			e[p + "_id"] = L(c, p + "_id", -1);
			e[p + "_level"] = L(c, p + "_level");
		}
		return e;
	}

	static Dictionary<string, object> Battler(Account a, int helper)
	{
		Dictionary<string, object> e = Equip(Chara(a));
		e["pid"] = a.Pid.ToString();
		e["is_helper"] = helper;
		return e;
	}

	Dictionary<string, object> Member(Account a, int type)
	{
		Dictionary<string, object> c = Chara(a);
		Dictionary<string, object> m = Equip(c);
		m["pid"] = a.Pid;
		m["name"] = S(c, "name") ?? "";
		m["level"] = L(c, "level", 1);
		m["exp"] = L(c, "exp");
		m["wp"] = L(c, "wp");
		m["country"] = L(a.Data, "country");
		m["quest_id"] = L(a.Data, "quest_id");
		m["type"] = type;
		m["is_friend_flag"] = type == 2 ? 1 : 0;
		m["last_help_date"] = 0;
		m["deletion_date"] = Now() + 7 * 86400;
		m["is_followed"] = 1;
		return m;
	}

	List<object> Helpers(Account a)
	{
		return Others(a).Take(2).Select(o => (object)Battler(o, 1)).ToList();
	}

	List<object> Buddies(Account a)
	{
		return a.Buddies.Where(accounts.ContainsKey).Select(p => (object)Member(accounts[p], 1)).ToList();
	}

	List<object> Friends(Account a)
	{
		return a.Follows.Where(accounts.ContainsKey).Select(p => (object)Member(accounts[p], accounts[p].Follows.Contains(a.Pid) ? 2 : 4)).ToList();
	}

	List<object> Followers(Account a)
	{
		return accounts.Values.Where(o => o.Follows.Contains(a.Pid) && !a.Follows.Contains(o.Pid)).Select(o => (object)Member(o, 3)).ToList();
	}

	Dictionary<string, object> Search(Dictionary<string, object> q)
	{
		Account o = accounts.Values.FirstOrDefault(x => x.FriendCode == S(q, "friend_code") && x.Data.Count > 0);
		if (o == null) return Reply(10);
		Account a = Of(q);
		bool to = a.Follows.Contains(o.Pid), from = o.Follows.Contains(a.Pid);
		// The member type tells the searcher's relation: buddy, friend (mutual), follower, following or none.
		Dictionary<string, object> r = Member(o, a.Buddies.Contains(o.Pid) ? 1 : to && from ? 2 : from ? 3 : to ? 4 : 0);
		r["reply_flag"] = 1;
		return r;
	}

	Dictionary<string, object> BuddyRequest(Dictionary<string, object> q)
	{
		Account a = Of(q);
		long other = L(q, "follow_id");
		if (!accounts.ContainsKey(other)) return Reply(10);
		a.Buddies.Add(other);
		accounts[other].Buddies.Add(a.Pid);
		return Reply(1);
	}

	// Players ranked by wins; the rank is 1-based.
	int Rank(Account a)
	{
		return 1 + accounts.Values.Count(o => o != a && L(o.Data, "win") > L(a.Data, "win"));
	}

	Dictionary<string, object> Ranking(Dictionary<string, object> q)
	{
		Account me = Of(q);
		List<object> list = accounts.Values.Where(o => o.Data.Count > 0).OrderBy(Rank).Select(o =>
		{
			Dictionary<string, object> m = Member(o, 0);
			int rank = Rank(o);
			long win = L(o.Data, "win"), lose = L(o.Data, "lose");
			foreach (string k in new[] { "rank_total", "old_rank_total", "rank_win", "old_rank_win", "rank_help_win", "old_rank_help_win", "rank_max_damage", "old_rank_max_damage" })
				m[k] = rank;
			m["total_point"] = m["monthly_total_point"] = 10 * win;
			m["win_ratio"] = win + lose > 0 ? 100.0 * win / (win + lose) : 0.0;
			m["help_win_ratio"] = 0.0;
			m["max_damage_point"] = 0;
			return (object)m;
		}).ToList();
		List<object> mine = list.Where(m => (long)((Dictionary<string, object>)m)["pid"] == me.Pid).ToList();
		return Reply(1, "my_ranking", mine, "ranking_list", list.Take(254).ToList(), "info_html", "info/info.html", "telop_str", "");
	}

	// ---- arena

	static string Date(int days)
	{
		return DateTime.UtcNow.Date.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	// Arena 1 is a normal tournament, 2 a grand prix (rule 1), 3 last week's, closed.
	static Dictionary<string, object> ArenaInfo(int id)
	{
		return Obj("open_id", id, "status", id == 3 ? 9 : 1, "is_close_flag", id == 3 ? 1 : 0, "group", 1, "grade", 1, "rule", id == 2 ? 1 : 0, "type", 0,
			"start_date", Date(id == 3 ? -7 : 0), "end_date", Date(id == 3 ? 0 : 7), "name", id == 1 ? "Weekly Arena" : id == 2 ? "Grand Prix" : "Last Week's Arena",
			"item1", 100001, "item2", 100003, "item3", 100150, "item4", 100000,
			"rank1", 1, "rank2", 3, "rank3", 10, "challenge", 0,
			"prize", new List<object> { Obj("prize_type", 0, "prize_point", 1, "prize_item", 100001, "prize_num", 1) });
	}

	List<object> ArenaMembers(Account a)
	{
		List<Dictionary<string, object>> l = accounts.Values.Where(o => o.ArenaEntry && o.ArenaOpenId == a.ArenaOpenId).Select(o =>
		{
			Dictionary<string, object> m = Member(o, 0);
			m["is_followed"] = o == a || a.Follows.Contains(o.Pid) ? 1 : 0;
			m["com_id"] = -1;
			m["point"] = o.ArenaPoint;
			return m;
		}).ToList();
		for (int com = 0; com < 5; com++)
			l.Add(Obj("pid", 0, "com_id", com, "point", 100 * com, "name", "Gladiator " + (com + 1), "level", 1 + 5 * com));
		l = l.OrderByDescending(m => L(m, "point")).ToList();
		for (int i = 0; i < l.Count; i++)
		{
			l[i]["rank"] = i + 1;
			l[i]["cant_fight"] = 0;
		}
		return l.Cast<object>().ToList();
	}

	Dictionary<string, object> Arena(Dictionary<string, object> q)
	{
		Account a = Of(q);
		if (!a.ArenaEntry)
		{
			Dictionary<string, object> list = Reply(1, "is_entry_flag", 0, "arena", new List<object> { ArenaInfo(1), ArenaInfo(2), ArenaInfo(3) }, "my_rank", 0);
			if (ArenaReward.Count > 0) list["reward"] = Obj("name", "Last Week's Arena", "alert", "", "items", new List<object>(ArenaReward));
			ArenaReward.Clear();
			return list;
		}
		List<object> members = ArenaMembers(a);
		Dictionary<string, object> r = ArenaInfo(a.ArenaOpenId);
		// A grand prix sends the player's own row apart.
		if (L(r, "rule") == 1) r["my_data"] = members.Cast<Dictionary<string, object>>().First(m => L(m, "pid") == a.Pid);
		r["reply_flag"] = 1;
		r["is_entry_flag"] = 1;
		r["room_id"] = 1;
		r["my_rank"] = members.Cast<Dictionary<string, object>>().Where(m => L(m, "pid") == a.Pid).Select(m => L(m, "rank")).FirstOrDefault();
		r["my_point"] = a.ArenaPoint;
		r["entry_room_max"] = 17;
		r["elm_type"] = -1;
		if (ArenaWpLimit >= 0)
		{
			r["is_wp_limit"] = 1;
			r["wp_limit"] = ArenaWpLimit;
			r["wp_penalty_atk"] = r["wp_penalty_dfn"] = r["wp_penalty_skl"] = 1;
		}
		r["start_time"] = Date(0);
		r["end_time"] = Date(7);
		r["last_hour"] = 24 * 7 - DateTime.UtcNow.Hour - 1;
		r["last_minute"] = 59 - DateTime.UtcNow.Minute;
		r["battle_msg"] = "";
		r["member"] = members;
		return r;
	}

	Dictionary<string, object> ArenaBattle(Dictionary<string, object> q)
	{
		Account a = Of(q);
		Account target;
		accounts.TryGetValue(L(q, "target"), out target);
		List<object> vs = target != null && target != a ? new List<object> { Battler(target, 0) } : new List<object>();
		return Reply(1, "win_point", 50, "lose_point", 10, "lose_point_alpha", 0, "streak_num", 0, "buddy_helper_cnt", 0, "friend_helper_cnt", 0,
			"helper_chara_data", new List<object>(), "vs_chara_data", vs);
	}

	// ---- event quests: daily event 1 and weekly event 2, both open

	static Dictionary<string, object> EventInfo(int id)
	{
		Dictionary<string, object> e = Obj("open_id", id, "event_id", id, "status", 1, "rule", id, "type", 0,
			"name", id == 1 ? "Daily Trial" : "Weekly Tower", "description", id == 1 ? "A new trial every day" : "Climb the tower with your team",
			"start_date", Date(0), "end_date", Date(id == 1 ? 1 : 7));
		if (id == 2)
		{
			e["last_hour"] = 24 * 7 - DateTime.UtcNow.Hour - 1;
			e["last_minute"] = 59 - DateTime.UtcNow.Minute;
			e["prize"] = new List<object> { Obj("prize_item", 100151, "prize_type", 0, "prize_point", 1, "prize_num", 3) };
		}
		return e;
	}

	Dictionary<string, object> WeeklySync(Dictionary<string, object> q)
	{
		Account a = Of(q);
		a.EventPoint += (int)L(q, "damage_point");
		return Reply(1, "combo_bonus_time", 0, "now_team_booth_no", L(q, "my_booth_no"), "bonus_rate", 1.0, "boss_hp", -1,
			"can_get_clear_bonus", 0, "room_rank", 1, "member_point", a.EventPoint, "1st_msg", L(q, "my_booth_no") < 0 ? "Welcome to the team!" : "");
	}

	Dictionary<string, object> WeeklyRanking(Dictionary<string, object> q)
	{
		Account a = Of(q);
		List<Account> team = accounts.Values.Where(o => o == a || o.EventId == 2).OrderByDescending(o => o.EventPoint).ToList();
		Dictionary<string, object> room = Member(a, 0);
		room["room_id"] = 1;
		room["rank"] = 1;
		room["total_point"] = team.Sum(o => o.EventPoint);
		List<object> players = team.Select(o =>
		{
			Dictionary<string, object> m = Member(o, 0);
			m["is_leader"] = o == team[0] ? 1 : 0;
			m["is_followed"] = o == a || a.Follows.Contains(o.Pid) ? 1 : 0;
			m["room_id"] = 1;
			m["member_point"] = o.EventPoint;
			m["word"] = o.Word ?? "";
			return (object)m;
		}).ToList();
		return Reply(1, "room_ranking", new List<object> { room }, "my_room_ranking", room, "room_player_ranking", players);
	}

	// ---- shop: free gems are spent first

	Dictionary<string, object> BuyItem(Dictionary<string, object> q)
	{
		Account a = Of(q);
		int use = (int)L(q, "use_gem");
		if (use < 0 || use > a.Gem1 + a.Gem2) return Reply(11, "gem", a.Gem1 + a.Gem2, "gem1", a.Gem1, "gem2", a.Gem2);
		int free = Math.Min(use, a.Gem2);
		a.Gem2 -= free;
		a.Gem1 -= use - free;
		return Reply(1, "gem", a.Gem1 + a.Gem2, "gem1", a.Gem1, "gem2", a.Gem2,
			"orb", List(a.Data, "orb").Select(o => (object)Obj("num", L(o as Dictionary<string, object>, "num"))).ToList());
	}

	// ---- helpers

	static long Now()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	static Dictionary<string, object> Obj(params object[] kv)
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
		return d;
	}

	static Dictionary<string, object> Reply(int flag, params object[] kv)
	{
		Dictionary<string, object> d = Obj(kv);
		d["reply_flag"] = flag;
		return d;
	}

	// Numbers come as JSON numbers or numeric strings.
	static long L(Dictionary<string, object> d, string key, long def = 0)
	{
		object v;
		if (d == null || !d.TryGetValue(key, out v) || v == null) return def;
		long n;
		if (v is string) return long.TryParse((string)v, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : def;
		return Convert.ToInt64(v, CultureInfo.InvariantCulture);
	}

	static string S(Dictionary<string, object> d, string key)
	{
		object v;
		return d != null && d.TryGetValue(key, out v) ? v as string : null;
	}

	static List<object> List(Dictionary<string, object> d, string key)
	{
		object v;
		return d.TryGetValue(key, out v) && v is List<object> ? (List<object>)v : new List<object>();
	}
}
