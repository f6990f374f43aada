/*
 * Gathers the game's shared values in one class: Unity layer numbers, version strings, platform
 * and service keys, server hosts and API endpoint URLs, scene names with their asset paths, and
 * the numeric ID ranges, table field positions and limits for cards, items, orbs, potions,
 * elements and rarities. The numeric IDs are compile-time consts. The URLs and a few other values
 * are static fields, built by concatenation in declaration order when the class initializes.
 * WebViewComponent checks scene jumps against SCENE_LEVELS. Initialize overwrites the debug member
 * ID, and IsDebugBuild reports Unity's build flag.
 */
using UnityEngine;
using System;

public class Const
{
    /// <summary>
    /// Unity layer indices, each within Unity's 0–31 range; 0 is Unity's built-in Default layer.
    /// </summary>
    public const int LAYER_DEFAULT = 0;
    public const int LAYER_BACK = 8;
    public const int LAYER_FRONT = 9;
	public const int LAYER_BACK2 = 18;

	// App Version
	public const float AppVersion = 2.9f;
	/// <summary>
	/// The version is kept in two forms: the float holds two parts and the string holds three, so
	/// only the string can carry a third number.
	/// </summary>
	public const string AppVersionForHSP = "2.9.0";

	// プラットフォームID
	public const string KP_ID = "KP_ID_PLACEHOLDER";		/**< リリース用ID  */
	public const string KP_ID_DEBUG = "KP_ID_DEBUG_PLACEHOLDER";		/**< テスト用ID  */

	// データのバージョンを管理しているKEY
    public const string RES_SAVE_VERSION = "res_ver";
    public const string RES_MARKET_SCHEME = "app_version_up_scheme";

    public const string GOOGLE_SENDER_ID = "GOOGLE_SENDER_ID_PLACEHOLDER";			// GOOGLE Push sender_id

    public const int PARTY_TRACK_APP_ID = 0;								// パーティートラックアプリID
    public const string PARTY_TRACK_APP_KEY = "PARTY_TRACK_APP_KEY_PLACEHOLDER";			// パーティートラックアプリKEY

	public const int DEFAULT_RENDER_FPS = 30;   // シーン用の基準FPS
    public const int BATTLE_FRAME_ADJUST = 2;   // バトル用FPS調整用。演出の温度差補正用
	/// <summary>
	/// At the 30 render frames per second of DEFAULT_RENDER_FPS, a logic rate of 15 per second
	/// means one logic step for every 30 / 15 = 2 rendered frames.
	/// </summary>
	public const int BATTLE_LOGIC_FPS = 15;		// バトル処理用の基準FPS

	// バトル用の描画FPS
	public static int BATTLE_RENDER_FPS = DEFAULT_RENDER_FPS;

	/// <summary>
	/// Being const, these flags are fixed at compile time, so any code that tests them is settled
	/// when the app is built, and changing one means a rebuild. Static fields such as
	/// DEBUG_HSP_MEMBER_ID below can change at runtime instead.
	/// </summary>
	public const bool DEBUG_DATA_INIT = false;				/**< データ初期化デバッグ  */
    public const bool DEBUG_NO_WEBVIEW = false;				/**< WEBVIEWデバッグ.WEBビューを使用しない. */
	public const bool DEBUG_API = false;					/**< APIデバッグ.Break Point. */

    /// <summary>
    /// Starts at 0 and becomes 777777 only once Initialize runs, so any read before that call sees
    /// 0.
    /// </summary>
    public static long DEBUG_HSP_MEMBER_ID = 0;        /**< デバッグ用メンバーID */

	// HOST情報
	public static string HOUND_URL = "http://android.game-host.example";						// 開発・デバッグ用ホスト
	public static string HOUND_STATIC_URL = "http://static.android.game-host.example";			// 開発・デバッグ用リソースホスト
	/// <summary>
	/// Static initializers run in declaration order, so each base must be declared above the fields
	/// built from it. If HOUND_STATIC_URL moved below this line, it would still be null here, and
	/// HOUND_CONFIG_URL would become just "/config.tsv", since C# concatenation treats null as
	/// empty.
	/// </summary>
	public static string HOUND_CONFIG_URL = HOUND_STATIC_URL + "/config.tsv";						// コンフィグデータ

	/// <summary>
	/// The info and help pages come from the static resource host, while the linkage pages below
	/// are built on HOUND_URL.
	/// </summary>
	public static string HOUND_INFO_URL = HOUND_STATIC_URL + "/info/info.html";						// インフォメーションページ
	public static string HOUND_HELP_URL = HOUND_STATIC_URL + "/info/help.html";						// ヘルプページ
	
	/// <summary>
	/// These linkage pages sit on HOUND_URL under the /jp/ prefix, the same prefix that
	/// HOUND_API_BASE uses.
	/// </summary>
	public static string HOUND_LINE_URL = HOUND_URL + "/jp/line.php";								// LINE 連携ページ
	public static string HOUND_TWITTER_URL = HOUND_URL + "/jp/twitter.php";							// TWITTER 連携ページ
	public static string HOUND_APP_DOWNLOAD_URL = HOUND_URL + "/jp/app_download.php";				// AD 連携ページ

