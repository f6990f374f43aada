/*
 * Keeps the player's whole game state in static fields and moves it between the DataMgr key-value
 * store, the server, and the scene's character objects. Init sets new-game defaults, LoadSub reads
 * the DataMgr keys back, and the Save methods write groups of fields under those same keys, so a
 * key must match between saver and loader. The card arrays are a packed inventory that
 * EquipCardIndex points into. RivisionCard compacts them and remaps those pointers, and
 * SyncEquipCard derives EquipData and EquipLevel from them. Uploads build request fields from the
 * state, and ReflectData applies server responses.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プレイヤー操作クラス
/// </summary>
public class Player : MonoBehaviour
{
	/// <summary>
	/// Size of the History ring buffer; every read and write of History takes HistoryIdx modulo
	/// this value.
	/// </summary>
	public const int HISTORY_MAX	 = 20;
	public const int LEVEL_MAX  	 = 99;
	public const int GEM_MAX    	 = 30000;
	public const int ORB_MAX    	 = 9999;
	/// <summary>
	/// Gold is clamped to this in memory by SaveAll, SaveStatus and SaveCardSell before it is
	/// written, so the field itself is lowered, not only the stored copy.
	/// </summary>
	public const int GOLD_MAX   	 = 999999;
	/// <summary>
	/// Stone is clamped to this in SaveAll and SaveStatus, and in _UploadDiffData when Stone is in
	/// the diff set.
	/// </summary>
	public const int STONE_MAX  	 = 999;

    /// <summary>
    /// Each constant is the DataMgr key under which one kind of got-item notice string is stored.
    /// ReflectData also uses three of them as response keys; the noah, buddy and friend lists come
    /// from differently named response keys.
    /// </summary>
    public const string GOT_ITEM_NOTICE_NOAH_INCENTIVE_LIST = "noah_incentive_list";
    public const string GOT_ITEM_NOTICE_ITEMBUF_LIST = "itembuf_list";
    public const string GOT_ITEM_NOTICE_BUDDY_INCENTIVE_LIST = "buddy_incentive_list";
    public const string GOT_ITEM_NOTICE_FRIEND_INCENTIVE_LIST = "friend_incentive_list";
    public const string GOT_ITEM_NOTICE_RANKING_BONUS_LIST = "ranking_bonus_list";
    public const string GOT_ITEM_NOTICE_DAILY_BONUS_LIST = "daily_bonus_list";

	public const int MENU_DEBUG                 = -1;
	public const int MENU_QUEST					= 0;
	public const int MENU_ARENA					= 1;
	public const int MENU_SYNTHESIS				= 2;
    public const int MENU_DAILY_EVENT_QUEST     = 3;
    public const int MENU_WEEKLY_EVENT_QUEST    = 4;
    public const int MENU_RANKING               = 5;
    public const int MENU_FRIEND                = 6;

    private static long    _HspMemberId = 0L;

    /// <summary>
    /// Every assignment is logged. LoadMemberId sets it from storage, SaveAll writes it as a
    /// string, and Init(true) resets it to 0.
    /// </summary>
    public static long HspMemberId
    {
        get { return _HspMemberId; }
        set
        {
            _HspMemberId = value;
            Debug.Log("Set Hsp member id=" + value);
        }
    }

	public static string HspDeviceId    = string.Empty;
    /// <summary>
    /// Sent as "pid" by the non-boot uploads. ReflectData overwrites it from the response's player
    /// section, and Init(true) sets it to -1.
    /// </summary>
    public static long   Pid			= 0L;

	/// <summary>
	/// One entry per character slot. SetupGameObject fills these by object name on first use and
	/// caches them. HideGameObject only touches controllers that are already cached.
	/// </summary>
	public static GameObject[]		ObjectN			= new GameObject[3];
	public static GameObject[]		ObjectR			= new GameObject[3];
	public static PartsController[]	ControllerN		= new PartsController[3];
	public static PartsController[]	ControllerR		= new PartsController[3];

	public static int				Gem;
    /// <summary>
    /// Only ReflectData and AddEveryItem (item 110000) change this; no local save method writes it.
    /// </summary>
    public static int               Gem1Info = 0;
    public static int               Gem2Info = 0;
	public static int				Country;
	public static int				Gold;
	public static int				MaxAp				= 1;
	public static int				NowAp				= 0;
	public static int				MaxBp				= 1;
	public static int				NowBp				= 0;
	public static int				Stone;
	/// <summary>
	/// Ten counters. AddEveryItem maps item ids 100100 to 100109 onto indices 0 to 9, and uploads
	/// pair each entry with GrimoireLevel at the same index.
	/// </summary>
	public static int[]				Orb					= new int[10];
	public static int				Win;
	public static int				Lose;
	public static int				Tutorial;
    /// <summary>
    /// Compared in IsTutorialEnd against 1.05 and in GetInfo2HtmlUrl against 2.61. LoadSub raises
    /// stored values below 1 to 1, and ReflectData sets 2.9 for a newly created account.
    /// </summary>
    public static float             Play1stAppVersion   = 1f;

	public static int				Menu;

	/// <summary>
	/// Count of used slots in the three-element per-character arrays. Saves, loads and
	/// SetupGameObject loop only this far, but SyncEquipCard always processes all three slots.
	/// </summary>
	public static int				CharacterNum;
	public static string[]			Name				= new string[3];
	public static int[]				Level				= new int[3];
	public static int[]				HitPoint			= new int[3];
	public static int[]				Exp					= new int[3];
	public static int[]				Wp					= new int[3];
	public static int[]				Gender				= new int[3];
	public static int[]				HairType			= new int[3];
	public static int[]				HairColor			= new int[3];
	public static int[,]			PartsData			= new int[3,19];
	/// <summary>
	/// Card id on each of the six parts per slot, with -1 for an empty part. SyncEquipCard
	/// recomputes it from EquipCardIndex and CardId, and RivisionCard rewrites it while compacting.
	/// </summary>
	public static int[,]			EquipData			= new int[3,6];
	public static int[,]			EquipLevel			= new int[3,6];
	public static int[,]            ElementData         = new int[3,7];
	/// <summary>
	/// Index into the card arrays, or -1 when the part is empty. It is stored per slot and part as
	/// "EquipCardIndex" followed by both digits, so slot 1, part 4 uses the key "EquipCardIndex14".
	/// </summary>
	public static int[,]			EquipCardIndex		= new int[3,6];

	/// <summary>
	/// Inventory capacity. AddCard refuses cards once CardNowNum reaches it, and the saved card
	/// strings always hold CardMaxNum entries, even though the loader parses only CardNowNum of
	/// them.
	/// </summary>
	public static int				CardMaxNum;
	public static int				CardNowNum;
	/// <summary>
	/// These four parallel arrays always have 805 entries; RivisionCard and ClearNewCardFlags
	/// replace them with new arrays of that length. Live cards occupy indices 0 to CardNowNum-1.
	/// </summary>
	public static int[]				CardId				= new int[805];
	public static int[]				CardLevel			= new int[805];
	public static int[]				CardExp				= new int[805];
	public static int[]				CardIsNew			= new int[805];
    static bool                     _CardIsNewFlag      = false;
    /// <summary>
    /// True only when a card has been added since the last ClearNewCardFlags and the tutorial
    /// counts as finished.
    /// </summary>
    public static bool CardIsNewFlag
    {
        get
        {
            return _CardIsNewFlag && IsTutorialEnd(false);
        }
    }

	public static int[]				ItemNum				= new int[5];

    public static string FriendCode = string.Empty;

	/// <summary>
	/// The quest and event booth arrays are sized from this value at type initialization, and every
	/// loop uses QUEST_MAX as its bound, so the value and the array lengths must stay equal.
	/// </summary>
	public static int QUEST_MAX			= 290;
	public static int[]				QuestProgress		= new int[QUEST_MAX];
	public static int[]				QuestProgressNum	= new int[QUEST_MAX];
	public static int[]				QuestBoss			= new int[QUEST_MAX];
	public static int[]				QuestRelease		= new int[QUEST_MAX];
	/// <summary>
	/// The release map, new flag, map id, map position and current quest id are always saved as one
	/// group by SaveQuest, SaveQuestMap and SaveAll.
	/// </summary>
	public static int				QuestReleaseMap		= 0;
	public static int				QuestReleaseNew		= 0;
	public static int				QuestMapId			= 0;
	public static Vector3			QuestMapPos;
	public static int				QuestNowId			= 0;
    /// <summary>
    /// -1 means no event is entered (see IsEntryEventQuest); ExitEventQuest sets it back to -1.
    /// </summary>
    public static int               EventId = 0;
    public static int               EventOpenId = 0;
	public static int               EventPoint = 0;

	/// <summary>
	/// Per-booth event state, parallel to the quest arrays and indexed the same way.
	/// EntryEventQuest and ExitEventQuest clear it, and LoadEventQuest and the SaveEventQuest
	/// methods persist it.
	/// </summary>
	public static int[]				EventBoothProgress	  = new int[QUEST_MAX];
	public static int[]				EventBoothClearCnt	  = new int[QUEST_MAX];
	public static int[]				EventBoothBoss		  = new int[QUEST_MAX];
	public static int[]				EventBoothRelease	  = new int[QUEST_MAX];
    public static Vector3           EventFloorPos = Vector3.zero;
	public static int               EventBoothNo;
    public static BonusTimer		ArenaBonusTimer		  = new BonusTimer();

    public static int[]				GrimoireLevel		 = new int[10];
    public static int[]				GachaMode			 = new int[10];

    /// <summary>
    /// Set from the response's "time" by ReflectData and handed to LocalTime.SetBaseTimeOnlyOnce.
    /// </summary>
    public static int LoginTime = 0;
	public static int ApLocalTime		  = 0;
	public static int BpLocalTime		  = 0;
	/// <summary>
	/// GetApMaxTimeRemaind and GetBpMaxTimeRemaind add these as the time still to go on the point
	/// currently recovering, in the same unit as ApBpTimer.HEAL_TIME.
	/// </summary>
	public static int ApLastTime		  = 0;
	public static int BpLastTime		  = 0;

	/// <summary>
	/// HistoryIdx only moves by one per call and is never wrapped; the current entry is
	/// History[HistoryIdx % HISTORY_MAX]. HistoryNum counts stored entries, capped at HISTORY_MAX
	/// on push.
	/// </summary>
	public static int HistoryIdx		  = 0;
	public static int HistoryNum		  = 0;
	public static string[] History		  = new string[HISTORY_MAX];
	/// <summary>
	/// Holds the scene most recently left, either by a push in SetHistory or by BackHistory.
	/// </summary>
	public static string PoolHistory	  = null;

	public static int DailyBonus		  = 0;
	public static int InviteBonus		  = 0;

    /// <summary>
    /// Ten information slots, filled by position from the response's "information" list. The
    /// Tokuten and Html checks also compare InformationEndDate against LocalTime.time.
    /// </summary>
    public static bool[] InformationIsRead = new bool[10];
    public static string[] InformationImgUrl = new string[10];
    public static bool[] InformationTokutenFlag = new bool[10];
    public static int[] InformationEndDate = new int[10];
    public static string[] InformationHtmlUrl = new string[10];
    public static bool[] InformationHtmlFlag = new bool[10];

    public static int InviteEnd = 0;
    public static int InviteLv = 15;

    /// <summary>
    /// Maps a scene name to the gen number last shown for it. It is persisted as two comma strings
    /// by SaveInfo2 and SaveAll. Both dictionaries are null until Init runs, and SaveAll, LoadSub
    /// and ReflectData enumerate or index them without a null check, so Init must come first.
    /// </summary>
    public static Dictionary<string, int> Info2GenDic = null;
    /// <summary>
    /// Scene name to its Info2 entries, sorted by ascending gen_no after each ReflectData.
    /// </summary>
    public static Dictionary<string, List<Info2>> Info2DataDic = null;

	public static int makingCharcter	  = 0;

	public static int				SoundBgm;
	public static int				SoundSe;
	public static int				OptionNoticeApBp;
	public static int				OptionNoticeEventInfo;
	public static int				EnabledNoticeEventInfo;

	public static int				NormalRead			  = 0;
	public static int				NoKeyRead			  = 0;
	public static int				OnePackRead			  = 0;
	public static int				IlligalTimeStamp	  = 0;
	public static int				hashError			  = 0;

	/// <summary>
	/// Set at the end of LoadSub from DataMgr.IsException.
	/// </summary>
	public static bool				exceptionError		  = false;		// 例外処理エラー
    public static string			exceptionString		  = String.Empty;		// 例外処理エラー文

	/// <summary>
	/// ReflectData appends to this list on every call and never clears it; GetTomorrowBonusString
	/// reads it.
	/// </summary>
	public static List<int> TomorrowBonusList = new List<int>(); // 明日のキャンペーンで貰えるアイテム

    // ランキング
    public static int RankingTotalNo = -1;
    /// <summary>
    /// Weekly rank from the last response, or -1 when the response has no rank.
    /// </summary>
    public static int RankingTotalPoint = 0;
    /// <summary>
    /// 1 when the weekly rank number went down since the old rank, -1 when it went up. It keeps its
    /// previous value when the ranks are equal or the old rank is not positive.
    /// </summary>
    public static int RankingArrowType = 0;

    public static bool IsEquipAcceDispOff = false;

    /// <summary>
    /// Resets the in-memory state to new-game values without writing anything to DataMgr. Names,
    /// levels, HP, experience and WP are not reset. ReflectData also calls it, with false, before
    /// rebuilding state, so the member id and Pid survive that path.
    /// </summary>
    public static void Init( bool is_member_id_clear = false )
	{
        if (is_member_id_clear)
        {
            HspMemberId = 0L;
            // Pid becomes -1 here, while the field initializer gives it 0.
            Pid = -1L;
        }

		Tutorial			= 0;
		Play1stAppVersion   = 1f;
		Gem					= 0;
		Country				= 0;
		Gold				= 500;		
		MaxAp				= 10;
		NowAp				= 10;
		MaxBp				= 10;
		NowBp				= 10;
		Stone				= 0;

		Win					= 0;
		Lose				= 0;

		CharacterNum		= 0;
		for( int slot=0; slot < 3; slot++ )
		{
			Gender[slot]		= 0;
			HairType[slot]		= 0;
			HairColor[slot]		= 0;
		}
		
		// A new game holds 90 cards. CardId -1 marks a free slot, and RivisionCard drops any slot
		// with a negative id.
		CardMaxNum			= 90;
		CardNowNum			= 0;
        for(int i=0; i < 805; i++)
		{
			CardId[i]		= -1;
			CardLevel[i]	= 0;
			CardExp[i]		= 0;
		}

		for(int i=0; i < 3; i++)
		{
			for(int j=0; j < 6; j++)
			{
				EquipCardIndex[i,j]		=-1;
			}
		}
		// With every EquipCardIndex at -1, this turns all EquipData to -1 and EquipLevel to 0 and
		// pushes the empty parts to CardMaster.
		SyncEquipCard();

		for(int i=0; i < 5; i++)
		{
			ItemNum[i] = 3;
		}

		for(int i=0; i < 10; i++)
		{
			Orb[i] = 0;
		}
		// Starting amounts: 5 in orb 0, 20 in orb 1, 0 in the rest.
		Orb[1] = 20;
		Orb[0] = 5;

		for(int i=0; i < QUEST_MAX; i++)
		{
			QuestProgress[i]	= 0;
			QuestProgressNum[i]	= 0;
			QuestBoss[i]		= 0;
			QuestRelease[i]		= 0;
		}

		// Only quest 0 starts unlocked.
		QuestRelease[0] = 1;
		QuestReleaseMap = 0;
		QuestReleaseNew = 0;
		QuestMapId		= 0;
		// The default map position; ReflectData restores the same vector on rollback when quest 1
		// is not released.
		QuestMapPos 	= new Vector3(480.0f,320.0f,-100.0f);
		QuestNowId		= 0;
		
		SoundBgm		= 1;
		SoundSe			= 1;
		OptionNoticeApBp	= 1;
		OptionNoticeEventInfo = 1;
		EnabledNoticeEventInfo = 1;

		for(int i=0; i < 10; i++)
		{
			GrimoireLevel[i] = 1;
			GachaMode[i] = 0;
		}
		// Every grimoire starts at level 1 except index 3, which starts at 0.
		GrimoireLevel[3] = 0;
			
		ApLocalTime		= 0;
		BpLocalTime		= 0;
		ApLastTime		= 0;
		BpLastTime		= 0;

        for (int i = 0; i < InformationIsRead.Length; i++)
        {
            InformationIsRead[i] = false;
            InformationImgUrl[i] = string.Empty;
            InformationTokutenFlag[i] = false;
            InformationEndDate[i] = 0;
            InformationHtmlFlag[i] = false;
            InformationHtmlUrl[i] = string.Empty;
        }

        // Fresh dictionaries, so gen numbers and Info2 entries from before are dropped until
        // LoadSub or ReflectData refill them.
        Info2GenDic = new Dictionary<string, int>();
        Info2DataDic = new Dictionary<string, List<Info2>>();

        InviteEnd = 0;
	}
	
	/// <summary>
	/// Writes almost the whole state to DataMgr under the keys LoadSub reads. Gold, Stone and the
	/// orbs are clamped in memory first. Character fields are written only for slots below
	/// CharacterNum, so keys of higher slots keep older values.
	/// </summary>
	public static void SaveAll()
	{
		// Stored as a string; LoadMemberId trims and parses it back.
		DataMgr.SetString("HspMemberId",string.Empty+HspMemberId);

        DataMgr.SetString("FriendCode", string.Empty + FriendCode);
        
        DataMgr.SetFloat("Play1stAppVersion", Play1stAppVersion);
        
        DataMgr.SetInt("Tutorial",Tutorial);
		DataMgr.SetInt("Country", Country);

		if(Gold > GOLD_MAX)
		{
			Gold = GOLD_MAX;
		}
		DataMgr.SetInt("Gold", Gold);

		DataMgr.SetInt("MaxAp",MaxAp);
		DataMgr.SetInt("NowAp",NowAp);
		DataMgr.SetInt("MaxBp",MaxBp);
		DataMgr.SetInt("NowBp",NowBp);	
		
		if(Stone > STONE_MAX)
		{
			Stone = STONE_MAX;
		}
		DataMgr.SetInt("Stone", Stone);
		DataMgr.SetInt("Win", Win);
		DataMgr.SetInt("Lose", Lose);

		DataMgr.SetInt("CharacterNum", CharacterNum);
		
		for( int slot=0; slot < CharacterNum; slot++ )
		{
			DataMgr.SetString("Name"+slot,Name[slot]);
			DataMgr.SetInt("Level"+slot,Level[slot]);
			DataMgr.SetInt("HitPoint"+slot,HitPoint[slot]);
			DataMgr.SetInt("Exp"+slot,Exp[slot]);
			DataMgr.SetInt("Wp"+slot,Wp[slot]);
			DataMgr.SetInt("Gender"+slot,Gender[slot]);
			DataMgr.SetInt("HairType"+slot,HairType[slot]);
			DataMgr.SetInt("HairColor"+slot,HairColor[slot]);
		}

        // The key strings "ChardMaxNum" and "ChardNowNum" are shared with LoadSub, SaveCard,
        // SaveItem and _UploadDiffData's diff check, so all of them must change together.
        DataMgr.SetInt("ChardMaxNum", CardMaxNum);
        DataMgr.SetInt("ChardNowNum", CardNowNum);

		string cardIdList = string.Empty;
		string cardLevelList = string.Empty;
		string cardExpList = string.Empty;
		
		// Joins CardMaxNum entries with commas and no trailing comma. For example, CardMaxNum 3
		// with ids 5, 7 and -1 gives "5,7,-1". Level and experience strings follow the same
		// layout.
		for(int i=0; i < CardMaxNum; i++)
		{
			cardIdList+=CardId[i];
			cardLevelList+=CardLevel[i];
			cardExpList+=CardExp[i];

			if(i != CardMaxNum-1)
			{
				cardIdList+=",";
				cardLevelList+=",";
				cardExpList+=",";
			}
		}

		DataMgr.SetInt("SaveCardNew",1);
		DataMgr.SetString("CardIdData",cardIdList);
		DataMgr.SetString("CardlevelData",cardLevelList);
		DataMgr.SetString("CardExpData",cardExpList);

		for(int slot=0; slot < 3; slot++ )
		{
			for(int i=0; i < 6; i++)
			{
				DataMgr.SetInt("EquipCardIndex"+slot+i,EquipCardIndex[slot,i]);
			}
		}

		for(int i=0; i < 5; i++)
		{
			DataMgr.SetInt("ItemNum"+i,ItemNum[i]);
		}

		for(int i=0; i < 10; i++)
		{
			if(Orb[i] > ORB_MAX)
			{
				Orb[i] = ORB_MAX;
			}
			DataMgr.SetInt("Orb"+i,Orb[i]);
		}

		for(int i=0; i < QUEST_MAX; i++)
		{
			DataMgr.SetInt("QuestProgress"+i,QuestProgress[i]);
			DataMgr.SetInt("QuestProgressNum"+i,QuestProgressNum[i]);
			DataMgr.SetInt("QuestBoss"+i,QuestBoss[i]);
			DataMgr.SetInt("QuestRelease"+i,QuestRelease[i]);
		}
		DataMgr.SetInt("QuestReleaseMap",QuestReleaseMap);
		DataMgr.SetInt("QuestReleaseNew",QuestReleaseNew);
		DataMgr.SetInt("QuestMapId",QuestMapId);
		DataMgr.SetFloat("QuestMapPosX",QuestMapPos.x);
		DataMgr.SetFloat("QuestMapPosY",QuestMapPos.y);
		DataMgr.SetFloat("QuestMapPosZ",QuestMapPos.z);	
		DataMgr.SetInt("QuestNowId",QuestNowId);

		DataMgr.SetInt("ArenaBonusTime", ArenaBonusTimer.GetEndTime());
		
		DataMgr.SetInt("SoundBgm", SoundBgm);
		DataMgr.SetInt("SoundSe", SoundSe);
		
		for(int i=0; i < 10; i++)
		{
			DataMgr.SetInt("GrimoireLevel"+i, GrimoireLevel[i]);
			DataMgr.SetInt("GachaMode"+i, GachaMode[i]);
		}

		// Each key and each gen number is followed by a comma. For example, {A:2, B:0} gives
		// "A,B," and "2,0,". Both strings come from one loop, so they stay in the same order. The
		// trailing comma leaves an empty last chunk, which LoadSub skips.
		string key = string.Empty;
		string ary = string.Empty;
		foreach (string find_key in Info2GenDic.Keys)
		{
			key += find_key + ",";
			int gen_no = Info2GenDic[find_key];
			ary += string.Empty + gen_no + ",";
		}
		DataMgr.SetString("Info2GenKey", key);
		DataMgr.SetString("Info2GenNo", ary);
		
		DataMgr.SetInt("InviteEnd", InviteEnd);
	}
	
	/// <summary>
	/// Returns true only when the stored string is non-empty and parses to a positive id; otherwise
	/// HspMemberId keeps its current value. A non-numeric string makes Convert.ToInt64 throw, and
	/// nothing here catches it.
	/// </summary>
	public static bool LoadMemberId()
	{
		string idStr = DataMgr.GetString ("HspMemberId").Trim();
		bool fResult = false;
		if (idStr.Length > 0)
		{
			long id = Convert.ToInt64 (idStr);
			if (id > 0)
			{
				fResult = true;
				HspMemberId = id;
			}
		}

        Debug.Log("HspMemberId:" + HspMemberId);
		
		return fResult;
	}

    public static void LoadFriendCode()
    {
        FriendCode = DataMgr.GetString("FriendCode").Trim();
    }

	/// <summary>
	/// Runs LoadSub and turns any exception into a false result after sending the exception text to
	/// the server through SendLog. Fields assigned before the throw keep their loaded values.
	/// </summary>
	public static bool Load()
	{
        try
        {
    		LoadSub ();
	        return true;
	    }
        catch (Exception e)
        {
            SendLog("Player.Load Error (LoginId=" + HspController.GetMemberNo() + ") ; " + e.ToString());
        }
        return false;
	}
		
	/// <summary>
	/// Reads the DataMgr keys written by SaveAll and the narrower Save methods. The call order
	/// matters: cards and equip indices are read, RivisionCard compacts them, and SyncEquipCard
	/// runs only after the quest data, so equipment derives from the compacted arrays. A malformed
	/// card string throws out to Load.
	/// </summary>
	private static void LoadSub()
	{
		Play1stAppVersion	= DataMgr.GetFloat("Play1stAppVersion", false);
        if (Play1stAppVersion < 1f)
        {
            Play1stAppVersion = 1f;
        }

        Tutorial			= DataMgr.GetInt("Tutorial", false);
        // A first-played version below 1.05 with the tutorial below step 6 is raised to 1.05. For
        // example, version 1.0 at tutorial step 3 becomes 1.05, and IsTutorialEnd then requires
        // step 7 instead of step 6 for that player.
        if (Play1stAppVersion < 1.05f && Tutorial < 6)
        {
            Play1stAppVersion = 1.05f;
        }

		Country				= DataMgr.GetInt("Country", false);
		Gold				= DataMgr.GetInt("Gold", false);
		MaxAp				= DataMgr.GetInt("MaxAp", false);
		NowAp				= DataMgr.GetInt("NowAp", false);			
		MaxBp				= DataMgr.GetInt("MaxBp", false);
		NowBp				= DataMgr.GetInt("NowBp", false);
		Stone				= DataMgr.GetInt("Stone", false);
		Win					= DataMgr.GetInt("Win", false);
		Lose				= DataMgr.GetInt("Lose", false);

		CharacterNum		= DataMgr.GetInt("CharacterNum", false);
		
		for( int slot=0; slot < CharacterNum; slot++ )
		{
			Name[slot]			= DataMgr.GetString("Name"+slot);
			Level[slot]			= DataMgr.GetInt("Level"+slot, false);
			HitPoint[slot]		= DataMgr.GetInt("HitPoint"+slot, false);
			Exp[slot]			= DataMgr.GetInt("Exp"+slot, false);
			Wp[slot]			= DataMgr.GetInt("Wp"+slot, false);
			Gender[slot]		= DataMgr.GetInt("Gender"+slot, false);
			HairType[slot]		= DataMgr.GetInt("HairType"+slot, false);
			HairColor[slot]		= DataMgr.GetInt("HairColor"+slot, false);
		}
	
		CardMaxNum			= DataMgr.GetInt("ChardMaxNum", false);
		CardNowNum			= DataMgr.GetInt("ChardNowNum", false);
        
        string cardIdData = string.Empty;
        string cardLevelData = string.Empty;
        string cardExpData = string.Empty;
        cardIdData       = DataMgr.GetString("CardIdData");
        cardLevelData    = DataMgr.GetString("CardlevelData");
        cardExpData      = DataMgr.GetString("CardExpData");
        
        // ","[0] is the comma character. Exactly CardNowNum entries are parsed, so a stored string
        // with fewer entries, or with a non-number in that range, throws. Each id is passed
        // through CardMaster.GetMigrationCardId before it is stored.
        string[] cardIdArray = cardIdData.Split(","[0]);
        string[] cardLevelArray = cardLevelData.Split(","[0]);
        string[] cardExpArray = cardExpData.Split(","[0]);
        
        for(int i=0; i < CardNowNum; i++)
        {
            CardId[i]    = CardMaster.GetMigrationCardId( int.Parse(cardIdArray[i]) );
            CardLevel[i] = int.Parse(cardLevelArray[i]);
            CardExp[i]   = int.Parse(cardExpArray[i]);            
        }
		
		for(int slot=0; slot < 3; slot++ )
		{
			for(int i=0; i < 6; i++)
			{
				EquipCardIndex[slot,i]		=DataMgr.GetInt("EquipCardIndex"+slot+i, false);
			}
		}
	
		// Runs after both the cards and EquipCardIndex are loaded, because it checks every equip
		// pointer against the card ids and then renumbers the pointers to the compacted positions.
		RivisionCard();
		
		for(int i=0; i < 5; i++)
		{
			ItemNum[i] = DataMgr.GetInt("ItemNum"+i, false);
		}
		
		for(int i=0; i < 10; i++)
		{
			Orb[i] = DataMgr.GetInt("Orb"+i, false);
		}

		for(int i=0; i < QUEST_MAX; i++)
		{
			QuestProgress[i]	= DataMgr.GetInt("QuestProgress"+i, false);
			QuestProgressNum[i]	= DataMgr.GetInt("QuestProgressNum"+i, false);
			QuestBoss[i]		= DataMgr.GetInt("QuestBoss"+i, false);
			QuestRelease[i]		= DataMgr.GetInt("QuestRelease"+i, false);
		}
		
		QuestReleaseMap			= DataMgr.GetInt("QuestReleaseMap", false);
		QuestReleaseNew			= DataMgr.GetInt("QuestReleaseNew", false);
		QuestMapId				= DataMgr.GetInt("QuestMapId", false);		
		QuestMapPos.x			= DataMgr.GetFloat("QuestMapPosX", false);
		QuestMapPos.y			= DataMgr.GetFloat("QuestMapPosY", false);
		QuestMapPos.z			= DataMgr.GetFloat("QuestMapPosZ", false);	
		QuestNowId				= DataMgr.GetInt("QuestNowId", false);
		
		// Derives EquipData and EquipLevel from the compacted cards and sends each part to
		// CardMaster.Equip.
		SyncEquipCard();

		// Missing option keys are written as 1 before they are read, so a first load reads 1 (on)
		// for these options and the keys exist from then on.
		if(!DataMgr.HasKey("SoundBgm"))
		{
			DataMgr.SetInt("SoundBgm", 1);
		}
		if(!DataMgr.HasKey("SoundSe"))
		{
			DataMgr.SetInt("SoundSe", 1);
		}
		if(!DataMgr.HasKey("NoticeApBp"))
		{
			DataMgr.SetInt("NoticeApBp", 1);
		}

        if (!DataMgr.HasKey("NoticeEventInfo"))
        {
            DataMgr.SetInt("NoticeEventInfo", 1);
        }

		SoundBgm				= DataMgr.GetInt("SoundBgm", false);
		SoundSe					= DataMgr.GetInt("SoundSe", false);
		OptionNoticeApBp			= DataMgr.GetInt("NoticeApBp", false);
        OptionNoticeEventInfo   = DataMgr.GetInt("NoticeEventInfo", false);

		for(int i=0; i < 10; i++)
		{
			GrimoireLevel[i] = DataMgr.GetInt("GrimoireLevel"+i, false);
			GachaMode[i] = DataMgr.GetInt("GachaMode"+i, false);
		}

        Debug.Log("AP TIMER: " + ApLocalTime);
		ApLocalTime		= DataMgr.GetInt("ApLocalTime", false);
		BpLocalTime		= DataMgr.GetInt("BpLocalTime", false);
        
        InviteEnd = DataMgr.GetInt("InviteEnd", false);
        
		// Records whether DataMgr reports an exception from its reads; _UploadAllData reports the
		// same condition to the server.
		exceptionError = DataMgr.IsException(); //例外処理エラー
		
        LoadEventQuest();

        // Rebuilds the gen dictionary from the two comma strings, pairing chunks by position.
        // Blank keys, from the trailing comma, are skipped. A chunk that fails to parse, or has no
        // matching number, is dropped by the empty catch. Loaded values overwrite entries already
        // in the dictionary.
        string dic_gen_key = DataMgr.GetString("Info2GenKey");
        string dic_gen_no = DataMgr.GetString("Info2GenNo");
        string[] key_chunk_list = dic_gen_key.Split(new char[] { ',' });
        string[] gen_no_chunk_list = dic_gen_no.Split(new char[] { ',' });
        for (int i = 0; i < key_chunk_list.Length; i++)
        {
            if (key_chunk_list[i].Trim().Length <= 0)
            {
                continue;
            }
            try
            {
                Info2GenDic[key_chunk_list[i].Trim()] = int.Parse(gen_no_chunk_list[i]);
            }
            catch
            {
            }
        }
    }

	public static void SaveTutorial()
	{
		DataMgr.SetInt("Tutorial",Tutorial);
	}
	
	/// <summary>
	/// Writes the currency, AP/BP, win/loss, character and tutorial fields. Gold and Stone are
	/// clamped in memory before they are written.
	/// </summary>
	public static void SaveStatus()
	{
		DataMgr.SetInt("Country", Country);
		if(Gold > GOLD_MAX)
		{
			Gold = GOLD_MAX;
		}
		DataMgr.SetInt("Gold", Gold);
		DataMgr.SetInt("MaxAp",MaxAp);
		DataMgr.SetInt("NowAp",NowAp);
		DataMgr.SetInt("MaxBp",MaxBp);
		DataMgr.SetInt("NowBp",NowBp);	
		
		if(Stone > STONE_MAX)
		{
			Stone = STONE_MAX;
		}
		DataMgr.SetInt("Stone", Stone);
		DataMgr.SetInt("Win", Win);
		DataMgr.SetInt("Lose", Lose);

		DataMgr.SetInt("CharacterNum",CharacterNum);
		
		for( int slot=0; slot < CharacterNum; slot++ )
		{
			DataMgr.SetString("Name"+slot,Name[slot]);
			DataMgr.SetInt("Level"+slot,Level[slot]);
			DataMgr.SetInt("HitPoint"+slot,HitPoint[slot]);
			DataMgr.SetInt("Exp"+slot,Exp[slot]);
			DataMgr.SetInt("Wp"+slot,Wp[slot]);
			DataMgr.SetInt("Gender"+slot,Gender[slot]);
			DataMgr.SetInt("HairType"+slot,HairType[slot]);
			DataMgr.SetInt("HairColor"+slot,HairColor[slot]);
		}
	
		DataMgr.SetInt("Tutorial",Tutorial);
        DataMgr.SetFloat("Play1stAppVersion", Play1stAppVersion);
	}
	
	/// <summary>
	/// Writes only current AP and BP; maximums are written by SaveStatus and SaveAll.
	/// </summary>
	public static void SavePoint()
	{
		DataMgr.SetInt("NowAp",NowAp);
		DataMgr.SetInt("NowBp",NowBp);
	}

	/// <summary>
	/// quest_id must be 0 to QUEST_MAX-1. Writes that one quest's four values plus the shared map
	/// group.
	/// </summary>
	public static void SaveQuest(int quest_id)
	{
		DataMgr.SetInt("QuestProgress"+quest_id,QuestProgress[quest_id]);
		DataMgr.SetInt("QuestProgressNum"+quest_id,QuestProgressNum[quest_id]);
		DataMgr.SetInt("QuestBoss"+quest_id,QuestBoss[quest_id]);
		DataMgr.SetInt("QuestRelease"+quest_id,QuestRelease[quest_id]);

		DataMgr.SetInt("QuestReleaseMap",QuestReleaseMap);
		DataMgr.SetInt("QuestReleaseNew",QuestReleaseNew);
		DataMgr.SetInt("QuestMapId",QuestMapId);
		DataMgr.SetFloat("QuestMapPosX",QuestMapPos.x);
		DataMgr.SetFloat("QuestMapPosY",QuestMapPos.y);
		DataMgr.SetFloat("QuestMapPosZ",QuestMapPos.z);	
		DataMgr.SetInt("QuestNowId",QuestNowId);
	}

	public static void SaveQuestMap()
	{
		DataMgr.SetInt("QuestReleaseMap",QuestReleaseMap);
		DataMgr.SetInt("QuestReleaseNew",QuestReleaseNew);
		DataMgr.SetInt("QuestMapId",QuestMapId);
		DataMgr.SetFloat("QuestMapPosX",QuestMapPos.x);
		DataMgr.SetFloat("QuestMapPosY",QuestMapPos.y);
		DataMgr.SetFloat("QuestMapPosZ",QuestMapPos.z);	
		DataMgr.SetInt("QuestNowId",QuestNowId);
	}

	/// <summary>
	/// Cleans and compacts the card inventory in two passes. The first pass keeps only equip
	/// pointers that hit a live card whose id range fits the part. The second pass copies live
	/// cards to the front of new arrays and redirects each kept pointer to its card's new position.
	/// Callers that hold a reference to the old arrays keep seeing the old contents.
	/// </summary>
	public static void RivisionCard()
	{
		int card_num = 805;
		int[] sort_index = new int[card_num];
		
		//保存のあるなしをまとめる
		for(int i=0; i < sort_index.Length; i++)
		{
			// -1 marks a card that no part equips.
			sort_index[i] = -1;
		}
		
		//カードの装着情報があれば記録する
		for(int i=0; i < 3; i++)
		{
			for(int j=0; j < 6; j++)
			{
				// A negative index means the part is empty, and there is nothing to check.
				int j_num = EquipCardIndex[i,j];
				
				if(j_num < 0)
				{
					continue;
				}
				
				// A pointer to an empty card is cleared. Otherwise the chain below fixes the part
				// from the id range: 30000 and up fits part 5, 29000 fits 4, 28000 fits 3, 27000
				// fits 2, 26000 fits 1, 20000 fits 0, 10000 fits 5, 9000 fits 4, 8000 fits 3, 7000
				// fits 2, 6000 fits 1, and anything lower fits 0. A card on any other part is
				// unequipped.
				if(CardId[j_num] < 0)
				{
					EquipCardIndex[i,j] = -1;
					EquipData[i,j] = -1;
					continue;
				}

				//装着フラグ
				if(CardId[j_num] >= 30000)		{	if(j != 5)	{	EquipCardIndex[i,j] = -1;	EquipData[i,j] = -1;	continue;}}
				else if(CardId[j_num] >= 29000)	{	if(j != 4)	{	EquipCardIndex[i,j] = -1;	EquipData[i,j] = -1;	continue;}}
				else if(CardId[j_num] >= 28000)	{	if(j != 3)	{	EquipCardIndex[i,j] = -1;	EquipData[i,j] = -1;	continue;}}
				else if(CardId[j_num] >= 27000)	{	if(j != 2)	{	EquipCardIndex[i,j] = -1;	EquipData[i,j] = -1;	continue;}}
				else if(CardId[j_num] >= 26000)	{	if(j != 1)	{	EquipCardIndex[i,j] = -1;	EquipData[i,j] = -1;	continue;}}
				else if(CardId[j_num] >= 20000)	{	if(j != 0)	{	EquipCardIndex[i,j] = -1;	EquipData[i,j] = -1;	continue;}}
				else if(CardId[j_num] >= 10000)	{	if(j != 5)	{	EquipCardIndex[i,j] = -1;	EquipData[i,j] = -1;	continue;}}
				else if(CardId[j_num] >= 9000)	{	if(j != 4)	{	EquipCardIndex[i,j] = -1;	EquipData[i,j] = -1;	continue;}}
				else if(CardId[j_num] >= 8000)	{	if(j != 3)	{	EquipCardIndex[i,j] = -1;	EquipData[i,j] = -1;	continue;}}
				else if(CardId[j_num] >= 7000)	{	if(j != 2)	{	EquipCardIndex[i,j] = -1;	EquipData[i,j] = -1;	continue;}}
				else if(CardId[j_num] >= 6000)	{	if(j != 1)	{	EquipCardIndex[i,j] = -1;	EquipData[i,j] = -1;	continue;}}
				else							{	if(j != 0)	{	EquipCardIndex[i,j] = -1;	EquipData[i,j] = -1;	continue;}}
				
				// Packs slot and part into one number, slot*10 + part; for example, slot 2, part 3
				// is stored as 23. This works because part is always below 10.
				sort_index[j_num] = i*10 + j;
			}
		}
		
		int[] ccardid = CardId;
		int[] cardlv = CardLevel;
		int[] cardexp = CardExp;
		int[] cardisnew = CardIsNew;
		
		// New zeroed arrays, so after compaction every entry past the last live card has id 0, not
		// -1.
		CardId = new int[card_num];
		CardLevel = new int[card_num];
		CardExp = new int[card_num];
		CardIsNew = new int[card_num];
		
		int node = 0;
		
		//カードを詰め直す
		for(int i=0; i < card_num; i++)
		{
			// A card survives only with a non-negative id and a level of at least 1; all others
			// are dropped from the inventory.
			if(ccardid[i] < 0 || cardlv[i] <= 0)
			{
				continue;
			}
			
			CardId[node] = ccardid[i];
			CardLevel[node] = cardlv[i];
			CardExp[node] = cardexp[i];
			CardIsNew[node] = cardisnew[i];
			
			// Decodes slot*10 + part, so 23 gives x=2 and y=3, and points that part at the card's
			// new position. For example, if cards 0 and 1 were dropped, an equip that pointed at
			// old index 4 now points at 2.
			if(sort_index[i] >= 0)
			{
				int x = sort_index[i] /10;
				int y = sort_index[i] %10;
				EquipCardIndex[x, y] = node;
				EquipData[x, y] = CardId[node];
			}
			
			node++;
		}
		
		// After compaction the live count equals the cards kept, whatever CardNowNum was before.
		CardNowNum = node;
		
	}
	
	/// <summary>
	/// Writes the card capacity, count, the three comma-joined card strings and all 18 equip
	/// indices, in the format described for SaveAll.
	/// </summary>
	public static void SaveCard()
	{
        DataMgr.SetInt("SaveCardNew", 1);

		DataMgr.SetInt("ChardMaxNum", CardMaxNum);
		DataMgr.SetInt("ChardNowNum", CardNowNum);

		string cardIdList = string.Empty;
		string cardLevelList = string.Empty;
		string cardExpList = string.Empty;
		
		for(int i=0; i < CardMaxNum; i++)
		{
			cardIdList+=CardId[i];
			cardLevelList+=CardLevel[i];
			cardExpList+=CardExp[i];

			if(i != CardMaxNum-1)
			{
				cardIdList+=",";
				cardLevelList+=",";
				cardExpList+=",";
			}
		}
					
		DataMgr.SetString("CardIdData",cardIdList);
		DataMgr.SetString("CardlevelData",cardLevelList);
		DataMgr.SetString("CardExpData",cardExpList);
		
		for(int slot=0; slot < 3; slot++ )
		{
			for(int i=0; i < 6; i++)
			{
				DataMgr.SetInt("EquipCardIndex"+slot+i,EquipCardIndex[slot,i]);
			}
		}
	}
	
	/// <summary>
	/// Also rewrites the card capacity key, so a change to CardMaxNum is saved when this is called.
	/// </summary>
	public static void SaveItem()
	{
		for(int i=0; i < 5; i++)
		{
			DataMgr.SetInt("ItemNum"+i,ItemNum[i]);
		}
		DataMgr.SetInt("ChardMaxNum", CardMaxNum);
	}
	
	public static void SaveOrb()
	{
		for(int i=0; i < 10; i++)
		{
			if(Orb[i] > ORB_MAX)
			{
				Orb[i] = ORB_MAX;
			}
			DataMgr.SetInt("Orb"+i,Orb[i]);
		}
	}

	public static void SaveBattle()
	{
		DataMgr.SetInt("Win", Win);
		DataMgr.SetInt("Lose", Lose);
	}

	/// <summary>
	/// Stores the given times, not ApLocalTime or BpLocalTime, under the keys LoadSub reads into
	/// those fields.
	/// </summary>
	public static void SaveApBpTime(int ap_time, int bp_time)
	{
		DataMgr.SetInt("ApLocalTime", ap_time);
		DataMgr.SetInt("BpLocalTime", bp_time);
	}

	/// <summary>
	/// Time until AP is full: (MaxAp - NowAp - 1) whole heal intervals plus ApLastTime for the
	/// point in progress. For example, with MaxAp 10, NowAp 7, a HEAL_TIME of 300 and ApLastTime
	/// 120, the result is 2*300 + 120 = 720. The result is 0 with no character or when AP is full,
	/// and negative results are clamped to 0.
	/// </summary>
	public static int GetApMaxTimeRemaind()
	{
		if(CharacterNum <= 0 || MaxAp == NowAp)
		{
			return 0;
		}
		int remain = (MaxAp - NowAp - 1) * ApBpTimer.HEAL_TIME + ApLastTime;
		Debug.Log("Ap Max Time Remaind = " + remain);
		if(remain < 0)
		{
			remain = 0;
		}
		return remain;
	}

	/// <summary>
	/// Same formula as the AP version, using BP fields and ApBpTimer.HEAL_TIME_BP.
	/// </summary>
	public static int GetBpMaxTimeRemaind()
	{
		if(CharacterNum <= 0 || MaxBp == NowBp)
		{
			return 0;
		}
		int remain = (MaxBp - NowBp - 1) * ApBpTimer.HEAL_TIME_BP + BpLastTime;
		Debug.Log("Bp Max Time Remaind = " + remain);
		if(remain < 0)
		{
			remain = 0;
		}
		return remain;
	}

	/// <summary>
	/// Restores the arena bonus timer from the stored end time and restarts it; SaveArenaBonusTimer
	/// writes that same key.
	/// </summary>
	public static void InitArenaBonusTimer()
	{
		int end_time = DataMgr.GetInt("ArenaBonusEndTime", false);
		ArenaBonusTimer.Init(end_time);
		ArenaBonusTimer.Resume();
	}

	public static void SaveArenaBonusTimer()
	{
		int end_time = ArenaBonusTimer.GetEndTime();
		DataMgr.SetInt("ArenaBonusEndTime", end_time);
	}

	public static void SaveGrimoire()
	{
		for(int i=0; i < 10; i++)
		{
			DataMgr.SetInt("GrimoireLevel"+i, GrimoireLevel[i]);
			DataMgr.SetInt("GachaMode"+i, GachaMode[i]);
		}
	}

	/// <summary>
	/// For each of the three slots, derives the card id and level of every part from
	/// EquipCardIndex: -1 and 0 when the part is empty, otherwise the values at that card index. It
	/// then passes each part to CardMaster.Equip, sending part 4 before part 3. A non-negative
	/// index is used unchecked, so it must lie within the card arrays.
	/// </summary>
	public static void SyncEquipCard()
	{
		for(int slot=0; slot < 3; slot++)
		{
			for(int part=0; part < 6; part++)
			{
				int card_index = EquipCardIndex[slot, part];
				if(card_index < 0)
				{
					EquipData[slot, part] = -1;
					EquipLevel[slot, part] = 0;
				}
				else
				{
					EquipData[slot, part] = CardId[card_index];
					EquipLevel[slot, part] = CardLevel[card_index];
				}
			}

			CardMaster.Equip(slot, 0, EquipData[slot, 0], EquipLevel[slot, 0]);
			CardMaster.Equip(slot, 1, EquipData[slot, 1], EquipLevel[slot, 1]);
			CardMaster.Equip(slot, 2, EquipData[slot, 2], EquipLevel[slot, 2]);
			CardMaster.Equip(slot, 4, EquipData[slot, 4], EquipLevel[slot, 4]);
			CardMaster.Equip(slot, 3, EquipData[slot, 3], EquipLevel[slot, 3]);
			CardMaster.Equip(slot, 5, EquipData[slot, 5], EquipLevel[slot, 5]);
		}
	}

	/// <summary>
	/// Counts matches across all 805 entries, not only the live ones. Asking for 0 therefore also
	/// counts the zero-filled tail that RivisionCard leaves, and -1 counts cleared slots.
	/// </summary>
	public static int GetCardCount(int card_id)
	{
		Dictionary<int, int> counts = new Dictionary<int, int>();
		foreach(int id in CardId)
		{
			if(counts.ContainsKey(id))
			{
				counts[id]++;
			}
			else
			{
				counts.Add(id, 1);
			}
		}
		return counts.ContainsKey(card_id) ? counts[card_id] : 0;
	}

	/// <summary>
	/// Replaces the new-flag array with zeros, clears the aggregate flag and removes the HOME new
	/// mark.
	/// </summary>
	public static void ClearNewCardFlags()
	{
		CardIsNew = new int[805];
		_CardIsNewFlag = false;
		MainMenuController.UpdateNewMark(MainMenuNewMark.HOME, false, true);
	}

	/// <summary>
	/// Puts the card at index CardNowNum and returns false without change for a negative id or a
	/// full inventory. A negative level becomes 1, but 0 passes through, and RivisionCard then
	/// drops that card. Above level 1, experience starts at CardMaster.GetNextExp(level - 1); level
	/// 3, for example, starts at GetNextExp(2). Compaction, saving and the HOME mark follow.
	/// </summary>
	public static bool AddCard(int card_id, int level = 1)
	{
		if(card_id < 0)
		{
			return false;
		}
		if(CardNowNum >= CardMaxNum)
		{
			return false;
		}
		if(level < 0)
		{
			level = 1;
		}

		CardId[CardNowNum] = card_id;
		CardLevel[CardNowNum] = level;
		CardExp[CardNowNum] = 0;
		if(level > 1)
		{
			CardExp[CardNowNum] = CardMaster.GetNextExp(level - 1);
		}
		CardIsNew[CardNowNum] = 1;
		_CardIsNewFlag = true;
		CardNowNum++;

		RivisionCard();
		SaveCard();
		MainMenuController.UpdateNewMark(MainMenuNewMark.HOME, true, true);
		return true;
	}

	/// <summary>
	/// Clears the slot, then shifts every later entry down by one and moves equip pointers with
	/// their cards. For example, deleting index 2 moves the cards at 3 and 4 to 2 and 3, and an
	/// equip pointing at 4 becomes 3. The HOME mark stays only if a shifted card is still flagged
	/// new, so deleting the last index clears it.
	/// </summary>
	public static void DelCard(int card_index)
	{
		CardId[card_index] = -1;
		CardLevel[card_index] = 0;
		CardExp[card_index] = 0;
		CardIsNew[card_index] = 0;

		bool has_new = false;
		if(card_index != CardMaxNum - 1)
		{
			for(int i = card_index; i < CardMaxNum; i++)
			{
				CardId[i] = CardId[i + 1];
				CardLevel[i] = CardLevel[i + 1];
				CardExp[i] = CardExp[i + 1];
				CardIsNew[i] = CardIsNew[i + 1];
				if(CardIsNew[i] == 1)
				{
					has_new = true;
				}

				for(int slot=0; slot < 3; slot++)
				{
					for(int part=0; part < 6; part++)
					{
						if(EquipCardIndex[slot, part] == i + 1)
						{
							EquipCardIndex[slot, part] = i;
						}
					}
				}
			}
		}
		CardNowNum--;

		MainMenuController.UpdateNewMark(MainMenuNewMark.HOME, has_new, true);
		SaveCard();
	}

	/// <summary>
	/// Charges the cost CardMaster gives for going from the card's current rank to nextRank, and
	/// returns false without changes when Gold is short. The card's experience is set to
	/// GetNextExp(nextRank - 1) and its level to nextRank, at card.Index.
	/// </summary>
	public static bool SaveCardRankUp(TCard card, int nextRank)
	{
		int cost = CardMaster.GetCardDataRankCost(card.Rank, nextRank);
		if(Gold < cost)
		{
			return false;
		}
		Gold -= cost;

		CardExp[card.Index] = CardMaster.GetNextExp(nextRank - 1);
		CardLevel[card.Index] = nextRank;
		SaveStatus();
		SaveCard();
		return true;
	}

	/// <summary>
	/// Credits the sale price, clamped at GOLD_MAX, and marks the card empty. RivisionCard then
	/// removes it and clears any part that equipped it. The returned price is the full amount even
	/// when the clamp lowered the gain.
	/// </summary>
	public static int SaveCardSell(TCard card)
	{
		int price = CardMaster.CalcSellCardPrice(card);
		Gold += price;
		if(Gold > GOLD_MAX)
		{
			Gold = GOLD_MAX;
		}
		CardId[card.Index] = -1;
		RivisionCard();
		SaveStatus();
		SaveCard();
		return price;
	}

	/// <summary>
	/// Returns the first slot that equips the card index, scanning slot 0 parts 0 to 5 first, or -1
	/// when no part does.
	/// </summary>
	public static int GetEquipCharaNo(int card_index)
	{
		for(int slot=0; slot < 3; slot++)
		{
			for(int part=0; part < 6; part++)
			{
				if(EquipCardIndex[slot, part] == card_index)
				{
					return slot;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// The boot and battle scene names are never recorded. A push happens only when the scene
	/// differs from the current entry, unless same_on is true. The pushed scene goes to the next
	/// slot modulo HISTORY_MAX; for example, HistoryIdx 19 becomes 20 and writes slot 0,
	/// overwriting the oldest entry.
	/// </summary>
	public static void SetHistory(string scene_name, bool same_on = false)
	{
		if(scene_name == "00_Boot2nd" || scene_name == "13_Battle")
		{
			return;
		}

		string current = History[HistoryIdx % HISTORY_MAX];
		if(current != scene_name || same_on)
		{
			PoolHistory = current;
			HistoryIdx++;
			HistoryNum++;
			if(HistoryNum > HISTORY_MAX)
			{
				HistoryNum = HISTORY_MAX;
			}
			History[HistoryIdx % HISTORY_MAX] = scene_name;
		}
	}

	public static string GetCurHistory()
	{
		return History[HistoryIdx % HISTORY_MAX];
	}

	public static string GetLastHistory()
	{
		return PoolHistory;
	}

	/// <summary>
	/// Moves one step back and returns the entry that is then current, putting the entry being left
	/// into PoolHistory. C#'s % keeps the sign, so HistoryIdx must be at least 1 before the call; a
	/// negative index would throw.
	/// </summary>
	public static string BackHistory()
	{
		PoolHistory = History[HistoryIdx % HISTORY_MAX];
		HistoryIdx--;
		HistoryNum--;
		return History[HistoryIdx % HISTORY_MAX];
	}

	/// <summary>
	/// Steps back like BackHistory but leaves PoolHistory unchanged and returns nothing.
	/// </summary>
	public static void PopHistory()
	{
		HistoryIdx--;
		HistoryNum--;
	}

	public static void HideGameObject()
	{
		for(int slot=0; slot < 3; slot++)
		{
			if(ControllerN[slot] != null)
			{
				ControllerN[slot].Active(false);
			}
			if(ControllerR[slot] != null)
			{
				ControllerR[slot].Active(false);
			}
		}
	}

	/// <summary>
	/// On first use, finds "Player0" to "Player2" and the same names with "R" appended, caches
	/// their PartsController, and resets its gauge type and effects. Every controller is then
	/// deactivated. Each used slot is dressed from its gender, hair and the six EquipData ids in
	/// part order. GameObject.Find returns null when no object has the name, so those objects must
	/// exist in the scene.
	/// </summary>
	public static void SetupGameObject(bool is_on_disable = false)
	{
		for(int slot=0; slot < 3; slot++)
		{
			if(ObjectN[slot] == null)
			{
				ObjectN[slot] = GameObject.Find("Player" + slot);
				ControllerN[slot] = ObjectN[slot].GetComponent<PartsController>();
				ControllerN[slot].GaugeType = -1;
				ControllerN[slot].DestroyAllEffect();
			}
			ControllerN[slot].Active(false);

			if(ObjectR[slot] == null)
			{
				ObjectR[slot] = GameObject.Find("Player" + slot + "R");
				ControllerR[slot] = ObjectR[slot].GetComponent<PartsController>();
				ControllerR[slot].GaugeType = -1;
				ControllerR[slot].DestroyAllEffect();
			}
			ControllerR[slot].Active(false);
		}

		for(int slot=0; slot < CharacterNum; slot++)
		{
			ControllerN[slot].Set(Gender[slot], HairType[slot], HairColor[slot], EquipData[slot, 0], EquipData[slot, 1], EquipData[slot, 2], EquipData[slot, 3], EquipData[slot, 4], EquipData[slot, 5], false, false);
			ControllerR[slot].Set(Gender[slot], HairType[slot], HairColor[slot], EquipData[slot, 0], EquipData[slot, 1], EquipData[slot, 2], EquipData[slot, 3], EquipData[slot, 4], EquipData[slot, 5], false, false);
		}
	}

	/// <summary>
	/// True when any of the six stored notice strings is non-empty.
	/// </summary>
	public static bool IsGotItemNoticeExists()
	{
		string[] types = new string[]
		{
			GOT_ITEM_NOTICE_NOAH_INCENTIVE_LIST,
			GOT_ITEM_NOTICE_ITEMBUF_LIST,
			GOT_ITEM_NOTICE_BUDDY_INCENTIVE_LIST,
			GOT_ITEM_NOTICE_FRIEND_INCENTIVE_LIST,
			GOT_ITEM_NOTICE_RANKING_BONUS_LIST,
			GOT_ITEM_NOTICE_DAILY_BONUS_LIST,
		};
		foreach(string type in types)
		{
			if(DataMgr.GetString(type).Length > 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stored entries are separated by commas and fields by colons: id:num:sub, plus
	/// :count:limit:overflow when any of those three is positive. For example, appending id 7, num
	/// 3, sub "x", count 2 to "5:1:" gives "5:1:,7:3:x:2:0:0". type_sub must therefore contain no
	/// comma or colon, or GetGotItemNoticeList will split it wrongly.
	/// </summary>
	public static void AppendGotItemNoticeList(string type, int item_id, int item_num, string type_sub = "", int count = 0, int limit = 0, int is_overflow = 0)
	{
		string list = DataMgr.GetString(type);
		if(list.Length > 0)
		{
			list += ",";
		}
		list = list + item_id + ":" + item_num + ":" + type_sub;
		if(count > 0 || limit > 0 || is_overflow > 0)
		{
			list = list + ":" + count + ":" + limit + ":" + is_overflow;
		}
		DataMgr.SetString(type, list);
	}

	public static void ClearGotItemNoticeList(string type)
	{
		DataMgr.SetString(type, string.Empty);
	}

	/// <summary>
	/// True while the slot is flagged and its end date is not earlier than LocalTime.time; the end
	/// date itself still counts.
	/// </summary>
	public static bool IsTokutenInformation(int idx)
	{
		return InformationTokutenFlag[idx] && InformationEndDate[idx] >= LocalTime.time;
	}

	public static bool IsTokutenAlive()
	{
		for(int i=0; i < InformationTokutenFlag.Length; i++)
		{
			if(IsTokutenInformation(i))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears only the flags; end dates and the other information arrays stay.
	/// </summary>
	public static void ClearTokutenAlive()
	{
		for(int i=0; i < InformationTokutenFlag.Length; i++)
		{
			InformationTokutenFlag[i] = false;
		}
	}

	public static bool IsTermOfHtmlInformation(int idx)
	{
		return InformationHtmlFlag[idx] && InformationEndDate[idx] >= LocalTime.time;
	}

	public static bool IsHtmlInfoAlive()
	{
		for(int i=0; i < InformationHtmlFlag.Length; i++)
		{
			if(IsTermOfHtmlInformation(i))
			{
				return true;
			}
		}
		return false;
	}

	public static void ClearHtmlInfoAlive()
	{
		for(int i=0; i < InformationHtmlFlag.Length; i++)
		{
			InformationHtmlFlag[i] = false;
		}
	}

	public static List<Dictionary<string, object>> GetGotItemNoticeList(string type)
	{
		return GetGotItemNoticeList(type, false);
	}

	/// <summary>
	/// Parses the string written by AppendGotItemNoticeList into one dictionary per entry, with int
	/// values and "type" as a string. An empty stored string yields one empty chunk that fails
	/// int.Parse and is skipped, so the result is an empty list. Each malformed entry is dropped on
	/// its own, and the optional fields appear only when they are present and non-blank.
	/// </summary>
	public static List<Dictionary<string, object>> GetGotItemNoticeList(string type, bool clear_flag)
	{
		string list = DataMgr.GetString(type);
		string[] entries = list.Split(","[0]);
		List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
		for(int i=0; i < entries.Length; i++)
		{
			try
			{
				string[] fields = entries[i].Split(":"[0]);
				Dictionary<string, object> notice = new Dictionary<string, object>();
				notice["item_id"] = int.Parse(string.Empty + fields[0]);
				notice["item_num"] = int.Parse(string.Empty + fields[1]);
				notice["type"] = fields[2];
				if(fields.Length > 3 && fields[3].Trim().Length > 0)
				{
					notice["count"] = int.Parse(string.Empty + fields[3]);
				}
				if(fields.Length > 4 && fields[4].Trim().Length > 0)
				{
					notice["limit"] = int.Parse(string.Empty + fields[4]);
				}
				if(fields.Length > 5 && fields[5].Trim().Length > 0)
				{
					notice["is_overflow"] = int.Parse(string.Empty + fields[5]);
				}
				result.Add(notice);
			}
			catch(Exception)
			{
			}
		}
		// Clearing happens after parsing, so the entries are returned even though the stored list
		// is emptied.
		if(clear_flag)
		{
			ClearGotItemNoticeList(type);
		}
		return result;
	}

	/// <summary>
	/// Builds a Japanese sentence naming each bonus item through CardMaster.GetName, separated by
	/// "、". Returns an empty string when the list is empty.
	/// </summary>
	public static string GetTomorrowBonusString()
	{
		string text = string.Empty;
		if(TomorrowBonusList.Count > 0)
		{
			text = "明日は";
			for(int i=0; i < TomorrowBonusList.Count; i++)
			{
				text += CardMaster.GetName(TomorrowBonusList[i]);
				if(i < TomorrowBonusList.Count - 1)
				{
					text += "、";
				}
			}
			text += "をプレゼントします！";
		}
		return text;
	}

	/// <summary>
	/// Sends the text with the member id and does not wait: the request runs on the connecter's own
	/// coroutine with no callback.
	/// </summary>
	public static void SendLog(string log)
	{
		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_VARIOUS_LOG);
		conn.AddField("login_id", string.Empty + HspMemberId);
		conn.AddField("message", log);
		conn.StartCoroutine(conn.connect(null));
	}

	/// <summary>
	/// Uploads a full snapshot of the state, to the boot API with login_id when is_boot is true,
	/// otherwise to the upload API with pid. Two checks add an error field instead of stopping the
	/// upload: an AP or BP maximum of 0 or less, and card levels that sum to 0 or less. The
	/// coroutine ends when the request finishes, and cb receives the result.
	/// </summary>
	public static IEnumerator _UploadAllData(bool is_boot = false, Action<bool, Dictionary<string, object>> cb = null)
	{
		bool is_invalid = false;
		string invalid_msg = string.Empty;

		APIConnecter conn;
		if(is_boot)
		{
			conn = APIConnecter.Create(Const.HOUND_API_BOOT);
			conn.AddField("login_id", string.Empty + HspMemberId);
		}
		else
		{
			conn = APIConnecter.Create(Const.HOUND_API_UPLOAD_DATA);
			conn.AddField("pid", string.Empty + Pid);
		}

		conn.AddField("save_cnt", string.Empty + DataMgr.GetSaveCnt());
		conn.AddField("local_time", LocalTime.time);
		conn.AddField("country", Country);
		conn.AddField("gold", Gold);
		conn.AddField("quest_id", QuestNowId);
		conn.AddField("win", Win);
		conn.AddField("lose", Lose);
		conn.AddField("stone", Stone);
		conn.AddField("ap_max", MaxAp);
		conn.AddField("ap_now", NowAp);
		conn.AddField("bp_max", MaxBp);
		conn.AddField("bp_now", NowBp);
		if(MaxAp <= 0 || MaxBp <= 0)
		{
			is_invalid = true;
			invalid_msg += "ap max or bp max is 0";
		}
		conn.AddField("card_max", CardMaxNum);
		conn.AddField("card_now", CardNowNum);
		conn.AddField("release_map", QuestReleaseMap);
		conn.AddField("tutorial", Tutorial);
		conn.AddField("chara_num", CharacterNum);
		conn.AddField("sound_bgm", SoundBgm);
		conn.AddField("sound_se", SoundSe);
		conn.AddField("notice_apbp", OptionNoticeApBp);
		conn.AddField("notice_eventinfo", OptionNoticeEventInfo);

		List<Dictionary<string, object>> chara_list = new List<Dictionary<string, object>>();
		// The `|| i == 0` always sends slot 0, even when CharacterNum is 0.
		for(int i=0; i < CharacterNum || i == 0; i++)
		{
			Dictionary<string, object> chara = new Dictionary<string, object>();
			chara["name"] = Name[i];
			chara["gender"] = Gender[i];
			chara["hair_type"] = HairType[i];
			chara["hair_color"] = HairColor[i];
			chara["level"] = Level[i];
			chara["hp"] = HitPoint[i];
			chara["exp"] = Exp[i];
			chara["wp"] = Wp[i];
			chara["equip_weapon_idx"] = EquipCardIndex[i, 0];
			chara["equip_helmet_idx"] = EquipCardIndex[i, 1];
			chara["equip_mask_idx"] = EquipCardIndex[i, 2];
			chara["equip_armor_idx"] = EquipCardIndex[i, 3];
			chara["equip_shield_idx"] = EquipCardIndex[i, 4];
			chara["equip_acce_idx"] = EquipCardIndex[i, 5];
			chara["weapon_id"] = EquipData[i, 0];
			chara["weapon_level"] = EquipLevel[i, 0];
			chara["helmet_id"] = EquipData[i, 1];
			chara["helmet_level"] = EquipLevel[i, 1];
			chara["mask_id"] = EquipData[i, 2];
			chara["mask_level"] = EquipLevel[i, 2];
			chara["armor_id"] = EquipData[i, 3];
			chara["armor_level"] = EquipLevel[i, 3];
			chara["shield_id"] = EquipData[i, 4];
			chara["shield_level"] = EquipLevel[i, 4];
			chara["acce_id"] = EquipData[i, 5];
			chara["acce_level"] = EquipLevel[i, 5];
			chara_list.Add(chara);
		}
		conn.AddField("chara", chara_list);
		Debug.Log("Upload Data Count 1 =================== " + conn.GetDataCount());

		// Sums the levels of live cards; a sum of 0 or less means no card with a positive level
		// exists.
		int card_level_check_sum = 0;
		List<Dictionary<string, int>> card_list = new List<Dictionary<string, int>>();
		for(int i=0; i < CardNowNum; i++)
		{
			Dictionary<string, int> card = new Dictionary<string, int>();
			card["card_id"] = CardId[i];
			card["level"] = CardLevel[i];
			card["exp"] = CardExp[i];
			card_list.Add(card);
			card_level_check_sum += CardLevel[i];
		}
		conn.AddField("card", card_list);
		if(card_level_check_sum <= 0)
		{
			is_invalid = true;
			// This assignment replaces any message from the AP/BP check, so when both checks fail
			// only the card message is sent.
			invalid_msg = "card data is all cleared";
		}
		Debug.Log("Upload Data Count 3 =================== " + conn.GetDataCount());

		List<int> item_list = new List<int>();
		for(int i=0; i < 5; i++)
		{
			item_list.Add(ItemNum[i]);
		}
		conn.AddField("item", item_list);
		Debug.Log("Upload Data Count 4 =================== " + conn.GetDataCount());

		// Each entry pairs an orb count with the grimoire level at the same index.
		List<Dictionary<string, int>> orb_list = new List<Dictionary<string, int>>();
		for(int i=0; i < 10; i++)
		{
			Dictionary<string, int> orb = new Dictionary<string, int>();
			orb["num"] = Orb[i];
			orb["level"] = GrimoireLevel[i];
			orb_list.Add(orb);
		}
		conn.AddField("orb", orb_list);
		Debug.Log("Upload Data Count 5 =================== " + conn.GetDataCount());

		conn.AddField("quest_max", QUEST_MAX);
		List<Dictionary<string, int>> quest_list = new List<Dictionary<string, int>>();
		for(int i=0; i < QUEST_MAX; i++)
		{
			Dictionary<string, int> quest = new Dictionary<string, int>();
			quest["progress"] = QuestProgress[i];
			quest["clear_count"] = QuestProgressNum[i];
			quest["is_boss_defeat_flag"] = QuestBoss[i];
			quest["is_release_flag"] = QuestRelease[i];
			quest_list.Add(quest);
		}
		conn.AddField("quest", quest_list);
		Debug.Log("Upload Data Count 6 =================== " + conn.GetDataCount());

		List<Dictionary<string, int>> event_quest_list = new List<Dictionary<string, int>>();
		for(int i=0; i < QUEST_MAX; i++)
		{
			Dictionary<string, int> booth = new Dictionary<string, int>();
			booth.Add("progress", EventBoothProgress[i]);
			booth.Add("clear_count", EventBoothClearCnt[i]);
			booth.Add("is_boss_defeat_flag", EventBoothBoss[i]);
			booth.Add("is_release_flag", EventBoothRelease[i]);
			event_quest_list.Add(booth);
		}
		Dictionary<string, object> event_quest = new Dictionary<string, object>();
		event_quest.Add("event_id", EventId);
		event_quest.Add("open_id", EventOpenId);
		event_quest.Add("quest_data", event_quest_list);
		conn.AddField("event_quest", event_quest);

		// A DataMgr exception takes precedence; the invalid-data message is sent only when DataMgr
		// reports none.
		if(DataMgr.IsException())
		{
			conn.AddField("exceptionError", 1);
			conn.AddField("exceptionString", DataMgr.GetExceptionStr());
		}
		else if(is_invalid)
		{
			conn.AddField("exceptionError", 1);
			conn.AddField("exceptionString", invalid_msg);
		}
		Debug.Log("Upload Data Count 11 =================== " + conn.GetDataCount());

		yield return conn.StartCoroutine(conn.connect(cb));
	}

	/// <summary>
	/// Sends only the groups whose DataMgr keys appear in the pool of changed keys, and always
	/// sends the AP and BP maximums. A change to any key in a group resends that whole group; one
	/// quest key, for example, resends all QUEST_MAX quests. Nothing is sent before the tutorial
	/// counts as finished, or when the pool is empty.
	/// </summary>
	public static IEnumerator _UploadDiffData()
	{
		if(!IsTutorialEnd(false))
		{
			yield break;
		}

		HashSet<string> diff = DataMgr.GetPoolDiff();
		if(diff.Count <= 0)
		{
			yield break;
		}

		APIConnecter conn = APIConnecter.Create(Const.HOUND_API_UPLOAD_DATA);
		conn.AddField("pid", string.Empty + Pid);
		conn.AddField("save_cnt", string.Empty + DataMgr.GetSaveCnt());
		conn.AddField("local_time", LocalTime.time);
		conn.AddField("ap_max", MaxAp);
		conn.AddField("bp_max", MaxBp);

		if(diff.Contains("Gold"))
		{
			conn.AddField("gold", Gold);
		}
		if(diff.Contains("Stone"))
		{
			conn.AddField("stone", Stone);
		}
		if(diff.Contains("Win"))
		{
			conn.AddField("win", Win);
		}
		if(diff.Contains("Lose"))
		{
			conn.AddField("lose", Lose);
		}
		if(diff.Contains("NowAp"))
		{
			conn.AddField("ap_now", NowAp);
		}
		if(diff.Contains("NowBp"))
		{
			conn.AddField("bp_now", NowBp);
		}
		if(diff.Contains("Stone"))
		{
			if(Stone > STONE_MAX)
			{
				Stone = STONE_MAX;
			}
			conn.AddField("stone", Stone);
		}
		if(diff.Contains("Tutorial"))
		{
			conn.AddField("tutorial", Tutorial);
		}
		if(diff.Contains("SoundBgm"))
		{
			conn.AddField("sound_bgm", SoundBgm);
		}
		if(diff.Contains("SoundSe"))
		{
			conn.AddField("sound_se", SoundSe);
		}
		if(diff.Contains("NoticeApBp"))
		{
			conn.AddField("notice_apbp", OptionNoticeApBp);
		}
		if(diff.Contains("NoticeEventInfo"))
		{
			conn.AddField("notice_eventinfo", OptionNoticeEventInfo);
		}
		if(diff.Contains("CharacterNum"))
		{
			conn.AddField("chara_num", CharacterNum);
		}

		bool is_chara_updated = false;
		// Any changed character or equip key in any slot sets the flag. The inner break leaves
		// only the equip loop, but the result is the same.
		for(int i=0; i < CharacterNum || i == 0; i++)
		{
			if(diff.Contains("Name" + i) || diff.Contains("Level" + i) || diff.Contains("HitPoint" + i) || diff.Contains("Exp" + i) || diff.Contains("Wp" + i) || diff.Contains("Gender" + i) || diff.Contains("HairType" + i) || diff.Contains("HairColor" + i))
			{
				is_chara_updated = true;
				break;
			}
			for(int j=0; j < 6; j++)
			{
				if(diff.Contains("EquipCardIndex" + i + j))
				{
					is_chara_updated = true;
					break;
				}
			}
		}
		if(is_chara_updated)
		{
			List<Dictionary<string, object>> chara_list = new List<Dictionary<string, object>>();
			for(int i=0; i < CharacterNum || i == 0; i++)
			{
				Dictionary<string, object> chara = new Dictionary<string, object>();
				chara["name"] = Name[i];
				chara["gender"] = Gender[i];
				chara["hair_type"] = HairType[i];
				chara["hair_color"] = HairColor[i];
				chara["level"] = Level[i];
				chara["hp"] = HitPoint[i];
				chara["exp"] = Exp[i];
				chara["wp"] = Wp[i];
				chara["equip_weapon_idx"] = EquipCardIndex[i, 0];
				chara["equip_helmet_idx"] = EquipCardIndex[i, 1];
				chara["equip_mask_idx"] = EquipCardIndex[i, 2];
				chara["equip_armor_idx"] = EquipCardIndex[i, 3];
				chara["equip_shield_idx"] = EquipCardIndex[i, 4];
				chara["equip_acce_idx"] = EquipCardIndex[i, 5];
				chara["weapon_id"] = EquipData[i, 0];
				chara["weapon_level"] = EquipLevel[i, 0];
				chara["helmet_id"] = EquipData[i, 1];
				chara["helmet_level"] = EquipLevel[i, 1];
				chara["mask_id"] = EquipData[i, 2];
				chara["mask_level"] = EquipLevel[i, 2];
				chara["armor_id"] = EquipData[i, 3];
				chara["armor_level"] = EquipLevel[i, 3];
				chara["shield_id"] = EquipData[i, 4];
				chara["shield_level"] = EquipLevel[i, 4];
				chara["acce_id"] = EquipData[i, 5];
				chara["acce_level"] = EquipLevel[i, 5];
				chara_list.Add(chara);
			}
			conn.AddField("chara", chara_list);
		}

		if(diff.Contains("ChardMaxNum"))
		{
			conn.AddField("card_max", CardMaxNum);
		}
		if(diff.Contains("ChardNowNum"))
		{
			conn.AddField("card_now", CardNowNum);
		}
		// A change to any one of the three card strings resends every live card.
		if(diff.Contains("CardIdData") || diff.Contains("CardlevelData") || diff.Contains("CardExpData"))
		{
			List<Dictionary<string, int>> card_list = new List<Dictionary<string, int>>();
			for(int i=0; i < CardNowNum; i++)
			{
				Dictionary<string, int> card = new Dictionary<string, int>();
				card["card_id"] = CardId[i];
				card["level"] = CardLevel[i];
				card["exp"] = CardExp[i];
				card_list.Add(card);
			}
			conn.AddField("card", card_list);
		}

		bool is_item_updated = false;
		for(int i=0; i < 5; i++)
		{
			if(diff.Contains("ItemNum" + i))
			{
				is_item_updated = true;
			}
		}
		if(is_item_updated)
		{
			List<int> item_list = new List<int>();
			for(int i=0; i < 5; i++)
			{
				item_list.Add(ItemNum[i]);
			}
			conn.AddField("item", item_list);
		}

		bool is_orb_updated = false;
		for(int i=0; i < 10; i++)
		{
			if(diff.Contains("Orb" + i))
			{
				is_orb_updated = true;
				break;
			}
		}
		if(is_orb_updated)
		{
			List<Dictionary<string, int>> orb_list = new List<Dictionary<string, int>>();
			for(int i=0; i < 10; i++)
			{
				Dictionary<string, int> orb = new Dictionary<string, int>();
				orb["num"] = Orb[i];
				orb["level"] = GrimoireLevel[i];
				orb_list.Add(orb);
			}
			conn.AddField("orb", orb_list);
		}

		if(diff.Contains("QuestNowId"))
		{
			conn.AddField("quest_id", QuestNowId);
		}
		if(diff.Contains("QuestReleaseMap"))
		{
			conn.AddField("release_map", QuestReleaseMap);
		}

		bool is_quest_updated = false;
		for(int i=0; i < QUEST_MAX; i++)
		{
			if(diff.Contains("QuestProgress" + i) || diff.Contains("QuestProgressNum" + i) || diff.Contains("QuestBoss" + i) || diff.Contains("QuestRelease" + i))
			{
				is_quest_updated = true;
				break;
			}
		}
		if(is_quest_updated)
		{
			List<Dictionary<string, int>> quest_list = new List<Dictionary<string, int>>();
			for(int i=0; i < QUEST_MAX; i++)
			{
				Dictionary<string, int> quest = new Dictionary<string, int>();
				quest["progress"] = QuestProgress[i];
				quest["clear_count"] = QuestProgressNum[i];
				quest["is_boss_defeat_flag"] = QuestBoss[i];
				quest["is_release_flag"] = QuestRelease[i];
				quest_list.Add(quest);
			}
			conn.AddField("quest", quest_list);
		}

		bool is_event_updated = false;
		// A change to EventBoothNo triggers this group, although the booth number itself is not
		// one of its fields.
		if(diff.Contains("EventId") || diff.Contains("EventOpenId") || diff.Contains("EventBoothNo"))
		{
			is_event_updated = true;
		}
		for(int i=0; i < QUEST_MAX; i++)
		{
			if(diff.Contains("EventBoothProgress" + i) || diff.Contains("EventBoothClearCnt" + i) || diff.Contains("EventBoothBoss" + i) || diff.Contains("EventBoothRelease" + i))
			{
				is_event_updated = true;
				break;
			}
		}
		if(is_event_updated)
		{
			List<Dictionary<string, int>> event_quest_list = new List<Dictionary<string, int>>();
			for(int i=0; i < QUEST_MAX; i++)
			{
				Dictionary<string, int> booth = new Dictionary<string, int>();
				booth.Add("progress", EventBoothProgress[i]);
				booth.Add("clear_count", EventBoothClearCnt[i]);
				booth.Add("is_boss_defeat_flag", EventBoothBoss[i]);
				booth.Add("is_release_flag", EventBoothRelease[i]);
				event_quest_list.Add(booth);
			}
			Dictionary<string, object> event_quest = new Dictionary<string, object>();
			event_quest.Add("event_id", EventId);
			event_quest.Add("open_id", EventOpenId);
			event_quest.Add("quest_data", event_quest_list);
			conn.AddField("event_quest", event_quest);
		}

		// The pool is emptied before the request starts, so a later diff upload does not pick
		// these changes up, whatever this request's result.
		DataMgr.ClearPoolDiff();
		yield return conn.StartCoroutine(conn.connect(null));
	}

	public static void ReflectDataNewly(Dictionary<string, object> resp)
	{
		ReflectData(resp, false, true);
	}

	public static void ReflectDataRollback(Dictionary<string, object> resp)
	{
		Debug.Log("ROLLBACK !!");
		ReflectData(resp, true, false);
	}

	/// <summary>
	/// Applies a server response. Rollback and newly both reset the state with Init(false). Only
	/// rollback then restores player, character, card, item, quest and event data from the
	/// response, and newly marks version 2.9. Every mode applies the remaining sections: ids and
	/// gems, orbs, ranking, battle and synthesis parameters, information, Info2 and notices.
	/// </summary>
	public static void ReflectData(Dictionary<string, object> resp, bool is_rollback = false, bool is_newly = false)
	{
		Dictionary<string, object> player = ExtensionDictionary.GetValue(resp, "player") as Dictionary<string, object>;
		LoginTime = ExtensionDictionary.GetInt(resp, "time");
		// LoginTime is updated on every call, but LocalTime takes it as its base only the first
		// time.
		LocalTime.SetBaseTimeOnlyOnce(LoginTime);

		if(is_rollback || is_newly)
		{
			Init(false);
			ApLocalTime = LocalTime.time;
			BpLocalTime = LocalTime.time;
		}
		if(is_newly)
		{
			Play1stAppVersion = 2.9f;
		}

		if(is_rollback)
		{
			Country = ExtensionDictionary.GetInt(player, "country");
			Gold = ExtensionDictionary.GetInt(player, "gold");
			QuestNowId = ExtensionDictionary.GetInt(player, "quest_id");
			Win = ExtensionDictionary.GetInt(player, "win");
			Lose = ExtensionDictionary.GetInt(player, "lose");
			Stone = ExtensionDictionary.GetInt(player, "stone");
			MaxAp = ExtensionDictionary.GetInt(player, "ap_max");
			NowAp = ExtensionDictionary.GetInt(player, "ap_now");
			MaxBp = ExtensionDictionary.GetInt(player, "bp_max");
			NowBp = ExtensionDictionary.GetInt(player, "bp_now");
			CardMaxNum = ExtensionDictionary.GetInt(player, "card_max");
			CardNowNum = ExtensionDictionary.GetInt(player, "card_now");
			QuestReleaseMap = ExtensionDictionary.GetInt(player, "release_map");
			Tutorial = ExtensionDictionary.GetInt(player, "tutorial");
			Play1stAppVersion = ExtensionDictionary.GetFloat(player, "play_1st_app_version");
			// The same version raise as LoadSub, so a restored old account before tutorial step 6
			// also needs step 7 to finish.
			if(Play1stAppVersion < 1.05f && Tutorial < 6)
			{
				Play1stAppVersion = 1.05f;
			}

			List<Dictionary<string, object>> chara_list = ExtensionDictionary.GetList(resp, "chara");
			// CharacterNum follows the length of the response list.
			CharacterNum = chara_list.Count;
			for(int slot=0; slot < chara_list.Count; slot++)
			{
				Dictionary<string, object> chara = chara_list[slot];
				EquipData[slot, 5] = ExtensionDictionary.GetInt(chara, "acce_id");
				EquipLevel[slot, 5] = ExtensionDictionary.GetInt(chara, "acce_level");
				EquipData[slot, 3] = ExtensionDictionary.GetInt(chara, "armor_id");
				EquipLevel[slot, 3] = ExtensionDictionary.GetInt(chara, "armor_level");
				EquipCardIndex[slot, 5] = ExtensionDictionary.GetInt(chara, "equip_acce_idx");
				EquipCardIndex[slot, 3] = ExtensionDictionary.GetInt(chara, "equip_armor_idx");
				EquipCardIndex[slot, 1] = ExtensionDictionary.GetInt(chara, "equip_helmet_idx");
				EquipCardIndex[slot, 2] = ExtensionDictionary.GetInt(chara, "equip_mask_idx");
				EquipCardIndex[slot, 4] = ExtensionDictionary.GetInt(chara, "equip_shield_idx");
				EquipCardIndex[slot, 0] = ExtensionDictionary.GetInt(chara, "equip_weapon_idx");
				// Names arrive URL-escaped and are unescaped before they are stored.
				Name[slot] = WWW.UnEscapeURL(ExtensionDictionary.GetStr(chara, "name"));
				Exp[slot] = ExtensionDictionary.GetInt(chara, "exp");
				Gender[slot] = ExtensionDictionary.GetInt(chara, "gender");
				HairColor[slot] = ExtensionDictionary.GetInt(chara, "hair_color");
				HairType[slot] = ExtensionDictionary.GetInt(chara, "hair_type");
				HitPoint[slot] = ExtensionDictionary.GetInt(chara, "hp");
				Level[slot] = ExtensionDictionary.GetInt(chara, "level");
				Wp[slot] = ExtensionDictionary.GetInt(chara, "wp");
			}

			List<Dictionary<string, object>> card_list = ExtensionDictionary.GetList(resp, "card");
			for(int i=0; i < card_list.Count; i++)
			{
				Dictionary<string, object> card = card_list[i];
				CardId[i] = CardMaster.GetMigrationCardId(ExtensionDictionary.GetInt(card, "card_id"));
				CardLevel[i] = ExtensionDictionary.GetInt(card, "level");
				CardExp[i] = ExtensionDictionary.GetInt(card, "exp");
			}
			// Runs on the uncompacted card positions. RivisionCard below then compacts the cards
			// and remaps EquipCardIndex and EquipData.
			SyncEquipCard();

			List<Dictionary<string, object>> item_list = ExtensionDictionary.GetList(resp, "item");
			for(int i=0; i < item_list.Count; i++)
			{
				// Item counts are taken by position from each entry's "num".
				ItemNum[i] = ExtensionDictionary.GetInt(item_list[i], "num");
			}
			RivisionCard();

			List<Dictionary<string, object>> quest_list = ExtensionDictionary.GetList(resp, "quest");
			for(int i=0; i < quest_list.Count; i++)
			{
				Dictionary<string, object> quest = quest_list[i];
				QuestProgress[i] = ExtensionDictionary.GetInt(quest, "progress");
				QuestProgressNum[i] = ExtensionDictionary.GetInt(quest, "clear_count");
				QuestBoss[i] = ExtensionDictionary.GetInt(quest, "is_boss_defeat_flag");
				QuestRelease[i] = ExtensionDictionary.GetInt(quest, "is_release_flag");
			}
			// If quest 1 is not released, the map resets to map 0, its default position and quest
			// 0.
			if(QuestRelease[1] != 1)
			{
				QuestMapId = 0;
				QuestMapPos = new Vector3(480.0f, 320.0f, -100.0f);
				QuestNowId = 0;
			}

			Dictionary<string, object> event_quest = ExtensionDictionary.GetValue(resp, "event_quest") as Dictionary<string, object>;
			// A missing event id or open id becomes -1, which IsEntryEventQuest reads as no event.
			EventId = ExtensionDictionary.GetInt(event_quest, "event_id", -1);
			EventOpenId = ExtensionDictionary.GetInt(event_quest, "open_id", -1);
			List<Dictionary<string, object>> booth_list = ExtensionDictionary.GetList(event_quest, "quest_data");
			for(int i=0; i < booth_list.Count; i++)
			{
				Dictionary<string, object> booth = booth_list[i];
				EventBoothProgress[i] = ExtensionDictionary.GetInt(booth, "progress");
				EventBoothClearCnt[i] = ExtensionDictionary.GetInt(booth, "clear_count");
				EventBoothBoss[i] = ExtensionDictionary.GetInt(booth, "is_boss_defeat_flag");
				EventBoothRelease[i] = ExtensionDictionary.GetInt(booth, "is_release_flag");
			}

			// Debug builds limit characters by quest release: more than one slot needs
			// QuestRelease[2] and more than two need QuestRelease[3]. For example, 3 characters
			// with QuestRelease[2] at 0 become 1, and the second check then does not apply.
			if(Const.IsDebugBuild())
			{
				if(CharacterNum > 1 && QuestRelease[2] == 0)
				{
					CharacterNum = 1;
				}
				if(CharacterNum > 2 && QuestRelease[3] == 0)
				{
					CharacterNum = 2;
				}
			}
		}

		MainMenuController.NewMarkSetupCallback(true, resp);

		// Applied in every mode when the response has a player section.
		if(player != null)
		{
			DataMgr.SetSaveCnt(ExtensionDictionary.GetInt(player, "save_cnt"));
			Pid = ExtensionDictionary.GetLong(player, "pid");
			Gem = ExtensionDictionary.GetInt(player, "gem");
			Gem1Info = ExtensionDictionary.GetInt(player, "gem1");
			Gem2Info = ExtensionDictionary.GetInt(player, "gem2");
			FriendCode = ExtensionDictionary.GetStr(player, "friend_code");
		}

		// Orbs and grimoire levels are zeroed first, so indices missing from the response stay 0.
		// SaveOrb then clamps and persists the orbs.
		for(int i=0; i < 10; i++)
		{
			Orb[i] = 0;
			GrimoireLevel[i] = 0;
		}
		List<Dictionary<string, object>> orb_list = ExtensionDictionary.GetList(resp, "orb");
		for(int i=0; i < orb_list.Count; i++)
		{
			Dictionary<string, object> orb = orb_list[i];
			Orb[i] = ExtensionDictionary.GetInt(orb, "num");
			GrimoireLevel[i] = ExtensionDictionary.GetInt(orb, "level");
		}
		SaveOrb();

		Dictionary<string, object> ranking = ExtensionDictionary.GetValue(resp, "ranking_simple") as Dictionary<string, object>;
		if(ranking != null)
		{
			Dictionary<string, object> weekly = ExtensionDictionary.GetValue(ranking, "weekly") as Dictionary<string, object>;
			if(weekly != null)
			{
				// A lower rank number is better. For example, rank 5 with an old rank of 8 gives
				// an arrow of 1, and rank 9 with an old rank of 8 gives -1.
				RankingTotalNo = ExtensionDictionary.GetInt(weekly, "rank_total", -1);
				int old_rank = ExtensionDictionary.GetInt(weekly, "old_rank_total", -1);
				if(old_rank > 0)
				{
					if(RankingTotalNo < old_rank)
					{
						RankingArrowType = 1;
					}
					else if(RankingTotalNo > old_rank)
					{
						RankingArrowType = -1;
					}
				}
			}
			Dictionary<string, object> monthly = ExtensionDictionary.GetValue(ranking, "monthly") as Dictionary<string, object>;
			if(monthly != null)
			{
				RankingTotalPoint = ExtensionDictionary.GetInt(monthly, "total_point", -1);
			}
		}

		Dictionary<string, object> battle_param = ExtensionDictionary.GetValue(resp, "battle_param") as Dictionary<string, object>;
		BattleData.DamageAdjustFlag = ExtensionDictionary.GetInt(battle_param, "ajust_flag");
		BattleData.DamageAdjustNum = ExtensionDictionary.GetInt(battle_param, "ajust_num");
		BattleData.DamageAdjustRate = ExtensionDictionary.GetFloat(battle_param, "ajust_rate");
		BattleData.AvoidNum = ExtensionDictionary.GetInt(battle_param, "avoid_num");
		BattleData.GuardNum = ExtensionDictionary.GetInt(battle_param, "guard_num");

		// Reads flat keys such as "synthesis.bronze.buy_param_a" into index 0 to 5 of the
		// CardMaster parameter arrays, in the order listed.
		string[] synthesis_ranks = new string[] { "bronze", "silver", "gold", "platinum", "splatinum", "ssplatinum" };
		for(int rank=0; rank < synthesis_ranks.Length; rank++)
		{
			string prefix = "synthesis." + synthesis_ranks[rank] + ".";
			CardMaster.BuyParamA[rank] = ExtensionDictionary.GetFloat(resp, prefix + "buy_param_a");
			CardMaster.BuyParamB[rank] = ExtensionDictionary.GetFloat(resp, prefix + "buy_param_b");
			CardMaster.EvoRate[rank] = ExtensionDictionary.GetFloat(resp, prefix + "evo_rate");
		}

		InviteLv = ExtensionDictionary.GetInt(resp, "invite_lv", 15);
		Friend.CanInvite = ExtensionDictionary.GetBool(resp, "can_invite");

		// Entries fill the information slots by position. A tokuten_flag of 2 also marks the entry
		// read when the entry is tokuten or has an HTML page. InformationHtmlUrl changes only when
		// the new URL is non-blank, while the end date is always replaced.
		List<Dictionary<string, object>> information_list = ExtensionDictionary.GetList(resp, "information");
		if(information_list != null)
		{
			for(int i=0; i < information_list.Count; i++)
			{
				Dictionary<string, object> information = information_list[i];
				int is_read_flag = ExtensionDictionary.GetInt(information, "is_read_flag", 0);
				string img_url = ExtensionDictionary.GetStr(information, "url");
				int tokuten_flag = ExtensionDictionary.GetInt(information, "tokuten_flag");
				string html_url = ExtensionDictionary.GetStr(information, "html_url", string.Empty);
				int end_date = ExtensionDictionary.GetInt(information, "end_date");

				InformationIsRead[i] = is_read_flag != 0;
				InformationImgUrl[i] = img_url;
				InformationTokutenFlag[i] = false;
				if(tokuten_flag != 0)
				{
					InformationTokutenFlag[i] = true;
					if(tokuten_flag == 2)
					{
						InformationIsRead[i] = true;
					}
				}
				InformationHtmlFlag[i] = false;
				if(html_url.Trim().Length > 0)
				{
					InformationHtmlFlag[i] = true;
					if(tokuten_flag == 2)
					{
						InformationIsRead[i] = true;
					}
					InformationHtmlUrl[i] = html_url;
				}
				InformationEndDate[i] = end_date;
			}
		}

		// Entries without a scene name or URL are skipped. Entries are appended to each scene's
		// list; only the Init call in the rollback and newly paths empties the dictionary first.
		List<Dictionary<string, object>> info2_list = ExtensionDictionary.GetList(resp, "info2");
		if(info2_list != null)
		{
			for(int i=0; i < info2_list.Count; i++)
			{
				Dictionary<string, object> info2 = info2_list[i];
				string scene_name = ExtensionDictionary.GetStr(info2, "scene_name");
				int gen_no = ExtensionDictionary.GetInt(info2, "gen_no");
				string html_url = ExtensionDictionary.GetStr(info2, "html_url");
				int is_force = ExtensionDictionary.GetInt(info2, "is_force", 0);

				if(scene_name == null || scene_name.Trim().Length <= 0)
				{
					continue;
				}
				scene_name = scene_name.Trim();
				if(html_url == null || html_url.Trim().Length <= 0)
				{
					continue;
				}
				html_url = html_url.Trim();

				List<Info2> scene_list;
				if(!Info2DataDic.TryGetValue(scene_name, out scene_list))
				{
					scene_list = new List<Info2>();
					Info2DataDic[scene_name] = scene_list;
				}
				scene_list.Add(new Info2(gen_no, html_url, is_force != 0));
			}
		}
		// Sorts each scene's entries by ascending gen_no, which GetInfo2HtmlUrl relies on to
		// return the lowest gen above the stored one.
		foreach(string scene_name in Info2DataDic.Keys)
		{
			Info2DataDic[scene_name].Sort(CompInfo2Data);
		}

		// Each notice goes through AddEveryItem with ignore_save true before it is stored. Orbs,
		// gems, gold, stone and item 110002 are therefore only counted, not added, while plain
		// items and cards are still granted. The stored number is the amount AddEveryItem returns.
		List<Dictionary<string, object>> notice_list = ExtensionDictionary.GetList(resp, "noah_incentive");
		ParseAndAppendGotItemNotice(notice_list, GOT_ITEM_NOTICE_NOAH_INCENTIVE_LIST);
		notice_list = ExtensionDictionary.GetList(resp, GOT_ITEM_NOTICE_ITEMBUF_LIST);
		ParseAndAppendGotItemNotice(notice_list, GOT_ITEM_NOTICE_ITEMBUF_LIST);
		notice_list = ExtensionDictionary.GetList(resp, "buddy_incentive");
		ParseAndAppendGotItemNotice(notice_list, GOT_ITEM_NOTICE_BUDDY_INCENTIVE_LIST);
		notice_list = ExtensionDictionary.GetList(resp, "friend_incentive");
		ParseAndAppendGotItemNotice(notice_list, GOT_ITEM_NOTICE_FRIEND_INCENTIVE_LIST);
		notice_list = ExtensionDictionary.GetList(resp, GOT_ITEM_NOTICE_RANKING_BONUS_LIST);
		ParseAndAppendGotItemNotice(notice_list, GOT_ITEM_NOTICE_RANKING_BONUS_LIST);
		notice_list = ExtensionDictionary.GetList(resp, GOT_ITEM_NOTICE_DAILY_BONUS_LIST);
		ParseAndAppendGotItemNotice(notice_list, GOT_ITEM_NOTICE_DAILY_BONUS_LIST);

		// Appends item ids without clearing entries from earlier calls.
		notice_list = ExtensionDictionary.GetList(resp, "tomorrow_daily_bonus_list");
		if(notice_list != null)
		{
			for(int i=0; i < notice_list.Count; i++)
			{
				TomorrowBonusList.Add(ExtensionDictionary.GetInt(notice_list[i], "item_id"));
			}
		}

		Dictionary<string, object> campaign_card = ExtensionDictionary.GetValue(resp, "campaign_card") as Dictionary<string, object>;
		if(campaign_card != null)
		{
			int campaign_id = ExtensionDictionary.GetInt(campaign_card, "id", -1);
			string campaign_msg = ExtensionDictionary.GetStr(campaign_card, "msg", null);
			GachaResult.SetCampaignCard(campaign_id, campaign_msg);
		}
	}

	/// <summary>
	/// Ascending order by gen_no.
	/// </summary>
	private static int CompInfo2Data(Info2 a, Info2 b)
	{
		return a.gen_no - b.gen_no;
	}

	/// <summary>
	/// Returns the Info2 URL for the scene that should show next and records its gen, or null. A
	/// scene never seen starts at gen 0 when the first-played version is below 2.61 or slot 0 is
	/// level 15 or more, otherwise at -1. For example, with stored gen 0 and gens 0, 1, 2
	/// available, the gen 1 page is returned and 1 is stored, so the next call gives gen 2. From
	/// -1, gen 0 is shown first.
	/// </summary>
	public static string GetInfo2HtmlUrl(string pl_scene_name)
	{
		if(!IsTutorialEnd(false))
		{
			return null;
		}

		int gen_no;
		if(!Info2GenDic.TryGetValue(pl_scene_name, out gen_no))
		{
			gen_no = -1;
		}
		if(gen_no < 0)
		{
			if(Play1stAppVersion < 2.61f || Level[0] >= 15)
			{
				gen_no = 0;
			}
			Info2GenDic[pl_scene_name] = gen_no;
		}

		List<Info2> scene_list;
		if(!Info2DataDic.TryGetValue(pl_scene_name, out scene_list))
		{
			return null;
		}
		foreach(Info2 info in scene_list)
		{
			// A forced entry is returned whenever its gen differs from the stored one, even if it
			// is lower; otherwise the first entry above the stored gen is returned.
			if((info.is_force && gen_no != info.gen_no) || gen_no < info.gen_no)
			{
				Info2GenDic[pl_scene_name] = info.gen_no;
				SaveInfo2();
				return info.html_url;
			}
		}
		return null;
	}

	/// <summary>
	/// Routes an item id to the matching counter and returns the amount counted as added. Orbs,
	/// gems, gold and stone are skipped under ignore_save, and orbs also under ignore_orb; the
	/// count is still returned. Plain items from 100000 are capped at 99 each whatever the flags;
	/// 97 held plus 5 given adds 2 and returns 2. Ids below 100000 are cards, and item_num becomes
	/// their level.
	/// </summary>
	public static int AddEveryItem(int item_id, int item_num, bool ignore_save = true, bool ignore_orb = false)
	{
		if(item_id < 0)
		{
			return 0;
		}

		if(item_id >= 100100 && item_id <= 100109)
		{
			if(ignore_save || ignore_orb)
			{
				return item_num;
			}
			// Ids 100100 to 100109 map to Orb indices 0 to 9.
			Orb[item_id - 100100] += item_num;
			SaveOrb();
			return item_num;
		}

		if(item_id == 110000)
		{
			if(ignore_save)
			{
				return item_num;
			}
			// Item 110000 only changes Gem2Info; nothing here saves it.
			Gem2Info += item_num;
			return item_num;
		}

		if(item_id == 110001)
		{
			if(ignore_save)
			{
				return item_num;
			}
			Gold += item_num;
			SaveStatus();
			return item_num;
		}

		if(item_id == 100150)
		{
			if(ignore_save)
			{
				return item_num;
			}
			Stone += item_num;
			SaveStatus();
			return item_num;
		}

		if(item_id == 110002)
		{
			return item_num;
		}

		// The item index is item_id - 100000, so only ids 100000 to 100004 fit the five ItemNum
		// entries.
		if(item_id >= 100000)
		{
			int item_index = item_id - 100000;
			int space = 99 - ItemNum[item_index];
			if(space < item_num)
			{
				item_num = space;
			}
			ItemNum[item_index] += item_num;
			SaveItem();
			return item_num;
		}

		// For cards item_num is the level and is raised to at least 1. The result is that level
		// when AddCard succeeds, otherwise 0.
		if(item_num < 1)
		{
			item_num = 1;
		}
		if(AddCard(item_id, item_num))
		{
			return item_num;
		}
		return 0;
	}

	/// <summary>
	/// Grants each notice's item through AddEveryItem and stores the returned amount with the
	/// notice's fields under the given storage key. A null list does nothing.
	/// </summary>
	private static void ParseAndAppendGotItemNotice(List<Dictionary<string, object>> arr, string name)
	{
		if(arr == null)
		{
			return;
		}
		for(int i=0; i < arr.Count; i++)
		{
			Dictionary<string, object> notice = arr[i];
			int item_id = ExtensionDictionary.GetInt(notice, "item_id");
			int item_num = ExtensionDictionary.GetInt(notice, "item_num");
			string type_sub = ExtensionDictionary.GetStr(notice, "type", string.Empty);
			int count = ExtensionDictionary.GetInt(notice, "count", 0);
			int limit = ExtensionDictionary.GetInt(notice, "limit", 0);
			int is_overflow = ExtensionDictionary.GetInt(notice, "is_overflow", 0);
			int added_num = AddEveryItem(item_id, item_num, true, false);
			AppendGotItemNoticeList(name, item_id, added_num, type_sub, count, limit, is_overflow);
		}
	}

	/// <summary>
	/// With the flag, step 6 is enough. Otherwise step 6 counts only for a first-played version
	/// below 1.05, and step 7 counts always. For example, step 6 on version 1.0 is finished, but
	/// step 6 on version 2.9 is not.
	/// </summary>
	public static bool IsTutorialEnd(bool is_not_including_after_loading = false)
	{
		if(is_not_including_after_loading)
		{
			return Tutorial >= 6;
		}
		return (Tutorial >= 6 && Play1stAppVersion < 1.05f) || Tutorial >= 7;
	}

	public static bool IsEntryEventQuest()
	{
		return(EventId > -1);
    }
    
	/// <summary>
	/// Starts an event with every booth cleared and only booth 0 unlocked, the floor position at
	/// zero and no booth selected, then saves all event keys.
	/// </summary>
	public static void EntryEventQuest(int eventQuestID, int eventOpenID)
	{
		EventId = eventQuestID;
        EventOpenId = eventOpenID;
        EventPoint = 0;
        for(int i=0; i < QUEST_MAX; i++)
        {
            EventBoothProgress[i] = 0;
            EventBoothClearCnt[i] = 0;
            EventBoothBoss[i] = 0;
            EventBoothRelease[i] = 0;
        }
        EventBoothRelease[0] = 1;

        EventFloorPos = Vector3.zero;
		EventBoothNo = -1;

		EventId = eventQuestID;
        SaveEventQuestAll();
	}
	
	/// <summary>
	/// Leaves the event: ids become -1 and every booth is cleared with none unlocked, then all
	/// event keys are saved.
	/// </summary>
	public static void ExitEventQuest()
	{
		EventId = -1;
		EventOpenId = -1;
        EventPoint = 0;
        for(int i=0; i < QUEST_MAX; i++)
        {
            EventBoothProgress[i] = 0;
            EventBoothClearCnt[i] = 0;
            EventBoothBoss[i] = 0;
            EventBoothRelease[i] = 0;
        }
        EventFloorPos = Vector3.zero;
        EventBoothNo = -1;

		EventId = -1;
        SaveEventQuestAll();
	}

    /// <summary>
    /// Always writes the event ids, booth number and floor position. Booth data is written only for
    /// a non-negative boothID, which must be below QUEST_MAX.
    /// </summary>
    public static void SaveEventQuest(int boothID=-1)
    {
        DataMgr.SetInt("EventId", EventId);
		DataMgr.SetInt("EventOpenId", EventOpenId);
		DataMgr.SetInt("EventBoothNo", EventBoothNo);

		if(boothID >= 0)
		{
			DataMgr.SetInt("EventBoothProgress" + boothID, EventBoothProgress[boothID]);
			DataMgr.SetInt("EventBoothClearCnt" + boothID, EventBoothClearCnt[boothID]);
			DataMgr.SetInt("EventBoothBoss" + boothID, EventBoothBoss[boothID]);
			DataMgr.SetInt("EventBoothRelease" + boothID, EventBoothRelease[boothID]);
		}
		
		DataMgr.SetFloat("EventFloorPosX", EventFloorPos.x);
        DataMgr.SetFloat("EventFloorPosY", EventFloorPos.y);
        DataMgr.SetFloat("EventFloorPosZ", EventFloorPos.z);
    }

    public static void SaveEventQuestAll()
    {
        DataMgr.SetInt("EventId", EventId);
		DataMgr.SetInt("EventOpenId", EventOpenId);
		DataMgr.SetInt("EventBoothNo", EventBoothNo);

		for(int i = 0; i < QUEST_MAX; i++)
		{
			DataMgr.SetInt("EventBoothProgress" + i, EventBoothProgress[i]);
			DataMgr.SetInt("EventBoothClearCnt" + i, EventBoothClearCnt[i]);
			DataMgr.SetInt("EventBoothBoss" + i, EventBoothBoss[i]);
			DataMgr.SetInt("EventBoothRelease" + i, EventBoothRelease[i]);
		}
		
		DataMgr.SetFloat("EventFloorPosX", EventFloorPos.x);
        DataMgr.SetFloat("EventFloorPosY", EventFloorPos.y);
        DataMgr.SetFloat("EventFloorPosZ", EventFloorPos.z);
    }

    /// <summary>
    /// Reads every key written by SaveEventQuestAll.
    /// </summary>
    public static void LoadEventQuest()
    {
        EventId = DataMgr.GetInt("EventId", false);
		EventOpenId = DataMgr.GetInt("EventOpenId", false);

		for(int i = 0; i < QUEST_MAX; i++)
		{
			EventBoothProgress[i] = DataMgr.GetInt("EventBoothProgress"+i, false);
			EventBoothClearCnt[i] = DataMgr.GetInt("EventBoothClearCnt"+i, false);
			EventBoothBoss[i] = DataMgr.GetInt("EventBoothBoss"+i, false);
			EventBoothRelease[i] = DataMgr.GetInt("EventBoothRelease"+i, false);
		}

        EventFloorPos.x = DataMgr.GetFloat("EventFloorPosX", false);
        EventFloorPos.y = DataMgr.GetFloat("EventFloorPosY", false);
        EventFloorPos.z = DataMgr.GetFloat("EventFloorPosZ", false);
		EventBoothNo = DataMgr.GetInt("EventBoothNo", false);
    }

    /// <summary>
    /// Writes the gen dictionary in the two-string layout that LoadSub parses.
    /// </summary>
    public static void SaveInfo2()
    {
	    string key = string.Empty;
	    string ary = string.Empty;
	    foreach (string find_key in Info2GenDic.Keys)
	    {
		    key += find_key + ",";
		    int gen_no = Info2GenDic[find_key];
		    ary += string.Empty + gen_no + ",";
	    }
	    DataMgr.SetString("Info2GenKey", key);
	    DataMgr.SetString("Info2GenNo", ary);
    }
}
