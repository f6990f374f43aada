/*
 * Runs a side-view team battle in Unity. Init fills the shared header.Chara records from the
 * BattleData bridge arrays, the player data and the enemy masters, adds summons, loads models and
 * sets the formation. BattleLoop is then called once per logic frame and returns -1 until one side
 * is gone. Each frame it ticks timers, turns fighters toward their targets, lets SetAction pick a
 * status through ChangeStatus, and runs the matching Action* method, which animates, moves and on
 * hit frames calls HitCheck or the effect hit checks and Damage. Slots 0..Team1Num-1 are team 0,
 * team 1 runs up to CharaNum, and summons follow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class BattleLogic : MonoBehaviour
{
        private const int COUNTDOWN_BATTLE_FINISH   = 4;
        /// <summary>
        /// Used as an effect duration argument and, in ActionSpell, as a roll threshold out of 100,
        /// so a knock-down flag is copied on about 60 of 100 rolls.
        /// </summary>
        private const int SKILL_LINE_LIGHT_INTERVAL = 60;
    
        private const long HELPER_OUTSIDE_LIMIT = 60L;

	/// <summary>
	/// Counts only non-summon fighters; Init overwrites these three from its parameters, and
	/// summons are counted separately in SummonNum.
	/// </summary>
	public  int                   CharaNum              = 2;
	public	int					Team1Num			= 1;
	public	int					Team2Num			= 1;
        public	GameObject    BattleExp1;
	public	GameObject    BattleExp2;
	public	GameObject    BattleExp3;
	public	GameObject    BattlePoint;
	public	GameObject    SkillLine;
	public	Light           SkillLineLight;
	
	public  GameObject    CharacterObject;
	public  GameObject    CharacterObjectR;
	public  GameObject    BossTypeEObject;
	public  GameObject    BossTypeEObjectR;
	public	GameObject    BgTop;
	public	GameObject    ScriptRoot;
	public	GameObject    CameraRoot;
	public	GameObject    GameCamera;
	
	public	GameObject    SkillLogWindow;
	public	GameObject    SkillLogText;
	/// <summary>
	/// Frames left before PerformSkillLog may show the next queued skill name; Init sets it to -1
	/// and each show sets it to SKILL_LOG_INTERVAL.
	/// </summary>
	private int                   mSkillLogCounter = 0;
	/// <summary>
	/// Parallel queues: entry k of the name pool and entry k of the team pool describe the same
	/// pending log line, and both are added and removed together.
	/// </summary>
	private List<string>          mSkillLogNamePool;
	private List<int>             mSkillLogTeamPool;
	private int                   mSkillLogWatchIndex;    // スキル発動演出の対象キャラ索引
	
        private const int   FREEZE_INTERVAL  = 25;        // 間隔時間

        private const int   SKILL_LOG_INTERVAL = 15;      // スキル名表示の更新間隔

        private const float SKILL_LOG_SPEED    = 4.0f;

        /// <summary>
        /// Length in real seconds of one debug logic-rate sample taken in BattleLoop.
        /// </summary>
        private const float DEBUG_LOGIC_FPS_INTERVAL = 0.5f;



	private SoundSe				mSe;


	private BattleHeader			header;
	private	BattleSkill				skill;
	private	BattleMovie				movie;

	/// <summary>
	/// Incremented once per unpaused BattleLoop call; camera framing and ChangeTarget ignore
	/// helpers while it is below 120.
	/// </summary>
	private long				mLoopCnt = 0L;


	public bool				IsBossExist  = false;

	public int				BgType = 0;

	/// <summary>
	/// Base per-frame walk step set to 4 in Init; ActionMove runs at twice this value.
	/// </summary>
	private	float				mWalkSpeed;
	private	float				mRunSpeed;

        private const int   CAMERA_LIMIT_X = 170;             // カメラの左右端

        private const int   CAMERA_HP0_PROG_LIMIT = 30;       // キャラロストの進行度を遅延させる猶予値

        private const int   CAMERA_DRAGON_OFFSET = 140;

        private const float CAMERA_SWIPE_OFF_TERM = 10.0f;

        public	int[]				VsComIds;    // 敵情報で関係する

	public			int				SummonNum;		

	/// <summary>
	/// Summon model instances recorded by _CreatePrefabSetting; BattleFinish2 destroys every entry
	/// and clears the list.
	/// </summary>
	public 				ArrayList		SummonObjects;

        /// <summary>
        /// Set to FREEZE_INTERVAL by skills. While it is strictly between 0 and FREEZE_INTERVAL,
        /// everyone except header.EffectSkillCharaIndex is frozen. BattleLoop lowers it by one per
        /// frame.
        /// </summary>
        private int     mFreezeFrame = 0;

        /// <summary>
        /// Reset to 4 while both teams still have someone present. Once a side is gone, it counts
        /// down so the result is returned a few frames later.
        /// </summary>
        private int     mCountDownBattleFinish;

        /// <summary>
        /// Running total of damage dealt by team-0 attackers to the other team, minus the HP healed
        /// through drain skills.
        /// </summary>
        private int     mDamagePool = 0;

        /// <summary>
        /// Index of the team-0 fighter the camera keeps within CAMERA_LIMIT_X. It only moves
        /// forward, to the first living fighter at or after its current value.
        /// </summary>
        private int     mCameraTarget = 0;
        /// <summary>
        /// Per non-summon count of frames spent at zero HP. The camera keeps framing a fallen
        /// fighter until this passes CAMERA_HP0_PROG_LIMIT.
        /// </summary>
        private int[]   CameraHp0Prog;

        /// <summary>
        /// Swipe state for CalcCamearaPos: the camera x and pointer x captured when the press
        /// began, the dragged target x, and an accumulated length that separates a drag from a tap.
        /// </summary>
        private bool    mIsCameraSwipeMode = false;
        private bool    mIsCameraTouchReset = false;
        private float   mCamearaPosX0 = 0.0f;
        private float   mCamearaPosX  = 0.0f;
        private float   mCameraTouchPosX0 = 0.0f;
        private float   mCameraSwipeTerm  = 0.0f;

        /// <summary>
        /// Init writes this to the z position of every non-summon's damage number objects.
        /// </summary>
        public  const int			CAMERA_OUT_POSITION_Y		= 1000	;

	public const float	ATK_MISS_LVL_MIN	= 3.0f	;
	public const float	ATK_MISS_LVL_MAX	= 20.0f	;
	public const float	ATK_MISS_PER_MIN	= 3.0f	;
	public const float	ATK_MISS_PER_MAX	= 20.0f	;


/// <summary>
/// Debug skill overrides indexed [fighter, slot, sub-slot]. The static constructor fills it with
/// -1, meaning no override, and setCharacterSkill applies entries that are zero or above.
/// </summary>
public	static	int[,,]	sDebugSkillId;
public	static	int[]	sDebugEffIds;
public string sDebugEffIdsStr = string.Empty;
/// <summary>
/// sDbgPause makes BattleLoop return -1 without advancing anything. sDbgSkillMax refills every
/// skill use count to 99 each frame in debug builds.
/// </summary>
private static int sDbgDispNo = -1;
private static bool sDbgPause = false;
private static bool sDbgSkillMax = false;
private bool IsDbgStandby = false;
/// <summary>
/// Start time, loop count and last rate of the debug logic-rate sample kept by BattleLoop.
/// </summary>
private float DebugFpsPoolTime = 0f;
private int DebugFpsCnt = 0;
private float DebugFps = 0f;

public void DebugGui()
{
}


	/// <summary>
	/// Consecutive back-step choices per fighter index. SetAction turns the third one in a row into
	/// an attack and resets the count.
	/// </summary>
	private Dictionary<int,int>		WorkBackStepCntDic = new Dictionary<int,int>();
	
	/// <summary>
	/// Marks all 20 x 6 x 3 debug override entries as -1 before any instance runs. This way
	/// setCharacterSkill overrides nothing unless a debug tool stores a skill id.
	/// </summary>
	static BattleLogic() {
		BattleLogic.sDebugSkillId = new int[20, 6, 3];
		int i = 0;
		while (i < 20) {
			int j = 0;
			while (j < 6) {
				int k = 0;
				while (k < 3) {
					BattleLogic.sDebugSkillId[i, j, k] = -1;
					k++;
				}
				j++;
			}
			i++;
		}
	}
	
	/// <summary>
	/// Coroutine that must run to completion before BattleLoop, which reads CameraHp0Prog and the
	/// targets created at its end. It resets per-fighter state, rolls summons, builds or reuses
	/// models, computes stats by data source, then sets elements, skills, formation, facing and
	/// targets. vs_com_id must be long enough to also hold the summon slots written later.
	/// </summary>
	public IEnumerator Init(int ch_num, int team1_num, int team2_num, int[] vs_com_id, bool is_wp_limit, int bg_type, string[] bg_tex_pathes = null) {
		CharaNum = ch_num;
		Team1Num = team1_num;
		Team2Num = team2_num;
		VsComIds = vs_com_id;
		BgType = bg_type;
		mWalkSpeed = 4f;
		mRunSpeed = 8f;
		// Sound player looked up by object name; every mSe.Play call in the battle goes through
		// it.
		mSe = GameObject.Find("GameSe").GetComponent<SoundSe>();
		SkillLineLight = SkillLine.GetComponent<Light>();
		mCameraTarget = 0;
		header = BattleHeader.GetInstance();
		skill = ScriptRoot.GetSafeComponent<BattleSkill>();
		movie = ScriptRoot.GetSafeComponent<BattleMovie>();
		// Each yield hands control back for a frame, so the heavy setup steps are spread over
		// several frames.
		yield return (object)1;
		BgController bgController = BgTop.GetComponent<BgController>();
		bgController.Set(BgType, bg_tex_pathes);
		yield return (object)1;
		// No fighter is performing a framed skill at the start, so ChangeStatus does not block hit
		// reactions for anyone.
		header.EffectSkillIndex = -1;
		header.EffectSkillCharaIndex = -1;
		// Clears per-battle flags on every header record, not just the active ones, so leftovers
		// from an earlier battle cannot mark a slot as a summon or as over the WP limit.
		for (int i = 0; i < header.Chara.Length; i++) {
			TChara ch = header.Chara[i];
			ch.IsWpLimitOver = false;
			ch.PoolAnimSpeed = 1f;
			ch.DoingSkillId = -1;
			ch.DoingSkillIdForLog = -1;
			ch.IsSummon = false;
			ch.SummonLifeStep = 0;
			ch.SummonIndex = -1;
			ch.SummonHideSkillId = -1;
			ch.SummonHideEffectId = -1;
			ch.SummonRemainTimer = -1;
		}
		// Empties the skill log queue. The counter starts at -1 so the first PerformSkillLog call
		// clamps it to 0 and can show a name at once.
		mSkillLogCounter = -1;
		mSkillLogNamePool = new List<string>();
		mSkillLogTeamPool = new List<int>();
		mSkillLogWatchIndex = -1;
		// Loads skill tables for the regular fighters. Summon slots get theirs further down, after
		// they exist.
		for (int j = 0; j < CharaNum; j++) {
			setCharacterSkill(j);
		}
		// Rolls at most one summon per fighter. The shuffled order decides who claims a team's
		// limited summon room first.
		int[] smn_cnt = new int[2];
		int[] team_num = new int[2] { Team1Num, Team2Num };
		SummonNum = 0;
		int[] idx_tbl = new int[CharaNum];
		for (int j = 0; j < CharaNum; j++) {
			idx_tbl[j] = j;
		}
		idx_tbl = Dynolib.ShuffleArray(idx_tbl);
		int m;
		for (m = 0; m < CharaNum; m++) {
			int i = idx_tbl[m];
			TChara ch = header.Chara[i];
			header.SummonData[i] = null;
			List<Dictionary<string, int>> smn_lst = skill.SummonSkillCheck(i);
			if (smn_lst == null) {
				continue;
			}
			if (smn_lst.Count <= 0) {
				continue;
			}
			// A team's members plus its summons may not exceed 6. With 4 members, at most 2
			// summons are added for that team.
			if (team_num[ch.Team] + smn_cnt[ch.Team] >= 6) {
				continue;
			}
			// Sums the weights. A fighter whose summon entries all have weight 0 gets no summon
			// and uses none of its team's room.
			int rnd_range = 0;
			for (int k = 0; k < smn_lst.Count; k++) {
				rnd_range += smn_lst[k]["Rate"];
			}
			if (rnd_range <= 0) {
				continue;
			}
			// The team's summon count rises before the enemy data lookup, so a failed lookup below
			// still uses up one place.
			smn_cnt[ch.Team]++;
			// Weighted pick. rnd is 0..rnd_range-1 and the loop stops at the first entry whose
			// running total reaches rnd. With rates 30 and 70, rnd values 0..30 select the first
			// entry and 31..99 the second.
			int rnd = UnityEngine.Random.Range(0, rnd_range) % rnd_range;
			int calc = 0;
			int lst_idx = 0;
			for (int k = 0; k < smn_lst.Count; k++) {
				calc += smn_lst[k]["Rate"];
				if (calc >= rnd) {
					break;
				}
				lst_idx++;
			}
			// The final running total equals rnd_range, which is above rnd, so the index is
			// already in range; the modulo only bounds it.
			lst_idx %= smn_lst.Count;
			Dictionary<string, int> smn_dic = smn_lst[lst_idx];
			int smn_skill_id = smn_dic["SkillID"];
			int smn_card_id = smn_dic["SummonID"];
			// An unknown summon id leaves this fighter without a summon.
			Hashtable smn_hash = EnemyMaster.GetEnemyData(smn_card_id);
			if (smn_hash == null) {
				continue;
			}
			// Summon slots are packed after the regular fighters in the order summons succeed.
			// SummonIndex links owner to summon, and MasterIndex links back.
			int j = CharaNum + SummonNum;
			ch.SummonIndex = j;      // チャラ側のサモン索引
			header.SummonData[j] = new TSummon();
			header.SummonData[j].SkillID = smn_skill_id;
			header.SummonData[j].CharacterID = smn_card_id;
			header.SummonData[j].MasterIndex = i;      // サモンから元キャラ
			header.SummonData[j].ID = int.Parse((string)smn_hash["id"]);
			header.SummonData[j].Name = (string)smn_hash["name"];
			header.SummonData[j].Level = int.Parse((string)smn_hash["level"]);
			header.SummonData[j].Hp = 10000;	// あとで倍率で掛け算される。
			header.SummonData[j].Weapon = int.Parse((string)smn_hash["weapon1"]);
			header.SummonData[j].Helmet = int.Parse((string)smn_hash["helmet1"]);
			header.SummonData[j].Mask = int.Parse((string)smn_hash["mask1"]);
			header.SummonData[j].Armor = int.Parse((string)smn_hash["armor1"]);
			header.SummonData[j].Shield = int.Parse((string)smn_hash["shield1"]);
			header.SummonData[j].Accr = int.Parse((string)smn_hash["acce1"]);
			header.SummonData[j].Atk_Phy = ((string)smn_hash["atk_phy"]).ToFloat();
			header.SummonData[j].Atk_Mag = ((string)smn_hash["atk_mag"]).ToFloat();
			header.SummonData[j].Def_Phy = ((string)smn_hash["def_phy"]).ToFloat();
			header.SummonData[j].Def_Mag = ((string)smn_hash["def_mag"]).ToFloat();
			header.SummonData[j].Type = int.Parse((string)smn_hash["type"]);
			header.SummonData[j].Wait = int.Parse((string)smn_hash["wait"]);
			header.SummonData[j].Gender = int.Parse((string)smn_hash["gender"]);
			header.SummonData[j].HairType = int.Parse((string)smn_hash["hair_type"]);
			header.SummonData[j].HairColor = int.Parse((string)smn_hash["hair_color"]);
			SummonNum++;
		}
		// Flags the new summon records before their skills load and before team assignment, which
		// reads SummonData for these slots.
		for (int i = CharaNum; i < CharaNum + SummonNum; i++) {
			TChara ch = header.Chara[i];
			ch.IsSummon = true;
			ch.IsHelper = false;
		}
		yield return (object)1;
		for (int i = CharaNum; i < CharaNum + SummonNum; i++) {
			setCharacterSkill(i);
		}
		// Regular fighters are split at Team1Num. Summons take their master's side, so a master at
		// index Team1Num or above puts its summon on team 1.
		for (int i = 0; i < CharaNum + SummonNum; i++) {
			TChara ch = header.Chara[i];
			if (i < CharaNum) {
				if (i < Team1Num) {
					ch.Team = 0;
				} else {
					ch.Team = 1;
				}
			} else {
				TSummon smn_dat = header.SummonData[i];
				if (smn_dat.MasterIndex < Team1Num) {
					ch.Team = 0;
				} else {
					ch.Team = 1;
				}
			}
			ch.SkillWait = 0;
		}
		// pc_cnt counts the leading team-0 slots served by prebuilt Player objects. Later loops
		// build models only from pc_cnt on.
		int pc_cnt = 0;
		// Stops at the first slot that is a helper, at or past Player.CharacterNum, or past
		// Team1Num. The rest of the fighters are built from the bridge arrays.
		for (int i = 0; i < Team1Num && i < Player.CharacterNum && BattleData.IsHelperBridge[i] == 0; i++) {
			TChara ch = header.Chara[i];
			Player.ControllerR[i].Set(Player.Gender[i], Player.HairType[i], Player.HairColor[i], Player.EquipData[i, 0], Player.EquipData[i, 1], Player.EquipData[i, 2], Player.EquipData[i, 3], Player.EquipData[i, 4], Player.EquipData[i, 5], false, Battle.IsSmallTex);
			if (Battle.IsSmallTex) {
				Player.ControllerN[i].Set(Player.Gender[i], Player.HairType[i], Player.HairColor[i], Player.EquipData[i, 0], Player.EquipData[i, 1], Player.EquipData[i, 2], Player.EquipData[i, 3], Player.EquipData[i, 4], Player.EquipData[i, 5], false, Battle.IsSmallTex);
			}
			ch.GObjCtrl[0] = Player.ObjectN[i];
			ch.PartsCtrl[0] = Player.ControllerN[i];
			ch.GObjCtrl[1] = Player.ObjectR[i];
			ch.PartsCtrl[1] = Player.ControllerR[i];
			// Both facing variants get the same gauge, idle motion and scale, so DirectionFlip can
			// swap between them without a visible change.
			for (int j = 0; j < 2; j++) {
				ch.PartsCtrl[j].GaugeType = 0;
				ch.PartsCtrl[j].HpGauge = 1f;
				ch.PartsCtrl[j].Active(true);
				ch.PartsCtrl[j].Anime("idle", "facial_step");
				ch.PartsCtrl[j].ScaleBattle(1f, BattleData.CHARA_DEFAULT_SCALE[0], true);
				ch.PartsCtrl[j].DestroyAllEffect();
			}
			pc_cnt++;
			yield return (object)1;
		}
		for (int i = pc_cnt; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			ch.CharaType = BattleData.CharaTypeBridge[i];
			ch.IsHelper = BattleData.IsHelperBridge[i] != 0;
			ch.IsBoss = 0;
			// Waits for the model coroutine, because it only fills PartsCtrl after the asset wait,
			// and Set and ScaleBattle below need it.
			yield return StartCoroutine(_CreatePrefabSetting(i, AddArrayCategory.NOT_ADD));
			float scale = BattleData.CharaScaleBridge[i];
			// A missing or non-positive bridge scale falls back to 1.
			if (scale <= 0f) {
				scale = 1f;
			}
			int type = BattleData.CharaTypeBridge[i];
			for (int j = 0; j < 2; j++) {
				ch.PartsCtrl[j].DestroyAllEffect();
				ch.PartsCtrl[j].Set(BattleData.GenderTypeBridge[i], BattleData.HairTypeBridge[i], BattleData.HairColorBridge[i], BattleData.EquipIdBridge[i, 0], BattleData.EquipIdBridge[i, 1], BattleData.EquipIdBridge[i, 2], BattleData.EquipIdBridge[i, 3], BattleData.EquipIdBridge[i, 4], BattleData.EquipIdBridge[i, 5], false, Battle.IsSmallTex);
				ch.PartsCtrl[j].ScaleBattle(scale, BattleData.CHARA_DEFAULT_SCALE[type], true);
			}
			yield return (object)1;
		}
		// Copies the summon's looks into the bridge arrays at its own slot. _CreatePrefabSetting,
		// InitSkillParameter, the element pass and the later scale resets then read a summon like
		// any other fighter.
		for (int i = CharaNum; i < CharaNum + SummonNum; i++) {
			TSummon smn_dat = header.SummonData[i];
			VsComIds[i] = smn_dat.CharacterID;
			BattleData.CharaTypeBridge[i] = smn_dat.Type;
			BattleData.GenderTypeBridge[i] = smn_dat.Gender;
			BattleData.HairTypeBridge[i] = smn_dat.HairType;
			BattleData.HairColorBridge[i] = smn_dat.HairColor;
			BattleData.EquipIdBridge[i, 0] = smn_dat.Weapon;
			BattleData.EquipIdBridge[i, 1] = smn_dat.Helmet;
			BattleData.EquipIdBridge[i, 2] = smn_dat.Mask;
			BattleData.EquipIdBridge[i, 3] = smn_dat.Armor;
			BattleData.EquipIdBridge[i, 4] = smn_dat.Shield;
			BattleData.EquipIdBridge[i, 5] = smn_dat.Accr;
			TChara ch = header.Chara[i];
			ch.CharaType = BattleData.CharaTypeBridge[i];
			yield return StartCoroutine(_CreatePrefabSetting(i, AddArrayCategory.ADD_SUMMON));
			for (int j = 0; j < 2; j++) {
				ch.PartsCtrl[j].DestroyAllEffect();
				ch.PartsCtrl[j].Set(BattleData.GenderTypeBridge[i], BattleData.HairTypeBridge[i], BattleData.HairColorBridge[i], BattleData.EquipIdBridge[i, 0], BattleData.EquipIdBridge[i, 1], BattleData.EquipIdBridge[i, 2], BattleData.EquipIdBridge[i, 3], BattleData.EquipIdBridge[i, 4], BattleData.EquipIdBridge[i, 5], false, Battle.IsSmallTex);
				ch.PartsCtrl[j].ScaleBattle(1f, BattleData.CHARA_DEFAULT_SCALE[ch.CharaType], true);
			}
			yield return (object)1;
		}
		// Shows the model for the team's facing and parks the other at y -1000. Summons park both
		// variants at distinct depths; slot 4, for example, goes to y -700.
		for (int i = 0; i < CharaNum + SummonNum; i++) {
			TChara ch = header.Chara[i];
			if (i < CharaNum) {
				if (ch.Team == 0) {
					ch.GObj = ch.GObjCtrl[0];
					ch.GObjCtrl[1].transform.SetPositionY(-1000f);
					ch.CurPartsCtrl = ch.PartsCtrl[0];
				} else {
					ch.GObj = ch.GObjCtrl[1];
					ch.GObjCtrl[0].transform.SetPositionY(-1000f);
					ch.CurPartsCtrl = ch.PartsCtrl[1];
				}
			} else {
				ch.GObj = ch.GObjCtrl[0];				
				ch.GObjCtrl[0].transform.SetPositionY(-500 - i * 50);				
				ch.GObjCtrl[1].transform.SetPositionY(-500 - i * 50);
				ch.CurPartsCtrl = ch.PartsCtrl[0];
			}
			// Non-summons with a negative VsComIds entry take their stats from the sum of their
			// six equipment cards at their bridged levels.
			if (VsComIds[i] < 0 && !ch.IsSummon) {
				ch.WeaponLevel = BattleData.EquipLevelBridge[i, 0];
				ch.AttackIntervalMax = 10;
				ch.AttackInterval = ch.AttackIntervalMax;
				ch.MaxHp = BattleData.MaxHpBridge[i];
				ch.Hp = BattleData.MaxHpBridge[i];
				ch.IsBoss = 0;
				// A helper cannot have more MaxHp than its team's first fighter. With a leader at
				// 5000 and a helper at 8000, the helper gets MaxHp 5000 and the leader's current
				// Hp.
				if (ch.IsHelper) {
					if (ch.Team == 0) {
						if (ch.MaxHp > header.Chara[0].MaxHp) {
							ch.MaxHp = header.Chara[0].MaxHp;
							ch.Hp = header.Chara[0].Hp;
						}
					} else if (ch.Team == 1 && ch.MaxHp > header.Chara[Team1Num].MaxHp) {
						ch.MaxHp = header.Chara[Team1Num].MaxHp;
						ch.Hp = header.Chara[Team1Num].Hp;
					}
				}
				int[,] eq_dat = BattleData.EquipIdBridge;
				int[,] eq_lvl = BattleData.EquipLevelBridge;
				ch.PhyAtk = CardMaster.GetCardPhysicalAttack(eq_dat[i, 0], eq_lvl[i, 0]) + CardMaster.GetCardPhysicalAttack(eq_dat[i, 1], eq_lvl[i, 1]) + CardMaster.GetCardPhysicalAttack(eq_dat[i, 2], eq_lvl[i, 2]) + CardMaster.GetCardPhysicalAttack(eq_dat[i, 4], eq_lvl[i, 4]) + CardMaster.GetCardPhysicalAttack(eq_dat[i, 3], eq_lvl[i, 3]) + CardMaster.GetCardPhysicalAttack(eq_dat[i, 5], eq_lvl[i, 5]);
				// A negative sum is raised to 1. A sum of exactly 0 stays 0, and Damage then
				// returns 0 for attacks built on it.
				if (ch.PhyAtk < 0f) {
					ch.PhyAtk = 1f;
				}
				ch.MagAtk = CardMaster.GetCardMagicalAttack(eq_dat[i, 0], eq_lvl[i, 0]) + CardMaster.GetCardMagicalAttack(eq_dat[i, 1], eq_lvl[i, 1]) + CardMaster.GetCardMagicalAttack(eq_dat[i, 2], eq_lvl[i, 2]) + CardMaster.GetCardMagicalAttack(eq_dat[i, 4], eq_lvl[i, 4]) + CardMaster.GetCardMagicalAttack(eq_dat[i, 3], eq_lvl[i, 3]) + CardMaster.GetCardMagicalAttack(eq_dat[i, 5], eq_lvl[i, 5]);
				if (ch.MagAtk < 0f) {
					ch.MagAtk = 1f;
				}
				ch.PhyDef = CardMaster.GetCardPhysicalDeffence(eq_dat[i, 0], eq_lvl[i, 0]) + CardMaster.GetCardPhysicalDeffence(eq_dat[i, 1], eq_lvl[i, 1]) + CardMaster.GetCardPhysicalDeffence(eq_dat[i, 2], eq_lvl[i, 2]) + CardMaster.GetCardPhysicalDeffence(eq_dat[i, 4], eq_lvl[i, 4]) + CardMaster.GetCardPhysicalDeffence(eq_dat[i, 3], eq_lvl[i, 3]) + CardMaster.GetCardPhysicalDeffence(eq_dat[i, 5], eq_lvl[i, 5]);
				if (ch.PhyDef < 0f) {
					ch.PhyDef = 1f;
				}
				ch.MagDef = CardMaster.GetCardMagicalDeffence(eq_dat[i, 0], eq_lvl[i, 0]) + CardMaster.GetCardMagicalDeffence(eq_dat[i, 1], eq_lvl[i, 1]) + CardMaster.GetCardMagicalDeffence(eq_dat[i, 2], eq_lvl[i, 2]) + CardMaster.GetCardMagicalDeffence(eq_dat[i, 4], eq_lvl[i, 4]) + CardMaster.GetCardMagicalDeffence(eq_dat[i, 3], eq_lvl[i, 3]) + CardMaster.GetCardMagicalDeffence(eq_dat[i, 5], eq_lvl[i, 5]);
				if (ch.MagDef < 0f) {
					ch.MagDef = 1f;
				}
				yield return (object)1;
			} else if (!ch.IsSummon) {
				ch.IsBoss = 0;
				if (Player.Menu == 1) {
					Hashtable hash;
					if (Arena.SelectInfo.Rule == ArenaRule.Grandprix) {
						hash = BigArenaEnemyMaster.GetEnemyData(VsComIds[i]);
					} else {
						hash = ArenaEnemyMaster.GetEnemyData(VsComIds[i]);
					}
					ch.WeaponLevel = int.Parse(string.Empty + hash["level"]);
					ch.PhyAtk = float.Parse(string.Empty + hash["atk_phy"], CultureInfo.InvariantCulture);
					ch.MagAtk = float.Parse(string.Empty + hash["atk_mag"], CultureInfo.InvariantCulture);
					ch.PhyDef = float.Parse(string.Empty + hash["def_phy"], CultureInfo.InvariantCulture);
					ch.MagDef = float.Parse(string.Empty + hash["def_mag"], CultureInfo.InvariantCulture);
					// The table wait gets 10 extra frames in this branch and in the default
					// branch, but not for Player.Menu 3 or 4.
					ch.AttackIntervalMax = int.Parse(string.Empty + hash["wait"]) + 10;
					ch.AttackInterval = ch.AttackIntervalMax;
					ch.MaxHp = int.Parse(string.Empty + hash["hp"]);
					ch.Hp = ch.MaxHp;
					ch.IsBoss = int.Parse(string.Empty + hash["is_boss"]);
					ch.IsHelper = false;
				} else if (Player.Menu == 3) {
					Dictionary<string, string> dict = EventQuestEnemyMaster.GetEnemyData(VsComIds[i]);
					ch.PhyAtk = float.Parse(string.Empty + dict["atk_phy"], CultureInfo.InvariantCulture);
					ch.MagAtk = float.Parse(string.Empty + dict["atk_mag"], CultureInfo.InvariantCulture);
					ch.PhyDef = float.Parse(string.Empty + dict["def_phy"], CultureInfo.InvariantCulture);
					ch.MagDef = float.Parse(string.Empty + dict["def_mag"], CultureInfo.InvariantCulture);
					ch.MaxHp = float.Parse(string.Empty + dict["hp"], CultureInfo.InvariantCulture);
					ch.WeaponLevel = int.Parse(string.Empty + dict["level"]);
					ch.AttackIntervalMax = int.Parse(string.Empty + dict["wait"]);
					ch.AttackInterval = ch.AttackIntervalMax;
					ch.Hp = ch.MaxHp;
					ch.IsBoss = int.Parse(string.Empty + dict["is_boss"]);
					ch.IsHelper = false;
				} else if (Player.Menu == 4) {
					float calc_hp = 0f;
					for (int j = 0; j < Team1Num; j++) {
						TChara pch = header.Chara[j];
						calc_hp += pch.MaxHp;
					}
					calc_hp /= Team1Num;
					if (calc_hp < header.Chara[0].MaxHp) {
						calc_hp = header.Chara[0].MaxHp;
					}
					Dictionary<string, string> dict = EventQuestEnemyMaster.GetEnemyData(VsComIds[i]);
					ch.PhyAtk = float.Parse(string.Empty + dict["atk_phy"], CultureInfo.InvariantCulture) * calc_hp;
					ch.MagAtk = float.Parse(string.Empty + dict["atk_mag"], CultureInfo.InvariantCulture) * calc_hp;
					ch.PhyDef = float.Parse(string.Empty + dict["def_phy"], CultureInfo.InvariantCulture) * calc_hp;
					ch.MagDef = float.Parse(string.Empty + dict["def_mag"], CultureInfo.InvariantCulture) * calc_hp;
					ch.MaxHp = float.Parse(string.Empty + dict["hp"], CultureInfo.InvariantCulture);
					ch.WeaponLevel = int.Parse(string.Empty + dict["level"]);
					ch.AttackIntervalMax = int.Parse(string.Empty + dict["wait"]);
					ch.AttackInterval = ch.AttackIntervalMax;
					// Starting Hp comes from WeeklyEventQuest.BossHp rather than MaxHp, so this
					// boss may enter the battle already damaged.
					ch.Hp = WeeklyEventQuest.BossHp;
					ch.IsBoss = 1;
					ch.IsHelper = false;
				} else {
					// Enemy stats are ratios of the first fighter's MaxHp. With a base of 8000, hp
					// "2.5" gives MaxHp 20000 and atk_phy "0.3" gives 2400.
					float base_hp = header.Chara[0].MaxHp;
					Hashtable hash = EnemyMaster.GetEnemyData(VsComIds[i]);
					ch.PhyAtk = float.Parse(string.Empty + hash["atk_phy"], CultureInfo.InvariantCulture) * base_hp;
					ch.MagAtk = float.Parse(string.Empty + hash["atk_mag"], CultureInfo.InvariantCulture) * base_hp;
					ch.PhyDef = float.Parse(string.Empty + hash["def_phy"], CultureInfo.InvariantCulture) * base_hp;
					ch.MagDef = float.Parse(string.Empty + hash["def_mag"], CultureInfo.InvariantCulture) * base_hp;
					ch.MaxHp = (int)(float.Parse(string.Empty + hash["hp"], CultureInfo.InvariantCulture) * base_hp);
					ch.WeaponLevel = int.Parse(string.Empty + hash["level"]);
					ch.AttackIntervalMax = int.Parse(string.Empty + hash["wait"]) + 10;
					ch.AttackInterval = ch.AttackIntervalMax;
					ch.Hp = ch.MaxHp;
					ch.IsBoss = int.Parse(string.Empty + hash["is_boss"]);
					// A boss flag removes helper status, which would otherwise affect targeting,
					// HP totals and formation.
					if (ch.IsBoss != 0) {
						ch.IsHelper = false;
					}
				}
			} else {
				// Summon stats are ratios of the master's stats. The master's index is below
				// CharaNum, so this loop has already computed them.
				TSummon smn_dat = header.SummonData[i];
				TChara mst_ch = header.Chara[smn_dat.MasterIndex];
				ch.PhyAtk = mst_ch.PhyAtk * smn_dat.Atk_Phy;
				ch.MagAtk = mst_ch.MagAtk * smn_dat.Atk_Mag;
				ch.PhyDef = mst_ch.PhyDef * smn_dat.Def_Phy;
				ch.MagDef = mst_ch.MagDef * smn_dat.Def_Mag;
				ch.MaxHp = (int)(mst_ch.MaxHp * smn_dat.Hp);
				int lv = smn_dat.Level;
				// Writes the summon level into every equipment level slot, because Damage calls
				// take the attacker's level from EquipLevelBridge[index, 0].
				BattleData.EquipLevelBridge[i, 0] = lv;
				BattleData.EquipLevelBridge[i, 1] = lv;
				BattleData.EquipLevelBridge[i, 2] = lv;
				BattleData.EquipLevelBridge[i, 4] = lv;
				BattleData.EquipLevelBridge[i, 3] = lv;
				BattleData.EquipLevelBridge[i, 5] = lv;
				ch.WeaponLevel = lv;
				ch.AttackIntervalMax = smn_dat.Wait + 10;
				// A summon starts with no attack cooldown.
				ch.AttackInterval = 0;
				ch.Hp = ch.MaxHp;
				ch.IsBoss = 0;
				ch.IsHelper = false;
			}
		}
		// In WP-limit battles every regular fighter gets the highest MaxHp among them; with 6000
		// and 9000, both end at 9000. Summon HP was already derived and is not changed.
		if (is_wp_limit) {
			float max_hp = 0f;
			for (int i = 0; i < CharaNum; i++) {
				TChara ch = header.Chara[i];
				if (ch.MaxHp > max_hp) {
					max_hp = ch.MaxHp;
				}
			}
			for (int i = 0; i < CharaNum; i++) {
				TChara ch = header.Chara[i];
				ch.Hp = max_hp;
				ch.MaxHp = max_hp;
			}
		}
		for (int i = 0; i < CharaNum + SummonNum; i++) {
			TChara ch = header.Chara[i];
			// Slot 0's element is the attack element in Damage, and slots 1-5 set the defensive
			// matchups. Empty slots count as element 0.
			for (int j = 0; j < 6; j++) {
				if (BattleData.EquipIdBridge[i, j] >= 0) {
					ch.Element[j] = CardMaster.GetCardElementType(BattleData.EquipIdBridge[i, j]);
				} else {
					ch.Element[j] = 0;
				}
			}
			CardMaster.SetAttackPattern(i);
			ch.IsOpeningSkill = false;
			ch.WeaponRange = CardMaster.GetWeaponRange(i);
			int range = CardMaster.GetWeaponRange(i);
			// Sorts weapon ranges into three sound tiers: 1-2 gives 0, 3-4 gives 1, and 5 or more
			// gives 2. HitCheck adds the tier to a base id chosen by weapon type.
			if (range < 3) {
				ch.WeaponSound = 0;
			} else if (range < 5) {
				ch.WeaponSound = 1;
			} else {
				ch.WeaponSound = 2;
			}
			ch.WeaponType = CardMaster.GetWeaponType(i);
			// Defaults are reset first and passive skills applied after, so the passive results
			// are not overwritten.
			InitSkillParameter(i);
			skill.PassiveSkillCheck(i);
			ch.PartsCtrl[0].HpGauge = ch.Hp / ch.MaxHp;
			ch.PartsCtrl[1].HpGauge = ch.Hp / ch.MaxHp;
			if (ch.IsBoss == 1) {
				IsBossExist = true;
			}
		}
		// ChangeStatus to 0 returns early when the fighter is already idle, so the status fields
		// are also cleared directly to guarantee a clean start.
		for (int i = 0; i < CharaNum + SummonNum; i++) {
			TChara ch = header.Chara[i];
			if (i < CharaNum) {
				SetFormation(i);
				ch.GObj.transform.position = AdjustPos(ch.PosX, ch.PosY, ch.PosZ, i);
				ChangeStatus(i, 0);
				ch.ActionStatus = 0;
				ch.ActionStatusOld = 0;
				ch.AttackType = 0;
			}
		}
		string[] FindNameArr = new string[5] { "pc", "TypeB", "TypeC", "TypeD", "TypeE" };
		// Moves every regular fighter's damage number objects of both facings to
		// CAMERA_OUT_POSITION_Y on z.
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			int pos_z = CAMERA_OUT_POSITION_Y;
			for (int j = 0; j < 2; j++) {
				ch.PartsCtrl[j].damage1.transform.SetPositionZ(pos_z);
				ch.PartsCtrl[j].damage10.transform.SetPositionZ(pos_z);
				ch.PartsCtrl[j].damage100.transform.SetPositionZ(pos_z);
				ch.PartsCtrl[j].damage1000.transform.SetPositionZ(pos_z);
			}
		}
		// Summons show no gauge. Human-type summons with gender below 2 are rebuilt with no
		// equipment, and gender 2 on body type 0 hides head and hair on both facings.
		for (int i = CharaNum; i < CharaNum + SummonNum; i++) {
			TChara ch = header.Chara[i];
			ch.PartsCtrl[0].GaugeType = -1;
			ch.PartsCtrl[1].GaugeType = -1;
			int SettingGenderType = 0;
			if (BattleData.GenderTypeBridge[i] < 2) {
				SettingGenderType = BattleData.GenderTypeBridge[i];
				int SettingHairType = BattleData.HairTypeBridge[i];
				int SettingHairColor = BattleData.HairColorBridge[i];
				ch.PartsCtrl[0].Set(SettingGenderType, SettingHairType, SettingHairColor, -1, -1, -1, -1, -1, -1, false, Battle.IsSmallTex);
				ch.PartsCtrl[1].Set(SettingGenderType, SettingHairType, SettingHairColor, -1, -1, -1, -1, -1, -1, false, Battle.IsSmallTex);
			} else if (BattleData.GenderTypeBridge[i] == 2 && ch.CharaType == 0) {
				ch.GObjCtrl[0].transform.Find("pc/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head/7.head").gameObject.SetActive(false);
				ch.GObjCtrl[0].transform.Find("pc/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head/5.hair").gameObject.SetActive(false);
				ch.GObjCtrl[1].transform.Find("pc 1/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head/7.head").gameObject.SetActive(false);
				ch.GObjCtrl[1].transform.Find("pc 1/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head/5.hair").gameObject.SetActive(false);
			}
		}
		// Snapshot of the starting MaxHp; BattleLoop draws the HP gauges against this value.
		for (int i = 0; i < CharaNum + SummonNum; i++) {
			TChara ch = header.Chara[i];
			ch.MaxHp0 = ch.MaxHp;
		}
		// Team 0 starts facing direction 0 and team 1 direction 1. Summons keep whatever facing
		// their records hold until BattleLoop turns them.
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			if (ch.Team == 0) {
				ch.Direction = 0;
			}
			if (ch.Team == 1) {
				ch.Direction = 1;
			}
		}
		// Every fighter, summons included, gets an initial target before the first frame.
		for (int i = 0; i < CharaNum + SummonNum; i++) {
			ChangeTarget(i);
		}
		// One zero-HP frame counter per regular fighter for CalcCamearaPos.
		CameraHp0Prog = new int[CharaNum];
		for (int i = 0; i < CharaNum; i++) {
			CameraHp0Prog[i] = 0;
		}


IsDbgStandby = true;
	
	}

	/// <summary>
	/// Shows a fixed message in the skill log window with the left-side clip. A later
	/// PerformSkillLog show replaces the text.
	/// </summary>
	public void SetTeropMessage(string msg)
	{
		SkillLogWindow.SetActive(true);
		SkillLogWindow.animation.Stop();
		SkillLogWindow.animation.Play("13_02_01_skill_l");
		TextMesh component = SkillLogText.GetComponent<TextMesh>();
		component.text = msg;
	}

	/// <summary>
	/// Queues the names of skills fighters have just used and shows one every SKILL_LOG_INTERVAL
	/// calls, alternating nothing else. BattleLoop calls it with no arguments each frame to scan
	/// every fighter; the arguments narrow the scan to one team member.
	/// </summary>
	public void PerformSkillLog(int team_no = -1, int index = -1)
	{
		int i = 0;
		int j = CharaNum + SummonNum;
		if (team_no >= 0 && index >= 0) {
			// Returns when index is outside its team. Otherwise, for team 1 index 0, i becomes
			// Team1Num and only that slot is scanned.
			if ((team_no == 0 && index >= Team1Num) || (team_no == 1 && index + Team1Num >= CharaNum)) {
				return;
			}
			i = index + Team1Num * team_no;
			j = i + 1;
		}
		for (int k = i; k < j; k++) {
			TChara ch = header.Chara[k];
			// Names with "<BOSS>" removed are queued. A name that is blank after trimming is not
			// queued, and that fighter's log id stays set.
			if (ch.DoingSkillIdForLog >= 0) {
				string doingSkillName = SkillMaster.GetName(ch.DoingSkillIdForLog).Replace("<BOSS>", string.Empty);
				if (doingSkillName.Trim().Length > 0) {
					ch.DoingSkillIdForLog = -1;
					mSkillLogNamePool.Add(doingSkillName);
					mSkillLogTeamPool.Add(ch.Team);
				}
			}
		}
		// Trace: a show sets the counter to 15, the next 14 calls lower it to 1, and the 15th
		// reaches 0 and may show the next name.
		mSkillLogCounter--;
		if (mSkillLogCounter < 0) {
			mSkillLogCounter = 0;
		}
		if (mSkillLogNamePool.Count <= 0 || mSkillLogCounter > 0) {
			return;
		}
		string name = mSkillLogNamePool[0];
		int team = mSkillLogTeamPool[0];
		mSkillLogNamePool.RemoveAt(0);
		mSkillLogTeamPool.RemoveAt(0);
		SkillLogWindow.SetActive(true);
		// Team-0 names play the right-side clip; any other team uses the left-side clip.
		if (team == 0) {
			SkillLogWindow.animation.Stop();
			SkillLogWindow.animation.Play("13_02_01_skill_r");
		} else {
			SkillLogWindow.animation.Stop();
			SkillLogWindow.animation.Play("13_02_01_skill_l");
		}
		TextMesh text_comp = SkillLogText.GetComponent<TextMesh>();
		text_comp.text = name;
		mSkillLogCounter = SKILL_LOG_INTERVAL;
	}

	/// <summary>
	/// Picks a target x for the game camera and eases the camera toward it. The target is the
	/// middle of the counted fighters, shifted to frame a skill user or kept within reach of
	/// mCameraTarget. A mouse or touch drag overrides it, and stage bounds clamp the result.
	/// </summary>
	private void CalcCamearaPos() {
		// Advances to the first team-0 fighter with HP from the current index. If none remains,
		// the index stays and the camera follows that fighter.
		for (int t = mCameraTarget; t < Team1Num; t++) {
			TChara c = header.Chara[t];
			if (c.Hp > 0) {
				mCameraTarget = t;
				break;
			}
		}
		TChara ch = header.Chara[mCameraTarget];
		float char_x = ch.GObj.transform.position.x;
		float calc_x = 0.0f;
		float lx_min = 0.0f;
		float lx_max = 0.0f;
		float lx_new = 0.0f;
		bool[] t_exist = new bool[2];
		int exist_count = 0;
		t_exist[0] = t_exist[1] = false;
		for (int i = 0; i < CharaNum; i++) {
			TChara t_ch = header.Chara[i];
			// Helpers are left out of the framing during the first 120 loops.
			if (t_ch.IsHelper && mLoopCnt < 120L) {
				continue;
			}
			// A fallen fighter keeps being framed for 31 more frames while its counter goes from 0
			// to 30, so the camera does not jump the instant HP reaches zero.
			if (t_ch.Hp <= 0) {
				if (CameraHp0Prog[i] > CAMERA_HP0_PROG_LIMIT) {
					continue;
				}
				CameraHp0Prog[i]++;
			}
			t_exist[t_ch.Team] = true;
			lx_new = t_ch.GObj.transform.position.x;
			if (exist_count <= 0) {
				lx_min = lx_new;
				lx_max = lx_new;
			}
			else {
				if (lx_new < lx_min) {
					lx_min = lx_new;
				}
				if (lx_new > lx_max) {
					lx_max = lx_new;
				}
			}
			exist_count++;
		}
		// If either team has no counted fighter, the camera keeps its current x instead of using a
		// one-sided midpoint.
		calc_x = (lx_min + lx_max) / 2.0f;
		if (!t_exist[0] || !t_exist[1]) {
			calc_x = GameCamera.transform.position.x;
		}
		// While a watched skill user is alive and in its skill wait, the target x moves onto that
		// fighter, or 85 units past it on its facing side, when the midpoint lies beyond it.
		if (mSkillLogWatchIndex >= 0) {
			TChara s_ch = header.Chara[mSkillLogWatchIndex];
			if (s_ch.Hp > 0 && s_ch.SkillWait > 0 && (!s_ch.IsHelper || (s_ch.IsHelper && mLoopCnt >= 120L))) {
				float sx = s_ch.GObj.transform.position.x;
				if (s_ch.Direction == 1) {
					if (sx < calc_x) {
						calc_x = sx;
					}
					else {
						calc_x = sx - 85f;
					}
				}
				else if (sx > calc_x) {
					calc_x = sx;
				}
				else {
					calc_x = sx + 85f;
				}
			}
		}
		else if (char_x - calc_x > CAMERA_LIMIT_X) {
			// Keeps mCameraTarget within 170 units of the camera target. A fighter at x 400 with a
			// midpoint of 100 moves the target to 230.
			calc_x = char_x - CAMERA_LIMIT_X;
		}
		else if (char_x - calc_x < -CAMERA_LIMIT_X) {
			calc_x = char_x + CAMERA_LIMIT_X;
		}
		// On the first pressed frame, or the first after a finished drag, this only records the
		// start positions and returns without moving the camera.
		if (Input.GetMouseButton(0)) {
			if (!mIsCameraSwipeMode || mIsCameraTouchReset) {
				mIsCameraSwipeMode = true;
				mIsCameraTouchReset = false;
				mCamearaPosX0 = GameCamera.transform.position.x;
				mCamearaPosX = mCamearaPosX0;
				mCameraTouchPosX0 = Input.mousePosition.x;
				mCameraSwipeTerm = 0.0f;
				return;
			}
			// Drag length grows by 2 per held frame plus the size of the offset, so a long hold
			// still counts as a drag.
			mCameraSwipeTerm += 2;
			// Screen-width-relative drag. On an 800-pixel-wide screen, moving 200 pixels left
			// gives an offset of 100, and the target becomes the start x minus 100.
			float off_x = (mCameraTouchPosX0 - Input.mousePosition.x) / Screen.width * 400f;			
			if (off_x == 0f) {
				return;
			}
			mCameraSwipeTerm += Mathf.Abs(off_x);
			mCamearaPosX = mCamearaPosX0 - off_x;
			calc_x = mCamearaPosX;
		} else if (mIsCameraSwipeMode) {
			// On release, a drag longer than CAMERA_SWIPE_OFF_TERM keeps the dragged position, and
			// the next press starts a new drag. A shorter touch leaves swipe mode and holds the
			// camera where it is.
			if (mCameraSwipeTerm > CAMERA_SWIPE_OFF_TERM) {
				mIsCameraTouchReset = true;
				calc_x = mCamearaPosX;
			} else {
				mIsCameraSwipeMode = false;
				calc_x = GameCamera.transform.position.x;
			}
		}
		// A dragged camera cannot leave the span between the leftmost and rightmost counted
		// fighters.
		if (mIsCameraSwipeMode) {
			if (calc_x < lx_min) {
				calc_x = lx_min;
			}
			if (calc_x > lx_max) {
				calc_x = lx_max;
			}
		}
		// Outside swipe mode the camera moves a tenth of the way toward the target, and only when
		// more than 5 units away. While dragging it moves half the gap each frame.
		if (!mIsCameraSwipeMode) {
			if (calc_x - GameCamera.transform.position.x > 5f || calc_x - GameCamera.transform.position.x < -5f) {
				GameCamera.transform.SetPositionX((GameCamera.transform.position.x * 9f + calc_x) / 10f);
			}
		} else {
			GameCamera.transform.SetPositionX((GameCamera.transform.position.x + calc_x) / 2f);
		}
		// Backgrounds 4-7 bound the camera at plus or minus (120 - bg_off). At 1920x1080 the
		// aspect ratio divided by 1.5 is about 1.185, so bg_off is (int)88.9 / 2 = 44 and the
		// bound is 76. Screens narrower than 3:2 give bg_off 0.
		if (BgType >= 4 && BgType <= 7) {
			int bg_off = 0;
			if (Screen.height > 1) {
				float cam_rate = (float)Screen.width / (float)Screen.height / 1.5f;
				bg_off = (int)(480f * cam_rate - 480f) / 2;
				if (bg_off < 0) {
					bg_off = 0;
				}
			}
			if (GameCamera.transform.position.x > 120 - bg_off) {
				GameCamera.transform.SetPositionX(120 - bg_off);
				return;
			} else if (GameCamera.transform.position.x < -120 + bg_off) {
				GameCamera.transform.SetPositionX(-120 + bg_off);
				return;
			}
		} else if (GameCamera.transform.position.x > 10000f) {
			GameCamera.transform.SetPositionX(10000f);
			return;
		} else if (GameCamera.transform.position.x < -10000f) {
			GameCamera.transform.SetPositionX(-10000f);
			return;
		}
	}

	/// <summary>
	/// Creates the two facing models for one slot and wires their PartsController components. Body
	/// type 0 instantiates the inspector prefabs at once; types 1-4 load local asset bundles whose
	/// callbacks assign GObjCtrl. The wait on AssetBundleManager.WaitRoutine must finish before the
	/// components are read.
	/// </summary>
	private IEnumerator _CreatePrefabSetting(int index, AddArrayCategory add_cate) {
		TChara ch = header.Chara[index];
		GameObject Instance_L = null;
		GameObject Instance_R = null;
		switch (ch.CharaType) {
		case 0:
			Instance_L = Instantiate(CharacterObject) as GameObject;
			Instance_L.name = "Enemy" + index;
			Instance_R = Instantiate(CharacterObjectR) as GameObject;
			Instance_R.name = "EnemyR" + index;
			ch.GObjCtrl[0] = Instance_L;
			ch.GObjCtrl[1] = Instance_R;
			// Regular fighters with gender 2 get head and hair hidden on both facings.
			if (BattleData.GenderTypeBridge[index] == 2 && index < CharaNum) {
				Instance_L.transform.Find("pc/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head/7.head").gameObject.SetActive(false);
				Instance_L.transform.Find("pc/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head/5.hair").gameObject.SetActive(false);
				Instance_R.transform.Find("pc 1/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head/7.head").gameObject.SetActive(false);
				Instance_R.transform.Find("pc 1/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Head/5.hair").gameObject.SetActive(false);
			}
			break;
		case 1:
			// The callbacks write into the shared TChara captured by the lambdas, so GObjCtrl is
			// filled only once the loads complete.
			AssetBundleManager.LoadLocalAsset("Resources/Objects/Boss/Prefabs/PrefabTypeB0", false, delegate(UnityEngine.Object asset, string url) {
				ch.GObjCtrl[0] = Instantiate(asset) as GameObject;
				ch.GObjCtrl[0].name = "BossTypeBObject" + index;
			});
			AssetBundleManager.LoadLocalAsset("Resources/Objects/Boss/Prefabs/PrefabTypeB1", false, delegate(UnityEngine.Object asset, string url) {
				ch.GObjCtrl[1] = Instantiate(asset) as GameObject;
				ch.GObjCtrl[1].name = "BossTypeBObjectR" + index;
			});
			break;
		case 2:
			AssetBundleManager.LoadLocalAsset("Resources/Objects/Boss/Prefabs/PrefabTypeC0", false, delegate(UnityEngine.Object asset, string url) {
				ch.GObjCtrl[0] = Instantiate(asset) as GameObject;
				ch.GObjCtrl[0].name = "BossTypeCObject" + index;
			});
			AssetBundleManager.LoadLocalAsset("Resources/Objects/Boss/Prefabs/PrefabTypeC1", false, delegate(UnityEngine.Object asset, string url) {
				ch.GObjCtrl[1] = Instantiate(asset) as GameObject;
				ch.GObjCtrl[1].name = "BossTypeCObjectR" + index;
			});
			break;
		case 3:
			AssetBundleManager.LoadLocalAsset("Resources/Objects/Boss/Prefabs/PrefabTypeD0", false, delegate(UnityEngine.Object asset, string url) {
				ch.GObjCtrl[0] = Instantiate(asset) as GameObject;
				ch.GObjCtrl[0].name = "BossTypeDObject" + index;
			});
			AssetBundleManager.LoadLocalAsset("Resources/Objects/Boss/Prefabs/PrefabTypeD1", false, delegate(UnityEngine.Object asset, string url) {
				ch.GObjCtrl[1] = Instantiate(asset) as GameObject;
				ch.GObjCtrl[1].name = "BossTypeDObjectR" + index;
			});
			break;
		case 4:
			AssetBundleManager.LoadLocalAsset("Resources/Objects/Boss/Prefabs/PrefabTypeE0", false, delegate(UnityEngine.Object asset, string url) {
				ch.GObjCtrl[0] = Instantiate(asset) as GameObject;
				ch.GObjCtrl[0].name = "BossTypeEObject" + index;
			});
			AssetBundleManager.LoadLocalAsset("Resources/Objects/Boss/Prefabs/PrefabTypeE1", false, delegate(UnityEngine.Object asset, string url) {
				ch.GObjCtrl[1] = Instantiate(asset) as GameObject;
				ch.GObjCtrl[1].name = "BossTypeEObjectR" + index;
			});
			break;
		}
		// Summon builds record Instance_L and Instance_R in SummonObjects, which BattleFinish2
		// destroys.
		if (add_cate != 0 && add_cate == AddArrayCategory.ADD_SUMMON) {
			if (SummonObjects == null) {
				SummonObjects = new ArrayList();
			}
			SummonObjects.Add(Instance_L);
			SummonObjects.Add(Instance_R);
		}
		yield return StartCoroutine(AssetBundleManager.WaitRoutine());
		ch.PartsCtrl[0] = ch.GObjCtrl[0].GetComponent<PartsController>();
		ch.PartsCtrl[0].CharacterIndex = index;
		ch.PartsCtrl[0].CharacterType = ch.CharaType;
		ch.PartsCtrl[1] = ch.GObjCtrl[1].GetComponent<PartsController>();
		ch.PartsCtrl[1].CharacterIndex = index;
		ch.PartsCtrl[1].CharacterType = ch.CharaType;
		// Index 1 is the mirrored variant; DirectionFlip shows it for direction 1.
		ch.PartsCtrl[1].CharacterReverse = true;
		// Gauge style follows the team: 0 for team 0 and 1 otherwise. Init later sets summons to
		// -1.
		if (ch.Team == 0) {
			ch.PartsCtrl[0].GaugeType = 0;
			ch.PartsCtrl[1].GaugeType = 0;
		} else {
			ch.PartsCtrl[0].GaugeType = 1;
			ch.PartsCtrl[1].GaugeType = 1;
		}
	}

	/// <summary>
	/// Copies the 6 x 3 skill id, level and rate tables for one slot from CardMaster into the
	/// fighter and sets each use count from SkillMaster.GetUseNum.
	/// </summary>
	public void setCharacterSkill(int index) {
		TChara ch = header.Chara[index];
		int[,] skillId = CardMaster.GetCharaSkillId(index);
		int[,] skillLvl = CardMaster.GetCharaSkillLevel(index);
		int[,] skillRate = CardMaster.GetCharaSkillRate(index);
		// In debug builds any debug override of zero or more replaces the id and forces level 1
		// and rate 90. sDebugSkillId has 20 fighter rows, so index must stay below 20 there.
		if (Const.IsDebugBuild()) {
			for (int i = 0; i < 6; i++) {
				for (int j = 0; j < 3; j++) {
					if (sDebugSkillId[index, i, j] >= 0) {
						skillId[i, j] = sDebugSkillId[index, i, j];
						skillLvl[i, j] = 1;
						skillRate[i, j] = 90;
					}
				}
			}
		}
		for (int k = 0; k < 6; k++) {
			for (int j = 0; j < 3; j++) {
				ch.SkillId[k, j] = skillId[k, j];
				ch.SkillLevel[k, j] = skillLvl[k, j];
				ch.SkillRate[k, j] = skillRate[k, j];
				ch.SkillNum[k, j] = SkillMaster.GetUseNum(skillId[k, j]);
			}
		}
	}

	/// <summary>
	/// Resets every buff, resistance and option multiplier to its neutral value: 1 for multipliers
	/// and 0 for timers and flat bonuses. Called per fighter before passive skills apply.
	/// </summary>
	public void InitSkillParameter(int index) {
		TChara ch = header.Chara[index];
		ch.SupportHpMaxUp = 1.0f;
		ch.SupportHeal = 0.0f;
		ch.SupportHealTimer = 0;
		ch.SupportPhyAtk = 1.0f;
		ch.SupportPhyAtkTimer = 0;
		ch.SupportMagAtk = 1.0f;
		ch.SupportMagAtkTimer = 0;
		ch.SupportPhyDef = 1.0f;
		ch.SupportPhyDefTimer = 0;
		ch.SupportMagDef = 1.0f;
		ch.SupportMagDefTimer = 0;
		ch.SupportSpeed = 1.0f;
		ch.SupportSpeedTimer = 0;
		ch.SupportAilment = 0;
		ch.SupportAilmentTimer = 0;
		ch.SupportCritical = 1.0f;
		ch.SupportCriticalTimer = 0;
		for (int i = 0; i < 11; i++) {
			ch.SupportElementAtk[i] = 1.0f;
			ch.SupportElementDef[i] = 1.0f;
			ch.SupportElementDefActive[i] = -1.0f;
			ch.SupportElementDefActiveTime[i] = 0;
		}
		for (int j = 0; j < 11; j++) {
			ch.OptElmAtkUp[j] = 1.0f;
			ch.OptElmDefUp[j] = 1.0f;
		}
		ch.OptPhyAtkUp = 1.0f;
		ch.OptPhyDefUp = 1.0f;
		ch.OptMagAtkUp = 1.0f;
		ch.OptMagDefUp = 1.0f;
		ch.SupportResistPoison = 1.0f;
		ch.SupportResistParalysis = 1.0f;
		ch.SupportResistConfusion = 1.0f;
		ch.SupportResistParalysisPoison = 1.0f;
		ch.SupportResistSkill = 1.0f;
		ch.SupportResistCritical = 1.0f;
		ch.SupportResistAttack = 1.0f;
		ch.SupportResistMove = 1.0f;
		// Non-zero body types get status resistances of 0. The hit checks apply an ailment only
		// when the matching resistance is above 0, so these fighters never receive poison,
		// paralysis or confusion.
		if (BattleData.CharaTypeBridge[index] != 0) {
			ch.SupportResistPoison = 0f;
			ch.SupportResistParalysis = 0f;
			ch.SupportResistConfusion = 0f;
			ch.SupportResistSkill = 0f;
			ch.SupportResistCritical = 0f;
			ch.SupportResistParalysisPoison = 0f;
		}
		ch.SupportSkillRun = 1;
		ch.SupportSuperArmor = 0;
		ch.SuperArmorInvincibleTerm = 0;
		ch.SuperArmorInvincibleCnt = 0;
		ch.SupportAddEvasion = 0;
		ch.SupportAddDefense = 0;
		// With SupportCriticalDamage at 2, a critical hit from CriticalValue multiplies damage by
		// 2 unless a buff raises it.
		ch.SupportCriticalDamage = 2;
		for (int k = 0; k < ch.SupportTypeKiller.Length; k++) {
			ch.SupportTypeKiller[k] = 0f;
		}
		ch.RapidFireSkillCount = 0;
		for (int l = 0; l < 5; l++) {
			ch.SupportResistParaDown[l] = 1f;
			if (BattleData.CharaTypeBridge[index] != 0) {
				ch.SupportResistParaDown[l] = 0f;
			}
		}
		ch.SupportResizeValue = 1f;
		ch.SupportResizeTime = 0f;
		ch.SupportAlwaysSpeed = 1f;
		ch.SupportAlwaysPhyAtk = 1f;
		ch.SupportAlwaysMagAtk = 1f;
		ch.SupportAlwaysPhyDef = 1f;
		ch.SupportAlwaysMagDef = 1f;
		for (int v = 0; v < ch.SupportWeaponDef.Length; v++) {
			ch.SupportWeaponDef[v] = 1f;
		}
	}

	/// <summary>
	/// Heals each living team-0 fighter by 2000, capped at MaxHp, and plays the heal effect and
	/// sound once per fighter healed.
	/// </summary>
	public void UsePotion() {
		int k = 0;
		while (k < Team1Num) {
			TChara ch = header.Chara[k];
			if (ch.Hp > 0) {
				ch.Hp += 2000f;
				if (ch.Hp > ch.MaxHp) {
					ch.Hp = ch.MaxHp;
				}
				ch.CurPartsCtrl.SetEffect(7, 107, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 90, 1, 0, -1, 0, 0, 0, 107, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				ch.CurPartsCtrl.Heal(2000f);
				mSe.Play(68);
			}
			k++;
		}
	}

	/// <summary>
	/// One logic frame. Returns -1 while the battle continues. Once one team is gone and the finish
	/// countdown has run out, it returns 1 if team 1 still has someone present and 0 otherwise.
	/// </summary>
	public int BattleLoop() {
		bool flag;

		// Debug logic rate: 15 loops counted over 0.5 seconds give 30 loops per second.
		if (Const.IsDebugBuild()) {
			DebugFpsCnt++;
			float elapsed = Time.realtimeSinceStartup - DebugFpsPoolTime;
			if (elapsed >= DEBUG_LOGIC_FPS_INTERVAL) {
				DebugFps = DebugFpsCnt / elapsed;
				DebugFpsPoolTime = Time.realtimeSinceStartup;
				DebugFpsCnt = 0;
			}
		}
		
		// A paused debug battle returns before mLoopCnt or any timer advances.
		if (sDbgPause) {
			return -1;
		}
	
		mLoopCnt++;
		for (int j = 0; j < CharaNum + SummonNum; j++) {
			TChara ch = header.Chara[j];
			if (Const.IsDebugBuild())
			{
				if (sDbgSkillMax) {
					for (int i = 0; i < 6; i++) {
						for (int k = 0; k < 3; k++) {
							ch.SkillNum[i, k] = 99;
						}
					}
				}
			}
			// Summons at life step 0, 1 or 4 are skipped entirely.
			if (ch.IsSummon && (ch.SummonLifeStep <= 1 || ch.SummonLifeStep == 4)) {
				continue;
			}
			float ani_speed = 1.0f;
			// mFreezeFrame is set to 25 inside this loop and lowered once after it. Fighters after
			// the skill user in that first frame still move, and from the next frame, at 24,
			// everyone but the user freezes until it reaches 0.
			if (j != header.EffectSkillCharaIndex && mFreezeFrame > 0 && mFreezeFrame < FREEZE_INTERVAL) {
				ani_speed = 0f;
			}
			// Animation speeds are rewritten only when the frozen state changes, not every frame.
			if (ch.PoolAnimSpeed != ani_speed) {
				ch.PoolAnimSpeed = ani_speed;
				for (int m = 0; m < 2; m++) {
					foreach (AnimationState state in ch.PartsCtrl[m].pc.animation) {
						state.speed = ani_speed;
					}
				}
			}
			// A frozen fighter skips all counters and actions this frame, so its timers pause too.
			if (ch.PoolAnimSpeed <= 0f) {
				continue;
			}
			// Motion, skill wait, attack cooldown and invincibility counters each drop by one and
			// never go below 0.
			ch.MotionFrame--;
			if (ch.MotionFrame < 0) {
				ch.MotionFrame = 0;
			}
			ch.SkillWait--;
			if (ch.SkillWait < 0) {
				ch.SkillWait = 0;
			}
			ch.AttackInterval--;
			if (ch.AttackInterval < 0) {
				ch.AttackInterval = 0;
			}
			ch.SuperArmorInvincibleCnt--;
			if (ch.SuperArmorInvincibleCnt < 0) {
				ch.SuperArmorInvincibleCnt = 0;
			}
			int status = ch.ActionStatus;
			// A fighter at a larger PosX than its target faces direction 0, otherwise direction 1.
			// A turn while SkillWait is 0 costs 7 frames of skill wait. Fighters in statuses 7,
			// 44, 5 and 6 do not turn.
			if (ch.Hp > 0f && ch.MotionFrame <= 0) {
				if (status != 7 && status != 44 && status != 5 && status != 6) {
					TChara tch = header.Chara[ch.Target];
					if (ch.PosX > tch.PosX) {
						if (ch.Direction != 0) {
							if (ch.SkillWait <= 0) {
								ch.SkillWait += 7;
							}
							ch.Direction = 0;
						}
					} else if (ch.Direction != 1) {
						if (ch.SkillWait <= 0) {
							ch.SkillWait += 7;
						}
						ch.Direction = 1;
					}
				}
				// While a skill wait runs and the fighter is not idle, the motion of action 0 is
				// played on both facings.
				if (ch.SkillWait > 0 & ch.ActionStatus != 0) {
					int id3 = ((int[])BattleData.ActionData[0])[0];
					ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[id3])[0], (string)((object[])BattleData.MotionData[id3])[1]);
					ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[id3])[0], (string)((object[])BattleData.MotionData[id3])[1]);
				}
				// Outside these movement, step, idle and recovery statuses, the queued attack type
				// is dropped once the motion ends.
				if (status != 1 && status != 28 && status != 2 && status != 0 && status != 5 && status != 6 && status != 44 && status != 22 && status != 24) {
					ch.AttackType = 0;
				}
			}
			// Runs every frame so the visible model always matches the current facing.
			DirectionFlip(j, ch.Direction);
			if (ch.Hp > 0f) {
				Vector3 tform = AdjustPos(ch.PosX, ch.PosY, ch.PosZ, j);
				// Only living fighters are positioned. Non-summon fighters with a non-zero body
				// type are drawn 100 units further back on z.
				if (!ch.IsSummon && BattleData.CharaTypeBridge[j] != 0) {
					tform.z -= 100f;
				}
				ch.GObj.transform.position = tform;
			}
			// Summons act only at life steps 2 and 3.
			if (ch.IsSummon && ch.SummonLifeStep != 2 && ch.SummonLifeStep != 3) {
				continue;
			}
			SetAction(j);
			// Statuses with no case here, such as 26 and 27 set by FacialWin and FacialLose, run
			// no action method.
			switch (ch.ActionStatus) {
			case 0:
				ActionIdle(j);
				break;
			case 1:
			case 2:
			case 28:
			case 31:
			case 35:
			case 38:
				ActionMove(j);
				break;
			case 23:
			case 24:
				ActionStep(j);
				break;
			case 8:
				ActionSpell(j);
				break;
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 29:
			case 30:
			case 36:
				ActionAttack(j);
				break;
			case 42:
				ActionSkill(j);
				break;
			case 32:
			case 33:
			case 34:
			case 37:
			case 39:
			case 40:
			case 41:
				ActionBossSkill(j);
				break;
			case 3:
			case 4:
				ActionDamage(j);
				break;
			case 5:
				ActionDown(j);
				break;
			case 44:
				ActionStagger(j);
				break;
			case 6:
				ActionRise(j);
				break;
			case 22:
				ActionEvasion(j);
				break;
			case 21:
				ActionGuard(j);
				break;
			case 7:
				ActionDead(j);
				break;
			case 25:
				ActionClash(j);
				break;
			}
			// Gauges use the MaxHp snapshot taken at the end of Init, so later MaxHp changes do
			// not rescale them.
			ch.PartsCtrl[0].HpGauge = ch.Hp / ch.MaxHp0;
			ch.PartsCtrl[1].HpGauge = ch.Hp / ch.MaxHp0;
		}
		// Lowered once per frame, after every fighter has been updated.
		mFreezeFrame--;
		if (mFreezeFrame <= 0) {
			mFreezeFrame = 0;
		}
		// Turns the skill lighting off when no skill user is set, then advances all skill effects.
		PerformBlackLight();
		skill.SkillEffectLoopAll();
		for (int j = 0; j < CharaNum + SummonNum; j++) {
			TChara ch = header.Chara[j];
			// Reads as (alive and regular) or summon, so summons get these ticks even at zero HP.
			if (ch.Hp > 0f && j < CharaNum || ch.IsSummon) {
				// Per-frame regeneration: SupportHeal 0.01 on MaxHp 10000 adds 100 HP each frame
				// until the heal timer runs out.
				ch.Hp += (int)(ch.MaxHp * ch.SupportHeal);
				if (ch.Hp > ch.MaxHp) {
					ch.Hp = ch.MaxHp;
				}
				// When the heal timer reaches 0, regeneration stops and the buff effect in slot 7
				// is removed.
				if (ch.SupportHealTimer > 0) {
					if (ch.SupportHealTimer > 0) {
						ch.SupportHealTimer--;
					}
					if (ch.SupportHealTimer == 0) {
						ch.SupportHeal = 0f;
						ch.PartsCtrl[0].DestroyEffect(7);
						ch.PartsCtrl[1].DestroyEffect(7);
					}
				}
				// Protection timers count down by one per frame through the skill data store. The
				// numbers passed along with the keys are forwarded to setEtcSkilldata unchanged.
				if (skill.getEtcSkilldata(j, "Protection-Physics-Time") > 0f) {
					if (skill.getEtcSkilldata(j, "Protection-Physics-Time") > 0f) {
						skill.setEtcSkilldata(j, 268, "Protection-Physics-Time", skill.getEtcSkilldata(j, "Protection-Physics-Time") - 1f, false);
					}
					if (skill.getEtcSkilldata(j, "Protection-Physics-Time") == 0f) {
						skill.setEtcSkilldata(j, 268, "Protection-Physics-Time", 0f, false);
					}
				}
				if (skill.getEtcSkilldata(j, "Protection-Magic-Time") > 0f) {
					if (skill.getEtcSkilldata(j, "Protection-Magic-Time") > 0f) {
						skill.setEtcSkilldata(j, 269, "Protection-Magic-Time", skill.getEtcSkilldata(j, "Protection-Magic-Time") - 1f, false);
					}
					if (skill.getEtcSkilldata(j, "Protection-Magic-Time") == 0f) {
						skill.setEtcSkilldata(j, 269, "Protection-Magic-Time", 0f, false);
					}
				}
				// The per-element protection keys use ids 335, 337, 339 and so on, one every two,
				// in SKILL_ELEMENT_STRING order.
				for (int k = 0; k < SkillMaster.SKILL_ELEMENT_STRING.Length; k++) {
					string elm_key = "Protection-" + SkillMaster.SKILL_ELEMENT_STRING[k] + "-Time";
					if (skill.getEtcSkilldata(j, elm_key) > 0f) {
						if (skill.getEtcSkilldata(j, elm_key) > 0f) {
							skill.setEtcSkilldata(j, 335 + k * 2, elm_key, skill.getEtcSkilldata(j, elm_key) - 1f, false);
						}
						if (skill.getEtcSkilldata(j, elm_key) == 0f) {
							skill.setEtcSkilldata(j, 335 + k * 2, elm_key, 0f, false);
						}
					}
				}
				// The ailment timer counts down and is capped at 300: a timer set to 450 becomes
				// 300 on its first tick.
				ch.SupportAilmentTimer--;
				if (ch.SupportAilmentTimer > 300) {
					ch.SupportAilmentTimer = 300;
				}
				if (ch.SupportAilmentTimer <= 0) {
					ch.SupportAilmentTimer = 0;
					// When an ailment ends its effect is removed. Ending ailment 4 also picks a
					// fresh target, since that state had pointed the fighter at its own side.
					if (ch.SupportAilment != 0) {
						flag = false;
						if (ch.SupportAilment == 4) {
							flag = true;
						}
						ch.SupportAilment = 0;
						ch.PartsCtrl[0].DestroyEffect(7);
						ch.PartsCtrl[1].DestroyEffect(7);
						if (flag) {
							ChangeTarget(j);
							ChangeTargetConcentrated(j);
						}
					}
				}
				// Ailments 1 and 9 drain 0.1% of MaxHp per frame from regular fighters; MaxHp
				// 10000 loses 10 HP a frame. Summons are not drained here.
				if (ch.SupportAilment == 1) {
					if (j < CharaNum) {
						ch.Hp -= ch.MaxHp * 0.001f;
					}
					if (ch.Hp <= 0f) {
						// The death status resets MotionFrame. If the fallen fighter is the
						// current skill user, its old MotionFrame is restored so ActionDead can
						// keep running the skill to its trigger frame.
						int t_num = ch.MotionFrame;
						ChangeStatus(j, 7);
						if (header.EffectSkillCharaIndex == j) {
							ch.MotionFrame = t_num;
						}
					}
				}
				if (ch.SupportAilment == 9) {
					if (j < CharaNum) {
						ch.Hp -= ch.MaxHp * 0.001f;
					}
					if (ch.Hp <= 0f) {
						int t_num = ch.MotionFrame;
						ChangeStatus(j, 7);
						if (header.EffectSkillCharaIndex == j) {
							ch.MotionFrame = t_num;
						}
					}
				}
				// A speed timer of 9999 never counts down. On expiry speed returns to
				// SupportAlwaysSpeed rather than 1, so permanent speed passives survive.
				if (ch.SupportSpeedTimer > 0 && ch.SupportSpeedTimer != 9999) {
					ch.SupportSpeedTimer--;
					if (ch.SupportSpeedTimer <= 0) {
						ch.SupportSpeed = ch.SupportAlwaysSpeed;
						ch.SupportSpeedTimer = 0;
						ch.CurPartsCtrl.DestroyEffect(7);
					}
				}
				// Attack and defense buffs return to 1 when their timers expire.
				if (ch.SupportPhyAtkTimer > 0) {
					ch.SupportPhyAtkTimer--;
					if (ch.SupportPhyAtkTimer <= 0) {
						ch.SupportPhyAtk = 1f;
						ch.SupportPhyAtkTimer = 0;
						ch.CurPartsCtrl.DestroyEffect(7);
					}
				}
				if (ch.SupportMagAtkTimer > 0) {
					ch.SupportMagAtkTimer--;
					if (ch.SupportMagAtkTimer <= 0) {
						ch.SupportMagAtk = 1f;
						ch.SupportMagAtkTimer = 0;
						ch.CurPartsCtrl.DestroyEffect(7);
					}
				}
				if (ch.SupportPhyDefTimer > 0) {
					ch.SupportPhyDefTimer--;
					if (ch.SupportPhyDefTimer <= 0) {
						ch.SupportPhyDef = 1f;
						ch.SupportPhyDefTimer = 0;
						ch.CurPartsCtrl.DestroyEffect(7);
					}
				}
				if (ch.SupportMagDefTimer > 0) {
					ch.SupportMagDefTimer--;
					if (ch.SupportMagDefTimer <= 0) {
						ch.SupportMagDef = 1f;
						ch.SupportMagDefTimer = 0;
						ch.CurPartsCtrl.DestroyEffect(7);
					}
				}
				// Each of the 11 active element defense slots returns to -1, meaning unset in
				// Damage, when its timer reaches 0.
				for (int k = 0; k < 11; k++) {
					if (ch.SupportElementDefActiveTime[k] > 0) {
						ch.SupportElementDefActiveTime[k]--;
						if (ch.SupportElementDefActiveTime[k] == 0) {
							ch.SupportElementDefActive[k] = -1f;
							ch.SupportElementDefActiveTime[k] = 0;
							ch.CurPartsCtrl.DestroyEffect(7);
						}
					}
				}
				// When enlargement ends, the fighter is rescaled to its bridged scale and a
				// one-off effect is spawned above it and deleted after 100 frames.
				if (ch.SupportResizeTime > 0f) {
					ch.SupportResizeTime--;
					if (ch.SupportResizeTime <= 0f) {
						ch.SupportResizeTime = 0f;
						ch.SupportResizeValue = 1f;
						GameObject charaObj = ch.GObj;
						GameObject explosion = Instantiate(Effect.EffectSource[80], new Vector3(charaObj.transform.position.x, charaObj.transform.position.y + 50f, charaObj.transform.position.z + 150f), Quaternion.identity) as GameObject;
						AutoDeleteGameObject deleteScript = explosion.GetComponent<AutoDeleteGameObject>();
						if (deleteScript == null) {
							deleteScript = explosion.AddComponent<AutoDeleteGameObject>();
						}
						deleteScript.setDeleteFrame(100);
						int type = BattleData.CharaTypeBridge[j];
						float scl = BattleData.CharaScaleBridge[j];
						float def_scl = BattleData.CHARA_DEFAULT_SCALE[type];
						for (int m = 0; m < 2; m++) {
							GameObject partsObj = ch.GObjCtrl[m];
							ch.PartsCtrl[m].ScaleBattle(scl, def_scl, true);
						}
					}
				}
			}
		}
		// The skill log and camera are updated after all fighters have moved this frame.
		PerformSkillLog();
		CalcCamearaPos();
		// A regular fighter with HP, or one whose motion is still playing, keeps its team present,
		// so a final animation finishes before the result is decided.
		bool[] t_exist = new bool[2];
		t_exist[0] = false;
		t_exist[1] = false;
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			if (ch.Hp > 0f || ch.MotionFrame > 0) {
				t_exist[ch.Team] = true;
			}
		}
		// While both teams are present the countdown is re-armed to 4. After a side disappears, it
		// returns -1 for 4 frames (counter 3, 2, 1, 0) and gives the result on the fifth.
		if (t_exist[0] && t_exist[1]) {
			mCountDownBattleFinish = 4;
			return -1;
		}
		// Living fighters keep updating their facial animation during the finish countdown.
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			if (ch.Hp > 0f) {
				ch.PartsCtrl[0].FacialStep();
				ch.PartsCtrl[1].FacialStep();
			}
		}
		mCountDownBattleFinish--;
		if (mCountDownBattleFinish >= 0) {
			return -1;
		}
		// If both teams are gone at the same time, the result is 0.
		if (t_exist[1]) {
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Each fighter has a model per facing. Direction 0 shows GObjCtrl[0] and direction 1 shows
	/// GObjCtrl[1], the hidden one is parked at y -1000, and CurPartsCtrl follows the shown one.
	/// Other values change nothing.
	/// </summary>
	public void DirectionFlip(int index, int direction) {
		TChara ch = header.Chara[index];
		if (direction == 0) {
			ch.GObj = ch.GObjCtrl[0];
			ch.GObjCtrl[1].transform.SetPositionY(-1000f);
			ch.CurPartsCtrl = ch.PartsCtrl[0];
		} else if (direction == 1) {
			ch.GObj = ch.GObjCtrl[1];
			ch.GObjCtrl[0].transform.SetPositionY(-1000f);
			ch.CurPartsCtrl = ch.PartsCtrl[1];
		}
	}

	/// <summary>
	/// Decides what a fighter does once its current motion allows. In order it handles the opening
	/// skill, self-destruct steps, death, retargeting, summon expiry, disabling ailments, a new
	/// attack or skill choice, and then a distance-based choice between approaching, waiting,
	/// attacking and stepping for each body type.
	/// </summary>
	private void SetAction(int index) {
		TChara ch = header.Chara[index];
		// The opening skill check runs once per battle per fighter; Init clears the flag.
		if (!ch.IsOpeningSkill) {
			ch.IsOpeningSkill = true;
			if (skill.StartSkillCheck(index)) {
				if (ch.CharaType == 0) {
					ch.ActionStatus = 42;
					ch.AttackType = 42;
				}
				ChangeStatus(index, ch.AttackType);
				ch.MotionFrame = GetMotionFrame(((int[])BattleData.ActionData[ch.AttackType])[0]);
				ch.CanEvasion = false;
				return;
			}
		}
		// MeganteStep 1 suspends all decisions. Step 2 sets HP to 0 so the death branch follows at
		// once.
		if (ch.MeganteStep == 1) {
			return;
		}
		if (ch.MeganteStep == 2) {
			ch.Hp = 0f;
		}
		if (ch.Hp <= 0f) {
			ChangeStatus(index, 7);
			return;
		}
		// A fallen, missing or self target is replaced. With no valid target the fighter goes idle
		// this frame.
		TChara tch = header.Chara[ch.Target];
		if (tch.Hp <= 0f || ch.Target < 0 || ch.Target == index) {
			if (!ChangeTarget(index)) {
				ChangeStatus(index, 0);
				return;
			}
		}
		// Concentrated AI keeps allies on a shared target, except while the fighter is in ailment
		// 4.
		if (ch.SupportAilment != 4) {
			ChangeTargetConcentrated(index);
		}
		int temp_num;
		// An active summon's remaining time runs down. Once its hide skill is set, it departs at
		// the first frame it is idle or moving.
		if (ch.IsSummon && ch.SummonLifeStep == 2) {
			ch.SummonRemainTimer--;
			if (ch.SummonRemainTimer <= 0 && ch.SummonHideSkillId >= 0 && ch.SummonHideEffectId >= 0) {
				ch.SummonRemainTimer = 0;
				temp_num = ch.ActionStatus;
				switch (temp_num) {
				case 28:
				case 31:
				case 35:
				case 38:
				case 0:
				case 1:
				case 2:
					SummonDead(index);
					break;
				}
			}
		}
		// Ailments 3 and 9 force the idle status every frame, so the fighter neither moves nor
		// attacks.
		if (ch.SupportAilment == 3 || ch.SupportAilment == 9) {
			ChangeStatus(index, 0);
			return;
		}
		// No new decision until the current motion has finished.
		if (ch.MotionFrame > 0) {
			return;
		}
		// The camera stops watching the skill user once its skill motion has ended.
		if (mSkillLogWatchIndex == index) {
			mSkillLogWatchIndex = -1;
		}
		// A new attack is chosen only when none is queued and the skill wait has run out.
		if (ch.AttackType == 0) {
			if (ch.SkillWait > 0) {
				return;
			}
			// In ailment 4 the target moves to a random living ally, and a normal attack pattern
			// is chosen against it.
			if (ch.SupportAilment == 4 && ChangeTargetConfusion(index)) {
				int num = CardMaster.GetAttackPattern(index, ch.CharaType, ch.SupportAddPercent);
				ch.AttackType = num;
			} else if (ch.SupportAilment == 7) {
				int num2 = CardMaster.GetAttackPattern(index, ch.CharaType, ch.SupportAddPercent);
				if (skill.getEtcSkilldata(index, "MagicFort") != -1.0f) {
					num2 = 8;
				}
				ch.AttackType = num2;
			} else if (skill.ActiveSkillCheck(index)) {
				header.EffectSkillCharaIndex = index;
				mSkillLogWatchIndex = index;
				if (ch.CharaType != 0) {
					ChangeStatus(index, ch.AttackType);
					ch.MotionFrame = GetMotionFrame(((int[])BattleData.ActionData[ch.AttackType])[0]);
					ch.CanEvasion = false;
					return;
				}
			} else if (ch.CharaType != 2 && ch.CharaType != 4) {
				int temp_at = CardMaster.GetAttackPattern(index, ch.CharaType, ch.SupportAddPercent);
				if (skill.getEtcSkilldata(index, "MagicFort") != -1.0f) {
					temp_at = 8;
				}
				ch.AttackType = temp_at;
			}
		}
		// Reach is the action's distance value, plus the body's hit range scaled by enlargement,
		// plus the weapon range. WeaponRange counts from 1, hence the -1 index.
		int motion_id = ((int[])BattleData.ActionData[ch.AttackType])[0];
		float hit_dst_id = ((int[])BattleData.ActionData[ch.AttackType])[2];
		float hit_ofs_put = BattleData.HIT_RANGE[ch.CharaType] * ch.SupportResizeValue;
		float weapon_len = BattleData.WEAPON_RANGE[ch.WeaponRange - 1];
		float check_len = hit_dst_id + hit_ofs_put + weapon_len;
		tch = header.Chara[ch.Target];
		float diff_x = Mathf.Abs(CalcVectorX(ch, tch));
		// A runner whose equipment move type is 2 steps (status 23) when the target is between 200
		// and 300 units away.
		if (ch.ActionStatus == 2 && CardMaster.EquipMoveType(index) == 2 && diff_x > 200f && diff_x < 300f) {
			ChangeStatus(index, 23);
			ch.CanEvasion = true;
			return;
		}
		switch (ch.CharaType) {
		case 0: {
			int train = -1;
			// For actions with flag 0, backgrounds 4-7 force a move or back step near PosX 450 and
			// 10, depending on facing.
			if (((int[])BattleData.ActionData[ch.AttackType])[3] == 0) {
				if (BgType >= 4 && BgType <= 7) {
					if (ch.PosX > 450f) {
						if (ch.Direction == 0) {
							train = 1;
						} else {
							train = 3;
						}
					} else if (ch.PosX < CAMERA_SWIPE_OFF_TERM) {
						if (ch.Direction == 0) {
							train = 3;
						} else {
							train = 1;
						}
					}
				}
			} else if (IsBossExist && ch.IsBoss == 0) {
				// When a boss is present, regular fighters past PosX 730 or below -270 back off if
				// facing outward, otherwise wait or attack.
				if (ch.PosX > (float)1230 - 500) {
					if (ch.Direction == 1) {
						train = 3;
					} else if (ch.AttackInterval > 0) {
						train = 0;
					} else {
						train = 2;
					}
				} else if (ch.PosX < -270f) {
					if (ch.Direction == 0) {
						train = 3;
					} else if (ch.AttackInterval > 0) {
						train = 0;
					} else {
						train = 2;
					}
				}
			}
			// Distance bands, with reach 100 and revision {10, 30}: beyond 130 approach; from 70
			// to 130 attack, or wait while cooling down; below 70 roll 0-20 of 100 for status 23,
			// else status 24. A queued type 42 always attacks.
			if (train < 0) {
				int[] rivision = BattleData.WeaponRangeRivision[0][ch.WeaponRange];
				if (diff_x > check_len + rivision[1]) {
					train = 1;
				} else if (diff_x >= check_len - rivision[0] - 20f) {
					if (ch.AttackInterval > 0) {
						train = 0;
					} else {
						train = 2;
					}
				} else if (ch.AttackType != 42 && UnityEngine.Random.Range(0, 100) <= 20) {
					train = 4;
				} else {
					train = 3;
				}
				if (ch.AttackType == 42) {
					train = 2;
				}
				// A third back step in a row becomes an attack and resets the count. Any other
				// choice also resets it.
				if (train == 3) {
					int bcnt = 0;
					WorkBackStepCntDic.TryGetValue(index, out bcnt);
					bcnt++;
					WorkBackStepCntDic[index] = bcnt;
					if (bcnt >= 3) {
						train = 2;
						WorkBackStepCntDic[index] = 0;						
					}
				} else {
					WorkBackStepCntDic[index] = 0;
				}
			}
			// Choices: 0 wait idle, 1 walk or run, 2 start the queued attack, 3 status 24, 4
			// status 23. Only the attack clears CanEvasion.
			switch (train) {
			case 0:
				ChangeStatus(index, 0);
				ch.CanEvasion = true;
				break;
			case 1:
				// Equipment move type 1 or more runs (status 2); otherwise the fighter walks
				// (status 1).
				if (CardMaster.EquipMoveType(index) >= 1) {
					ChangeStatus(index, 2);
				} else {
					ChangeStatus(index, 1);
				}
				ch.CanEvasion = true;
				break;
			case 2:
				ChangeStatus(index, ch.AttackType);
				ch.CanEvasion = false;
				break;
			case 3:
				ChangeStatus(index, 24);
				ch.CanEvasion = true;
				break;
			case 4:
				ChangeStatus(index, 23);
				ch.CanEvasion = true;
				break;
			default:
				ChangeStatus(index, 0);
				ch.CanEvasion = true;
				break;
			}
			break;
		}
		// Body types 1 and 3 approach with their own move status when more than reach + 10 away.
		// Otherwise they attack off cooldown or idle, and never evade.
		case 1:
			if (diff_x > check_len + 10f) {
				ChangeStatus(index, 28);
				ch.MotionFrame = GetMotionFrame(28);
				ch.CanEvasion = false;
			} else if (ch.AttackInterval <= 0) {
				ChangeStatus(index, ch.AttackType);
				ch.CanEvasion = false;
			} else {
				ChangeStatus(index, 0);
				ch.CanEvasion = false;
			}
			break;
		// Body types 2 and 4 only approach or idle here; their attacks start through the skill
		// checks above.
		case 2:
			if (diff_x > check_len + 10f) {
				ChangeStatus(index, 31);
				ch.MotionFrame = GetMotionFrame(31);
				ch.CanEvasion = false;
			} else {
				ChangeStatus(index, 0);
				ch.CanEvasion = false;
			}
			break;
		case 3:
			if (diff_x > check_len + 10f) {
				ChangeStatus(index, 35);
				ch.MotionFrame = GetMotionFrame(34);
				ch.CanEvasion = false;
			} else if (ch.AttackInterval <= 0) {
				ChangeStatus(index, ch.AttackType);
				ch.CanEvasion = false;
			} else {
				ChangeStatus(index, 0);
				ch.CanEvasion = false;
			}
			break;
		case 4:
			if (diff_x > check_len + 10f) {
				ChangeStatus(index, 38);
				ch.MotionFrame = GetMotionFrame(37);
				ch.CanEvasion = false;
			} else {
				ChangeStatus(index, 0);
				ch.CanEvasion = false;
			}
			break;
		}
	}

	/// <summary>
	/// First finish step: clears the skill user, restores normal animation speed after any freeze,
	/// and removes buff effects and gauges from every fighter that has parts.
	/// </summary>
	public IEnumerator BattleFinish1() {
		header.EffectSkillCharaIndex = -1;
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			for (int j = 0; j < 2; j++) {
				foreach (AnimationState state in ch.PartsCtrl[j].pc.animation) {
					state.speed = 1f;
				}
			}
		}
		for (int i = 0; i < CharaNum + SummonNum; i++) {
			TChara ch = header.Chara[i];
			for (int j = 0; j < 2; j++) {
				if (ch.PartsCtrl[j] != null) {
					ch.PartsCtrl[j].DestroyEffect(7);
					ch.PartsCtrl[j].GaugeType = -1;
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Second finish step, spread over frames: releases skill effects, restores default scales,
	/// destroys summons and every effect object, rebuilds small-texture players at full texture,
	/// lines team 0 up at fixed positions, and moves everyone else offscreen.
	/// </summary>
	public IEnumerator BattleFinish2() {
		SkillLogWindow.SetActive(false);
		BlackLightOff();
		yield return new WaitForSeconds(0.5f);
		skill.ReleaseEffectAll();
		for (int i = 0; i < Team1Num; i++) {
			TChara ch = header.Chara[i];
			ch.PartsCtrl[0].GaugeType = -1;
			ch.PartsCtrl[1].GaugeType = -1;
			ch.GObj = ch.GObjCtrl[0];
			ch.GObjCtrl[1].transform.SetPositionY(-1000f);
		}
		for (int i = 0; i < CharaNum + SummonNum; i++) {
			TChara ch = header.Chara[i];
			GameObject l_obj = ch.GObjCtrl[0];
			GameObject r_obj = ch.GObjCtrl[1];
			float def_scl = BattleData.CHARA_DEFAULT_SCALE[ch.CharaType];
			for (int j = 0; j < 2; j++) {
				ch.PartsCtrl[j].ScaleBattle(1f, def_scl, true);
			}
		}
		if (SummonObjects != null) {
			foreach (GameObject DelObject in SummonObjects) {
				UnityEngine.Object.Destroy(DelObject);
			}
			SummonObjects.Clear();
		}
		// Walks all 2000 effect records and their 100 object slots, so nothing spawned during the
		// battle remains.
		for (int i = 0; i < 2000; i++) {
			for (int j = 0; j < 100; j++) {
				TCharaEffect eff = header.CharaEffect[i];
				if (eff.GObj[j] != null) {
					UnityEngine.Object.Destroy(eff.GObj[j]);
				}
			}
		}
		yield return (object)1;
		// Player models built with small textures for the battle are rebuilt with full textures.
		if (Battle.IsSmallTex) {
			for (int i = 0; i < Team1Num && i < Player.CharacterNum; i++) {
				TChara ch = header.Chara[i];
				Player.ControllerN[i].Set(Player.Gender[i], Player.HairType[i], Player.HairColor[i], Player.EquipData[i, 0], Player.EquipData[i, 1], Player.EquipData[i, 2], Player.EquipData[i, 3], Player.EquipData[i, 4], Player.EquipData[i, 5], false, false);
			}
		}
		yield return (object)1;
		GameCamera.transform.SetPositionX(0f);
		// Up to three team-0 fighters are placed at x 0, 150 and -150. Slots at or beyond
		// Player.CharacterNum are hidden.
		for (int i = 0; i < Team1Num; i++) {
			TChara ch = header.Chara[i];
			DirectionFlip(i, 0);
			ChangeStatus(i, 0);
			ch.PartsCtrl[0].Anime("idle", "facial_step");
			ch.PartsCtrl[1].Anime("idle", "facial_step");
			ch.CurPartsCtrl.DestroyAllEffect();
			if (i >= Player.CharacterNum) {
				ch.GObj.SetActive(false);
			} else if (i == 0) {
				ch.GObj.transform.position = new Vector3(0, -110, -250);
			} else if (i == 1) {
				ch.GObj.transform.position = new Vector3(150, -110, -250);
			} else if (i == 2) {
				ch.GObj.transform.position = new Vector3(-150, -110, -250);
			}
		}
		// Opponents and summons are parked at y -1000 on both facings, skipping missing objects.
		for (int i = Team1Num; i < CharaNum + SummonNum; i++) {
			TChara ch = header.Chara[i];
			GameObject l_obj = ch.GObjCtrl[0];
			GameObject r_obj = ch.GObjCtrl[1];
			if (l_obj != null) {
				l_obj.transform.SetPositionY(-1000f);
			}
			if (r_obj != null) {
				r_obj.transform.SetPositionY(-1000f);
			}
		}
		yield return (object)1;
		for (int i = 0; i < Team1Num; i++) {
			TChara ch = header.Chara[i];
			ch.PartsCtrl[0].Anime("idle", "facial_common");
			ch.PartsCtrl[1].Anime("idle", "facial_common");
		}
	}

	/// <summary>
	/// Plays the idle motion once on entering the status, using ActionStatusOld to detect the
	/// change.
	/// </summary>
	private void ActionIdle(int index) {
		TChara ch = header.Chara[index];
		int motion_id = ((int[])BattleData.ActionData[ch.ActionStatus])[0];
		if (ch.ActionStatus != ch.ActionStatusOld) {
			ch.PartsCtrl[0].Anime("idle", "facial_common");
			ch.PartsCtrl[1].Anime("idle", "facial_common");
			ch.ActionStatusOld = ch.ActionStatus;
		}
	}

	/// <summary>
	/// Moves a fighter toward its target each frame. Non-human bodies use their motion's move
	/// table; type 0 walks or runs at a speed scaled by buffs and enlargement, and steps back to
	/// idle when already within the attack's distance.
	/// </summary>
	private void ActionMove(int index) {
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.Target];
		if (ch.CharaType != 0) {
			switch (ch.CharaType) {
			case 1:
				ActionMoveB(index, 28);
				break;
			case 2:
				ActionMoveB(index, 31);
				break;
			case 3:
				ActionMoveB(index, 34);
				break;
			case 4:
				ActionMoveB(index, 37);
				break;
			}
			return;
		}
		// Run-skill state 2 forces running and 0 forces walking, whichever status SetAction chose.
		if (ch.SupportSkillRun == 2) {
			ch.ActionStatus = 2;
		}
		if (ch.SupportSkillRun == 0) {
			ch.ActionStatus = 1;
		}
		if (ch.SupportAilment == 8) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[0])[0], (string)((object[])BattleData.MotionData[0])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[0])[0], (string)((object[])BattleData.MotionData[0])[1]);
		} else if (ch.ActionStatus == 1) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[1])[0], (string)((object[])BattleData.MotionData[1])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[1])[0], (string)((object[])BattleData.MotionData[1])[1]);
		} else {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[2])[0], (string)((object[])BattleData.MotionData[2])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[2])[0], (string)((object[])BattleData.MotionData[2])[1]);
			if (ch.ActionStatus != ch.ActionStatusOld && ch.CharaType == 0) {
				ch.CurPartsCtrl.SetEffect(19, 40, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, false, 30, 2, 0, -1, 0, 0, 0, 42, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			}
		}
		ch.ActionStatusOld = ch.ActionStatus;
		float diff_x = CalcVectorX(ch, tch);
		// Depth differences count at 0.12 of x differences. A target 300 ahead on x and level on z
		// gives a unit vector (1, 0) and a walk step of 4.
		float diff_z = (tch.PosZ - ch.PosZ) * 0.12f;
		float vector_amt = Mathf.Sqrt(diff_x * diff_x + diff_z * diff_z);
		float vector_x = diff_x / vector_amt;
		float vector_z = diff_z / vector_amt;
		int motion_id2 = ((int[])BattleData.ActionData[ch.AttackType])[0];
		float hit_dst_id2 = ((int[])BattleData.ActionData[ch.AttackType])[2];
		// A negative speed buff is treated as 1, so movement never reverses.
		float sped = ch.SupportSpeed;
		if (sped < 0f) {
			sped = 1f;
		}
		float move_x = 0.0f;
		float move_z = 0.0f;
		if (ch.SupportAilment == 8) {
			ChangeStatus(index, 0);
			return;
		}
		// Within the attack's distance value, the fighter moves back one run step and goes idle,
		// so SetAction can start the attack.
		if (vector_amt > hit_dst_id2) {
			if (ch.ActionStatus == 1) {
				move_x = vector_x * mWalkSpeed * sped * ch.SupportResizeValue;
				move_z = vector_z * mWalkSpeed * sped * ch.SupportResizeValue;
			} else {
				move_x = vector_x * mWalkSpeed * 2f * sped * ch.SupportResizeValue;
				move_z = vector_z * mWalkSpeed * 2f * sped * ch.SupportResizeValue;
			}
			ch.PosX += move_x;
			ch.PosZ += move_z;
		} else {
			move_x = vector_x * mWalkSpeed * 2f;
			move_z = vector_z * mWalkSpeed * 2f;
			ch.PosX -= move_x;
			ch.PosZ -= move_z;
			ChangeStatus(index, 0);
		}
	}

	/// <summary>
	/// Non-human approach. Each frame moves by the change in the motion's move table between
	/// consecutive frames times 70, with sign set by which side the target is on. The motion
	/// returns to idle on its last frame.
	/// </summary>
	private void ActionMoveB(int index, int motion_id) {
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.Target];
		ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
		ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
		ch.ActionStatusOld = ch.ActionStatus;
		int full_frame = GetMotionFrame(motion_id);
		// The frame index runs from 0 at the motion's start; with a 30-frame motion at MotionFrame
		// 30, the table entries for frames 0 and 1 are compared.
		float range1 = GetMotionMove(motion_id, full_frame - ch.MotionFrame + 1) - GetMotionMove(motion_id, full_frame - ch.MotionFrame);
		float diff_x = CalcVectorX(ch, tch);
		float diff_z = tch.PosZ - ch.PosZ;
		float vector_amt = Mathf.Sqrt(diff_x * diff_x + diff_z * diff_z);
		float vector_x = diff_x / vector_amt;
		float vector_z = diff_z / vector_amt;
		float move_x = range1 * 70;
		float move_z = vector_z * Mathf.Abs(range1 * 70);
		if (diff_x > 0f) {
			ch.PosX -= move_x;
			ch.PosZ += move_z;
		}	else {
			ch.PosX += move_x;
			ch.PosZ += move_z;
		}
		
		if (ch.MotionFrame == 1) {
			ChangeStatus(index, 0);
		}
	}

	/// <summary>
	/// Plays a step motion that moves by the move table delta times 20 per frame, away from or
	/// toward the target depending on the table's sign, and returns to idle on the last frame.
	/// </summary>
	private void ActionStep(int index) {
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.Target];
		int motion_id = ((int[])BattleData.ActionData[ch.ActionStatus])[0];
		ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
		ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
		ch.ActionStatusOld = ch.ActionStatus;
		int full_frame = GetMotionFrame(motion_id);
		float move_range = (GetMotionMove(motion_id, full_frame - ch.MotionFrame + 1) - GetMotionMove(motion_id, full_frame - ch.MotionFrame)) * 20;
		float diff_x = CalcVectorX(ch, tch);
		float diff_z = 0.0f;
		float vector_amt = Mathf.Sqrt(diff_x * diff_x + diff_z * diff_z);
		float vector_x = diff_x / vector_amt;
		float vector_z = diff_z / vector_amt;
		float move_x = move_range;
		float move_z = vector_z * Mathf.Abs(move_range);
		if (diff_x > 0f) {
			ch.PosX -= move_x;
			ch.PosZ += move_z;
		} else {
			ch.PosX += move_x;
			ch.PosZ += move_z;
		}
		// The first frame spawns a step effect: 40 for status 23 and 42 for status 24.
		if (full_frame == ch.MotionFrame) {
			int temp_iv = 0;
			int teff = 0;
			if (ch.ActionStatus == 23) {
				teff = 40;
				temp_iv = 8;
			} else {
				teff = 42;
				temp_iv = 5;
			}
			ch.CurPartsCtrl.SetEffect(19, teff, new Vector3(0, 0, 0), new Vector3(0f, 0f, 0f), 1f, ch.Direction, false, 30, 2, 0, -1, 0, 0, 0, teff, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		}
		if (ch.MotionFrame == 1) {
			ChangeStatus(index, 0);
		}
	}

	/// <summary>
	/// Runs a type-0 active skill. The first frame sets skill wait to half the pause time, dims the
	/// light, and freezes others for some categories. At MotionFrame 20, drain damage is applied
	/// for categories 31 and 42 and the skill is performed.
	/// </summary>
	private void ActionSkill(int index) {
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.Target];
		int motion_id = ((int[])BattleData.ActionData[42])[0];
		ch.CanEvasion = false;
		// Starts on the motion's first frame, when MotionFrame still equals its full length.
		if (ch.MotionFrame == GetMotionFrame(motion_id)) {
			ch.SkillWait = SkillMaster.GetPauseTime(ch.DoingSkillId) / 2;
			int category = SkillMaster.GetCategory(ch.DoingSkillId);
			int param = SkillMaster.GetParameter(ch.DoingSkillId);
			if (category == 0 || category == 7 || category == 23 || category == 43 || category == 46) {
				BlackLightOn();
			}
			bool need_freeze = true;
			// Categories 0, 7, 23, 43, 46, and 25 with parameter 24 freeze everyone else for
			// FREEZE_INTERVAL frames.
			if (category == 0 || category == 7 || category == 23 || (category == 25 && param == 24) || category == 43 || category == 46) {
				need_freeze = false;
				mFreezeFrame = FREEZE_INTERVAL;
			}
			// Other categories drop the skill user mark, so ChangeStatus no longer shields this
			// fighter from hit reactions.
			if (need_freeze && index == header.EffectSkillCharaIndex) {
				header.EffectSkillCharaIndex = -1;
			}
			if (ch.ActionStatus != 7) {
				ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
				ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			}
			mSe.Play(56);
		}
		// Drain damage is computed before PerformSkill, so SkillDamage already holds it when the
		// skill runs.
		if (ch.MotionFrame == 20) {
			if (SkillMaster.GetCategory(ch.DoingSkillId) == 31) {
				CalcSuperDrainDamage(index);
			}
			if (SkillMaster.GetCategory(ch.DoingSkillId) == 42) {
				CalcDrainAllDamage(index);
			}
			skill.PerformSkill(index, true);
		}
	}

	/// <summary>
	/// Runs a boss skill status. The first frame plays the motion and boss-specific effects, dims
	/// the light and freezes others. The skill fires on hit frame 0, and the last frame sets a
	/// random cooldown and returns to idle.
	/// </summary>
	private void ActionBossSkill(int index) {
		TChara ch = header.Chara[index];
		int motion_id = ((int[])BattleData.ActionData[ch.AttackType])[0];
		if (ch.MotionFrame == GetMotionFrame(motion_id) && ch.MotionFrame != 0) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			if (ch.ActionStatus == 32) {
				ch.CurPartsCtrl.SetEffect(20, 163, new Vector3(142.85f, 142.85f, -13), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 10, 0, -1, 0, 0, 0, 163, new Vector3(142.85f, 142.85f, 13), new Vector3(0, 180, 0), -1);
				ch.CurPartsCtrl.SetEffect(19, 169, new Vector3(142.85f, 142.85f, -15), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 20, 0, -1, 0, 0, 0, 169, new Vector3(142.85f, 142.85f, 15), new Vector3(0, 180, 0), -1);
			} else if (ch.ActionStatus == 33) {
				ch.CurPartsCtrl.SetEffect(20, 162, new Vector3(184.85f, 181, -3), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 10, 0, -1, 0, 0, 0, 162, new Vector3(184.85f, 181, 3), new Vector3(0, 180, 0), -1);
				ch.CurPartsCtrl.SetEffect(19, 168, new Vector3(184.85f, 181, -5), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 20, 0, -1, 0, 0, 0, 168, new Vector3(184.85f, 181, 5), new Vector3(0, 180, 0), -1);
			} else if (ch.ActionStatus == 34) {
				ch.CurPartsCtrl.SetEffect(20, 163, new Vector3(142.85f, 142.85f, -13), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 10, 0, -1, 0, 0, 0, 163, new Vector3(142.85f, 142.85f, 13), new Vector3(0, 180, 0), -1);
				ch.CurPartsCtrl.SetEffect(19, 169, new Vector3(142.85f, 142.85f, -15), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 20, 0, -1, 0, 0, 0, 169, new Vector3(142.85f, 142.85f, 15), new Vector3(0, 180, 0), -1);
			} else if (ch.ActionStatus == 39) {
				ch.CurPartsCtrl.SetEffect(20, 163, new Vector3(185f, 142.85f, -3), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 10, 0, -1, 0, 0, 0, 163, new Vector3(185f, 142.85f, 3), new Vector3(0, 180, 0), -1);
				ch.CurPartsCtrl.SetEffect(19, 169, new Vector3(185f, 142.85f, -5), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 20, 0, -1, 0, 0, 0, 169, new Vector3(185f, 142.85f, 5), new Vector3(0, 180, 0), -1);
			} else if (ch.ActionStatus == 40) {
				ch.CurPartsCtrl.SetEffect(20, 162, new Vector3(185f, 140, -3), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 10, 0, -1, 0, 0, 0, 162, new Vector3(185f, 140, 3), new Vector3(0, 180, 0), -1);
				ch.CurPartsCtrl.SetEffect(19, 168, new Vector3(185f, 140, -5), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 20, 0, -1, 0, 0, 0, 168, new Vector3(185f, 140, 5), new Vector3(0, 180, 0), -1);
			}
			BlackLightOn();
			mFreezeFrame = FREEZE_INTERVAL;
			ch.SkillWait = SkillMaster.GetPauseTime(ch.DoingSkillId) / 2;
		}
		// The trigger frame counts down from the motion length. A 30-frame motion with hit frame
		// 10 fires at MotionFrame 20.
		int temp_num = GetMotionFrame(motion_id);
		int temp_num2 = GetHitFrame(ch.AttackType, 0);
		int temp_num3 = temp_num - temp_num2;
		if (ch.MotionFrame == temp_num3) {
			skill.PerformSkill(index, true);
		}
		if (ch.MotionFrame == 1) {
			ch.AttackInterval = UnityEngine.Random.Range(BattleData.WEAPON_ATTACKFRAME_Min[ch.WeaponRange - 1], BattleData.WEAPON_ATTACKFRAME_Max[ch.WeaponRange - 1]);
			ChangeStatus(index, 0);
			ch.AttackType = 0;
		}
	}

	/// <summary>
	/// Cast of the weapon's magic projectile. At MotionFrame 20 it creates one effect record per
	/// target from the common effect table for the weapon grade, and on the last frame sets a
	/// random cooldown. Under ailment 7 only the cooldown is set.
	/// </summary>
	private void ActionSpell(int index) {
		TChara ch = header.Chara[index];
		int motion_id = ((int[])BattleData.ActionData[ch.AttackType])[0];
		if (ch.SupportAilment == 7) {
			ch.AttackInterval = UnityEngine.Random.Range(BattleData.WEAPON_ATTACKFRAME_Min[ch.WeaponRange - 1], BattleData.WEAPON_ATTACKFRAME_Max[ch.WeaponRange - 1]);
			return;
		}
		if (ch.MotionFrame == GetMotionFrame(motion_id)) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
		}
		if (ch.MotionFrame == 20) {
			bool is_all = false;
			// While the all-target charge count is above 0, a roll below its rate sends one
			// projectile to every living opponent and uses up one charge.
			if (skill.getEtcSkilldata(index, "ALL_Target_MagicBall-Num") > 0f) {
				float rate = skill.getEtcSkilldata(index, "ALL_Target_MagicBall-Rate");
				int val = UnityEngine.Random.Range(0, 100);
				if (rate > val) {
					is_all = true;
					skill.setEtcSkilldata(index, 0, "ALL_Target_MagicBall-Num", skill.getEtcSkilldata(index, "ALL_Target_MagicBall-Num") - 1f, false);
				}
			}
			ArrayList target_list = new ArrayList();
			if (is_all) {
				for (int i = 0; i < CharaNum; i++) {
					TChara oppo = header.Chara[i];
					if (oppo.Hp > 0f && ch.Team != oppo.Team) {
						target_list.Add(i);
					}
				}
			} else {
				target_list.Add(ch.Target);
			}
			// Each projectile is a TCharaEffect filled from the table rows. Frame values are
			// halved to match the halved motion frames.
			for (int i = 0; i < target_list.Count; i++) {
				TCharaEffect eff = header.AssignCharaEffect();
				eff.EffectId = SkillMaster.GetWeaponGrade(ch.WeaponLevel);
				eff.Player = index;
				eff.Target = (int)target_list[i];
				eff.SkillId = -1;
				eff.DataNum = BattleData.ComSkillEffectData[eff.EffectId].Length;
				for (int j = 0; j < eff.DataNum; j++) {
					int[] data = BattleData.ComSkillEffectData[eff.EffectId][j];
					eff.Id[j] = data[0];
					eff.FrameStart[j] = data[1] / 2;
					eff.FrameEnd[j] = data[2] / 2;
					eff.Type[j] = data[3];
					eff.Position[j] = data[4];
					eff.PositionX[j] = data[5];
					eff.PositionY[j] = data[6];
					eff.RotationX[j] = data[8];
					eff.RotationY[j] = data[9];
					eff.RotationZ[j] = data[10];
					eff.Vector[j] = data[11];
					eff.VectorX[j] = data[12];
					eff.VectorY[j] = data[13];
					eff.Hit[j] = data[14];
					// The knock-down flag is copied when the roll is below 60. If MagicFort is
					// set, the roll must also be below the MagicFort value.
					int rand = UnityEngine.Random.Range(0, 100);
					if (rand < SKILL_LINE_LIGHT_INTERVAL) {
						if (skill.getEtcSkilldata(index, "MagicFort") == -1f) {
							eff.Down[j] = data[SKILL_LOG_INTERVAL];
						} else if (skill.getEtcSkilldata(index, "MagicFort") > rand) {
							eff.Down[j] = data[SKILL_LOG_INTERVAL];
						}
					}
					eff.Ailment[j] = data[16];
					eff.Direction[j] = data[17];
					// A negative direction entry switches the effect to the alternate id in the
					// row and uses direction 0.
					if (eff.Direction[j] < 0) {
						eff.Direction[j] = 0;
						eff.Id[j] = data[18];
					}
					eff.FadeOutFrame[j] = data[19] / 2;
					eff.Sound[j] = data[20];
					eff.IsFinished[j] = false;
					eff.Frame[j] = 0;
					// Position entries below zero are mirrored when the caster stands right of the
					// target: x 100 becomes 380.
					if (eff.Position[j] < 0) {
						TChara player = header.Chara[eff.Player];
						TChara target = header.Chara[eff.Target];
						if (player.GObj.transform.position.x > target.GObj.transform.position.x) {
							eff.PositionX[j] = data[5];
							eff.PositionX[j] = 480 - eff.PositionX[j];
							eff.VectorX[j] = data[12];
							eff.VectorX[j] = 480 - eff.VectorX[j];
						}
					}
				}
				// All 100 slot states are cleared after filling, so flags left from an earlier use
				// of this record do not start or finish the new effect early.
				eff.IsAssinged = true;
				for (int j = 0; j < 100; j++) {
					eff.Frame[j] = 0;
					eff.IsStarted[j] = false;
					eff.IsFinished[j] = false;
				}
			}
		}
		if (ch.MotionFrame == 1) {
			ch.AttackInterval = UnityEngine.Random.Range(BattleData.WEAPON_ATTACKFRAME_Min[ch.WeaponRange - 1], BattleData.WEAPON_ATTACKFRAME_Max[ch.WeaponRange - 1]);
		}
	}

	/// <summary>
	/// Runs a type-0 attack status. It moves along the motion's move data, spawns weapon trails,
	/// may widen to every opponent through a Smash roll, resolves clashes with an opponent
	/// attacking back in the same window, and calls HitCheck on each hit frame. The last frame sets
	/// a random cooldown.
	/// </summary>
	private void ActionAttack(int index) {
		TChara ch = header.Chara[index];
		if (ch.SupportAilment == 7) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[0])[0], (string)((object[])BattleData.MotionData[0])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[0])[0], (string)((object[])BattleData.MotionData[0])[1]);
			return;
		}
		TChara tch = header.Chara[ch.Target];
		int motion_id = ((int[])BattleData.ActionData[ch.AttackType])[0];
		// With a non-negative first move entry, the attacker advances by the per-frame table delta
		// times 20, sign set by facing, but only while more than 50 units from the target.
		float range0 = GetMotionMove(motion_id, 0);
		if (range0 >= 0f) {
			int temp_frame = GetMotionFrame(motion_id);
			float range = (GetMotionMove(motion_id, temp_frame - ch.MotionFrame + 1) - GetMotionMove(motion_id, temp_frame - ch.MotionFrame)) * 20;
			float diff_x = CalcVectorX(ch, tch);
			float diff_z = 0.0f;
			float vector_amt = Mathf.Sqrt(diff_x * diff_x + diff_z * diff_z);
			float vector_x = diff_x / vector_amt;
			float vector_z = diff_z / vector_amt;
			float move_x = range;
			float move_z = vector_z * Mathf.Abs(range);
			if (vector_amt > 50f) {
				if (ch.Direction == 0) {
					ch.PosX += move_x;
				}	else {
					ch.PosX -= move_x;
				}
				ch.PosZ += move_z;
			}
		}	else {
			// With a negative first entry, the attacker is pushed by twice the action's move value
			// before the first hit frame, and only when closer than 50 units.
			int temp_frame = GetMotionFrame(motion_id);
			int temp_frame2 = GetHitFrame(ch.AttackType, 0);
			int temp_frame3 = temp_frame - temp_frame2;
			float move_range = ((int[])BattleData.ActionData[ch.AttackType])[4];
			move_range *= 2;
			float diff_x = CalcVectorX(ch, tch);
			float diff_z = (tch.PosZ - ch.PosZ) * 0.12f;
			float vector_amt = Mathf.Sqrt(diff_x * diff_x + diff_z * diff_z);
			float vector_x = diff_x / vector_amt;
			float vector_z = diff_z / vector_amt;
			float move_x = move_range;
			float move_z = vector_z * Mathf.Abs(move_range);
			if (vector_amt < 50f && ch.MotionFrame > temp_frame3) {
				if (ch.Direction == 0) {
					ch.PosX -= move_x;
				}	else {
					ch.PosX += move_x;
				}
				ch.PosZ += move_z;
			}
		}
		if (ch.MotionFrame == GetMotionFrame(motion_id)) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
		}
		// Attack types 9-20 spawn a weapon trail at the two frames listed for that type, halved,
		// counted from the motion's start.
		if (ch.AttackType >= 9 && ch.AttackType <= 20) {
			for (int j = 0; j < 2; j++) {
				if (Effect.AttackEffectFrame[ch.AttackType - 9][j] / 2 == GetMotionFrame(motion_id) - ch.MotionFrame && ch.CharaType == 0) {
					ch.CurPartsCtrl.SetEffect(17, 1 + SkillMaster.GetWeaponGrade(ch.WeaponLevel), new Vector3(0, 0, 0), new Vector3(0f, 0f, 0f), SkillMaster.GetTraceSize(ch.WeaponRange), ch.Direction, true, 90, 1, 0, -1, 0, 0, 0, 46 + SkillMaster.GetWeaponGrade(ch.WeaponLevel), new Vector3(0, 0, 0), new Vector3(0, 0, 0), -1);
				}
			}
		}
		int temp_num = GetMotionFrame(motion_id);
		bool is_smash = false;
		string temp_str = null;
		float temp_num2 = 0f;
		// Motions 9-20 map to Smash keys. With charges left and a roll at or below the rate, the
		// attack hits every living opponent; one charge is spent only if a hit landed.
		int smash_index = motion_id - 9;
		if (smash_index >= 0 && smash_index <= 11) {
			temp_str = SkillMaster.SMASH_MOTION_STRING[smash_index];
			float smash_rate = skill.getEtcSkilldata(index, "Smash-" + temp_str);
			temp_num2 = skill.getEtcSkilldata(index, "Smash-" + temp_str + "-Num");
			if (temp_num2 > 0f) {
				int ran = UnityEngine.Random.Range(0, 100);
				if (smash_rate >= ran) {
					is_smash = true;
				}
			}
		}
		ArrayList target_list = new ArrayList();
		if (is_smash) {
			for (int i = 0; i < CharaNum; i++) {
				TChara oppo = header.Chara[i];
				if (oppo.Hp > 0f && ch.Team != oppo.Team) {
					target_list.Add(i);
				}
			}
		} else {
			target_list.Add(ch.Target);
		}
		// HitCheck, AvoidCheck and ClashCheck read ch.Target, so it is pointed at each listed
		// target in turn and restored afterwards.
		int bkp_target = ch.Target;
		bool is_hit = false;
		for (int i = 0; i < target_list.Count; i++) {
			ch.Target = (int)target_list[i];
			for (int j = 0; j < 3; j++) {
				int temp_num3 = GetHitFrame(ch.AttackType, j);
				if (temp_num3 >= 0) {
					// For actions flagged 12, the target may guard or evade on the hit frame,
					// which skips that hit.
					if (((int[])BattleData.ActionData[ch.ActionStatus])[12] == 1) {
						int temp_num4 = temp_num - temp_num3;
						if (ch.MotionFrame == temp_num4 && AvoidCheck(index)) {
							continue;
						}
					}
					bool collision = false;
					int clash_num = -1;
					// A clash needs two type-0 fighters on opposite teams attacking each other,
					// with the attacker within one frame of its hit frame and neither already in
					// status 25.
					if (ch.CharaType == 0 && ch.ActionStatus >= 9 && ch.ActionStatus <= 20) {
						int team = ch.Team;
						int motionid2 = ((int[])BattleData.ActionData[ch.AttackType])[0];
						int frame2 = GetMotionFrame(motionid2);
						int frame = ch.MotionFrame;
						int frame_hit = GetHitFrame(ch.AttackType, j);
						int frame_motion_frame = frame2 - frame_hit;
						int temp_idx = (int)target_list[i];
						TChara tresc = header.Chara[temp_idx];
						if (frame > frame_motion_frame - 1 && frame < frame_motion_frame + 1 && team != tresc.Team && index == tresc.Target && tresc.CharaType == 0 && tresc.ActionStatus >= 9 && tresc.ActionStatus <= 20 && ch.ActionStatus != 25 && tresc.ActionStatus != 25) {
							int temp_action_id2 = ((int[])BattleData.ActionData[tresc.AttackType])[0];
							int temp_motion_frame2 = GetMotionFrame(temp_action_id2);
							int temp_frame3 = tresc.MotionFrame;
							for (int k = 0; k < 3; k++) {
								int temp_num6 = GetHitFrame(tresc.AttackType, k);
								int temp_num7 = temp_motion_frame2 - temp_num6;
								if (temp_num6 < 0) {
									continue;
								}
								// The opponent's own hit frame must fall within 2 frames, counting
								// down from its motion.
								if (temp_frame3 < temp_num7 || temp_frame3 > temp_num7 + 2) {
									continue;
								}
								clash_num = ClashCheck(index);
								// When both have Counter, the fighter closer to its hit frame goes
								// through the normal status call, which Counter turns into status
								// 24. The other is forced into status 25.
								if (skill.getEtcSkilldata(index, "Counter") != 0f && skill.getEtcSkilldata(temp_idx, "Counter") != 0f) {
									int temp_num9 = Mathf.Abs(frame - frame_motion_frame);
									int temp_num10 = Mathf.Abs(temp_frame3 - temp_num7);
									// When the two distances differ by exactly one, a roll of 0-50
									// out of 100 decides which side counters.
									if (temp_num9 != temp_num10 && temp_num9 + 1 >= temp_num10 && temp_num9 - 1 <= temp_num10) {
										int temp_num11 = UnityEngine.Random.Range(0, 100);
										if (temp_num11 <= 50) {
											ChangeStatus(index, 25);
											ChangeStatus(temp_idx, 25, true);
											collision = true;
										} else if (temp_num11 > 50) {
											ChangeStatus(index, 25, true);
											ChangeStatus(temp_idx, 25);
											collision = true;
										}
									} else {
										if (temp_num9 < temp_num10) {
											ChangeStatus(index, 25);
											ChangeStatus(temp_idx, 25, true);
											collision = true;
										}
										if (temp_num9 > temp_num10) {
											ChangeStatus(index, 25, true);
											ChangeStatus(temp_idx, 25);
											collision = true;
										}
										// Equal distances knock both down (status 5), each
										// recording the other as the damage source.
										if (temp_num9 == temp_num10) {
											ch.DamageOriginChara = temp_idx;
											tresc.DamageOriginChara = index;
											ChangeStatus(index, 5, true);
											ChangeStatus(temp_idx, 5, true);
											collision = true;
										}
									}
								} else {
									// Without a double Counter, ClashCheck picks who recoils: 0
									// both, 1 the attacker only, 2 the target only.
									if (clash_num == 0 || clash_num == 1) {
										ChangeStatus(index, 25);
									}
									if (clash_num == 0 || clash_num == 2) {
										ChangeStatus(temp_idx, 25);
									}
									collision = true;
								}
							}
						}
					}
					// A clash plays the clash sound instead of hitting, except when only the
					// target recoils. In that case the attacker's hit still lands on its hit
					// frame.
					if (collision && clash_num != 2) {
						mSe.Play(78);
					} else if (ch.MotionFrame == temp_num - temp_num3) {
						HitCheck(index, j);
						is_hit = true;
					}
				}
			}
		}
		ch.Target = bkp_target;
		if (is_smash && is_hit) {
			skill.setEtcSkilldata(index, 0, "Smash-" + temp_str + "-Num", temp_num2 - 1f, false);
		}
		// Cooldown before the next attack is a random frame count between the weapon range's
		// minimum and maximum.
		if (ch.MotionFrame == 1) {
			ch.AttackInterval = UnityEngine.Random.Range(BattleData.WEAPON_ATTACKFRAME_Min[ch.WeaponRange - 1], BattleData.WEAPON_ATTACKFRAME_Max[ch.WeaponRange - 1]);
		}
	}

	/// <summary>
	/// Plays the hit reaction motion once on entering status 3 or 4.
	/// </summary>
	private void ActionDamage(int index) {
		TChara ch = header.Chara[index];
		int motion_id = ((int[])BattleData.ActionData[ch.ActionStatus])[0];
		if (ch.ActionStatus != ch.ActionStatusOld) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.ActionStatusOld = ch.ActionStatus;
		}
	}

	/// <summary>
	/// Knock-down: plays the motion and effect once. While MotionFrame is above the action's
	/// threshold, it slides away from the damage source by six times the action's move value. The
	/// last frame moves to status 6.
	/// </summary>
	private void ActionDown(int index) {
		TChara ch = header.Chara[index];
		int motion_id = ((int[])BattleData.ActionData[ch.ActionStatus])[0];
		if (ch.ActionStatus != ch.ActionStatusOld) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.ActionStatusOld = ch.ActionStatus;
			ch.CurPartsCtrl.SetEffect(19, 0, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, false, 90, 6, 0, -1, 0, 0, 0, 0, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		}
		int motion_move = ((int[])BattleData.ActionData[ch.ActionStatus])[5];
		if (motion_move < ch.MotionFrame) {
			TChara damo = header.Chara[ch.DamageOriginChara];
			float diff_x = CalcVectorX(damo, ch);
			float diff_z = 0.0f;
			float vector_amt = Mathf.Sqrt(diff_x * diff_x + diff_z * diff_z);
			float vector_x = diff_x / vector_amt;
			float vector_z = diff_z / vector_amt;
			float move_x = vector_x * ((int[])BattleData.ActionData[ch.ActionStatus])[4] * 2 * 3f;
			float move_z = vector_z * ((int[])BattleData.ActionData[ch.ActionStatus])[4] * 2 * 3f;
			ch.PosX += move_x;
			ch.PosZ -= move_z;
		}
		// Every knock-down ends in status 6, which ActionRise returns to idle.
		if (ch.MotionFrame == 1) {
			ChangeStatus(index, 6);
		}
	}

	private void ActionRise(int index) {
		TChara ch = header.Chara[index];
		int motion_id = ((int[])BattleData.ActionData[ch.ActionStatus])[0];
		if (ch.ActionStatus != ch.ActionStatusOld) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.ActionStatusOld = ch.ActionStatus;
			ch.CurPartsCtrl.SetEffect(19, 0, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, false, 90, 8, 0, -1, 0, 0, 0, 0, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		}
		if (ch.MotionFrame == 1) {
			ChangeStatus(index, 0);
		}
	}

	/// <summary>
	/// Evasion: plays the motion and effect once and moves by the move table delta times 20 per
	/// frame, only while the target is on the side it faces. The last frame returns to idle.
	/// </summary>
	private void ActionEvasion(int index) {
		TChara ch = header.Chara[index];
		int motion_id = ((int[])BattleData.ActionData[ch.ActionStatus])[0];
		if (ch.ActionStatus != ch.ActionStatusOld) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.ActionStatusOld = ch.ActionStatus;
			ch.CurPartsCtrl.SetEffect(19, 0, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, false, 90, 4, 0, -1, 0, 0, 0, 0, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		}
		float temp_range0 = GetMotionMove(motion_id, 0);
		if (temp_range0 >= 0f) {
			int temp_frame = GetMotionFrame(motion_id);
			float temp_range = (GetMotionMove(motion_id, temp_frame - ch.MotionFrame + 1) - GetMotionMove(motion_id, temp_frame - ch.MotionFrame)) * 20;
			TChara tch = header.Chara[ch.Target];
			if (ch.Direction == 0) {
				if (ch.PosX > tch.PosX) {
					ch.PosX += temp_range;
				}	
			} else if (tch.PosX > ch.PosX) {
				ch.PosX -= temp_range;
			}
		}
		if (ch.MotionFrame == 1) {
			ChangeStatus(index, 0);
		}
	}

	/// <summary>
	/// Guard: plays the motion and guard effect once, then pushes the fighter back from its target
	/// by twice the action's move value while MotionFrame is above the action's threshold.
	/// </summary>
	private void ActionGuard(int index) {
		TChara ch = header.Chara[index];
		int motion_id = ((int[])BattleData.ActionData[ch.ActionStatus])[0];
		if (ch.ActionStatus != ch.ActionStatusOld) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.ActionStatusOld = ch.ActionStatus;
			ch.CurPartsCtrl.SetEffect(19, 41, new Vector3(20f, 208, 0), new Vector3(0, 0, 0), 1f, ch.Direction, true, 30, 2, 0, -1, 0, 0, 0, 41, new Vector3(20f, 208, 0), new Vector3(0, 180, 0), -1);
		}
		int temp_motion = ((int[])BattleData.ActionData[ch.ActionStatus])[5];
		if (temp_motion < ch.MotionFrame) {
			TChara tch = header.Chara[ch.Target];
			float diff_x = CalcVectorX(ch, tch);
			float diff_z = 0.0f;
			float vector_amt = Mathf.Sqrt(diff_x * diff_x + diff_z * diff_z);
			float vector_x = diff_x / vector_amt;
			float vector_z = diff_z / vector_amt;
			float move_x = vector_x * ((int[])BattleData.ActionData[ch.ActionStatus])[4] * 2;
			float move_z = vector_z * ((int[])BattleData.ActionData[ch.ActionStatus])[4] * 2;
			ch.PosX -= move_x;
			ch.PosZ -= move_z;
		}
	}

	/// <summary>
	/// Starts a summon's departure from life step 1 or 2 to step 3. Without a hide effect it simply
	/// drops to 0 HP; otherwise it stays at 1 HP while its hide skill effect plays.
	/// </summary>
	private void SummonDead(int smnIndex) {
		TChara ch = header.Chara[smnIndex];
		if (ch.SummonLifeStep <= 0 || ch.SummonLifeStep >= 3) {
			return;
		}
		ch.SummonLifeStep = 3;
		if (ch.SummonHideEffectId < 0) {
			ch.Hp = 0f;
		} else {
			ch.Hp = 1f;
			ch.DoingSkillId = ch.SummonHideSkillId;
			ch.DoingSkillTarget = smnIndex;
			skill.SetupSkillEffect(smnIndex, new int[] { ch.SummonHideEffectId }, -1, null, false);
		}
	}

	/// <summary>
	/// Death status. A fallen skill user keeps running ActionSkill so its skill completes, and
	/// SuperGuts may revive the fighter. After the death motion, a regular fighter sends off its
	/// summon and runs death skills, and a summon moves to life step 4, which BattleLoop skips.
	/// </summary>
	private void ActionDead(int index) {
		TChara ch = header.Chara[index];
		if (header.EffectSkillCharaIndex == index) {
			ActionSkill(index);
		}
		if (SuperGutsSub(index)) {
			return;
		}
		int motion_id = ((int[])BattleData.ActionData[ch.ActionStatus])[0];
		if (ch.ActionStatus != ch.ActionStatusOld) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.ActionStatusOld = ch.ActionStatus;
			ch.CurPartsCtrl.DestroyAllEffect();
			switch (ch.CharaType) {
			case 0:
				ch.CurPartsCtrl.SetEffect(19, 0, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 60, 24, 0, -1, 0, 0, 0, 0, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				break;
			case 1:
				mSe.Play(65);
				ch.CurPartsCtrl.SetEffect(19, 160, new Vector3(-55, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 180, 40, 0, -1, 0, 0, 0, 160, new Vector3(-55, 0, 0), new Vector3(0, 180, 0), 66);
				break;
			case 2:
				mSe.Play(65);
				ch.CurPartsCtrl.SetEffect(7, 164, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 90, 27, 0, -1, 0, 0, 0, 164, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				break;
			case 3:
				mSe.Play(65);
				ch.CurPartsCtrl.SetEffect(19, 160, new Vector3(77, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 130, 42, 0, -1, 0, 0, 0, 160, new Vector3(77, 0, 0), new Vector3(0, 180, 0), 66);
				break;
			case 4:
				mSe.Play(65);
				ch.CurPartsCtrl.SetEffect(7, 164, new Vector3(0, 0, 0), new Vector3(270, 0, 0), 1, ch.Direction, false, 90, 27, 0, -1, 0, 0, 0, 164, new Vector3(0, 0, 0), new Vector3(270, 180, 90), -1);
				break;
			}
		}
		// Nothing more happens until the death motion has finished.
		if (ch.MotionFrame > 0) {
			return;
		}
		if (!ch.IsSummon) {
			if (ch.Hp <= 0f) {
				if (ch.SummonIndex >= 0) {
					SummonDead(ch.SummonIndex);
				}
				skill.DeadSkillCheck(index);
			}
		} else {
			ch.SummonLifeStep = 4;
		}
	}

	/// <summary>
	/// Revives a fighter at 0 HP with SuperGuts charges left and no self-destruct step. It sets HP
	/// to 1, spends one charge, logs skill id 257, clears ailments and forces a knock-down,
	/// bypassing super armor and Counter. Returns true when it revived.
	/// </summary>
	private bool SuperGutsSub(int index) {
		TChara ch = header.Chara[index];
		int temp_num = (int)skill.getEtcSkilldata(index, "SuperGuts");
		if (ch.Hp > 0f || temp_num <= 0 || ch.MeganteStep != 0) {
			return false;
		}
		ch.Hp = 1f;
		ch.DoingSkillIdForLog = 257;
		skill.setEtcSkilldata(index, 0, "SuperGuts", (float)(temp_num - 1), false);
		ChangeStatus(index, 5, true);
		ch.SupportAilmentTimer = 0;
		ch.SupportAilment = 0;
		ch.PartsCtrl[0].DestroyEffect(7);
		ch.PartsCtrl[1].DestroyEffect(7);
		ch.PartsCtrl[0].SetEffect(7, 108, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 10, 0, -1, 0, 0, 0, 108, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		ch.PartsCtrl[1].SetEffect(7, 108, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 10, 0, -1, 0, 0, 0, 108, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		return true;
	}

	/// <summary>
	/// Plays the stagger motion and body-type effects once. The fighter moves to status 6 when
	/// MotionFrame reaches 10.
	/// </summary>
	private void ActionStagger(int index) {
		TChara ch = header.Chara[index];
		if (ch.ActionStatus != ch.ActionStatusOld) {
			int motion_id = ((int[])BattleData.ActionData[ch.ActionStatus])[0];
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.ActionStatusOld = ch.ActionStatus;
			ch.CurPartsCtrl.DestroyAllEffect();
			switch (ch.CharaType) {
			case 0:
				ch.CurPartsCtrl.SetEffect(19, 0, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 60, 24, 0, -1, 0, 0, 0, 0, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				break;
			case 1:
				mSe.Play(65);
				ch.CurPartsCtrl.SetEffect(19, 160, new Vector3(-55, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 180, 40, 0, -1, 0, 0, 0, 160, new Vector3(-55, 0, 0), new Vector3(0, 180, 0), 66);
				break;
			case 2:
				mSe.Play(65);
				ch.CurPartsCtrl.SetEffect(7, 164, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 90, 27, 0, -1, 0, 0, 0, 164, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				break;
			case 3:
				mSe.Play(65);
				ch.CurPartsCtrl.SetEffect(19, 160, new Vector3(77, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 130, 42, 0, -1, 0, 0, 0, 160, new Vector3(77, 0, 0), new Vector3(0, 180, 0), 66);
				break;
			case 4:
				mSe.Play(65);
				ch.CurPartsCtrl.SetEffect(7, 164, new Vector3(0, 0, 0), new Vector3(270, 0, 0), 1, ch.Direction, false, 90, 27, 0, -1, 0, 0, 0, 164, new Vector3(0, 0, 0), new Vector3(270, 180, 90), -1);
				break;
			}
		}
		if (ch.MotionFrame == 10) {
			ChangeStatus(index, 6);
		}
	}

	/// <summary>
	/// Clash recoil: plays the motion once, with an effect only for team 0, pushes back from the
	/// target while above the action's threshold, and sets a random attack cooldown on the last
	/// frame.
	/// </summary>
	private void ActionClash(int index) {
		TChara ch = header.Chara[index];
		int motion_id = ((int[])BattleData.ActionData[ch.ActionStatus])[0];
		if (ch.ActionStatus != ch.ActionStatusOld) {
			ch.PartsCtrl[0].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.PartsCtrl[1].Anime((string)((object[])BattleData.MotionData[motion_id])[0], (string)((object[])BattleData.MotionData[motion_id])[1]);
			ch.ActionStatusOld = ch.ActionStatus;
			if (ch.Team == 0) {
				ch.CurPartsCtrl.SetEffect(19, 41, new Vector3(20, 208, 0), new Vector3(0f, 0f, 0f), 1f, ch.Direction, true, 30, 2, 0, -1, 0, 0, 0, 41, new Vector3(20, 208, 0), new Vector3(0f, 180f, 0f), -1);
			}
		}
		int temp_motion = ((int[])BattleData.ActionData[ch.ActionStatus])[5];
		if (temp_motion < ch.MotionFrame) {
			TChara tch = header.Chara[ch.Target];
			float diff_x = CalcVectorX(ch, tch);
			float diff_z = 0.0f;
			float vector_amt = Mathf.Sqrt(diff_x * diff_x + diff_z * diff_z);
			float vector_x = diff_x / vector_amt;
			float vector_z = diff_z / vector_amt;
			float move_x = vector_x * ((int[])BattleData.ActionData[ch.ActionStatus])[4] * 2;
			float move_z = vector_z * ((int[])BattleData.ActionData[ch.ActionStatus])[4] * 2;
			ch.PosX -= move_x;
			ch.PosZ -= move_z;
		}
		if (ch.MotionFrame == 1) {
			ch.AttackInterval = UnityEngine.Random.Range(BattleData.WEAPON_ATTACKFRAME_Min[ch.WeaponRange - 1], BattleData.WEAPON_ATTACKFRAME_Max[ch.WeaponRange - 1]);
		}
	}

	/// <summary>
	/// Lets the target of a hit guard (status 21) or evade (status 22). Returns true when the hit
	/// is avoided. Only living type-0 targets able to evade qualify, and only when they are not
	/// paralyzed or casting and the attacker has no skill wait.
	/// </summary>
	private bool AvoidCheck(int index) {
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.Target];
		if (tch.Hp <= 0f) {
			return false;
		}
		if (tch.CharaType != 0) {
			return false;
		}
		if (tch.SupportAilment == 3 || tch.SupportAilment == 9) {
			return false;
		}
		if (ch.SkillWait > 0) {
			return false;
		}
		if (tch.ActionStatus == 8) {
			return false;
		}
		if (tch.CanEvasion) {
			int range = UnityEngine.Random.Range(0, 100);
			// Guard chance in percent is GuardNum plus the target's defense bonus; 10 + 5 gives 15
			// of 100 rolls. A guard by a Counter holder also sends the attacker into status 25.
			if (range < BattleData.GuardNum + tch.SupportAddDefense) {
				if (skill.getEtcSkilldata(ch.Target, "Counter") == 1f) {
					ChangeStatus(index, 25);
				}
				ChangeStatus(ch.Target, 21);
				mSe.Play(79);
				return true;
			}
			range = UnityEngine.Random.Range(0, 100);
			if (range < BattleData.AvoidNum + tch.SupportAddEvasion) {
				ChangeStatus(ch.Target, 22);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Resolves one physical hit on ch.Target. It checks facing and reach, lets physical skills
	/// block, computes damage with a critical roll, zeroes it under protections, shows the number
	/// and applies it. It then either kills the target or applies the hit reaction listed for this
	/// hit in the action data.
	/// </summary>
	private void HitCheck(int index, int hit_count) {
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.Target];
		if (tch.Hp <= 0f) {
			return;
		}
		float range = CalcVectorX(ch, tch);
		// A hit only counts on the side the attacker faces; direction 0 needs the target at a
		// lower PosX.
		if ((range < 0f && ch.Direction != 0) || (range > 0f && ch.Direction != 1)) {
			return;
		}
		range = Mathf.Abs(range);
		// Reach is the body hit range times enlargement plus weapon hit range, weapon range and
		// 40; anything farther misses silently.
		if (BattleData.HIT_RANGE[ch.CharaType] * ch.SupportResizeValue + BattleData.WEAPON_HITRANGE[ch.WeaponRange - 1] + BattleData.WEAPON_RANGE[ch.WeaponRange - 1] + 40 < range) {
			return;
		}
		// A blocking physical skill makes type-0 targets guard, and no damage is dealt.
		if (skill.PhysicalDamageSkillCheck(ch.Target)) {
			if (tch.CharaType == 0) {
				ChangeStatus(ch.Target, 21);
				mSe.Play(79);
			}
			return;
		}
		int temp_num;
		// Sound id is a base of 26, 29 or 32 by weapon type plus the range tier, so a type 1
		// weapon in tier 2 plays 31.
		switch (ch.WeaponType) {
		case 0:
		case 3:
			temp_num = 26 + ch.WeaponSound;
			break;
		case 1:
			temp_num = 29 + ch.WeaponSound;
			break;
		default:
			temp_num = 32 + ch.WeaponSound;
			break;
		}
		mSe.Play(temp_num);
		float critical = CriticalValue(index);
		bool is_defend = false;
		float number = Damage(index, out is_defend, (float)ch.PhyAtk * ch.SupportPhyAtk * ch.SupportResizeValue * ch.OptPhyAtkUp, (float)tch.PhyDef * tch.SupportPhyDef * tch.SupportResizeValue * tch.OptPhyDefUp, BattleData.EquipLevelBridge[index, 0], critical, true);
		// Physical protection, protection against the attacker's slot-0 element, or an active
		// self-destruct step cancels the damage and shows it as defended.
		if (skill.getEtcSkilldata(ch.Target, "Protection-Physics-Time") > 0f) {
			number = 0f;
			is_defend = true;
		}
		if (skill.getEtcSkilldata(ch.Target, "Protection-" + SkillMaster.SKILL_ELEMENT_STRING[ch.Element[0]] + "-Time") > 0f) {
			number = 0f;
			is_defend = true;
		}
		if (tch.MeganteStep > 0) {
			number = 0f;
			is_defend = true;
		}
		if (is_defend) {
			tch.CurPartsCtrl.ShowDefendDamageNum((int)number);
		} else if (critical > 1f) {
			tch.CurPartsCtrl.ShowCriticalNum((int)number);
		} else {
			tch.CurPartsCtrl.ShowDamageNum((int)number, default(Color));
		}
		tch.Hp -= (int)number;
		// Only damage dealt by team-0 slots to the other side is added to mDamagePool.
		if (index < Team1Num && ch.Team != tch.Team) {
			mDamagePool += (int)number;
		}
		int temp_num6 = SkillMaster.GetDamageEffect(ch.WeaponType, ch.WeaponLevel, critical);
		if (temp_num6 >= 0) {
			tch.CurPartsCtrl.SetEffect(19, temp_num6, new Vector3(0, 100, 0), new Vector3(0, 0, 0), 1, tch.Direction, true, 30, 1, 0, -1, 0, 0, 0, temp_num6, new Vector3(0, 100, 0), new Vector3(0, 180, 0), -1);
		}
		// Damage that ends a target's HP switches it to status 7. A skill user keeps its
		// MotionFrame so its skill can finish.
		if (tch.Hp <= 0f && tch.MeganteStep == 0) {
			int temp_num7 = tch.MotionFrame;
			ChangeStatus(ch.Target, 7);
			if (header.EffectSkillCharaIndex == ch.Target) {
				tch.MotionFrame = temp_num7;
			}
			return;
		}
		// Reactions skip the current skill user and non-human or casting targets. Hit flag 1 gives
		// status 3 when the two face each other and status 4 from behind; flag 2 knocks down and
		// sets the target's facing opposite to the attacker's.
		if (header.EffectSkillCharaIndex != ch.Target && tch.CharaType == 0 && tch.ActionStatus != 8 && tch.ActionStatus != 42) {
			if (((int[])BattleData.ActionData[ch.AttackType])[9 + hit_count] == 1) {
				if (ch.Direction != tch.Direction) {
					if (ChangeStatus(ch.Target, 3) == 1) {
						skill.CancelEffect(ch.Target);
						tch.AttackType = 0;
					}
				} else if (ChangeStatus(ch.Target, 4) == 1) {
					skill.CancelEffect(ch.Target);
					tch.AttackType = 0;
				}
			} else if (((int[])BattleData.ActionData[ch.AttackType])[9 + hit_count] == 2) {
				tch.DamageOriginChara = index;
				if (ChangeStatus(ch.Target, 5) == 1) {
					if (ch.Direction == 0) {
						tch.Direction = 1;
					} else {
						tch.Direction = 0;
					}
					skill.CancelEffect(ch.Target);
					tch.AttackType = 0;
				}
			}
		}
		ch.SkillDamage = number;
		// A successful additional effect on a target in ailment 1 sends it to idle.
		if (skill.AdditionSkillCheck(index) && tch.SupportAilment == 1) {
			ChangeStatus(ch.Target, 0);
		}
	}

	/// <summary>
	/// Decides whether an effect from checkChar may hit target. Ailments 0-3 and 5-9 allow only
	/// opponents. Under ailment 4 the user hits opponents when it is the last living member of its
	/// side and its own team otherwise. Any other ailment value allows nothing.
	/// </summary>
	private bool IsEffectiveHit(int checkChar, int target) {
		TChara ch = header.Chara[checkChar];
		TChara tch = header.Chara[target];
		if (ch.SupportAilment == 0 && ch.Team != tch.Team) {
			return true; 
		}
		if (ch.SupportAilment == 1 && ch.Team != tch.Team) {
			return true;
		}
		if (ch.SupportAilment == 2 && ch.Team != tch.Team) {
			return true;
		}
		if (ch.SupportAilment == 3 && ch.Team != tch.Team) {
			return true;
		}
		if (ch.SupportAilment == 5 && ch.Team != tch.Team) {
			return true;
		}
		if (ch.SupportAilment == 6 && ch.Team != tch.Team) {
			return true;
		}
		if (ch.SupportAilment == 9 && ch.Team != tch.Team) {
			return true;
		}
		if (ch.SupportAilment == 7 && ch.Team != tch.Team) {
			return true;
		}
		if (ch.SupportAilment == 8 && ch.Team != tch.Team) {
			return true;
		}
		if (ch.SupportAilment == 4) {
			int num = 0;
			int num2 = 0;
			for (int i = 0; i < CharaNum; i++) {
				TChara tch2 = header.Chara[i];
				if (ch.Team == tch2.Team && tch2.Hp > 0f) {
					num++;
				}
				if (ch.Team != tch2.Team && tch2.Hp > 0f) {
					num2++;
				}
			}
			if (num == 1) {
				if (ch.Team != tch.Team) {
					return true;
				}
				if (ch.Team == tch.Team) {
					return false;
				}
			} else {
				if (ch.Team != tch.Team) {
					return false;
				}
				if (ch.Team == tch.Team) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Applies hit slot num of effect record eff_idx to every regular fighter it may reach. Each
	/// eligible target can guard or evade, then takes magic damage unless protected, and either
	/// falls, reacts, receives the effect's ailment, or adds to a drain heal. Skill 209 turns the
	/// damage into healing for the caster, capped at 99999.
	/// </summary>
	public void EffectHitCheck(int eff_idx, int num) {
		TCharaEffect eff = header.CharaEffect[eff_idx];
		TChara pl_ch = header.Chara[eff.Player];
		bool is_for_heal = false;
		if (pl_ch.DoingSkillId == 209) {
			is_for_heal = true;
		}
		int heal_sum = 0;
		int damage_attacker = eff.Player;
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			if (ch.GObj == null) {
				continue;
			}
			if (!IsEffectiveHit(eff.Player, i)) {
				continue;
			}
			// A hit flag of 0 limits the slot to the effect's own target.
			if (eff.Hit[num] == 0 && i != eff.Target) {
				continue;
			}
			if (ch.Hp <= 0f) {
				continue;
			}
			int temp_id = eff.SkillId;
			int temp_num = eff.EffectId;
			int temp_num2 = 0;
			if (temp_num >= 0 && temp_num <= 17) {
				switch (temp_num % 3) {
				case 0:
					temp_num2 = 3;
					break;
				case 1:
					temp_num2 = 4;
					break;
				case 2:
					temp_num2 = 5;
					break;
				}
			}
			TChara tch = header.Chara[eff.Player];
			// Skills with range type 4 only reach fighters within 120 x units of the effect
			// object.
			temp_num2 = SkillMaster.GetRange(temp_id);
			float diff_x = eff.GObj[num].transform.position.x - ch.GObj.transform.position.x;
			float diff_x2 = Mathf.Abs(diff_x);
			float temp_num3 = 120f;
			if (temp_num2 == 4 && diff_x2 > temp_num3) {
				continue;
			}
			// Effect 28 ends enlargement on a non-boss fighter and restores its bridged scale
			// before damage.
			if (eff.EffectId == 28 && ch.IsBoss == 0 && ch.SupportResizeTime > 0f && ch.SupportResizeValue > 1f) {
				ch.SupportResizeValue = 1f;
				ch.SupportResizeTime = 0f;
				int type = BattleData.CharaTypeBridge[i];
				float scl = BattleData.CharaScaleBridge[i];
				float def_scl = BattleData.CHARA_DEFAULT_SCALE[type];
				for (int j = 0; j < 2; j++) {
					GameObject partsObj = ch.GObjCtrl[j];
					ch.PartsCtrl[j].ScaleBattle(scl, def_scl, true);
				}
			}
			// Fighters already knocked down are not hit again.
			if (ch.ActionStatus == 5) {
				continue;
			}
			float ofs = 0f;
			bool is_defend;
			// Skill effects use the higher of the skill guard and the all-magic guard chance,
			// logging skill id 398 or 400 on a guard, then the higher avoid chance.
			if (eff.SkillId >= 0) {
				if (ch.CharaType == 0 && ch.SupportAilment != 3 && ch.SupportAilment != 9 && ch.ActionStatus != 8 && ch.ActionStatus != 42 && ch.ActionStatus != 22 && ch.ActionStatus != 21) {
					int num3 = UnityEngine.Random.Range(0, 100);
					float num4 = skill.getEtcSkilldata(i, "MagicSkill-guard");
					int num5 = -1;
					if (num4 < skill.getEtcSkilldata(i, "MagicAll-guard")) {
						num5 = 400;
						num4 = skill.getEtcSkilldata(i, "MagicAll-guard");
					} else {
						num5 = 398;
					}
					if (num4 > 0f && num3 <= num4) {
						ch.DoingSkillIdForLog = num5;
						ChangeStatus(i, 21);
						mSe.Play(79);
						continue;
					}
					int num6 = UnityEngine.Random.Range(0, 100);
					float num7 = skill.getEtcSkilldata(i, "MagicSkill-Avoid");
					if (num7 < skill.getEtcSkilldata(i, "MagicAll-Avoid")) {
						num7 = skill.getEtcSkilldata(i, "MagicAll-Avoid");
					}
					if (num7 > 0f && num6 <= num7) {
						ChangeStatus(i, 22);
						continue;
					}
				}
				TChara pl_tch = header.Chara[eff.Player];
				float val = SkillMaster.GetValue(eff.SkillId);
				// Category 7 skills use a skill value of 1, so only the caster's magic attack
				// scales the damage.
				if (SkillMaster.GetCategory(eff.SkillId) == 7) {
					val = 1f;
				}
				// Damage reads its defender from the attacker's Target, so Target is pointed at
				// this fighter for the call and then restored.
				int num8 = pl_tch.Target;
				pl_tch.Target = i;
				ofs = Damage(eff.Player, out is_defend, val * (float)pl_tch.MagAtk * pl_tch.SupportMagAtk * pl_tch.SupportResizeValue * pl_tch.OptMagAtkUp, (float)ch.MagDef * ch.SupportMagDef * ch.SupportResizeValue * ch.OptMagDefUp, BattleData.EquipLevelBridge[eff.Player, 0], 1f, true);
				pl_tch.Target = num8;
			} else {
				// Plain weapon projectiles (SkillId -1) use the magic ball guard and avoid
				// chances, with log id 396 for a ball guard.
				if (eff.SkillId == -1 && ch.CharaType == 0 && ch.SupportAilment != 3 && ch.SupportAilment != 9 && ch.ActionStatus != 8 && ch.ActionStatus != 42) {
					int num9 = UnityEngine.Random.Range(0, 100);
					float num10 = skill.getEtcSkilldata(i, "MagicBall-guard");
					int num11 = -1;
					if (num10 < skill.getEtcSkilldata(i, "MagicAll-guard")) {
						num11 = 400;
						num10 = skill.getEtcSkilldata(i, "MagicAll-guard");
					} else {
						num11 = 396;
					}
					if (num10 > 0f && num9 <= num10) {
						ch.DoingSkillIdForLog = num11;
						ChangeStatus(i, 21);
						mSe.Play(79);
						continue;
					}
					int num12 = UnityEngine.Random.Range(0, 100);
					float num13 = skill.getEtcSkilldata(i, "MagicBall-Avoid");
					if (num13 < skill.getEtcSkilldata(i, "MagicAll-Avoid")) {
						num13 = skill.getEtcSkilldata(i, "MagicAll-Avoid");
					}
					if (num13 > 0f && num12 <= num13) {
						ChangeStatus(i, 22);
						continue;
					}
				}
				float num14 = (float)tch.MagAtk * tch.SupportMagAtk * tch.SupportResizeValue * tch.OptMagAtkUp;
				float num15 = (float)ch.MagDef * ch.SupportMagDef * ch.SupportResizeValue * ch.OptMagDefUp;
				ofs = Damage(eff.Player, out is_defend, num14, num15, BattleData.EquipLevelBridge[eff.Player, 0], 1f, true);
			}
			// Magic protection, or protection against the caster's slot-0 element, reduces the
			// damage to 0.
			if (skill.getEtcSkilldata(i, "Protection-Magic-Time") > 0f) {
				ofs = 0f;
				is_defend = true;
			}
			if (skill.getEtcSkilldata(i, "Protection-" + SkillMaster.SKILL_ELEMENT_STRING[tch.Element[0]] + "-Time") > 0f) {
				ofs = 0f;
				is_defend = true;
			}
			if (ofs < 0f) {
				ofs = 0f;
			}
			if (is_defend) {
				ch.CurPartsCtrl.ShowDefendDamageNum((int)ofs);
			} else {
				ch.CurPartsCtrl.ShowDamageNum((int)ofs, default(Color));
			}
			TChara pl_tch4 = header.Chara[damage_attacker];
			if (damage_attacker < Team1Num && pl_tch4.Team != ch.Team) {
				mDamagePool += (int)ofs;
			}
			ch.Hp -= (int)ofs;
			if (ch.Hp <= 0f) {
				int num16 = ch.MotionFrame;
				ChangeStatus(i, 7);
				if (header.EffectSkillCharaIndex == i) {
					ch.MotionFrame = num16;
				}
			} else {
				if (ch.CharaType == 0 && ch.ActionStatus != 8 && ch.ActionStatus != 42) {
					// A knock-down flag forces status 5 unless the fighter is already down.
					// Otherwise the reaction is status 3 when the two face each other and status 4
					// from behind.
					if (eff.Down[num] == 1) {
						if (ch.ActionStatus != 5) {
							ch.DamageOriginChara = eff.Player;
							if (ChangeStatus(i, 5) == 1) {
								skill.CancelEffect(i);
							}
						}
					} else if (tch.Direction != ch.Direction) {
						if (ChangeStatus(i, 3) == 1) {
							skill.CancelEffect(i);
						}
					} else if (ChangeStatus(i, 4) == 1) {
						skill.CancelEffect(i);
					}
				}
				// A timer of -1 blocks new ailments, and effects without an ailment stop here. The
				// drain heal below is therefore reached only for effects that carry an ailment.
				if (ch.SupportAilmentTimer == -1) {
					continue;
				}
				if (eff.Ailment[num] <= 0) {
					continue;
				}
				// A new ailment cures confusion first and picks a normal target again.
				if (ch.SupportAilment == 4) {
					ch.SupportAilment = 0;
					if (!ChangeTarget(i)) {
						ChangeTargetConcentrated(i);
					}
				}
				TChara pl_tch2 = header.Chara[damage_attacker];
				if (!is_for_heal) {
					int num17 = -1;
					Vector3 angle = Vector3.zero;
					// The ailment lasts the caster's skill timer times the resistance: 300 frames
					// at resistance 0.5 gives 150. Zero resistance blocks it. Ailment 9 shows both
					// the poison and paralysis conditions.
					if (eff.Ailment[num] == 1 && ch.SupportResistPoison > 0f) {
						ch.SupportAilment = eff.Ailment[num];
						num17 = 123;
						angle = new Vector3(0, 180, 0);
						ch.CurPartsCtrl.SetCondition(0);
						ch.SupportAilmentTimer = (int)(SkillMaster.GetTimer(pl_tch2.DoingSkillId) * ch.SupportResistPoison);
					} else if (eff.Ailment[num] == 3 && ch.SupportResistParalysis > 0f) {
						ch.SupportAilment = eff.Ailment[num];
						num17 = 124;
						angle = new Vector3(0, 180, 0);
						ch.CurPartsCtrl.SetCondition(1);
						ch.SupportAilmentTimer = (int)(SkillMaster.GetTimer(pl_tch2.DoingSkillId) * ch.SupportResistParalysis);
					} else if (eff.Ailment[num] == 4 && ch.SupportResistConfusion > 0f) {
						ch.SupportAilment = eff.Ailment[num];
						num17 = 125;
						angle = new Vector3(0, 0, 180);
						ch.CurPartsCtrl.SetCondition(2);
						ch.SupportAilmentTimer = (int)(SkillMaster.GetTimer(pl_tch2.DoingSkillId) * ch.SupportResistConfusion);
					} else if (eff.Ailment[num] == 9 && ch.SupportResistParalysisPoison > 0f) {
						ch.SupportAilment = eff.Ailment[num];
						num17 = 124;
						angle = new Vector3(0, 180, 0);
						ch.CurPartsCtrl.SetCondition(0);
						ch.CurPartsCtrl.SetCondition(1);
						ch.SupportAilmentTimer = (int)(SkillMaster.GetTimer(pl_tch2.DoingSkillId) * ch.SupportResistParalysisPoison);
					}
					if (num17 == -1) {
						continue;
					}
					ch.PartsCtrl[0].SetEffect(7, num17, new Vector3(0f, 0f, 0f), new Vector3(0, 0, 0), 1, ch.Direction, true, -1, 1, 0, -1, 0, 0, 0, num17, new Vector3(0, 0, 0), angle, -1);
					ch.PartsCtrl[1].SetEffect(7, num17, new Vector3(0f, 0f, 0f), new Vector3(0, 0, 0), 1, ch.Direction, true, -1, 1, 0, -1, 0, 0, 0, num17, new Vector3(0, 0, 0), angle, -1);
					continue;
				}
				// Drain adds the skill value times the damage dealt to this fighter into the
				// caster's heal.
				heal_sum += (int)(SkillMaster.GetValue(pl_tch2.DoingSkillId) * ofs);
				ch.CurPartsCtrl.SetCondition(6);
				ch.CurPartsCtrl.SetEffect(7, 119, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 90, 1, 45, -1, 0, 0, 0, 119, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			}
		}
		// Heal tiers pick the effect: up to 300 uses 105, up to 1000 uses 106, above that 107. The
		// heal also lowers mDamagePool.
		if (is_for_heal && heal_sum > 0) {
			if (heal_sum > 99999) {
				heal_sum = 99999;
			}
			pl_ch.Hp += heal_sum;
			mDamagePool -= heal_sum;
			if (pl_ch.Hp > pl_ch.MaxHp) {
				pl_ch.Hp = pl_ch.MaxHp;
			}
			int type2 = 0;
			if (heal_sum <= 300) {
				type2 = 0;
			} else if (heal_sum <= 1000) {
				type2 = 1;
			} else {
				type2 = 2;
			}
			pl_ch.CurPartsCtrl.Heal((float)heal_sum);
			pl_ch.CurPartsCtrl.SetEffect(7, 105 + type2, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, pl_ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 1, 0, -1, 0, 0, 0, 105 + type2, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		}
	}

	/// <summary>
	/// Area skill hit from fighter index. hit_area 3 limits it to opponents 0-400 units in front.
	/// Regular opponents take magic damage with a critical roll, damage_value acting as the power
	/// ratio; they fall at 0 HP or are knocked down, then receive the ailment or add to the drain
	/// heal.
	/// </summary>
	public void EffectHitCheck2(int index, int hit_area, int damage_value, int ailment) {
		TChara ch = header.Chara[index];
		bool is_for_heal = false;
		int heal_sum = 0;
		if (ch.DoingSkillId == 209) {
			is_for_heal = true;
		}
		// Non-human casters use a fixed ailment time base of 150 frames; type 0 uses its skill
		// timer.
		int base_tm = 150;
		if (ch.CharaType == 0) {
			base_tm = SkillMaster.GetTimer(ch.DoingSkillId);
		}
		for (int i = 0; i < (CharaNum + SummonNum); i++) {
			TChara tch = header.Chara[i];
			if (tch.GObj == null) {
				continue;
			}
			if (tch.Team == ch.Team) {
				continue;
			}
			if (tch.Hp <= 0f) {
				continue;
			}
			int num7 = hit_area;
			if (num7 == 3) {
				float diff_x = 0f;
				if (ch.Direction == 0) {
					diff_x = tch.GObj.transform.position.x - ch.GObj.transform.position.x;
				} else {
					diff_x = ch.GObj.transform.position.x - tch.GObj.transform.position.x;
				}
				if (diff_x > 400 || diff_x < 0f) {
					continue;
				}
			}
			float ofs = 0f;
			bool is_defend;
			// Summon slots are scanned but take no damage, so ofs stays 0 and the loop moves on
			// for them.
			if (i < CharaNum) {
				float mag_atk = (float)damage_value * (float)ch.MagAtk * ch.SupportMagAtk * ch.SupportResizeValue * ch.OptMagAtkUp;
				float mag_def = (float)tch.MagDef * tch.SupportMagDef * tch.SupportResizeValue * tch.OptMagDefUp;
				float critical = CriticalValue(index);
				ofs = Damage(index, out is_defend, mag_atk, mag_def, BattleData.EquipLevelBridge[index, 0], critical, true);
				tch.Hp -= (int)ofs;
				if (tch.Hp < 0f) {
					tch.Hp = 0f;
				}
				if (is_defend) {
					tch.CurPartsCtrl.ShowDefendDamageNum((int)ofs);
				} else if (critical > 1f) {
					tch.CurPartsCtrl.ShowCriticalNum((int)ofs);
				} else {
					tch.CurPartsCtrl.ShowDamageNum((int)ofs, default(Color));
				}
			}
			if (i < CharaNum && tch.Hp <= 0f) {
				int temp_frame = tch.MotionFrame;
				ChangeStatus(i, 7);
				if (header.EffectSkillCharaIndex == i) {
					tch.MotionFrame = temp_frame;
				}
			}
			// Only fighters that took positive damage get the knock-down, the ailment or the heal
			// share.
			if (ofs <= 0f) {
				continue;
			}
			if (tch.CharaType == 0 && tch.ActionStatus != 8 && tch.ActionStatus != 42 && tch.ActionStatus != 5) {
				tch.DamageOriginChara = index;
				if (ChangeStatus(i, 5) == 1) {
					skill.CancelEffect(i);
				}
			}
			if (ailment > 0 && !is_for_heal) {
				int eff_id = 0;
				Vector3 angle = Vector3.zero;
				bool cond_for = false;
				if (ailment == 1 && tch.SupportResistPoison > 0f) {
					tch.SupportAilment = ailment;
					tch.SupportAilmentTimer = (int)((float)base_tm * tch.SupportResistPoison);
					eff_id = 123;
					angle = new Vector3(0, 180, 0);
					tch.CurPartsCtrl.SetCondition(0);
					cond_for = true;
				} else if (ailment == 3 && tch.SupportResistParalysis > 0f) {
					tch.SupportAilment = ailment;
					tch.SupportAilmentTimer = (int)((float)base_tm * tch.SupportResistParalysis);
					eff_id = 124;
					angle = new Vector3(0, 180, 0);
					tch.CurPartsCtrl.SetCondition(1);
					cond_for = true;
				} else if (ailment == 4 && tch.SupportResistConfusion > 0f) {
					tch.SupportAilment = ailment;
					tch.SupportAilmentTimer = (int)((float)base_tm * tch.SupportResistConfusion);
					eff_id = 125;
					angle = new Vector3(0, 0, 180);
					tch.CurPartsCtrl.SetCondition(2);
					cond_for = true;
				} else if (ailment == 9 && tch.SupportResistParalysisPoison > 0f) {
					tch.SupportAilment = ailment;
					tch.SupportAilmentTimer = (int)((float)base_tm * tch.SupportResistParalysisPoison);
					eff_id = 124;
					angle = new Vector3(0, 180, 0);
					tch.CurPartsCtrl.SetCondition(0);
					tch.CurPartsCtrl.SetCondition(1);
					cond_for = true;
				}
				if (cond_for) {
					// Which facing carries the angle in the rotation or the mirrored-angle
					// argument depends on the target's current direction.
					if (tch.Direction == 0) {
						tch.PartsCtrl[0].SetEffect(7, eff_id, new Vector3(0f, 0f, 0f), new Vector3(0, 0, 0), 1, tch.Direction, true, -1, 1, 0, -1, 0, 0, 0, eff_id, new Vector3(0, 0, 0), angle, -1);
						tch.PartsCtrl[1].SetEffect(7, eff_id, new Vector3(0f, 0f, 0f), angle, 1, tch.Direction, true, -1, 1, 0, -1, 0, 0, 0, eff_id, new Vector3(0, 0, 0), new Vector3(0, 0, 0), -1);
					} else {
						tch.PartsCtrl[0].SetEffect(7, eff_id, new Vector3(0f, 0f, 0f), angle, 1, tch.Direction, true, -1, 1, 0, -1, 0, 0, 0, eff_id, new Vector3(0, 0, 0), new Vector3(0, 0, 0), -1);
						tch.PartsCtrl[1].SetEffect(7, eff_id, new Vector3(0f, 0f, 0f), new Vector3(0, 0, 0), 1, tch.Direction, true, -1, 1, 0, -1, 0, 0, 0, eff_id, new Vector3(0, 0, 0), angle, -1);
					}
				}
			} else {
				if (!is_for_heal) {
					continue;
				}
				heal_sum += (int)(SkillMaster.GetValue(ch.DoingSkillId) * ofs);
				tch.CurPartsCtrl.SetCondition(6);
				tch.CurPartsCtrl.SetEffect(7, 119, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, tch.Direction, true, 90, 1, 45, -1, 0, 0, 0, 119, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			}
		}
		if (is_for_heal && heal_sum > 0) {
			if (heal_sum > 99999) {
				heal_sum = 99999;
			}
			ch.Hp += heal_sum;
			mDamagePool -= heal_sum;
			if (ch.Hp > ch.MaxHp) {
				ch.Hp = ch.MaxHp;
			}
			int type = 0;
			if (heal_sum <= 300) {
				type = 0;
			} else if (heal_sum <= 1000) {
				type = 1;
			} else {
				type = 2;
			}
			ch.CurPartsCtrl.Heal((float)heal_sum);
			ch.CurPartsCtrl.SetEffect(7, 105 + type, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, SKILL_LINE_LIGHT_INTERVAL, 1, 0, -1, 0, 0, 0, 105 + type, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		}
	}

	/// <summary>
	/// Damage equal to a share of the target's current HP: 8000 HP with skill value 0.25 takes
	/// 2000. Bosses take 0, and magic protection shows the hit as defended. The amount is stored in
	/// SkillDamage.
	/// </summary>
	private void CalcSuperDrainDamage(int index) {
		TChara ch = header.Chara[index];
		TChara ch2 = header.Chara[ch.Target];
		if (ch.Hp <= 0f) {
			return;
		}
		if (ch2.Hp <= 0f) {
			return;
		}
		float number = ch2.Hp * SkillMaster.GetValue(ch.DoingSkillId);
		bool is_defend = false;
		if (ch2.IsBoss != 0) {
			number = 0f;
		}
		if (skill.getEtcSkilldata(ch.Target, "Protection-Magic-Time") > 0f) {
			number = 0f;
			is_defend = true;
		}
		if (is_defend) {
			ch2.CurPartsCtrl.ShowDefendDamageNum((int)number);
		} else {
			ch2.CurPartsCtrl.ShowDamageNum((int)number, default(Color));
		}
		ch2.Hp -= (int)number;
		ch.SkillDamage = number;
		if (ch2.Hp <= 0f) {
			int temp_num = ch.MotionFrame;
			ChangeStatus(ch.Target, 7);
			if (header.EffectSkillCharaIndex == index) {
				ch.MotionFrame = temp_num;
			}
		}
	}

	/// <summary>
	/// Hits every living opponent with magic damage times the skill value and stores the total in
	/// SkillDamage. Magic protection zeroes a target's share.
	/// </summary>
	private void CalcDrainAllDamage(int index) {
		TChara ch = header.Chara[index];
		if (ch.Hp <= 0f) {
			return;
		}
		List<int> target_list = new List<int>();
		for (int i = 0; i < CharaNum; i++)
		{
			TChara oppo = header.Chara[i];
			if (oppo.Hp <= 0f) {
				continue;
			}
			if (ch.Team == oppo.Team) {
				continue;
			}
			target_list.Add(i);
		}
		float power = SkillMaster.GetValue(ch.DoingSkillId);
		ch.SkillDamage = 0f;
		foreach (int i in target_list) {
			TChara oppo = header.Chara[i];
			bool is_defend = false;
			float number = Damage(index, out is_defend, ch.MagAtk * ch.SupportMagAtk * ch.SupportResizeValue, oppo.MagDef * oppo.SupportMagDef * oppo.SupportResizeValue, BattleData.EquipLevelBridge[index, 0], 1f, false);
			number *= power;
			if (skill.getEtcSkilldata(i, "Protection-Magic-Time") > 0f) {
				number = 0f;
				is_defend = true;
			}
			if (is_defend) {
				oppo.CurPartsCtrl.ShowDefendDamageNum((int)number);
			} else {
				oppo.CurPartsCtrl.ShowDamageNum((int)number, default(Color));
			}
			oppo.Hp -= (int)number;
			ch.SkillDamage += number;
			if (oppo.Hp <= 0f) {
				int temp_num = ch.MotionFrame;
				ChangeStatus(i, 7);
				if (header.EffectSkillCharaIndex == index) {
					ch.MotionFrame = temp_num;
				}
			}
		}
	}

	/// <summary>
	/// Returns the damage multiplier for one attack. Ailment 6 never crits. Otherwise a roll below
	/// 3 times SupportCritical out of 100 crits (3 of 100 at the neutral 1) and uses the larger of
	/// 2 and SupportCriticalDamage; no crit returns 1.
	/// </summary>
	private float CriticalValue(int index) {
		TChara ch = header.Chara[index];
		float cri = 0f;
		if (ch.SupportAilment == 6) {
			cri = 1f;
		} else {
			int i = UnityEngine.Random.Range(0, 100);
			if (i < 3f * ch.SupportCritical) {
				cri = 2f;
				if (cri < ch.SupportCriticalDamage) {
					cri = ch.SupportCriticalDamage;
				}
			} else {
				cri = 1f;
			}
		}
		return cri;
	}

	/// <summary>
	/// Computes damage from attack and defense against the attacker's current Target, so callers
	/// set Target first. It applies defense reduction, critical, element matchups, a ±20% roll,
	/// element buffs, the global damage adjustment, type killers and weapon defense, then clamps to
	/// 1..99999. Zero or negative attack returns 0.
	/// </summary>
	private float Damage(int index, out bool is_defend, float atk, float def, int level, float critical, bool invicible_check = false) {
		is_defend = false;
		if (atk <= 0f) {
			return 0f;
		}
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.Target];
		// An invincible target takes 0 and reports a defended hit, but only when the caller asks
		// for the check.
		if (invicible_check && tch.SuperArmorInvincibleCnt > 0) {
			is_defend = true;
			return 0f;
		}
		float num = atk;
		float num2 = num * 0.1f;
		float num3 = def * 0.2f;
		float elmcof = 0f;
		// Each of the target's slots 1-5 multiplies by ELEMENT_STRONG when its first matchup entry
		// equals the attack element and by ELEMENT_WEAK when its second does.
		int elm = ch.Element[0];
		if (elm >= 0) {
			elmcof = 1f;
			for (int j = 1; j < 6; j++) {
				if (BattleData.ELEMENT_DATA[tch.Element[j]][0] == elm) {
					elmcof *= BattleData.ELEMENT_STRONG;
				} else if (BattleData.ELEMENT_DATA[tch.Element[j]][1] == elm) {
					elmcof *= BattleData.ELEMENT_WEAK;
				}
			}
		} else {
			elmcof = 1f;
		}
		// Defense removes up to 95% of a tenth of attack. Attack 1000 against defense 2000 gives
		// 100 - 40 = 60 before the roll; defense 5000 reaches the cap and leaves 5.
		float num4 = num3 / num;
		if (num4 > 0.95f) {
			num4 = 0.95f;
		}
		num2 = (num2 - num2 * num4) * critical * elmcof * UnityEngine.Random.Range(0.8f, 1.2f);
		if (elm >= 0) {
			num2 *= ch.SupportElementAtk[elm];
			float temp_num5 = tch.SupportElementDef[elm];
			float temp_num6 = tch.SupportElementDef[10];
			float temp_num7 = ((temp_num5 > temp_num6) ? temp_num6 : temp_num5);
			float temp_num8 = tch.SupportElementDefActive[elm];
			float temp_num9 = tch.SupportElementDefActive[10];
			float temp_num10 = -1f;
			// Active element defense combines the element's slot and slot 10, where -1 means
			// unset. Two values at or below 1 take the smaller; any value above 1 takes the
			// larger; one set value is used alone; none gives 1.
			if (temp_num8 != -1f && temp_num8 <= 1f && temp_num9 != -1f && temp_num9 <= 1f) {
				temp_num10 = ((temp_num8 < temp_num9) ? temp_num8 : temp_num9);
			}
			if (temp_num8 > 1f || temp_num9 > 1f) {
				temp_num10 = ((temp_num8 > temp_num9) ? temp_num8 : temp_num9);
			}
			if (temp_num10 == -1f && (temp_num8 == -1f || temp_num9 == -1f)) {
				if (temp_num8 != -1f) {
					temp_num10 = temp_num8;
				}
				if (temp_num9 != -1f) {
					temp_num10 = temp_num9;
				}
			}
			if (temp_num10 < 0f) {
				temp_num10 = 1f;
			}
			// An active value above 1 always applies. One below the passive defense replaces it;
			// otherwise a passive defense below 1 applies.
			if (temp_num10 > 1f) {
				num2 *= temp_num10;
			} else if (temp_num10 < temp_num7) {
				num2 *= temp_num10;
			} else if (temp_num7 < 1f) {
				num2 *= temp_num7;
			}
			num2 *= ch.OptElmAtkUp[elm];
			num2 *= 1f / ch.OptElmDefUp[elm];
		}
		// Damage above the adjust threshold keeps only a share of the excess. With threshold 5000
		// and rate 0.5, 7000 becomes 6000.
		if (BattleData.DamageAdjustFlag > 0 && num2 > (float)BattleData.DamageAdjustNum) {
			float temp_num11 = num2 - (float)BattleData.DamageAdjustNum;
			temp_num11 *= BattleData.DamageAdjustRate;
			num2 = (float)BattleData.DamageAdjustNum + temp_num11;
		}
		// Only the first killer bonus of at least 1 that matches the target's body type applies,
		// or slot 1 against an enlarged non-boss, where the bonus is multiplied by the
		// enlargement.
		for (int j = 0; j < ch.SupportTypeKiller.Length; j++) {
			if (ch.SupportTypeKiller[j] >= 1f) {
				if (j == tch.CharaType) {
					num2 *= ch.SupportTypeKiller[j];
					break;
				}
				if (j == 1 && tch.IsBoss == 0 && tch.SupportResizeTime > 0f && tch.SupportResizeValue > 1f) {
					num2 *= ch.SupportTypeKiller[j] * tch.SupportResizeValue;
					break;
				}
			}
		}
		// A non-critical type-0 hit against a weapon-type defense below 1 is reduced and shown as
		// defended.
		if (ch.CharaType == 0 && critical <= 1f && tch.SupportWeaponDef[ch.WeaponType] < 1f) {
			num2 *= tch.SupportWeaponDef[ch.WeaponType];
			is_defend = true;
		}
		if (num2 < 1f) {
			num2 = 1f;
		}
		if (num2 > 99999f) {
			num2 = 99999f;
		}
		return num2;
	}

	/// <summary>
	/// Status change with super armor and Counter handling enabled.
	/// </summary>
	public int ChangeStatus(int index, int status) {
		return ChangeStatus(index, status, false);
	}

	/// <summary>
	/// Switches a fighter to a new action status and restarts its motion length. Returns 1 when
	/// applied and 0 when rejected. Rejected cases: hit reactions on the current skill user, idle
	/// at 0 HP, repeating idle or death, death during self-destruct step 1, and reactions absorbed
	/// by super armor.
	/// </summary>
	public int ChangeStatus(int index, int status, bool nonSkillCheck) {
		TChara ch = header.Chara[index];
		if (status == 7) {
			ch.DoingSkillIdForLog = -1;
		}
		// The skill user cannot be moved, staggered or knocked out of its skill.
		if (index == header.EffectSkillCharaIndex && (status == 3 || status == 4 || status == 5 || status == 44 || status == 1 || status == 2)) {
			return 0;
		}
		if (ch.Hp <= 0f && status == 0) {
			return 0;
		}
		if (status == 0 && status == ch.ActionStatus) {
			return 0;
		}
		if (status == 7 && status == ch.ActionStatus) {
			return 0;
		}
		if (status == 7 && ch.MeganteStep == 1) {
			return 0;
		}
		// Super armor 2 absorbs statuses 3, 4 and 5 and super armor 1 absorbs status 5, each
		// starting the invincibility window if it is not running. Passing nonSkillCheck true skips
		// these checks and the Counter swap.
		if (!nonSkillCheck) {
			if (ch.SupportSuperArmor == 2 && (status == 3 || status == 4 || status == 5)) {
				if (ch.SuperArmorInvincibleCnt <= 0) {
					ch.SuperArmorInvincibleCnt = ch.SuperArmorInvincibleTerm;
				}
				return 0;
			}
			if (ch.SupportSuperArmor == 1 && status == 5) {
				if (ch.SuperArmorInvincibleCnt <= 0) {
					ch.SuperArmorInvincibleCnt = ch.SuperArmorInvincibleTerm;
				}
				return 0;
			}
			// A Counter holder sent into guard or clash switches to status 24 with attack type 19
			// and logs skill id 262.
			if (skill.getEtcSkilldata(index, "Counter") != 0f && (status == 21 || status == 25)) {
				ch.DoingSkillIdForLog = 262;
				ch.AttackType = 19;
				status = 24;
			}
		}
		// A knock-down drops any queued attack.
		if (status == 5) {
			ch.AttackType = 0;
		}
		ch.ActionStatusOld = ch.ActionStatus;
		ch.ActionStatus = status;
		int motion_id = ((int[])BattleData.ActionData[status])[0];
		ch.MotionFrame = GetMotionFrame(motion_id);
		ActionEffect(index, status);
		return 1;
	}

	/// <summary>
	/// Motion lengths in the table are halved, so a 60-frame entry runs for 30 logic frames.
	/// </summary>
	private int GetMotionFrame(int motion_id) {
		int temp_num = (int)((object[])BattleData.MotionData[motion_id])[2];
		return temp_num / 2;
	}

	/// <summary>
	/// Returns hit slot index of the action, halved. Negative entries mean no hit and are returned
	/// as-is, and every caller skips them.
	/// </summary>
	private int GetHitFrame(int action_id, int index) {
		int temp_num = ((int[])BattleData.ActionData[action_id])[6 + index];
		if (temp_num >= 0) {
			return temp_num / 2;
		}
		return temp_num;
	}

	/// <summary>
	/// Index 0 reads the first move entry; frame n reads entry 2n-1, so frame 3 reads entry 5.
	/// </summary>
	private float GetMotionMove(int motion_id, int index) {
		float temp_num;
		if (index == 0) {
			temp_num = ((int[])BattleData.MoveData[motion_id])[0];
		} else {
			temp_num = ((int[])BattleData.MoveData[motion_id])[index * 2 - 1];
		}
		return temp_num;
	}

	/// <summary>
	/// Picks a target on the other team. Candidates are living fighters or ones with
	/// SelfRestoration; helpers count only when no one else is left during the first 120 loops.
	/// AI_Type 0 or 2 picks at random, 1 picks the lowest HP above 0, and other types or no
	/// candidates return false.
	/// </summary>
	public bool ChangeTarget(int index) {
		TChara ch = header.Chara[index];
		// Before the tutorial ends, opponents always target index 3 if alive, else 1 if alive,
		// else 2.
		if (!Player.IsTutorialEnd(false) && index >= Team1Num) {
			int targ = 2;
			if (header.Chara[3].Hp > 0f) {
				targ = 3;
			} else if (header.Chara[1].Hp > 0f) {
				targ = 1;
			}
			ch.Target = targ;
			return true;
		}
		List<int> target_list = new List<int>();
		List<int> target_list_help = new List<int>();
		// The opposing range for team 0 is Team1Num..CharaNum-1 and for team 1 is 0..Team1Num-1.
		// Summon slots are never candidates.
		int team_num = Team1Num;
		int char_num = CharaNum;
		if (ch.Team == 1) {
			team_num = 0;
			char_num = Team1Num;
		}
		for (int i = team_num; i < char_num; i++) {
			TChara tch = header.Chara[i];
			if (tch.Hp <= 0f && skill.getEtcSkilldata(i, "SelfRestoration") <= 0f) {
				continue;
			}
			if (tch.IsHelper && mLoopCnt < 120L) {
				target_list_help.Add(i);
			} else {
				target_list.Add(i);
			}
		}
		int target_list_cnt = target_list.Count;
		if (target_list_cnt <= 0) {
			target_list = target_list_help;
		}
		target_list_cnt = target_list.Count;
		if (target_list_cnt <= 0) {
			return false;
		}
		int sp = (int)skill.getEtcSkilldata(index, "AI_Type");
		if (sp == 0) {
			ch.Target = target_list[UnityEngine.Random.Range(0, target_list_cnt) % target_list_cnt];
			return true;
		} else if (sp == 2) {
			ch.Target = target_list[UnityEngine.Random.Range(0, target_list_cnt) % target_list_cnt];
			return true;
		} else if (sp == 1) {
			int target_low = -1;
			float hp_low = 1E+08f;
			foreach (int i in target_list) {
				TChara tch2 = header.Chara[i];
				if (tch2.Hp > 0f && tch2.Hp < hp_low) {
					hp_low = tch2.Hp;
					target_low = i;
				}
			}
			if (target_low >= 0) {
				ch.Target = target_low;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Points every living or self-restoring fighter of the opposing team at index.
	/// </summary>
	public bool ChangeTargetMe(int index) {
		TChara ch = header.Chara[index];
		List<int> target_list = new List<int>();
		int team_num = Team1Num;
		int char_num = CharaNum;
		if (ch.Team == 1) {
			team_num = 0;
			char_num = Team1Num;
		}
		for (int i = team_num; i < char_num; i++) {
			TChara tch = header.Chara[i];
			if (tch.Hp <= 0f && skill.getEtcSkilldata(i, "SelfRestoration") <= 0f) {
				continue;
			}
			tch.Target = index;
		}
		if (target_list.Count > 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Keeps fighters with AI_Type 2 on a shared target, scanning their own team. If any living
	/// ally does not use that AI and is not confused, the fighter copies the first such ally's
	/// target. If every counted ally uses it, all of them take the first one's target.
	/// </summary>
	private bool ChangeTargetConcentrated(int index) {
		TChara ch = header.Chara[index];
		if (skill.getEtcSkilldata(index, "AI_Type") != 2f) {
			return false;
		}
		int num = 0;
		List<int> target_list = new List<int>();
		List<int> target_list_concentrated = new List<int>();
		int team_num = 0;
		int char_num = Team1Num;
		if (ch.Team == 1) {
			team_num = Team1Num;
			char_num = CharaNum;
		}
		for (int i = team_num; i < char_num; i++) {
			TChara tch = header.Chara[i];
			if (tch.Hp <= 0f && skill.getEtcSkilldata(i, "SelfRestoration") <= 0f) {
				continue;
			}
			if (skill.getEtcSkilldata(i, "AI_Type") == 2f) {
				target_list_concentrated.Add(i);
				num++;
			} else if (tch.SupportAilment != 4) {
				target_list.Add(i);
				num++;
			}
		}
		if (num <= 0) {
			return false;
		}
		if (num > target_list_concentrated.Count) {
			int num3 = target_list[0];
			TChara tch2 = header.Chara[num3];
			ch.Target = tch2.Target;
			return true;
		}
		if (num == target_list_concentrated.Count) {
			int target = header.Chara[target_list_concentrated[0]].Target;
			for (int j = 0; j < target_list_concentrated.Count; j++) {
				TChara ch2 = header.Chara[target_list_concentrated[j]];
				ch2.Target = target;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Under confusion picks a random living ally other than itself as the target; returns false
	/// when none is left.
	/// </summary>
	private bool ChangeTargetConfusion(int index) {
		TChara ch = header.Chara[index];
		List<int> target_list = new List<int>();
		int team_num = 0;
		int char_num = Team1Num;
		if (ch.Team == 1) {
			team_num = Team1Num;
			char_num = CharaNum;
		}
		for (int i = team_num; i < char_num; i++) {
			TChara tch = header.Chara[i];
			if (i == index || tch.Hp <= 0f) {
				continue;
			}
			target_list.Add(i);
		}
		if (target_list.Count <= 0) {
			return false;
		}
		int target_list_cnt = target_list.Count;
		ch.Target = target_list[UnityEngine.Random.Range(0, target_list_cnt) % target_list_cnt];
		return true;
	}

	/// <summary>
	/// Places a regular fighter from its in-team formation row. Team 0 sits at 480 minus the row
	/// offset and team 1 at the offset, with helpers 400 further out. An offset of 100 gives 380
	/// and 100, or 780 and -300 for helpers.
	/// </summary>
	private void SetFormation(int index) {
		TChara ch = header.Chara[index];
		int index2 = index;
		if (ch.Team == 1) {
			index2 -= Team1Num;
		}
		int temp_num = BattleData.Formation[index2][0];
		int temp_num2 = 0;
		if (ch.IsHelper) {
			temp_num2 = 400;
		}
		if (ch.Team == 0) {
			ch.PosX = 480 - temp_num + temp_num2;
		} else {
			ch.PosX = temp_num - temp_num2;
		}
		ch.PosY = 0f;
		ch.PosZ = BattleData.Formation[index2][1];
		// In a quest with a result boss whose intro movie check returns 0, the fighter at Team1Num
		// + 1 takes formation row 0's depth.
		if (Quest.SelectQuestId >= 0 && index == Team1Num + 1) {
			int q_conte = QuestMaster.GetConte(Quest.SelectQuestId);
			if (q_conte > 0 && Quest.ResultBoss == 1 && movie.GetMovie(q_conte, 1) == 0) {
				ch.PosZ = BattleData.Formation[0][1];
			}
		}
	}

	/// <summary>
	/// True once every regular fighter of either team is at 0 HP. A fighter at 0 HP in
	/// self-destruct step 1 is set back to 1 HP and not counted.
	/// </summary>
	public bool CheckBattleDecided() {
		int[] death_num = new int[2];
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			if (ch.Hp <= 0f && ch.MeganteStep == 1) {
				ch.Hp = 1f;
			}
			if (ch.Hp <= 0f) {
				death_num[ch.Team]++;
			}
		}
		if (death_num[0] == Team1Num || death_num[1] == Team2Num) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sum of the team's non-helper MaxHp, never below 1, so a quotient by it stays finite even for
	/// a team of helpers only.
	/// </summary>
	public float GetAllHpMax(int team) {
		float hpMax = 0f;
		int team_index = 0;
		int team_char_num = Team1Num;
		if (team == 1) {
			team_index = Team1Num;
			team_char_num = CharaNum;
		}
		for (int i = team_index; i < team_char_num; i++) {
			TChara ch = header.Chara[i];
			if (ch.IsHelper) {
				continue;
			}
			hpMax += ch.MaxHp;
		}
		if (hpMax <= 1f) {
			hpMax = 1f;
		}
		return hpMax;
	}

	public float GetAllHpLeft(int team) {
		float hpTotal = 0f;
		int team_index = 0;
		int team_char_num = Team1Num;
		if (team == 1) {
			team_index = Team1Num;
			team_char_num = CharaNum;
		}
		for (int i = team_index; i < team_char_num; i++) {
			TChara ch = header.Chara[i];
			if (ch.IsHelper) {
				continue;
			}
			hpTotal += ch.Hp;
		}
		return hpTotal;
	}

	/// <summary>
	/// Converts battle coordinates to world space: x mirrors around 240, y is raised by z minus
	/// 170, and depth comes from z. With x 100, y 0, z 0 and slot 2, depth is 1000 - 0 - 500 + 1 -
	/// 10 = 491, giving (140, -170, 491). The slot term keeps fighters at equal z from sharing a
	/// depth.
	/// </summary>
	public static Vector3 AdjustPos(float x, float y, float z, int ch_idx = -1) {
		float unit = CAMERA_SWIPE_OFF_TERM;
		float t_z = (100f - z) * unit;
		t_z = t_z - (int)t_z % (int)unit - 500f;
		if (ch_idx >= 0) {
			t_z = t_z + ch_idx * 0.5f - unit;
		}
		return new Vector3(240f - x, y + z - (170f - 0f), t_z);
	}

	/// <summary>
	/// Signed x gap from ch to t_ch, shortened by the target's scaled body width and never closer
	/// than 1 unit, keeping its sign. With a corrected width of 30, a gap of 100 gives 70, and a
	/// gap of 20 gives 1.
	/// </summary>
	public float CalcVectorX(TChara ch, TChara t_ch) {
		int tch_type = t_ch.CharaType;
		float tcorr = BattleData.CHARA_WIDTH[tch_type] * t_ch.CurPartsCtrl.ScaleValue / BattleData.CHARA_DEFAULT_SCALE[tch_type];
		float t_vec_x = t_ch.PosX - ch.PosX;
		if (t_vec_x >= 0f) {
			t_vec_x -= tcorr;
			if (t_vec_x < 1f) {
				t_vec_x = 1f;
			}
		} else {
			t_vec_x += tcorr;
			if (t_vec_x > -1f) {
				t_vec_x = -1f;
			}
		}
		return t_vec_x;
	}

	/// <summary>
	/// Spawns the weapon effect for type-0 fighters on actions that list one. Its depth offset
	/// grows with weapon range 1-7; other ranges use 0.
	/// </summary>
	private void ActionEffect(int index, int action_id) {
		TChara ch = header.Chara[index];
		if (ch.CharaType != 0) {
			return;
		}
		if (((int[])BattleData.ActionData[action_id])[1] == -1) {
			return;
		}
		int temp_num = 0;
		switch (ch.WeaponRange) {
		case 1:
			temp_num = 79;
			break;
		case 2:
			temp_num = 127;
			break;
		case 3:
			temp_num = 175;
			break;
		case 4:
			temp_num = 198 + 27;
			break;
		case 5:
			temp_num = 270;
			break;
		case 6:
			temp_num = 320;
			break;
		case 7:
			temp_num = 368;
			break;
		}
		ch.CurPartsCtrl.SetEffect(17, 28 + SkillMaster.GetWeaponGrade(ch.WeaponLevel), new Vector3(0, 0, temp_num), new Vector3(0, 0, 0), 1, ch.Direction, true, 90, 1 + 18, 0, -1, 0, 0, 0, 28 + SkillMaster.GetWeaponGrade(ch.WeaponLevel), new Vector3(0, 0, temp_num), new Vector3(0, 0, 180f), -1);
	}

	/// <summary>
	/// Decides who recoils in a clash. A weapon counts as long when its type is 3 or below and its
	/// range is 5 or more. Returns 1 when only the other fighter's weapon is long (this fighter
	/// recoils), 2 when only this fighter's is long, and 0 when both or neither are.
	/// </summary>
	private int ClashCheck(int _charIndex) {
		TChara tch = header.Chara[_charIndex];
		TChara othch = header.Chara[tch.Target];
		int clash_num = 0;
		int weapon_type1 = tch.WeaponType;
		int weapon_range1 = tch.WeaponRange;
		int weapon_type2 = othch.WeaponType;
		int weapon_range2 = othch.WeaponRange;
		if (weapon_type2 <= 3 && weapon_range2 >= 5 && weapon_type1 <= 3) {
			if (weapon_range1 <= 4) {
				clash_num = 1;
			}
		} else if (weapon_type2 <= 3 && weapon_range2 >= 5) {
			clash_num = 1;
		}
		if (clash_num == 0) {
			if (weapon_type1 <= 3 && weapon_range1 >= 5 && weapon_type2 <= 3) {
				if (weapon_range2 <= 4) {
					clash_num = 2;
				}
			} else if (weapon_type1 <= 3 && weapon_range1 >= 5) {
				clash_num = 2;
			}
		}
		return clash_num;
	}

	/// <summary>
	/// Parks the fighter at Team1Num + 1 offscreen at y -1000.
	/// </summary>
	public void BossAppear() {
		TChara ch = header.Chara[Team1Num + 1];
		ch.GObj.transform.SetPositionY(-1000f);
	}

	/// <summary>
	/// Intro for the boss at Team1Num: types 1, 3 and 4 play their start motion and sound and wait
	/// about 2 seconds in total. Other types return at once.
	/// </summary>
	public IEnumerator BossBattleStart() {
		TChara bch = header.Chara[Team1Num];
		if (bch.CharaType == 1) {
			bch.PartsCtrl[0].Anime("start", "facial_common");
			bch.PartsCtrl[1].Anime("start", "facial_common");
			yield return new WaitForSeconds(0.9f);
			mSe.Play(63);
			yield return new WaitForSeconds(1.1f);
		} else if (bch.CharaType == 3) {
			bch.PartsCtrl[0].Anime("start", "facial_common");
			bch.PartsCtrl[1].Anime("start", "facial_common");
			mSe.Play(62);
			yield return new WaitForSeconds(2f);
		} else if (bch.CharaType == 4) {
			bch.PartsCtrl[0].Anime("start", "facial_common");
			bch.PartsCtrl[1].Anime("start", "facial_common");
			mSe.Play(64);
			yield return new WaitForSeconds(2f);
		}
	}

	/// <summary>
	/// Up to the first three team-0 fighters take status 26 and play the win motion; BattleLoop
	/// runs no action for that status.
	/// </summary>
	public void FacialWin() {
		int temp_num = Team1Num;
		if (temp_num > 3) {
			temp_num = 3;
		}
		for (int i = 0; i < temp_num; i++) {
			ChangeStatus(i, 26);
			TChara ch = header.Chara[i];
			ch.PartsCtrl[0].Anime("win", "facial_win");
			ch.PartsCtrl[1].Anime("win", "facial_win");
		}
	}

	public void FacialLose() {
		int temp_num = Team1Num;
		if (temp_num > 3) {
			temp_num = 3;
		}
		for (int i = 0; i < temp_num; i++) {
			ChangeStatus(i, 27);
			TChara ch = header.Chara[i];
			ch.PartsCtrl[0].Anime("lose", "facial_lose");
			ch.PartsCtrl[1].Anime("lose", "facial_lose");
		}
	}

	public void FacialCommon() {
		int temp_num = Team1Num;
		if (temp_num > 3) {
			temp_num = 3;
		}
		for (int i = 0; i < temp_num; i++) {
			TChara ch = header.Chara[i];
			ch.PartsCtrl[0].Anime("idle", "facial_common");
			ch.PartsCtrl[1].Anime("idle", "facial_common");
		}
	}

	/// <summary>
	/// Penalizes regular non-boss fighters whose equipment WP exceeds wp_lim. Attack and defense
	/// drop by the excess times the parameter, and skill rates scale by wp_lim / wp times
	/// param_skl. With WP 120, limit 100 and param_atk 50, attack drops by 1000, and a rate of 90
	/// with param_skl 1 becomes 75.
	/// </summary>
	public void SetupWpLimitOver(int wp_lim, float param_atk, float param_def, float param_skl) {
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			if (ch.IsBoss != 0) {
				continue;
			}
			int wp = 0;
			for (int j = 0; j < 6; j++) {
				int eqci = -1;
				// Local players read their equipped card ids from the player's card list; everyone
				// else uses the bridged equipment ids.
				if (i < Team1Num && i < Player.CharacterNum && BattleData.IsHelperBridge[i] == 0) {
					int card_idx = Player.EquipCardIndex[i, j];
					if (card_idx >= 0) {
						eqci = Player.CardId[card_idx];
					}
				} else {
					eqci = BattleData.EquipIdBridge[i, j];
				}
				if (eqci < 0) {
					continue;
				}
				wp += CardMaster.GetCardWp(eqci);
			}
			if (wp <= wp_lim) {
				continue;
			}
			ch.IsWpLimitOver = true;
			if (wp <= 0) {
				wp = 1;
			}
			float temp_num = (float)(wp - wp_lim) * param_atk;
			ch.PhyAtk -= temp_num;
			ch.MagAtk -= temp_num;
			temp_num = (float)(wp - wp_lim) * param_def;
			ch.PhyDef -= temp_num;
			ch.MagDef -= temp_num;
			// A scaled rate between 0 and 1 is raised to 1, so a skill that could trigger keeps
			// some chance; a rate of 1 at factor 0.83 stays 1.
			float temp_num2 = (float)wp_lim / (float)wp * param_skl;
			for (int j = 0; j < 6; j++) {
				for (int k = 0; k < 3; k++) {
					float temp_num3 = (float)ch.SkillRate[j, k] * temp_num2;
					if (temp_num3 > 0f && temp_num3 < 1f) {
						temp_num3 = 1f;
					}
					ch.SkillRate[j, k] = (int)temp_num3;
				}
			}
			ch.PartsCtrl[0].SetEffect(7, 126, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, -1, 1, 0, -1, 0, 0, 0, 126, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			ch.PartsCtrl[0].EffectLoop();
			ch.PartsCtrl[1].SetEffect(7, 126, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, -1, 1, 0, -1, 0, 0, 0, 126, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			ch.PartsCtrl[1].EffectLoop();
		}
	}

	/// <summary>
	/// Arena element bonus for regular non-bosses. Attack with elm_type is raised, and the defense
	/// bonus is stored under the element at ELEMENT_DATA[elm_type][1]. Values of 1 or less leave
	/// the neutral multipliers.
	/// </summary>
	public void SetupElmArena(int elm_type, float elm_atk_up, float elm_def_up) {
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			if (ch.IsBoss != 0) {
				continue;
			}
			if (elm_atk_up > 1f) {
				ch.OptElmAtkUp[elm_type] = elm_atk_up;
			}
			if (elm_def_up > 1f) {
				int temp_num = BattleData.ELEMENT_DATA[elm_type][1];
				ch.OptElmDefUp[temp_num] = elm_def_up;
			}
			ch.PartsCtrl[0].SetCondition(5);
			ch.PartsCtrl[1].SetCondition(5);
		}
	}

	/// <summary>
	/// Overrides the four option multipliers of regular non-bosses with any argument above 0; a 0
	/// keeps the current value.
	/// </summary>
	public void SetupAtkDefUp(float phy_atk_up, float phy_def_up, float mag_atk_up, float mag_def_up) {
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			if (ch.IsBoss != 0) {
				continue;
			}
			if (phy_atk_up > 0f) {
				ch.OptPhyAtkUp = phy_atk_up;
			}
			if (phy_def_up > 0f) {
				ch.OptPhyDefUp = phy_def_up;
			}
			if (mag_atk_up > 0f) {
				ch.OptMagAtkUp = mag_atk_up;
			}
			if (mag_def_up > 0f) {
				ch.OptMagDefUp = mag_def_up;
			}
			ch.PartsCtrl[0].SetCondition(5);
			ch.PartsCtrl[1].SetCondition(5);
		}
	}

	/// <summary>
	/// Removes the slot 7 effect from fighters marked over the WP limit by SetupWpLimitOver.
	/// </summary>
	public void ClearArenaEffect() {
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			if (!ch.IsWpLimitOver) {
				continue;
			}
			ch.PartsCtrl[0].DestroyEffect(7);
			ch.PartsCtrl[1].DestroyEffect(7);
		}
	}

	/// <summary>
	/// Scene reset for an event: hides gauges, shows the boss at Team1Num on its direction-1 model,
	/// then after 2 seconds centers the camera, clears effects, restores the formation, idle status
	/// and team facings. After another second team 0 returns to the common face.
	/// </summary>
	public IEnumerator Event2() {
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			ch.PartsCtrl[0].GaugeType = -1;
			ch.PartsCtrl[1].GaugeType = -1;
		}
		TChara bch = header.Chara[Team1Num];
		bch.GObj = bch.GObjCtrl[1];
		bch.GObjCtrl[0].transform.SetPositionY(-1000f);
		yield return new WaitForSeconds(2f);
		GameCamera.transform.SetPositionX(0f);
		skill.ReleaseEffectAll();
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			SetFormation(i);
			ch.GObj.transform.position = AdjustPos(ch.PosX, ch.PosY, ch.PosZ, i);
			ChangeStatus(i, 0);
			ch.PartsCtrl[0].Anime("idle", "facial_step");
			ch.PartsCtrl[1].Anime("idle", "facial_step");
			ch.ActionStatus = 0;
			ch.ActionStatusOld = 0;
			ch.AttackType = 0;
		}
		for (int i = 0; i < CharaNum; i++) {
			TChara ch = header.Chara[i];
			if (i < Team1Num) {
				ch.Direction = 0;
			} else {
				ch.Direction = 1;
			}
		}
		yield return new WaitForSeconds(1f);
		for (int i = 0; i < Team1Num; i++) {
			TChara ch = header.Chara[i];
			ch.PartsCtrl[0].Anime("idle", "facial_common");
			ch.PartsCtrl[1].Anime("idle", "facial_common");
		}
	}

	/// <summary>
	/// Plays the dim-in clip only while the skill light still has intensity, so it does not restart
	/// once already dark.
	/// </summary>
	public void BlackLightOn() {
		if (SkillLineLight.intensity > 0f) {
			SkillLine.animation.Play("battle_light_in");
		}
	}

	/// <summary>
	/// Plays the light-out clip only while the light intensity is 0 or below.
	/// </summary>
	public void BlackLightOff() {
		if (SkillLineLight.intensity <= 0f) {
			SkillLine.animation.Play("battle_light_out");
		}
	}

	/// <summary>
	/// Called every frame by BattleLoop to restore lighting once no skill user is set.
	/// </summary>
	public void PerformBlackLight() {
		if (header.EffectSkillCharaIndex < 0 && SkillLineLight.intensity <= 0f) {
			SkillLine.animation.Play("battle_light_out");
		}
	}
}