	/// <summary>
	/// Holds the same string as HOUND_STATIC_URL, copied at initialization, so reassigning either
	/// one later does not change the other.
	/// </summary>
	public static string HOUND_RESOURCE_DIR = HOUND_STATIC_URL;										// resourceへの地図

	// API情報
	public static string HOUND_API_BASE = HOUND_URL + "/jp/api";									// API接続ベースURL
	public static string HOUND_API_BOOT = HOUND_API_BASE + "/boot/";								// API URL 起動時挨拶
	public static string HOUND_API_UPLOAD_DATA = HOUND_API_BASE + "/upload_data/";					// API URL 新規生成データ送信先
	public static string HOUND_API_MAINTENANCE = HOUND_API_BASE + "/maintenance/";					// API URL メンテナンス情報
	public static string HOUND_API_NEW_MARK = HOUND_API_BASE + "/new_mark/";						// API URL お知らせメッセージ、アポインメント依頼、アンテナ数、ログインボーナスの数
	public static string HOUND_API_BUDDY = HOUND_API_BASE + "/friend/";								// API URL バディ情報

	/// <summary>
	/// Unlike most endpoints here, these player paths may have no trailing slash. For example,
	/// HOUND_API_RELATIONSHIP_FOLLOW ends in "/player/friend_request/create", while
	/// HOUND_API_RELATIONSHIP_REQUEST ends in "/player/friend_request/".
	/// </summary>
	public static string HOUND_API_RELATIONSHIP_STATUS = HOUND_API_BASE + "/player/relationship/status";	// API URL プレイヤー関係情報取得
	public static string HOUND_API_RELATIONSHIP_BUDDY = HOUND_API_BASE + "/player/buddy/";					// API URL バディ情報
	public static string HOUND_API_RELATIONSHIP_FRIEND = HOUND_API_BASE + "/player/friend/";				// API URL フレンド情報
	public static string HOUND_API_RELATIONSHIP_REQUEST = HOUND_API_BASE + "/player/friend_request/";	// API URL フレンド申請情報
	public static string HOUND_API_RELATIONSHIP_SEARCH = HOUND_API_BASE + "/player/search";				// API URL プレイヤー検索
	public static string HOUND_API_RELATIONSHIP_FOLLOW = HOUND_API_BASE + "/player/friend_request/create";	// API URL フォロー
	public static string HOUND_API_RELATIONSHIP_UNFOLLOW = HOUND_API_BASE + "/player/relationship/remove";	// API URL フォロー外し
	public static string HOUND_API_RELATIONSHIP_GPS_UPDATE = HOUND_API_BASE + "/player/location/update";	// API URL GPS情報updte
	public static string HOUND_API_RELATIONSHIP_GPS_SEARCH = HOUND_API_BASE + "/player/location/search";	// API URL GPS情報取得
	/// <summary>
	/// Despite the GPS wording, this field points at the buddy_request path, and the status field
	/// below reads the buddy path.
	/// </summary>
	public static string HOUND_API_RELATIONSHIP_GPS_FOLLOW = HOUND_API_BASE + "/player/buddy_request/create";	// API URL GPSリクエスト
	public static string HOUND_API_RELATIONSHIP_GPS_FOLLOW_STATUS = HOUND_API_BASE + "/player/buddy/status";	// API URL GPS情報取得

    public static string HOUND_API_BUY_ITEM_LOG = HOUND_API_BASE + "/buy_item_log/";				// API URL カードガチャログ
	public static string HOUND_API_SHOP_GEM_LIST = HOUND_API_BASE + "/shop_gem_list/";				// API URL ジェム購入商品一覧
    public static string HOUND_API_SHOP_GEM = HOUND_API_BASE + "/shop_gem/";						// API URL ジェム購入
    public static string HOUND_API_CHARA_STATUS = HOUND_API_BASE + "/chara_status/";				// API URL キャラステータス取得
    public static string HOUND_API_ARENA = HOUND_API_BASE + "/arena/";                              // API URL アリーナ情報取得
    public static string HOUND_API_ARENA_ENTRY = HOUND_API_BASE + "/arena_entry/";                  // API URL アリーナエントリー
    public static string HOUND_API_ARENA_RESULT = HOUND_API_BASE + "/arena_result/";                // API URL アリーナ結果
    public static string HOUND_API_ARENA_BATTLE = HOUND_API_BASE + "/arena_battle/";                // API URL アリーナバトル開始
	/// <summary>
	/// Grand prix battles start at their own path, separate from HOUND_API_ARENA_BATTLE.
	/// </summary>
	public static string HOUND_API_ARENA_BATTLE_GRANDPRIX = HOUND_API_BASE + "/arena_battle_grandprix/";// API URL グランプリバトル開始
    public static string HOUND_API_ARENA_BATTLE_RESULT = HOUND_API_BASE + "/arena_battle_result/";  // API URL アリーナバトル結果
    public static string HOUND_API_TOKUTEN = HOUND_API_BASE + "/tokuten/";                          // API URL 特典カード取得
    public static string HOUND_API_CHARA_RETRIEVE = HOUND_API_BASE + "/chara_retrieve/";            // API URL キャラ引退
    public static string HOUND_API_OPTION_NOTICE_FLAG = HOUND_API_BASE + "/option_notice_flag/";    // API URL オプション更新フラグ
	public static string HOUND_API_SYNTHESIS_LOG = HOUND_API_BASE + "/synthesis_log/";              // API URL 合成ログ送信
	public static string HOUND_API_TUTORIAL_LOG = HOUND_API_BASE + "/tutorial_log/";                // API URL チュートリアルログ送信
	public static string HOUND_API_DEVICE_TOKEN_REGISTER = HOUND_API_BASE + "/device_token_register/"; // API URL デバイストークン登録
	public static string HOUND_API_SERVER_TIME = HOUND_API_BASE + "/time/";                         // API URL サーバー日時取得
	public static string HOUND_API_QUEST_HELPER = HOUND_API_BASE + "/quest_helper/";                // API URL クエストヘルパー申請
	public static string HOUND_API_EVENT_QUEST_INDEX = HOUND_API_BASE + "/event_quest/";        // API URL イベントクエスト index
	/// <summary>
	/// Entry nests under the event_quest path, so this value equals HOUND_API_EVENT_QUEST_INDEX +
	/// "entry/".
	/// </summary>
	public static string HOUND_API_EVENT_QUEST_ENTRY = HOUND_API_BASE + "/event_quest/entry/"; // API URL イベントクエスト entry
	/// <summary>
	/// The weekly endpoints share the /weekly_event_quest/ prefix rather than /event_quest/.
	/// </summary>
	public static string HOUND_API_EVENT_QUEST_WEEKLY_POST_WORD = HOUND_API_BASE + "/weekly_event_quest/post_word/"; // API URL Weekly event quest post word
	public static string HOUND_API_EVENT_QUEST_WEEKLY_GET_WORD = HOUND_API_BASE + "/weekly_event_quest/get_word/"; // API URL Weekly event quest get word
	public static string HOUND_API_EVENT_QUEST_WEEKLY_RANKING = HOUND_API_BASE + "/weekly_event_quest/ranking/"; // API URL Weekly event quest send date after battle
	public static string HOUND_API_EVENT_QUEST_WEEKLY_SYNC = HOUND_API_BASE + "/weekly_event_quest/sync/"; // API URL Get Weekly event quest extra quest release state  
	public static string HOUND_API_EVENT_QUEST_WEEKLY_BATTLE = HOUND_API_BASE + "/weekly_event_quest/battle/"; // API URL イベントクエスト バトル

    public static string HOUND_API_RANKING = HOUND_API_BASE + "/ranking/";                          // API URL ランキング情報
	public static string HOUND_API_GRIMOIRE = HOUND_API_BASE + "/grimoire_data/";					// API URL 図鑑情報
	public static string HOUND_API_IPHONE_MIGRATION = HOUND_API_BASE + "/iphone_migration/";		// API URL iPhone引継ぎコード
	
	public static string HOUND_API_VARIOUS_LOG = HOUND_API_BASE + "/various_log/";					// API URL 雑多なログ
	public static string HOUND_API_ITEM_USE_LOG = HOUND_API_BASE + "/item_use_log/";				// API URL アイテム使用ログ

    // シーンデータ(Cocos2dx通番) --------
	/**< 00_Boot_1st : 起動直後 */
    public const string SCENE_NAME_BOOT = "00_Boot";
	/**< 00_Boot_2nd : ゲームスタート直前 */
	public const string SCENE_NAME_BOOT_2ND = "00_Boot2nd";
    /**< 00_ReplyFlagErrPage : 返信無しエラーページ用 */
    public const string SCENE_NAME_REPLY_FLAG_ERROR = "00_ReplyFlagErrPage";
    /**< 01-11 : キャラクリエイトムービー(国選択)  */
    public const string SCENE_NAME_MAKING_MOVIE_COUNTRY = "01_11_MakingMovieCountry";
    /**< 01-12 : キャラクリエイトムービー(キャラ選択)  */
    public const string SCENE_NAME_MAKING_MOVIE_CHARACTER2 = "01_12_MakingMovieCharacter2";
    /**< 01-21 : キャラクリエイト(国選択) */
    public const string SCENE_NAME_MAKING_COUNTRY = "01_21_MakingCountry";
    /**< 01-31 : キャラクリエイトムービー(キャラ選択)  */
    public const string SCENE_NAME_MAKING_MOVIE_CHARACTER = "01_31_MakingMovieCharacter";
    /**< 01-41 : キャラクリエイト(キャラ選択) */
    public const string SCENE_NAME_MAKING_CHARACTER = "01_41_MakingCharacter";
    /**< 01-51 : キャラクリエイトムービー(エンディング)  */
    public const string SCENE_NAME_MAKING_MOVIE_FINISH = "01_51_MakingMovieFinish";
	/**< 02 : 招待キャラ決定シーン  */
	public const string SCENE_NAME_INVITE = "01_61_Invite";
    /**< 03 : ホーム画面  */
    public const string SCENE_NAME_HOME = "03_Home";
	/**< 03 : ランキング画面  */
	public const string SCENE_NAME_RANKING = "03_Ranking";
    /**< 03 : 所持アイテム画面  */
    public const string SCENE_NAME_ITEM_MENU = "03_ItemMenu";
    /**< 04 : クエスト画面  */
    public const string SCENE_NAME_QUEST = "04_Quest";
    /**< 05 : 合成画面  */
    public const string SCENE_NAME_SYNTHESIS = "05_Synthesis2";
	/**< 05 : 合成ムービー画面  */
	public const string SCENE_NAME_SYNTHESIS_MOVIE = "05_SynthesisMovie";
    /**< 07 : 合成結果  */
    public const string SCENE_NAME_SYNTHESIS_RESULT = "05_SynthesisResult2";
    /**< 06 : アリーナ画面  */
    public const string SCENE_NAME_ARENA = "06_Arena";
    /**< 06 : アリーナ開催中画面  */
    public const string SCENE_NAME_IN_ARENA = "06_InArena";
	/**< 06 : グランプリ開催中画面  */
	public const string SCENE_NAME_IN_ARENA_GRANDPRIX = "06_InArenaGrandprix";
    /**< 07 : ショップ画面  */
    public const string SCENE_NAME_SHOP = "07_Shop";
    /**< 07 : ガチャ  */
    public const string SCENE_NAME_GACHA = "07_Gacha2";
    /**< 07 : ガチャ結果  */
    public const string SCENE_NAME_GACHA_RESULT = "07_GachaResult";
	/**< 07 : アイテム購入  */
	public const string SCENE_NAME_SHOP_ITEM = "07_ShopItem";
	/**< 07 : ジェム購入  */
	public const string SCENE_NAME_SHOP_GEM = "07_ShopGem";
    /**< 08 : フレンド画面  */
    public const string SCENE_NAME_FRIEND = "08_Friend";
    /**< 10 : オプション  */
    public const string SCENE_NAME_OPTION = "10_Option";
    /**< 13 : バトル  */
    public const string SCENE_NAME_BATTLE = "13_Battle";
    /**< 15 : オープニング  */
    public const string SCENE_NAME_OPENING = "15_Opening";
    /**< 15 : ブック  */
    public const string SCENE_NAME_BOOK = "15_Book";
	/**< 16 : チュートリアル  */
	public const string SCENE_NAME_TUTORIAL_16 = "16_Tutorial";
	/**< 16 : チュートリアルLoading直後  */
	public const string SCENE_NAME_TUTORIAL_AFTER_LOADING = "16_TutorialAfterLoading";
	/**< 17 : チュートリアルアリーナ  */
	public const string SCENE_NAME_TUTORIAL_ARENA = "17_TutorialArena";
	/**< 17 : ダンジョン特殊詳細  */
	public const string SCENE_NAME_DUNGEON_DETAIL = "17_DungeonDetail";
	/**< 20 : イベントクエスト  */
	public const string SCENE_NAME_EVENT_QUEST_ENTRY = "20_EventQuestEntry";
	public const string SCENE_NAME_EVENT_QUEST_RANKING = "20_EventQuestRanking";
	public const string SCENE_NAME_DAILY_EVENT_QUEST = "20_DailyEventQuest";   
	/// <summary>
	/// A scene name becomes a valid web-view jump target only when it is listed in SCENE_LEVELS
	/// below. That list turns each name into an asset path; for example, "03_Home" becomes
	/// "Assets/Scenes/03_Home.unity".
	/// </summary>
	public const string SCENE_NAME_WEEKLY_EVENT_QUEST = "20_WeeklyEventQuest"; 
	// -----------------------

    public static string[] SCENE_LEVELS = Array.ConvertAll<string, string>(new string[] {
        SCENE_NAME_BOOT,
		SCENE_NAME_BOOT_2ND,
        SCENE_NAME_REPLY_FLAG_ERROR,
        SCENE_NAME_MAKING_MOVIE_COUNTRY,
        SCENE_NAME_MAKING_MOVIE_CHARACTER2,
        SCENE_NAME_MAKING_COUNTRY,
        SCENE_NAME_MAKING_MOVIE_CHARACTER,
        SCENE_NAME_MAKING_CHARACTER,
        SCENE_NAME_MAKING_MOVIE_FINISH,
		SCENE_NAME_INVITE,
        SCENE_NAME_HOME,
		SCENE_NAME_RANKING,
        SCENE_NAME_ITEM_MENU,
        SCENE_NAME_QUEST,
        SCENE_NAME_SYNTHESIS,
        SCENE_NAME_SYNTHESIS_MOVIE,
        SCENE_NAME_SYNTHESIS_RESULT,
        SCENE_NAME_ARENA,
        SCENE_NAME_IN_ARENA,
		SCENE_NAME_IN_ARENA_GRANDPRIX,
        SCENE_NAME_SHOP,
		SCENE_NAME_SHOP_ITEM,
		SCENE_NAME_SHOP_GEM,
		SCENE_NAME_GACHA,
        SCENE_NAME_GACHA_RESULT,
        SCENE_NAME_FRIEND,
        SCENE_NAME_OPTION,
        SCENE_NAME_BATTLE,
        SCENE_NAME_OPENING,
        SCENE_NAME_BOOK,
		SCENE_NAME_TUTORIAL_16,
		SCENE_NAME_TUTORIAL_AFTER_LOADING,
		SCENE_NAME_EVENT_QUEST_ENTRY,
		SCENE_NAME_EVENT_QUEST_RANKING,
		SCENE_NAME_DAILY_EVENT_QUEST,
		SCENE_NAME_WEEKLY_EVENT_QUEST },
			name => "Assets/Scenes/" + name + ".unity");


    // ----

    // GEMのProduct ID
    public static readonly string GEM_PRODUCT_ID_NOAH    = "noah";      // noah

    public const int LAST_QUEST_ID = 289;				// 最後のクエストID
    
    // noah
    public static readonly string NOAH_APP_NAME = "NOAH_APP_NAME_PLACEHOLDER";
    public static readonly string NOAH_CONSUMER_KEY = "NOAH_CONSUMER_KEY_PLACEHOLDER";
    public static readonly string NOAH_SECRET_KEY = "NOAH_SECRET_KEY_PLACEHOLDER";
    /// <summary>
    /// These are declared static readonly rather than const, so their values are read from this
    /// class at runtime instead of being copied into the code that uses them.
    /// </summary>
    public static readonly string NOAH_ACTION_ID = "NOAH_ACTION_ID_PLACEHOLDER";		// 初回起動時のアクションIDを指定

    // 定数
    public const int COUNTRY_VAS = 0;
    /// <summary>
    /// COUNTRY_ values double as indices into CountryName, so COUNTRY_LED (2) picks its third
    /// entry. The constants and the array must keep the same order and the same count, 3.
    /// </summary>
    public const int COUNTRY_VAL = 1;
    public const int COUNTRY_LED = 2;
	public static readonly string[] CountryName = new string[]{ "ヴァスコニア", "ヴァレンティア", "レドニカ" };

	// Character making: gender 0/1 and the hair master's 6 types per gender (Hound_Data_charmake.csv).
	public enum Gender { Male, Female }
	/// <summary>
	/// Max marks the count rather than a real value. With HairType.Max = 6, valid hair types are 0
	/// to 5; with HairColor.Max = 5, valid colors are 0 to 4. Only the first value in each enum has
	/// a name, so the others are reached by casting an int.
	/// </summary>
	public enum HairType { Type01_Short = 0, Max = 6 }
	public enum HairColor { Color01 = 0, Max = 5 }

		
	// エクイップID
    public const int PARTS_SHIELD           = 0;
    public const int PARTS_L_DOWNARM        = 1;
    public const int PARTS_L_UPARM          = 2;
    public const int PARTS_HELMET           = 3;
    public const int PARTS_FACE             = 4;
    public const int PARTS_HAIR             = 5;
    public const int PARTS_HEAD             = 6;
    public const int PARTS_SKIRT            = 7;
    public const int PARTS_L_UPLEG          = 8;
    public const int PARTS_L_FOOT           = 9;
    public const int PARTS_L_DOWNLEG        = 10;
    public const int PARTS_PANTS            = 11;
    public const int PARTS_R_UPLEG          = 12;
    public const int PARTS_R_FOOT           = 13;
    public const int PARTS_R_DOWNLEG        = 14;
    public const int PARTS_R_DOWNARM        = 15;
    public const int PARTS_R_UPARM          = 16;
    public const int PARTS_WEAPON           = 17;
    public const int PARTS_SHADOW           = 18;
    /// <summary>
    /// PARTS_NUM counts the 19 parts numbered 0 to 18, so it fits as an array size. PARTS_PC reuses
    /// 19 and PARTS_SUB takes 20, both outside that range.
    /// </summary>
    public const int PARTS_NUM              = 19;
    public const int PARTS_PC               = 19;
    public const int PARTS_SUB              = 20;

    // 装備ID
    public const int EQUIP_WEAPON = 0;
    public const int EQUIP_HELMET = 1;
    public const int EQUIP_MASK = 2;
    public const int EQUIP_ARMOR = 3;
    public const int EQUIP_SHIELD = 4;
    public const int EQUIP_ACCE = 5;
    /// <summary>
    /// EQUIP_NUM is the slot count, 6. The slot order (weapon, helmet, mask, armor, shield,
    /// accessory) matches the order of the armor card index blocks below.
    /// </summary>
    public const int EQUIP_NUM = 6;

    // 武器タイプ
    public const int WEAPON_TYPE_SWORD = 0;
    public const int WEAPON_TYPE_AXE = 1;
    public const int WEAPON_TYPE_HAMMER = 2;
    public const int WEAPON_TYPE_DAGGER = 3;
    public const int WEAPON_TYPE_STAFF = 4;
    public const int WEAPON_TYPE_WAND = 5;
    /// <summary>
    /// END_OF_WEAPON_TYPE is the count, 6, covering types 0 to 5. Each weapon type times 1000 gives
    /// the start of its card block: WEAPON_TYPE_DAGGER (3) gives CARD_INDEX_DAGGER, 3000.
    /// </summary>
    public const int END_OF_WEAPON_TYPE = 6;

    // カードインデックス
    public const int CARD_INDEX_SWORD = 0;
    /// <summary>
    /// Card IDs are split into blocks 1000 wide: sword through wand first, then helmet at 6000
    /// through accessory at 10000.
    /// </summary>
    public const int CARD_INDEX_AXE = 1000;
    public const int CARD_INDEX_HAMMER = 2000;
    public const int CARD_INDEX_DAGGER = 3000;
    public const int CARD_INDEX_STAFF = 4000;
    public const int CARD_INDEX_WAND = 5000;
    public const int CARD_INDEX_HELMET = 6000;
    public const int CARD_INDEX_MASK = 7000;
    public const int CARD_INDEX_ARMOR = 8000;
    public const int CARD_INDEX_SHIELD = 9000;
    public const int CARD_INDEX_ACCE = 10000;
    /// <summary>
    /// The second series repeats the first at 20000 higher, so CARD_INDEX_2_SHIELD is 9000 + 20000
    /// = 29000.
    /// </summary>
    public const int CARD_INDEX_2_SWORD = 20000;
    public const int CARD_INDEX_2_AXE = 21000;
    public const int CARD_INDEX_2_HAMMER = 22000;
    public const int CARD_INDEX_2_DAGGER = 23000;
    public const int CARD_INDEX_2_STAFF = 24000;
    public const int CARD_INDEX_2_WAND = 25000;
    public const int CARD_INDEX_2_HELMET = 26000;
    public const int CARD_INDEX_2_MASK = 27000;
    public const int CARD_INDEX_2_ARMOR = 28000;
    public const int CARD_INDEX_2_SHIELD = 29000;
    public const int CARD_INDEX_2_ACCE = 30000;

    /// <summary>
    /// Evaluates to 343, inside the sword block that runs from 0 to 999.
    /// </summary>
    public const int CARD_INDEX_HIGHLANDER_SWORD = CARD_INDEX_SWORD + 343;
    /// <summary>
    /// Five accessory card IDs, 10225 through 10229, each written as an offset from
    /// CARD_INDEX_ACCE.
    /// </summary>
    public static readonly int[] CARD_INDEX_CHARM_TBL = {
		CARD_INDEX_ACCE + 225,
		CARD_INDEX_ACCE + 226,
		CARD_INDEX_ACCE + 227,
		CARD_INDEX_ACCE + 228,
		CARD_INDEX_ACCE + 229
	};

    // アイテム ------------
    public const int ITEM_INDEX_TOP = 100000;
    // 100000	アップル（小）	アップル（小）
    public const int ITEM_AP_SMALL = 100000;
    // 100001	ハーブ（大）	ハーブ（大）
    public const int ITEM_AP_LARGE = 100001;
    // 100002	ドリンク（小）	ドリンク（小）
    public const int ITEM_BP_SMALL =100002;
    // 100003	フルドリンク	BPフルドリンク
    public const int ITEM_BP_LARGE = 100003;
    // 100004	HP回復	HPフルドリンク
    public const int ITEM_HP = 100004;
    // 100005	マジックバッグ	マジックバッグ
    public const int ITEM_BAG = 100005;
    // 100006	1000ゴールド	1,000ゴールド
    public const int ITEM_GOLD_1000 = 100006;
    // 100100	オーブレッド	オーブレッド
    public const int ITEM_ORB_RED = 100100;
    // 100101	オーブブルー	オーブブルー
    public const int ITEM_ORB_BLUE = 100101;
    // 100102	オーブグリーン	オーブグリーン
    public const int ITEM_ORB_GREEN = 100102;
    // 100103	オーブパープル	オーブパープル
    public const int ITEM_ORB_PURPLE = 100103;
    // 100104	オーブイエロー	オーブイエロー
    public const int ITEM_ORB_YELLOW = 100104;
    // 100105	オーブオレンジ	オーブオレンジ
    public const int ITEM_ORB_ORANGE = 100105;
    // 100106	オーブブラック	オーブブラック
    public const int ITEM_ORB_BLACK = 100106;
    // 100107	オーブホワイト	オーブホワイト
    public const int ITEM_ORB_WHITE = 100107;
    // 100108	オーブグレイ	オーブグレイ
    public const int ITEM_ORB_GRAY = 100108;
	// 100109	オーブピンク	オーブピンク
	public const int ITEM_ORB_PINK = 100109;
	// 100150	オーブの結晶	オーブの結晶
	public const int ITEM_STONE	= 100150;
	// イベントトップ
	public const int ITEM_EVENT_TOP = 100151;
	// 110000	ジェム	ジェム
	public const int ITEM_GEM2 = 110000;
	// 110001	ゴールド	ゴールド
	public const int ITEM_GOLD = 110001;
	// 110002	コイン	コイン
	public const int ITEM_COIN = 110002;
	
	// ポーション
	public const int POTION_AP_SMALL = 0;
    /// <summary>
    /// POTION_ values are offsets from ITEM_AP_SMALL, so ITEM_AP_SMALL + POTION_HP = 100000 + 4 =
    /// 100004, which is ITEM_HP. POTION_NUM, 5, is their count.
    /// </summary>
    public const int POTION_AP_LARGE = 1;
    public const int POTION_BP_SMALL = 2;
    public const int POTION_BP_LARGE = 3;
    public const int POTION_HP       = 4;
    public const int POTION_NUM      = 5;

	// オーブ
	public const int ORB_RED    = 0;
    /// <summary>
    /// ORB_ values are offsets from ITEM_ORB_RED in the same color order, so ITEM_ORB_RED +
    /// ORB_PINK = 100100 + 9 = 100109, which is ITEM_ORB_PINK. ORB_NUM, 10, is their count.
    /// </summary>
    public const int ORB_BLUE   = 1;
    public const int ORB_GREEN  = 2;
    public const int ORB_PURPLE = 3;
    public const int ORB_YELLOW = 4;
    public const int ORB_ORANGE = 5;
    public const int ORB_BLACK  = 6;
	public const int ORB_WHITE  = 7;
    public const int ORB_GRAY   = 8;
	public const int ORB_PINK	= 9;
	public const int ORB_NUM    = 10;
    
	// 各データのキー
    public const int ITEM_DATA_ID = 0;
    /// <summary>
    /// Positions of the ID, name, comment and icon fields in an item record.
    /// </summary>
    public const int ITEM_DATA_NAME = 1;
    public const int ITEM_DATA_COMMENT = 2;
    public const int ITEM_DATA_ICON = 3;
    
	// 属性名

	public static readonly string[] ElementName = { "なし", "火", "水", "風", "地", "光", "暗黒" };
	
	// カード
    public const int CARD_DATA_ID = 0;
    /// <summary>
    /// Field positions in a card record run from 0 to 46. Each of the three skills takes three
    /// consecutive slots for ID, level and rate, so skill n's ID sits at 31 + 3 × (n − 1); for
    /// skill 3 that is 37.
    /// </summary>
    public const int CARD_DATA_NAME = 1;
    public const int CARD_DATA_TYPE = 2;
    public const int CARD_DATA_RARE = 3;
    public const int CARD_DATA_WP = 4;
    public const int CARD_DATA_MAX_LEVEL = 5;
    public const int CARD_DATA_ATK_PHY = 6;
    public const int CARD_DATA_ATK_MAG = 7;
    public const int CARD_DATA_DEF_PHY = 8;
    public const int CARD_DATA_DEF_MAG = 9;
    public const int CARD_DATA_ATK_PHY_UP = 10;
    public const int CARD_DATA_ATK_MAG_UP = 11;
    public const int CARD_DATA_DEF_PHY_UP = 12;
    public const int CARD_DATA_DEF_MAG_UP = 13;
    public const int CARD_DATA_RANGE = 14;
    public const int CARD_DATA_ELEMENT = 15;
    public const int CARD_DATA_EFFECT = 16;
    public const int CARD_DATA_MOTION_MAG = 17;
    public const int CARD_DATA_MOTION_ATK1 = 18;
    public const int CARD_DATA_MOTION_ATK2 = 19;
    public const int CARD_DATA_MOTION_ATK3 = 20;
    public const int CARD_DATA_MOTION_ATK4 = 21;
    public const int CARD_DATA_MOTION_ATK5 = 22;
    public const int CARD_DATA_MOTION_ATK6 = 23;
    public const int CARD_DATA_MOTION_ATK7 = 24;
    public const int CARD_DATA_MOTION_2COMBO = 25;
    public const int CARD_DATA_MOTION_3COMBO = 26;
    public const int CARD_DATA_MOTION_JUMP = 27;
    public const int CARD_DATA_MOTION_ROLLING = 28;
    public const int CARD_DATA_MOTION_DASH = 29;
    public const int CARD_DATA_MOVE_TYPE = 30;
    public const int CARD_DATA_SKILL1_ID = 31;
    public const int CARD_DATA_SKILL1_LEVEL = 32;
    public const int CARD_DATA_SKILL1_RATE = 33;
    public const int CARD_DATA_SKILL2_ID = 34;
    public const int CARD_DATA_SKILL2_LEVEL = 35;
    public const int CARD_DATA_SKILL2_RATE = 36;
    public const int CARD_DATA_SKILL3_ID = 37;
    public const int CARD_DATA_SKILL3_LEVEL = 38;
    public const int CARD_DATA_SKILL3_RATE = 39;
    public const int CARD_DATA_FILENAME1 = 40;
    public const int CARD_DATA_ICON = 41;
    /// <summary>
    /// The five evolution fields fill positions 42 to 46, the last in the record.
    /// </summary>
    public const int CARD_DATA_EVOLUTION1 = 42;
    public const int CARD_DATA_EVOLUTION2 = 43;
    public const int CARD_DATA_EVOLUTION3 = 44;
    public const int CARD_DATA_EVOLUTION4 = 45;
    public const int CARD_DATA_EVOLUTION5 = 46;

    // 属性
    public const int ELEMENT_NON        = 0;
    /// <summary>
    /// ELEMENT_ values index ElementName in the same order, so ELEMENT_WATER (2) selects "水".
    /// ELEMENT_NUM, 7, matches that array's length.
    /// </summary>
    public const int ELEMENT_FIRE       = 1;
    public const int ELEMENT_WATER      = 2;
    public const int ELEMENT_WIND       = 3;
    public const int ELEMENT_EARTH      = 4;
    public const int ELEMENT_LIGHT      = 5;
    public const int ELEMENT_DARK       = 6;
    public const int ELEMENT_NUM        = 7;

    // レアリティ
    public const int RARE_BRONZE    = 0;
    /// <summary>
    /// RARE_ values index RARE_NAME_TBL, and RARE_NUMMAX, 6, equals its length, so valid rarities
    /// run from 0 to 5.
    /// </summary>
    public const int RARE_SILVER    = 1;
    public const int RARE_GOLD      = 2;
    public const int RARE_PLATINUM  = 3;           // 白金
    public const int RARE_SUPER     = 4;
    public const int RARE_SSPLATINUM = 5;          // SS白金
    public const int RARE_NUMMAX    = 6;

    /// <summary>
    /// Entries follow the RARE_ order: RARE_SUPER (4) gives "S プラチナ" and RARE_SSPLATINUM (5) gives
    /// "SS プラチナ".
    /// </summary>
    public static readonly string[] RARE_NAME_TBL = {
		"ブロンズ",
		"シルバー",
		"ゴールド",
		"プラチナ",
		"S プラチナ",
		"SS プラチナ"
	};
    // ------------- //

    public const int TUTORIAL_QUEST_1 = 0;
    /// <summary>
    /// The tutorial step values are numbered 0 to 7 in declaration order, with both end markers
    /// after TUTORIAL_BOSS.
    /// </summary>
    public const int TUTORIAL_EQUIP = 1;
    public const int TUTORIAL_QUEST_2 = 2;
    public const int TUTORIAL_SYNTHESIS = 3;
    public const int TUTORIAL_QUEST_3 = 4;
    public const int TUTORIAL_BOSS = 5;
    public const int TUTORIAL_END = 6;
	public const int TUTORIAL_AFTER_LOADING_END = 7;

    public const int CARD_SLOT_INIT = 90;         // 初期所持枚数
    public const int CARD_SLOT_MAX  = 750;        // 750 最大所持枚数
    /// <summary>
    /// With 90 starting slots and 5 added each time, reaching the 750 cap takes (750 − 90) / 5 =
    /// 132 additions.
    /// </summary>
    public const int CARD_SLOT_ADD_NUM = 5;       // slots added per character made, or per trunk bought

	public const int ITEM_MAX_NUM = 99;

    public const int CHARACTER_MAX  = 20;         // キャラ数

    public const int TUTORIAL_GET_CARD_1ST_NUM = 1;
    public const int TUTORIAL_GET_CARD_MAX = 10;
	public const int TUTORIAL_GET_CARD_PER_UNIT = 10;

	// Event Name
	public static readonly string[] EVENT_PRIZE_TITLES = new string[]{ "Group Ranking Prize", "Personal Point Bonus" };		// アリーナランキングイベント報酬タイトル
    public const int BUDDY_MAX = 10;              // バディ最大数
    public const int FRIEND_MAX = 20;             // フレンド最大

    public const int FOLLOWING_MAX = 100;  // 入力されているフレンドIDの最大

    /// <summary>
    /// At these values, 3600 seconds is one hour for buddies and 86400 seconds is 24 hours for
    /// friends.
    /// </summary>
    public const int BUDDY_HELP_INTERVAL = 3600;  // バディのヘルプ間隔（秒）
    public const int FRIEND_HELP_INTERVAL = 86400;  // フレンドのヘルプ間隔（秒）

    /// <summary>
    /// This sets only DEBUG_HSP_MEMBER_ID. The other statics get their values from their
    /// initializers when the class first loads, not from this method.
    /// </summary>
    public static void Initialize()
    {
        DEBUG_HSP_MEMBER_ID = 777777;
    }

    // デバッグビルドかどうか判定する
    public static bool IsDebugBuild()
    {
        // Debug.isDebugBuild is true in the Unity Editor and in builds made with the Development
        // Build option, and false in release builds.
        return Debug.isDebugBuild;
    }
}
