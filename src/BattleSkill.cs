/*
 * Decides when a character's equipped battle skills fire, applies each skill category's effect to
 * character state, and plays the frame-timed visual effect sequences those skills spawn. The
 * trigger checks scan the 6×3 skill grid, spend a use count, and write DoingSkillId and
 * DoingSkillTarget on the character. Some of them then call PerformSkill themselves; others leave
 * that to the caller. PerformSkill dispatches on the skill category to a SkillCategory_ method,
 * and several of those fill a pooled effect slot from BattleHeader through SetupSkillEffect or
 * SetupBossSkillEffect. Each call to SkillEffectLoopAll advances every assigned slot one frame
 * through SkillEffectLoop, which spawns, moves, hit-checks and destroys effect objects and frees
 * the slot when all its rows finish. Per-character extra skill values live in a string-keyed float
 * table that InitSkillEtcTable must create before the setEtcSkilldata overloads index it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Depends on ScriptMain carrying BattleLogic and BattleMovie, a scene object named GameSe with a
/// SoundSe, and the BattleHeader singleton. All of these are resolved in Start, so the methods that
/// use them rely on Start having run first.
/// </summary>
public class BattleSkill : MonoBehaviour
{
	/// <summary>
	/// Must carry BattleLogic and BattleMovie components; Start reads both from it.
	/// </summary>
	public GameObject ScriptMain;
	/// <summary>
	/// Its x position is added to screen-coordinate effects (Position 3 and above, and the
	/// fixed-point shot destination), so those effects follow the camera horizontally.
	/// </summary>
	public GameObject GameCamera;

	/// <summary>
	/// Shared battle state: the character table, the effect slot pool, summon data and the index of
	/// the character currently running an effect skill.
	/// </summary>
	private BattleHeader header;
	private BattleLogic logic;
	private BattleMovie movie;
	private SoundSe SePlay;

	// Use this for initialization
	void Start ()
	{
		// Looked up by name, so the scene must contain an object named GameSe with a SoundSe; if
		// it is missing, Find returns null and GetComponent throws, which leaves the later fields
		// unset.
		SePlay = GameObject.Find("GameSe").GetComponent<SoundSe>();
		header = BattleHeader.GetInstance();
		logic = ScriptMain.GetComponent<BattleLogic>();
		movie = ScriptMain.GetComponent<BattleMovie>();
	}

	/// <summary>
	/// Rapid mode changes how SetupSkillEffect chains timing: tables without a start frame are
	/// spaced 8 frames apart, wait-after flags are never set, and SkillEffectLoop jitters each
	/// spawn position.
	/// </summary>
	public void SetupRapidSkillEffect(int chara_idx, int[] eff_ids)
	{
		SetupSkillEffect(chara_idx, eff_ids, -1, null, true);
	}

	/// <summary>
	/// Fills one pooled effect slot with the concatenated rows of every table in eff_ids, so one
	/// skill can play several effect tables back to back. Each table's rows are stored from
	/// data_idx onward, and their timed frames are halved and shifted by prev, the end offset left
	/// by the previous table. A non-negative target overrides the character's DoingSkillTarget;
	/// hit_fnc, if given, replaces logic.EffectHitCheck for rows that hit.
	/// </summary>
	public void SetupSkillEffect(int chara_idx, int[] eff_ids, int target = -1, Action<int, int> hit_fnc = null, bool is_rapid = false)
	{
		// The slot's per-row runtime fields are reset row by row below, rather than relying on
		// what the slot held before.
		var eff = header.AssignCharaEffect();
		var oe = header.Chara[chara_idx];
		// EffectId keeps only the first table's ID; PreShowSummon compares it with the skill's
		// last table and Category46Sub branches on it.
		eff.EffectId = eff_ids[0];
		eff.Player = chara_idx;
		eff.Target = oe.DoingSkillTarget;
		if(target >= 0)eff.Target = target;
		eff.SkillId = oe.DoingSkillId;
		eff.IsDummy = false;
		eff.IsAssinged = true;
		// スキルが持つエフェクトIDの数でループ
		var cat = SkillMaster.GetCategory(oe.DoingSkillId);

		// data_idx is the slot row where the current table starts, prev is the frame offset added
		// to its timed rows, and prev_end collects the offset the next table should start from.
		var data_idx = 0;
		var prev = 0;
		var prev_end = 0;
		// Example: two tables of 3 and 2 rows fill rows 0-2 and 3-4, giving DataNum 5. If table
		// one's last timed end is 60, table two's raw start of 20 becomes 20/2 + 60 = 70.
		for(int i = 0; i < eff_ids.Length; i++)
		{
			// The slot's per-row arrays must be large enough to hold the combined row count of all
			// tables in eff_ids.
			var data_len = BattleData.SkillEffectData[eff_ids[i]].Length;
			for(int s = 0; s < data_len; s++)
			{
				// Position of this row inside the combined slot.
				var cur_idx = s + data_idx;
				var dt = BattleData.SkillEffectData[eff_ids[i]][s];
				var is_last = false;
				// Runtime state for the row is cleared first so it starts from frame 0, unstarted
				// and unfinished.
				eff.Frame[cur_idx] = 0;
				eff.IsStarted[cur_idx] = false;
				eff.IsFinished[cur_idx] = false;
				eff.WaitAfterFlag[cur_idx] = false;

				// オブジェクトID
				eff.Id[cur_idx] = dt[0];
				// A non-negative raw start frame marks a timed row: its start, end and positive
				// fade frames are halved with integer division and shifted by prev.
				if(dt[1] >= 0)
				{
					// Example: dt[1] = 15 with prev = 60 gives 15/2 + 60 = 67, because the half
					// frame is dropped.
					eff.FrameStart[cur_idx] = dt[1] / 2 + prev;
					// A positive end frame is timed too, and its shifted value becomes prev_end,
					// so the next table starts when this row ends.
					if(dt[2] > 0)
					{
						eff.FrameEnd[cur_idx] = dt[2] / 2 + prev;
						prev_end = eff.FrameEnd[cur_idx];
					}else
					{
						// A zero or negative end is kept raw. SkillEffectLoop ends rows by frame
						// only when FrameEnd is positive, so such a row finishes only through
						// MoveEffect, MoveEffect2 or a summon step, or not at all.
						eff.FrameEnd[cur_idx] = dt[2];
						// If this open-ended row is one of the last two rows of its table and
						// rapid mode is off, WaitAfterFlag makes SkillEffectLoop hold back every
						// later row until this one finishes. Otherwise the next table is scheduled
						// 10 frames after this row starts.
						if(s >= data_len - 2 && !is_rapid){
							eff.WaitAfterFlag[cur_idx] = true;
						}else{
							prev_end = eff.FrameStart[cur_idx] + 10;
						}
					}
					// The fade-out frame follows the same rule: positive values are halved and
					// shifted, others are kept raw. SkillEffectLoop ignores a fade frame of 0.
					if(dt[19] > 0)
					{
						eff.FadeOutFrame[cur_idx] = dt[19] / 2 + prev;
					}else
					{
						eff.FadeOutFrame[cur_idx] = dt[19];
					}
				}else
				{
					// A negative raw start marks a chained row. It starts only after the previous
					// row finishes, and its frame counter does not run until then, so its end and
					// fade frames are halved but not shifted by prev.
					eff.FrameStart[cur_idx] = dt[1];
					eff.FrameEnd[cur_idx] = dt[2] / 2;
					eff.FadeOutFrame[cur_idx] = dt[19] / 2;
					// In rapid mode each chained table pushes the next table 8 frames past this
					// table's offset: 0, 8, 16 and so on.
					if(is_rapid)
					{
						prev_end = prev + 8;
					}
					// Only the last chained row of a table is flagged, and its Down value is
					// forced to 0 below.
					if(s == data_len - 1)
					{
						is_last = true;
					}
				}
				eff.IsRapid[cur_idx] = is_rapid;
				// Type 1 makes SkillEffectLoop move the object every frame according to Vector.
				eff.Type[cur_idx] = dt[3];
				// エフェクトの出現場所
				eff.Position[cur_idx] = dt[4];
				// 出力位置(移動の中心)変更
				eff.PositionX[cur_idx] = dt[5];
				eff.PositionY[cur_idx] = dt[6];
				eff.PositionZ[cur_idx] = dt[7];
				// 出力回転
				eff.RotationX[cur_idx] = dt[8];
				eff.RotationY[cur_idx] = dt[9];
				eff.RotationZ[cur_idx] = dt[10];
				// ベクトル移動
				eff.Vector[cur_idx] = dt[11];
				eff.VectorX[cur_idx] = dt[12];
				eff.VectorY[cur_idx] = dt[13];
				// 当たり判定
				eff.Hit[cur_idx] = dt[14];
				eff.Down[cur_idx] = dt[15];
				// is_last is set only in the chained branch above, so timed rows always keep their
				// table's Down value.
				if(is_last){
					eff.Down[cur_idx] = 0;
				}
				eff.Ailment[cur_idx] = dt[16];
				// エフェクトの向き
				eff.Direction[cur_idx] = dt[17];
				// オブジェクトの向き調整例外
				if(eff.Direction[cur_idx] < 0 && oe.Direction == 1)
				{
					// A negative Direction while the caster faces 1 switches to the alternate
					// object ID in column 18 and clears Direction, so the rotation adjustment in
					// SkillEffectLoop is not applied to this row.
					eff.Direction[cur_idx] = 0;
					eff.Id[cur_idx] = dt[18];
				}
				// サウンド
				eff.Sound[cur_idx] = dt[20];
				// 終了判定リセット
				eff.IsFinished[cur_idx] = false;
				// フレーム初期化
				eff.Frame[cur_idx] = 0;
			}
			// Advance to the next table. If this table set no end offset, prev_end still holds the
			// earlier value and the next table starts at the same offset.
			prev = prev_end;
			data_idx += data_len;
		}
		// DataNum bounds every per-row loop in SkillEffectLoop.
		eff.DataNum = data_idx;
		// A null HitFunc makes SkillEffectLoop fall back to logic.EffectHitCheck.
		eff.HitFunc = hit_fnc;
	}

	/// <summary>
	/// Single-table variant for boss effect data. Every frame value is halved with no offset, and
	/// there is no wait-after or rapid handling. The hit callback is cleared, so hits go to
	/// logic.EffectHitCheck.
	/// </summary>
	public void SetupBossSkillEffect(int chara_idx, int eff_id)
	{
		var eff = header.AssignCharaEffect();
		var oe = header.Chara[chara_idx];
		eff.EffectId = eff_id;
		eff.Player = chara_idx;
		eff.Target = oe.DoingSkillTarget;
		eff.SkillId = oe.DoingSkillId;
		// The row count comes straight from the boss table.
		eff.DataNum = BattleData.BossSkillEffectData[eff.EffectId].Length;
		for(int i = 0; i < eff.DataNum; i++)
		{

			var dt = BattleData.BossSkillEffectData[eff.EffectId][i];

			// オブジェクトID
			eff.Id[i] = dt[0];
			// Halving uses C# truncation toward zero, so a raw -1 becomes 0 and only raw values of
			// -2 or below keep the chained meaning of a negative start.
			eff.FrameStart[i] = dt[1] / 2;
			eff.FrameEnd[i] = dt[2] / 2;
			eff.Type[i] = dt[3];
			// エフェクトの出現場所
			eff.Position[i] = dt[4];
			// 出力位置(移動の中心)変更
			eff.PositionX[i] = dt[5];
			eff.PositionY[i] = dt[6];
			eff.PositionZ[i] = dt[7];
			// 出力回転
			eff.RotationX[i] = dt[8];
			eff.RotationY[i] = dt[9];
			eff.RotationZ[i] = dt[10];
			// ベクトル移動
			eff.Vector[i] = dt[11];
			eff.VectorX[i] = dt[12];
			eff.VectorY[i] = dt[13];
			// 当たり判定
			eff.Hit[i] = dt[14];
			eff.Down[i] = dt[15];
			eff.Ailment[i] = dt[16];
			// エフェクトの向き
			eff.Direction[i] = dt[17];
			// オブジェクトの向き調整例外
			if(eff.Direction[i] < 0 && oe.Direction == 1)
			{
				eff.Direction[i] = 0;
				eff.Id[i] = dt[18];
			}
			// フェードアウトフレーム
			eff.FadeOutFrame[i] = dt[19] / 2;
			eff.Sound[i] = dt[20];
			// 終了判定リセット
			eff.IsFinished[i] = false;
			// フレーム初期化
			eff.Frame[i] = 0;
		}
		// The row loop above never clears IsStarted, so this pass does it for the first 100 rows;
		// the slot arrays must therefore hold at least 100 entries.
		eff.IsAssinged = true;
		for(int i = 0; i < 100; i++)
		{
			// フレーム初期化
			eff.Frame[i] = 0;
			eff.IsStarted[i] = false;
			eff.IsFinished[i] = false;
		}
		eff.HitFunc = null;
	}

	/// <summary>
	/// Per-frame driver. It first lets each character's two parts controllers run their own effects
	/// and skill-effect hit triggers. It then advances every assigned pooled slot, and when a slot
	/// finishes it frees the slot and, if that slot's player holds the effect-skill lock, clears
	/// the lock.
	/// </summary>
	public void SkillEffectLoopAll()
	{
		// Summons are stored after the regular characters, from CharaNum onward, so this range
		// covers both.
		for(int c = 0; c < logic.CharaNum + logic.SummonNum; c++)
		{
			var ch = header.Chara[c];
			// Both direction controllers (0 and 1) run each call, not only the current one.
			ch.PartsCtrl[0].EffectLoop();
			ch.PartsCtrl[1].EffectLoop();
			ch.PartsCtrl[0].TriggerSkillEffectHit(logic.EffectHitCheck2);
			ch.PartsCtrl[1].TriggerSkillEffectHit(logic.EffectHitCheck2);
		}

		// Visits slots 0 to 1999 of header.CharaEffect on every call, whether assigned or not.
		for(int i = 0; i < 2000; i++)
		{
			var ch_eff = header.CharaEffect[i];
			// Player is read before the IsAssinged check, so even free slots must hold a Player
			// index that header.Chara accepts.
			var oe = header.Chara[ch_eff.Player];
			if(!ch_eff.IsAssinged)continue;
			// スキル毎のエフェクトループ
			var ret = SkillEffectLoop(i);
			// true means at least one row is still unfinished; the slot stays assigned.
			if(ret)continue;
			oe = header.Chara[ch_eff.Player];
			// Frees the slot. SkillEffectLoop may already have done this when the player or target
			// was missing.
			ch_eff.IsAssinged = false;
			// Slots with no skill that are not dummies never touch the lock. Dummy slots (SkillId
			// -1, IsDummy) do, which is how SetupDummyEffect holds the lock for a fixed number of
			// frames.
			if(ch_eff.SkillId < 0 && !ch_eff.IsDummy)continue;

			// スキル終了
			if(ch_eff.Player == header.EffectSkillCharaIndex)
			{
				header.EffectSkillCharaIndex = -1;
				// SkillCategory_46 sets MeganteStep to 1 when it casts; the end of the category-46
				// effect moves it to 2.
				if(SkillMaster.GetCategory(ch_eff.SkillId) == 46)
				{
					oe.MeganteStep = 2;
				}
			}
		}
	}

	/// <summary>
	/// Advances one slot by one frame and returns true while any row is unfinished. The first pass
	/// starts rows whose time or predecessor allows it, spawning their objects and running the hit
	/// check and sound once at spawn. The second pass updates started rows: movement, the fade
	/// notice, and destruction at the end frame. The third pass advances frame counters. Returns
	/// false once every row up to DataNum is finished, or when the player or target cannot be
	/// found.
	/// </summary>
	public bool SkillEffectLoop(int eff_idx)
	{
		var eff = header.CharaEffect[eff_idx];
		// スキル使用者がいなければエフェクト終了
		TChara oe = header.Chara[eff.Player];
		if(oe == null)
		{
			eff.IsAssinged = false;
			return false;
		}
		// スキル標的
		TChara ot = null;
		// Indexing header.Chara with a bad target throws. The exception is caught so that only
		// this slot is dropped; debug builds also log the details and pass them to
		// AppLifecycleComponent.SetLogAndQuit.
		try
		{
			ot = header.Chara[eff.Target];
		}
		catch
		{
			if(Const.IsDebugBuild())
			{
				string msg = "Not found target effect. pl no=" + eff.Player + ", team=" + oe.Team + ", IsSummon=" + oe.IsSummon + ", IsHelper=" + oe.IsHelper + ", skill id=" + eff.SkillId;
				Debug.Log(msg);
				AppLifecycleComponent.SetLogAndQuit(msg);
			}
			eff.IsAssinged = false;
			return false;
		}

		for(int i = 0; i < eff.DataNum; i++)
		{
			// Each row starts once; rows already started or finished are skipped in this pass.
			if(eff.IsStarted[i] || eff.IsFinished[i])continue;
			// 指定フレーム後発動
			if(eff.FrameStart[i] >= 0 && eff.Frame[i] < eff.FrameStart[i])continue;
			// 前のが終了していないと始まらない
			if(i > 0)
			{
				// An unfinished predecessor with WaitAfterFlag blocks this row and every later row
				// this frame (break, not continue).
				if(eff.WaitAfterFlag[i-1] && !eff.IsFinished[i-1])break;
				// Chained rows (negative start) wait only for the row directly before them.
				if(eff.FrameStart[i] < 0 && !eff.IsFinished[i-1])continue;
			}
			// The row is marked started before the Id checks. Invisible rows (Id 2000) therefore
			// start here and from then on only count frames toward their end.
			eff.IsStarted[i] = true;
			if(eff.Id[i] == 2000)continue;

			// Base spawn point: Position 0 uses the caster's object, and any other value uses the
			// target's object.
			Vector3 pos;
			if(eff.Position[i] == 0)
			{
				pos = oe.GObj.transform.position;
			}else
			{
				pos = ot.GObj.transform.position;
			}
			// Position 0 offsets from the caster, with the X offset mirrored when the caster faces
			// 1, and raises z by 20 before the PositionZ offset is added below.
			if(eff.Position[i] == 0)
			{
				if(oe.Direction == 0)
				{
					pos.x += eff.PositionX[i];
				}
				else
				{
					pos.x -= eff.PositionX[i];
				}
				pos.y += eff.PositionY[i];
				pos.z += 20;
			}
			else if(eff.Position[i] == 1)
			{
				// Directionは相手基準で
				if(ot.Direction == 0)
				{
					pos.x += eff.PositionX[i];
				}
				else
				{
					pos.x -= eff.PositionX[i];
				}
				pos.y += eff.PositionY[i];
				if(eff.SkillId == -1 || SkillMaster.GetRange(eff.SkillId) <= 3)
				{
					pos.z = ot.GObj.transform.position.z + 50;
				}
				else
				{
					pos.z += 50;
				}
			}
			else if(eff.Position[i] == 2)
			{
				if(ot.Direction == 0)
				{
					pos.x += eff.PositionX[i];
				}
				else
				{
					pos.x -= eff.PositionX[i];
				}

				// Position 2 keeps the target's X with the mirrored offset but replaces Y with the
				// absolute PositionY, putting the effect at a fixed height.
				pos.y = eff.PositionY[i];
				pos.z += 20;
			}
			else{
				// Position 3 and above use field coordinates 480 wide. When the caster is left of
				// the target, both the spawn X and the shot destination X are mirrored (PositionX
				// 100 becomes 380). These values are written back into the slot, so later reads,
				// including MoveEffect2, see the mirrored values.
				if (oe.PosX < ot.PosX) {
					eff.PositionX[i] = 480 - eff.PositionX[i];
					eff.VectorX [i] = 480 - eff.VectorX [i];
				}
				// AdjustPos converts the field coordinate, and the camera's x is added so the
				// effect follows the scrolled view. z is then set absolutely from PositionZ.
				Vector3 adj = BattleLogic.AdjustPos (eff.PositionX [i], eff.PositionY [i], 0, -1);
				pos.x = adj.x + GameCamera.transform.position.x;
				pos.y = adj.y + 20;
				pos.z = eff.PositionZ [i] + 200;
			}
			// Adds the depth offset in every case. For Position 3 and above this comes on top of
			// the absolute z set above, so PositionZ 10 ends at 10 + 200 + 10 = 220.
			pos.z += eff.PositionZ[i];
			// rapidチェック
			if(eff.IsRapid[i])
			{
				// Rapid jitter: the float is cast to int before multiplying, so x shifts by one of
				// -20, 0 or 20 and y by one of 0, 20, 40 or 60.
				pos.x += (int)UnityEngine.Random.Range(-1.9f, 1.9f)*20;
				pos.y += (int)UnityEngine.Random.Range(0f, 3.9f)*20;
			}
		
			// オブジェクトの生成
			if(eff.Id[i] == 1301)
			{
				// Ids 1301 and 1302 spawn no object. They start the summon entrance (for the
				// caster's summon) or the summon's own exit.
				PreShowSummon(eff, i);
			}else if(eff.Id[i] == 1302)
			{
				PreHideSummon(eff, i);
			}else{
				if(eff.Id[i] == 1999)
				{
					// ダミーオブジェクト
					eff.GObj[i] = new GameObject();
				}else if(eff.Id[i] == 1998)
				{
					// Id 1998 shakes the camera without the summon sound, and gives the row an
					// empty GameObject so the end-frame branch still has an object to destroy.
					AnimeCameraShake(false);
					eff.GObj[i] = new GameObject();
				}else{
					// 本物のオブジェクト
					try
					{
						// A missing prefab entry or a null prefab throws. It is caught, the ID is
						// logged and an empty GameObject is used instead, so the row still runs
						// its timing, hit and sound steps.
						eff.GObj[i] = (GameObject)Instantiate(Effect.EffectSource[eff.Id[i]], pos, Quaternion.identity);
					}catch{
						Debug.Log("prefab error:" + eff.Id[i]);
						eff.GObj[i] = new GameObject();
					}
				}
				
				// 角度調整 
				float rot_z = eff.RotationZ[i];
				// When the caster is left of the target and Direction is non-negative, Direction
				// is added to the Z rotation. For example, RotationZ 0 with Direction 180 gives
				// 180.
				if(oe.PosX < ot.PosX
					&& eff.Direction[i] >= 0)
				{
					rot_z += eff.Direction[i];
				}
				eff.GObj[i].transform.rotation = Quaternion.Euler(eff.RotationX[i], eff.RotationY[i], rot_z);
				
				// 当たり判定
				if(eff.Hit[i] >= 0)
				{
					// The hit check runs once per row, at spawn, and a negative Hit skips it. A
					// HitFunc set by SetupSkillEffect replaces logic.EffectHitCheck and receives
					// the slot index and the row index.
					if(eff.HitFunc == null)
					{
						logic.EffectHitCheck(eff_idx, i);
					}else
					{
						eff.HitFunc(eff_idx, i);
					}
				}
				
				// Se
				if(eff.Sound[i] >= 0)
				{
					// サウンド再生
					SePlay.Play(eff.Sound[i]);
				}
			}
		}
		
		// 始まっていて終了していないものを処理する
		for(int i = 0; i < eff.DataNum; i++)
		{
			// Only rows that have started and not yet finished are updated.
			if(!eff.IsStarted[i] || eff.IsFinished[i])continue;
			// 見えないエフェクトは終了チェックのみ
			if(eff.Id[i] == 2000)
			{
				// Invisible rows finish only by end frame; a FrameEnd of 0 or less keeps them
				// open.
				if(eff.FrameEnd[i] > 0 
					&& eff.Frame[i] >= eff.FrameEnd[i])
				{
					eff.IsFinished[i] = true;
				}
			}else if(eff.Id[i] == 1301)
			{
				// ShowSummon returns true once the summon is fully out, which finishes the row.
				var ret = ShowSummon(eff, i);
				if(ret)
				{
					eff.IsFinished[i] = true;
				}
			}else if(eff.Id[i] == 1302)
			{
				var ret = HideSummon(eff, i);
				if(ret)
				{
					eff.IsFinished[i] = true;
				}
			}else{
				// 射出エフェクト
				if(eff.Id[i] != 1302 && eff.Type[i] == 1)
				{
					// Moving rows: Vector 0 stays put, 1 homes on the target through MoveEffect, 5
					// is pinned to the target each frame, and any other value flies to a fixed
					// field point through MoveEffect2.
					if(eff.Vector[i] == 0)
					{
						// 移動なし
					}
					else if(eff.Vector[i] == 1)
					{
						// 標的に向かって射出
						MoveEffect(eff_idx, i);
					}
					else if(eff.Vector[i] == 5)
					{
						// 標的に追尾
						Vector3 pos;
						// Follow mode recomputes the position from the target every frame,
						// mirroring the X offset by the target's facing in the same way as spawn
						// Position 1.
						pos = new Vector3();
						pos.x =  ot.GObj.transform.position.x;
						pos.y =  ot.GObj.transform.position.y;
						pos.z =  ot.GObj.transform.position.z;
						if(ot.Direction == 0)
						{
							pos.x += eff.PositionX[i];
						}
						else
						{
							pos.x -= eff.PositionX[i];
						}

						pos.y += eff.PositionY[i];
						pos.z += eff.PositionZ[i];
						eff.GObj[i].transform.position = pos;
					}
					else
					{
						// VectorX and VectorY are field coordinates (possibly mirrored at spawn)
						// and are converted the same way as Position 3 spawns.
						Vector3 adj = BattleLogic.AdjustPos (eff.VectorX [i], eff.VectorY [i], 0, -1);
						adj.x += GameCamera.transform.position.x;
						MoveEffect2(eff_idx, i, adj.x, adj.y);
					}
				}
				
				// フェードアウトフレームに達したらパーティクルに通知
				if (eff.FadeOutFrame [i] != 0) {	
					// Uses exact equality. A started row's counter passes each value once, so the
					// particle notice fires at most once per row.
					if (eff.FadeOutFrame [i] == eff.Frame [i]) {
						if(eff.GObj[i]!= null){
							ParticleController pc = eff.GObj [i].GetComponent<ParticleController> ();
							if (pc != null) {
								// Only objects that carry a ParticleController are notified;
								// others are left alone.
								pc.SetEnergy ();
							}
						}
					}
				}
				
				// 終了判定
				if(eff.FrameEnd[i] > 0 
					&& eff.Frame[i] >= eff.FrameEnd[i])
				{
					// Reaching a positive end frame finishes the row and destroys its object.
					// Clearing the reference keeps later passes and the release methods from
					// holding the old object.
					eff.IsFinished[i] = true;
					if(eff.GObj[i] != null)
					{
						// オブジェクト削除
						GameObject.Destroy( eff.GObj[i] );
					}
					eff.GObj[i] = null;
				}
			}
		}
		
		// エフェクトフレーム進行
		eff.Frame[0]++;
		// Row 0's counter always advances. Later chained rows count only after they start, so
		// their end frames are measured from their own start, while timed rows count from slot
		// creation.
		for(int i = 1; i < eff.DataNum; i++)
		{
			if(eff.FrameStart[i] < 0 && !eff.IsStarted[i]) continue;
			eff.Frame[i]++;
		}

		// エフェクトの終了チェック
		for(int i = 0; i < eff.DataNum; i++)
		{
			// Any unfinished row keeps the slot alive. A slot with DataNum 0 skips every loop and
			// returns false at once.
			if(!eff.IsFinished[i])return true;
		}

		// 終了
		return false;
	}
	
	// 標的に向かって射出させる(たま専用)
	void MoveEffect(int index, int effect_num)
	{
		// Homing shot. Each frame moves the object toward the target's position plus the row's
		// offset, ramping speed up over the first 5 frames. The row finishes once the object is
		// within 30 units of that point, or 40 for skill IDs 0, 3 and 6.
		TCharaEffect eff = header.CharaEffect[index];
		TChara oe = header.Chara[eff.Player];	// 出撃者
		TChara ot = header.Chara[eff.Target];	// 標的
		
		if (eff.GObj [effect_num] == null)
			return;
		
		// Remaining offset to the aim point, which is the target's object position plus the row's
		// stored X/Y offset.
		float x = ot.GObj.transform.position.x + eff.PositionX[effect_num] - eff.GObj[effect_num].transform.position.x;
		float y = ot.GObj.transform.position.y + eff.PositionY[effect_num] - eff.GObj[effect_num].transform.position.y;
		
		float v = Mathf.Sqrt(x*x+y*y);
		// Distance is floored at 1 so the normalising division below never divides by zero.
		if(v < 1)v = 1;
		float xv = x/v;
		float yv = y/v;
		
		float adj = 0;
		if (eff.SkillId == 0 || eff.SkillId == 3 || eff.SkillId == 6) {
			adj = 10;
		}
		
		if(v > 30 + adj){
			// ca eases in quadratically: frame 0 gives 0, frame 2 gives 0.4² = 0.16, and frame 5
			// or later gives 1. Skill 6 skips the ramp and moves at full speed at once.
			float ca = 1f;
			if(eff.SkillId != 6){
				ca = ((float)eff.Frame[effect_num]) / 5f;
				if(ca > 1f)ca = 1f;
				ca *= ca;
			}
			// 移動
			float px = xv * 12 * 2 * ca;
			float py = yv * 12 * 2 * ca;
			// 魔法玉スピード補正
			var support = oe.SupportAddPercent;
			// When the caster has a support-percent table, only skill -1 shots are scaled, by
			// MagicBallSpeed, and the 1.7× boost never applies. Without a table, skills 0, 3 and 6
			// get 1.7×, so 24 becomes 40.8.
			if(support != null)
			{
				if(eff.SkillId == -1)
				{
					// The indexer throws if the key is absent; every table built in
					// SkillCategory_28, 33 and 34 includes MagicBallSpeed.
					var fact = support["MagicBallSpeed"];
					px *= fact;
					py *= fact;
				}
			}else if(adj >= 10){
				px *= 1.7f;
				py *= 1.7f;
			}
			eff.GObj[effect_num].transform.AddPositionX( px );
			eff.GObj[effect_num].transform.AddPositionY( py );
			// Ｚ座標修正
			
			float z = oe.GObj.transform.position.z + 10;
			if(eff.Frame[effect_num] > 5){
				float ox = eff.GObj[effect_num].transform.position.x - oe.GObj.transform.position.x;
				float tx = ot.GObj.transform.position.x - oe.GObj.transform.position.x;
				if(ox > tx * 0.5f){
					z = ot.GObj.transform.position.z + 10;
				}
			}
			eff.GObj[effect_num].transform.SetPositionZ( z );
		}else{
			// 削除
			GameObject.Destroy(eff.GObj[effect_num]);
			// Arrival finishes the row without waiting for FrameEnd.
			eff.IsFinished[effect_num] = true;
		}
	}

	// ターゲット座標に向かって射出させる
	void MoveEffect2(int index, int effect_num, float target_x, float target_y)
	{
		// Straight shot toward a fixed world point at 32 units per frame with no easing. The row
		// finishes once the object is within 20 units of the point.
		TCharaEffect eff = header.CharaEffect[index];

		if (eff.GObj [effect_num] == null)
			return;
		
		float x = target_x - eff.GObj [effect_num].transform.position.x;
		float y = target_y - eff.GObj [effect_num].transform.position.y;
		
		float v = Mathf.Sqrt(x*x+y*y);
		float xv = x/v;
		float yv = y/v;
		
		if(v > 20){
			// 移動
			float px = xv * 16 * 2;
			float py = yv * 16 * 2;
			eff.GObj[effect_num].transform.AddPositionX( px );
			eff.GObj[effect_num].transform.AddPositionY( py );
		}else{
			// 削除
			GameObject.Destroy(eff.GObj[effect_num]);
			eff.IsFinished[effect_num] = true;
		}
	}
	
	// 指定IDのＧＯ強制終了
	public void CancelEffect(int index)
	{
	}
	
	// 全スキルエフェクト強制終了
	public void ReleaseEffectAll()
	{
		// Frees slots 0 to 1999, destroys every row object up to each slot's DataNum and marks
		// those rows finished. The effect-skill lock in header is not changed here.
		for(int i = 0; i < 2000; i++){
			var eff = header.CharaEffect[i];
			eff.IsAssinged = false;
			for(int j = 0; j < eff.DataNum; j++){
				GameObject.Destroy( eff.GObj[j] );
				eff.IsFinished[j] = true;
			}
		}
	}
	
	// 指定キャラのスキルエフェクト強制終了
	public void ReleaseEffect(int index)
	{
		// Same as ReleaseEffectAll, restricted to slots whose Player matches, including free slots
		// whose last player was this character.
		for(int i = 0; i < 2000; i++){
			var eff = header.CharaEffect[i];
			if(eff.Player == index)
			{
				eff.IsAssinged = false;
				for(int j = 0; j < eff.DataNum; j++){
					GameObject.Destroy( eff.GObj[j] );
					eff.IsFinished[j] = true;
				}
			}
		}
	}
	
	// 召喚スキルが発動するかどうか
	public List<Dictionary<string, int>> SummonSkillCheck(int index)
	{
		// Lists every category-7 skill the character has within its tab's equip level. Each entry
		// holds the skill ID, the summon ID taken from the skill value and the skill rate. No roll
		// is made and no use count is spent here.
		TChara chara = header.Chara[index];
		List<Dictionary<string, int>> list = new List<Dictionary<string, int>>();
		// スキルタブループ
		for(int i = 0; i < 6; i++)
		{
			for(int j = 0; j < 3; j++)
			{
				// スキル本体を取得
				int skill_id = chara.SkillId[i, j];
				// EquipLevelBridge[index, i] is the level cap for tab i; a skill whose level
				// exceeds it is skipped here and in every other check in this class.
				int mlv = chara.SkillLevel[i, j];
				if(SkillMaster.GetCategory(skill_id) != 7)continue;
				// 装備枠チェック
				if(mlv> BattleData.EquipLevelBridge[index,i])continue;
				Dictionary<string, int> content = new Dictionary<string, int>();
				content["SkillID"] = skill_id;
				content["SummonID"] = (int)SkillMaster.GetValue(skill_id);
				content["Rate"] = chara.SkillRate[i, j];
				list.Add(content);
			}
		}
		return list;
	}

	// パッシブスキル判定
	public void PassiveSkillCheck(int index)
	{
		// Battle-start passives. Skills 297 and 298 fire first with no use-count, rate or equip
		// check. Then every timing-10 skill with uses left and within equip level fires, and every
		// timing-5 skill adds a SelfRestoration charge. Finally the accumulated max-HP multiplier
		// is applied.
		TChara chara = header.Chara[index];
		// The extra table must exist before the setter calls below index it.
		InitSkillEtcTable(index);
		var skill_id = -1;
		var rate_up = getEtcSkilldata (index, "SkillRateUP");
		for(int i = 0; i < 6; i++){
			for(int j = 0; j < 3; j++){
				if(chara.SkillId[i, j] == 297 || chara.SkillId[i, j] == 298){	//開戦時行動
					skill_id = chara.SkillId[i, j];
					if(skill_id >= 0)
					{
						chara.SkillNum[i, j]--;
						chara.DoingSkillId = skill_id;
						// Passives target their owner.
						chara.DoingSkillTarget = index;

						// PerformSkill reads DoingSkillId and DoingSkillTarget, so both must be
						// written before this call.
						PerformSkill(index, true);
					}
				}
			}
		}
		
		// スキルタブループ
		for(int i = 0; i < 6; i++)
		{
			for(int j = 0; j < 3; j++)
			{
				if(chara.SkillId[i, j] == 297 || chara.SkillId[i, j] == 298){	//開戦時行動、既に使用されているので飛ばす
					continue;
				}
				
				// スキル本体を取得
				int timing = SkillMaster.GetTiming(chara.SkillId[i, j]);
				if(timing == 10)
				{
					// 残りスキル回数チェック
					if(chara.SkillNum[i, j] <= 0)continue;
					// 装備枠チェック
					if(BattleData.EquipLevelBridge[index,i] < chara.SkillLevel[i, j])continue;

					skill_id = chara.SkillId[i, j];
					if(skill_id >= 0)
					{
						// 決まったパッシブスキル持ち
						chara.SkillNum[i, j]--;

						chara.DoingSkillId = skill_id;
						chara.DoingSkillTarget = index;

						PerformSkill(index, true);
					}
				}else if(timing == 5){
					// 自己再生回数を加算
					var SelfRestoration = getEtcSkilldata (index, "SelfRestoration");
					// Each equipped timing-5 skill adds one charge, regardless of uses left or
					// rate. DeadSkillCheck spends a charge for skills 197-200.
					SelfRestoration += 1;
					setEtcSkilldata (index, chara.SkillId [i, j], "SelfRestoration", SelfRestoration, false);

				}
			}
		}
		
		// Hpアップ
		if(chara.SupportHpMaxUp > 1f)
		{
			// SupportHpMaxUp is built up by SkillCategory_15 during the passives above, so this
			// must run after them. HP is refilled to the new maximum: 1000 × 1.2 gives 1200.
			chara.MaxHp = (int)(chara.MaxHp * chara.SupportHpMaxUp);
			chara.Hp = chara.MaxHp;
		}
	}

	// ゲーム開始前発動スキル
	public bool StartSkillCheck(int index)
	{
		// Rolls every timing-0 skill once, and each success spends a charge. Every success except
		// the first is performed here, in reverse order. The first is left in DoingSkillId and
		// DoingSkillTarget, so when this returns true the caller must perform it.
		TChara chara = header.Chara[index];

		// Ailment 5, which SetAilment applies for parameter 22, blocks this check and the other
		// trigger checks.
		if(chara.SupportAilment == 5) return false;

		// スキル発動率アップ
		float rate_up = getEtcSkilldata (index, "SkillRateUP");
		var skill_ids = new int[6 * 3];
		var skill_num = 0;
		
		// スキルタブループ
		for(int i = 0; i < 6; i++)
		{
			for(int j = 0; j < 3; j++)
			{
				// スキル本体を取得
				int skill_id = chara.SkillId[i, j];
				// 未設定は飛ばす
				if( skill_id < 0 ) continue;
				int timing = SkillMaster.GetTiming(skill_id);
				if(timing != 0)continue;
				// 残りスキル回数チェック
				if(chara.SkillNum[i, j] <= 0)continue;
				// 装備枠チェック
				if(BattleData.EquipLevelBridge[index,i] < chara.SkillLevel[i, j])continue;
				// 発動力の計算
				int r = UnityEngine.Random.Range(0, 100);
				// Rates are percentages. With SkillRate 30 and SkillRateUP 10, rolls 0-39 of 0-99
				// succeed, a 40% chance.
				if(r >= chara.SkillRate[i, j] + rate_up)continue;

				chara.SkillNum[i, j]--;
				skill_ids[skill_num] = skill_id;
				skill_num++;
			}
		}
		if(skill_num <= 0)return false;
		
		// Iterating downward leaves the values for index 0 in the character fields when the loop
		// ends.
		for(int i = skill_num - 1; i >= 0; i--)
		{
			var id = skill_ids[i];	
			chara.DoingSkillId = id;
			// Range above 2 marks an enemy-targeted skill, which aims at the character's current
			// target; every other range targets the owner.
			if(SkillMaster.GetRange(id) > 2)
			{
				chara.DoingSkillTarget = chara.Target;
			}else
			{
				chara.DoingSkillTarget = index;
			}
			// 0番目は呼び出し元で使う
			if(i > 0)
			{
				PerformSkill(index, false);
			}
		}

		return true;
	}

	// アクティブスキルが発動するかどうか
	public bool ActiveSkillCheck(int index)
	{
		// Picks at most one triggered skill and returns true with DoingSkillId, DoingSkillTarget
		// and AttackType set; the caller performs it. The check is refused while
		// header.EffectSkillCharaIndex holds another character. Tabs are scanned in order; each
		// slot with uses and equip level rolls its rate, then its timing condition picks a target.
		// The first slot that passes everything wins, and its column is recorded in p_checked.
		TChara chara = header.Chara[index];
		
		// 既に使用者がいる場合
		if(header.EffectSkillCharaIndex != -1) return false;
		if(chara.SupportAilment == 5) return false;

		int skill_id = -1;
		
		int p_checked = -1;
		int target = -1;
		// スキル発動率アップ
		var rate_up = getEtcSkilldata (index, "SkillRateUP");
		
		// スキルタブループ
		for(int i = 0; i < 6; i++)
		{
			for(int j = 0; j < 3; j++)
			{
				// 決定済みなら飛ばす
				if(p_checked >= 0)continue;
				// 残りスキル回数チェック
				if(chara.SkillNum[i, j] <= 0)continue;
				// 装備枠チェック
				if(BattleData.EquipLevelBridge[index,i] < chara.SkillLevel[i, j])continue;
				// 発動力の計算
				int r = UnityEngine.Random.Range(0, 100);
				if(r >= chara.SkillRate[i, j] + rate_up)continue;
				// スキル本体を取得
				int timing = SkillMaster.GetTiming(chara.SkillId[i, j]);
				switch(timing)
				{
				// Timing-0 skills are handled by StartSkillCheck and are never chosen here.
				case 0:
					continue;
				case 1:
					target = Timing1(index);
					if(target >= 0)
					{
						skill_id = chara.SkillId[i, j];
					}
					break;
				case 2:
					target = Timing2(index);
					if(target >= 0)
					{
						skill_id = chara.SkillId[i, j];
					}
					break;
				case 3:
					target = Timing3(index);
					if(target >= 0)
					{
						skill_id = chara.SkillId[i, j];
					}
					break;
				case 4:
					target = Timing4(index);
					if(target >= 0)
					{
						skill_id = chara.SkillId[i, j];
					}
					break;
				case 5:
					target = Timing5(index);
					if(target >= 0)
					{
						skill_id = chara.SkillId[i, j];
					}
					break;
				case 6:
					target = Timing6(index);
					if(target >= 0)
					{
						skill_id = chara.SkillId[i, j];
					}
					break;
				case 9:
					target = Timing9(index);
					if(target >= 0)
					{
						skill_id = chara.SkillId[i, j];
					}
					break;
				// Timing 13 fires with no condition and leaves target unchanged.
				case 13:
					skill_id = chara.SkillId[i, j];
					break;
				case 14:
					target = Timing14(index);
					if(target >= 0)
					{
						skill_id = chara.SkillId[i, j];
					}
					break;
				}
				if(skill_id < 0)continue;
				// A summon skill is replaced by the summon's own skill. This happens only when the
				// summon index is 0-19 and that summon is not already out (SummonLifeStep 0 or
				// less); otherwise the slot is rejected.
				if(SkillMaster.GetCategory(skill_id) == 7)
				{
					// 召喚スキル
					skill_id = -1;
					if(chara.SummonIndex < 0 || chara.SummonIndex >= 20)continue;
					if(header.Chara[chara.SummonIndex].SummonLifeStep > 0)continue;
					skill_id = header.SummonData[chara.SummonIndex].SkillID;
				}
				// Skills 288-290 are swapped for a random skill; see getRandomMagic.
				int skillID_check = getRandomMagic(skill_id);
				if(skillID_check != -1)
				{
					skill_id = skillID_check;
				}
				// An enemy-range skill needs a current target. Without one the slot is rejected
				// before any charge is spent, and scanning continues.
				if(SkillMaster.GetRange(skill_id) > 2 && chara.Target < 0){ skill_id = -1; continue; }
				// The charge is spent only after every check has passed; the break ends this tab,
				// and the p_checked test skips the remaining tabs.
				chara.SkillNum[i, j]--;
				p_checked = j;
				break;
			}
		}
		if(skill_id < 0)return false;

		chara.DoingSkillId = skill_id;
		// AttackType depends on the character type and, for types 2 and 4, on the winning column:
		// columns 0, 1 and 2 map to consecutive codes. Type 1 keeps its current AttackType.
		if (chara.CharaType == 0) {
			chara.AttackType = 42;
		} else if (chara.CharaType == 2) {
			if (p_checked == 0) {
				chara.AttackType = 32;
			} else if (p_checked == 1) {
				chara.AttackType = 33;
			} else {
				chara.AttackType = 34;
			}
		} else if (chara.CharaType == 3) {
			chara.AttackType = 37;
		} else if (chara.CharaType == 4) {
			if (p_checked == 0) {
				chara.AttackType = 39;
			} else if (p_checked == 1) {
				chara.AttackType = 40;
			} else {
				chara.AttackType = 41;
			}
		}
		
		// 敵対象スキルは標的を使う
		if(SkillMaster.GetRange(skill_id) > 2)
		{
			chara.DoingSkillTarget = chara.Target;
		}else
		{
			chara.DoingSkillTarget = target;
		}
		
		return true;
	}

	// 追加スキルが発動するかどうか
	public bool AdditionSkillCheck(int index)
	{
		// Every timing-7 slot that wins its roll spends a charge, and only the last one found is
		// performed, aimed at the current target.
		TChara chara = header.Chara[index];
		
		if(chara.SupportAilment == 5) return false;

		// スキルタブループ
		var float_value = getEtcSkilldata(index, "SkillRateUP");
		
		int skill_id = -1;
		for(int i = 0; i < 6; i++){
			for(int j = 0; j < 3; j++)
			{
				// 残りスキル回数チェック
				if(chara.SkillNum[i, j] <= 0)continue;
				// 装備枠チェック
				if(BattleData.EquipLevelBridge[index,i] < chara.SkillLevel[i, j])continue;
				
				// 発動力の計算
				int r = UnityEngine.Random.Range(0, 100);
				// The roll is made before the timing check, so every slot with charges and equip
				// level rolls, whatever its timing.
				if(r >= chara.SkillRate[i, j] + float_value)continue;
				
				// スキル本体を取得
				int timing = SkillMaster.GetTiming(chara.SkillId[i, j]);
				// 追加スキル
				switch(timing)
				{
				case 7:
					skill_id = chara.SkillId[i, j];
					chara.SkillNum[i, j]--;
					break;
				}
			}
		}
		
		if(skill_id < 0)return false;
		
		chara.DoingSkillId = skill_id;
		chara.DoingSkillTarget = chara.Target;

		PerformSkill(index, true);

		return true;
	}

	// 物ダメ後発動スキル
	public bool PhysicalDamageSkillCheck(int index)
	{
		// Same pattern for timing 11; timing 8 matches but does nothing. The last success is
		// performed with the owner as target.
		TChara chara = header.Chara[index];
		if(chara.SupportAilment == 5) return false;
		
		// スキルタブループ
		var float_value = getEtcSkilldata (index, "SkillRateUP");
		
		int skill_id = -1;
		for(int i = 0; i < 6; i++){
			for(int j = 0; j < 3; j++)
			{
				// スキル本体を取得
				if(chara.SkillId[i, j] < 0)continue;
				// 残りスキル回数チェック
				if(chara.SkillNum[i, j] <= 0)continue;
				// 装備枠チェック
				if(BattleData.EquipLevelBridge[index,i] < chara.SkillLevel[i, j])continue;

				// 発動力の計算
				int r = UnityEngine.Random.Range(0, 100);
				if(r >= chara.SkillRate[i, j] + float_value)continue;


				int timing = SkillMaster.GetTiming(chara.SkillId[i, j]);
				switch(timing)
				{
				case 8:
					break;
				case 11:
					skill_id = chara.SkillId[i, j];
					chara.SkillNum[i, j]--;
					break;
				}
			}
		}
		if(skill_id < 0)return false;
		
		chara.DoingSkillId = skill_id;
		chara.DoingSkillTarget = index;
		
		PerformSkill(index, true);
		
		return true;
	}

	// 魔法ダメ後発動スキル
	bool MagicalDamageSkillCheck(int index)
	{
		// Same pattern for timing 12, with the owner as target.
		TChara chara = header.Chara[index];
		if(chara.SupportAilment == 5) return false;
		
		// スキルタブループ
		var float_value = getEtcSkilldata (index, "SkillRateUP");
		
		int skill_id = -1;
		for(int i = 0; i < 6; i++){
			for(int j = 0; j < 3; j++)
			{
				// 残りスキル回数チェック
				if(chara.SkillNum[i, j] <= 0)continue;
				// 装備枠チェック
				if(BattleData.EquipLevelBridge[index,i] < chara.SkillLevel[i, j])continue;

				// 発動力の計算
				int r = UnityEngine.Random.Range(0, 100);
				if(r >= chara.SkillRate[i, j] + float_value)continue;
				
				// スキル本体を取得
				int timing = SkillMaster.GetTiming(chara.SkillId[i, j]);
				switch(timing)
				{
				case 8:
					break;
				case 12:
					skill_id = chara.SkillId[i, j];
					chara.SkillNum[i, j]--;
					break;
				}
			}
		}
		if(skill_id < 0)return false;
		
		chara.DoingSkillId = skill_id;
		chara.DoingSkillTarget = index;
		
		PerformSkill(index, true);
		
		return true;
	}

	// 死んだ時発動スキルが発動するかどうか
	public bool DeadSkillCheck(int index)
	{
		// Performs a timing-5 slot that passes its checks, with the owner as target. Skills
		// 197-200 also need a SelfRestoration charge, and the charge is spent as soon as such a
		// slot is reached, before that slot's seal, use, equip and rate checks.
		TChara chara = header.Chara[index];
		// スキルタブループ
		var rate_up = getEtcSkilldata (index, "SkillRateUP");
		var skill_id = -1;
		for(int i = 0; i < 6; i++)
		{
			for(int j = 0; j < 3; j++)
			{
				// Counts stored by PassiveSkillCheck are spent here one at a time.
				if(chara.SkillId [i, j] >= 197 && chara.SkillId [i, j]<=200 ){
					var SelfRestoration = getEtcSkilldata (index, "SelfRestoration");
					if (SelfRestoration <= 0) {
						continue;
					} else {
						SelfRestoration -= 1;
						setEtcSkilldata (index, chara.DoingSkillId, "SelfRestoration", SelfRestoration, false);
					}
				}
				// スキル封印中
				if(chara.SupportAilment == 5) continue;
				// 残りスキル回数チェック
				if(chara.SkillNum[i, j] <= 0)continue;
				// 装備枠チェック
				if(BattleData.EquipLevelBridge[index,i] < chara.SkillLevel[i, j])continue;
				// 発動力の計算
				int r = UnityEngine.Random.Range(0, 100) ;
				if(r >= chara.SkillRate[i, j] + rate_up)continue;
				
				// スキル本体を取得
				int timing = SkillMaster.GetTiming(chara.SkillId[i, j]);
				if(timing != 5)continue;
				skill_id = chara.SkillId[i, j];
				chara.SkillNum[i, j]--;
				// break leaves only the column loop. Later tabs are still scanned, and a later
				// success replaces skill_id and spends another charge.
				break;
			}
		}
		
		if(skill_id < 0)return false;
		
		chara.DoingSkillId = skill_id;
		chara.DoingSkillTarget = index;
		
		PerformSkill(index, true);
		
		return true;
	}
	
	/**
	 *  発動タイミング判定
	 */
	int Timing1(int index)
	{
		// 自分のHPが35%未満
		TChara chara = header.Chara[index];
		// Each TimingN returns the index the skill should target, or -1 when its condition fails.
		// This one returns the owner while it is alive below 35% HP and not in a Megante step: 349
		// of 1000 qualifies, 350 does not.
		if (chara.MeganteStep > 0) {
			return -1;
		}
		if(chara.Hp < chara.MaxHp * 0.35f && chara.Hp > 0)
		{
			return index;
		}
		return -1;
	}
	
	/// <summary>
	/// Returns the first regular character (index below CharaNum) on the owner's team that is alive
	/// below 35% HP and not in a Megante step; the owner itself can be chosen.
	/// </summary>
	int Timing2(int index)
	{
		// 味方を見て
		TChara chara = header.Chara[index];
		for(int i = 0; i < logic.CharaNum; i++){
			TChara ch = header.Chara[i];
			if (ch.MeganteStep > 0) {
				continue;
			}
			if(chara.Team == ch.Team
			   && ch.Hp < ch.MaxHp * 0.35f && ch.Hp > 0){
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the owner while it is alive with any ailment.
	/// </summary>
	int Timing3(int index)
	{
		// 状態異常中
		TChara chara = header.Chara[index];
		if(chara.Hp > 0 && chara.SupportAilment != 0)
		{
			return index;
		}
		return -1;
	}
	
	/// <summary>
	/// Returns the first living teammate with an ailment, any stat multiplier below 1, or speed
	/// below its passive baseline.
	/// </summary>
	int Timing4(int index)
	{
		TChara chara = header.Chara[index];
		for(int i = 0; i < logic.CharaNum; i++){
			TChara ch = header.Chara[i];
			if(chara.Team == ch.Team
				&& ch.Hp > 0)
			{
				// 状態異常かステータス低下
				if(ch.SupportAilment != 0
				   || ch.SupportPhyAtk < 1.0f
				   || ch.SupportPhyDef < 1.0f
				   || ch.SupportMagAtk < 1.0f
				   || ch.SupportMagDef < 1.0f
				   || ch.SupportSpeed < ch.SupportAlwaysSpeed){
					return i;
				}
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Returns the owner once its HP is 0 or less, unless it is in a Megante step.
	/// </summary>
	int Timing5(int index)
	{
		// 自分のHP0
		TChara chara = header.Chara[index];
		if (chara.MeganteStep > 0) {
			return -1;
		}
		if(chara.Hp <= 0)
		{
			return index;
		}
		return -1;
	}
	
	/// <summary>
	/// Returns the first same-team regular character at 0 HP or less that is not in a Megante step.
	/// </summary>
	int Timing6(int index)
	{
		// 味方のHP0
		TChara chara = header.Chara[index];
		for(int i = 0; i < logic.CharaNum; i++){
			TChara ch = header.Chara[i];
			if (ch.MeganteStep > 0) {
				continue;
			}
			if(chara.Team == ch.Team 
				&& ch.Hp <= 0)
			{
				return i;
			}
		}
		return -1;
	}
	
	int Timing7(int index)
	{
		// 周りの状態は見ない
		return index;
	}

	int Timing8(int index)
	{
		// 状態判定はしない
		return index;
	}
	
	/// <summary>
	/// Returns the owner while it is alive below half its maximum HP.
	/// </summary>
	int Timing9(int index)
	{
		TChara chara = header.Chara[index];
		if(chara.Hp < chara.MaxHp * 0.5f && chara.Hp > 0)
		{
			return index;
		}
		return -1;
	}
	
	/// <summary>
	/// Checks the current target's HP against half its maximum together with the owner's HP;
	/// chara.Target must be a valid index for header.Chara.
	/// </summary>
	int Timing14(int index)	//標的のHP半分未満
	{
		TChara chara = header.Chara [index];
		TChara chara2 = header.Chara [chara.Target];
		if(chara2.Hp < chara2.MaxHp * 0.5f && chara.Hp > 0)
		{
			return chara.Target;
		}
		return -1;
	}
	
	int Timing15(int index)
	{
		return 1;
	}
	
	int Timing16(int index)
	{
		return 1;
	}
	
	// 生存味方から選んで返す
	int getTargetRangeFriend(int index)
	{
		// 生存している陣営メンバーを探す
		TChara chara = header.Chara[index];

		// Picks a random living teammate. Team 0 occupies indexes 0 to Team1Num-1, and any other
		// team the next Team2Num. The list is shuffled and the first living member returned, or -1
		// if none is alive; the owner can be picked. Example: Team1Num 3 and Team2Num 2 give team
		// 1 the candidates 3 and 4.
		int[] start_indexes;
		if(chara.Team == 0)
		{
			start_indexes = new int[logic.Team1Num];
			for(int i = 0; i < logic.Team1Num; i++)
			{
				start_indexes[i] = i;
			}
		}else
		{
			start_indexes = new int[logic.Team2Num];
			for(int i = 0; i < logic.Team2Num; i++)
			{
				start_indexes[i] = i + logic.Team1Num;
			}
		}

		// シャッフル
		start_indexes = Dynolib.ShuffleArray(start_indexes);
		
		for(int i = 0; i < start_indexes.Length; i++)
		{
			TChara oc = header.Chara[start_indexes[i]];
			if(oc.Hp > 0)return start_indexes[i];
		}
		return -1;
	}
	
	/// <summary>
	/// Dispatches on the category of DoingSkillId, which callers must set together with
	/// DoingSkillTarget beforehand. Categories without a case do nothing. use_eff reaches only
	/// categories 5 and 6, where false suppresses the visual but not the stat change.
	/// </summary>
	public void PerformSkill(int index, bool use_eff = true)
	{
		var chara = header.Chara[index];
		
		// スキル結果ログ用
		if(chara.DoingSkillId >= 0)
		{
			var timing = SkillMaster.GetTiming(chara.DoingSkillId);
			// Timing 0 and 10 skills are not recorded for the result log.
			if(timing != 0 && timing != 10)
			{
				chara.DoingSkillIdForLog = chara.DoingSkillId;
			}
		}
		
		switch(SkillMaster.GetCategory(chara.DoingSkillId))
		{
		case 0:
			// 汎用スキル
			SkillCategory_0(index);
			break;
		case 1:
		case 21:
			// ＨＰ回復スキル
			SkillCategory_1(index);
			break;
		case 2:
			SkillCategory_2(index);
			break;
		case 3:
			SkillCategory_3(index, false);
			break;
		case 4:
			// 状態異常回復スキル
			SkillCategory_4(index);
			break;
		case 5:
			// ステータスアップスキル
			SkillCategory_5(index, use_eff);
			break;
		case 6:
			// スピードアップスキル
			SkillCategory_6(index, use_eff);
			break;
		case 7:
			// 召喚スキル
			SkillCategory_7(index);
			break;
		case 8:
			SkillCategory_8(index);
			break;
		case 9:
			SkillCategory_9(index);
			break;
		case 10:
			SkillCategory_10(index);
			break;
		case 11:
			SkillCategory_11(index);
			break;
		case 12:
			// 吸収系スキル
			SkillCategory_12(index);
			break;
		case 13:
			SkillCategory_13(index);
			break;
		case 14:
			// 状態異常耐性スキル
			SkillCategory_14(index);
			break;
		case 15:
			SkillCategory_15(index);
			break;
		case 16:
			SkillCategory_16(index);
			break;
		case 17:
			SkillCategory_17(index);
			break;
		case 18:
			// 獲得ゴールド変動スキル
			SkillCategory_18(index);
			break;
		case 19:
			SkillCategory_19(index);
			break;
		case 20:
			SkillCategory_20(index);
			break;
		case 22:
			SkillCategory_22(index);
			break;
		case 23:
			SkillCategory_23(index);
			break;
		case 24:
			SkillCategory_24(index);
			break;
		case 25:
			SkillCategory_25(index);
			break;
		case 26:
			SkillCategory_26(index);
			break;
		case 27:
			SkillCategory_27(index);
			break;
		case 28:
			SkillCategory_28(index);
			break;
		case 29:
			SkillCategory_29(index);
			break;
		case 30:
			SkillCategory_30(index);
			break;
		case 31:
			SkillCategory_31(index);
			break;
		case 32:
			SkillCategory_32(index);
			break;
		case 33:
			SkillCategory_33(index);
			break;
		case 34:
			SkillCategory_34(index);
			break;
		case 35:
			SkillCategory_35(index);
			break;
		case 36:
			SkillCategory_36(index);
			break;
		case 37:
			SkillCategory_37(index);
			break;
		case 38:
			SkillCategory_38(index);
			break;
		case 39:
			SkillCategory_39(index);
			break;
		case 42:
			SkillCategory_42(index);
			break;
		case 43:
			SkillCategory_43(index);
			break;
		case 44:
			SkillCategory_44(index);
			break;
		case 45:
			SkillCategory_45(index);
			break;
		case 46:
			SkillCategory_46(index);	//メガンテスキルカテゴリ
			break;
		}
	}
	
	// 自身にスキル発動エフェクトを出す
	void SkillCategory_0(int index)
	{
		// Effect-only category: the skill's table IDs go straight to SetupSkillEffect on the
		// caster, so any result comes from its rows' hit handling.
		TChara ch = header.Chara[index];
		
		// エフェクトIDを取り出し
		int[] eff_ids = SkillMaster.GetEffect(ch.DoingSkillId);
		
		// 演出開始
		SetupSkillEffect(index, eff_ids);
	}
	
	/// <summary>
	/// Instant heal of a fraction of maximum HP. Range 0 heals the caster, 1 the DoingSkillTarget,
	/// and 2 every living regular character on the caster's team. Other ranges only play the sound.
	/// </summary>
	void SkillCategory_1(int index)
	{
		TChara ch = header.Chara[index];
		
		// Se
		SePlay.Play(68);
		
		// スキル範囲の計算
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		switch(range)
		{
		case 0:
			// 自身に発動
			if(ch.Hp > 0)
			{
				// Example: MaxHp 2000 with value 0.3 heals 600, which picks the middle effect
				// (301-1000). HP is clamped to MaxHp, but the number shown is the full v.
				int v = (int)(ch.MaxHp * SkillMaster.GetValue(ch.DoingSkillId));
				ch.Hp += v;
				if(ch.Hp > ch.MaxHp)ch.Hp = ch.MaxHp;
				int eff = 0;
				if(v <= 300)
				{
					eff = 0;
				}else if(v <= 1000)
				{
					eff = 1;
				}else
				{
					eff = 2;
				}
				ch.CurPartsCtrl.SetEffect(7, 105 + eff, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 90, 1, 0, -1, 0, 0, 0, 105 + eff, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				ch.CurPartsCtrl.Heal(v);
			}
			break;
		case 1:
			// 標的に発動
			TChara oe = header.Chara[ch.DoingSkillTarget];
			if(oe.Hp > 0)
			{
				int v = (int)(oe.MaxHp * SkillMaster.GetValue(ch.DoingSkillId));
				oe.Hp += v;
				if(oe.Hp > oe.MaxHp)oe.Hp = oe.MaxHp;
				int eff = 0;
				if(v <= 300)
				{
					eff = 0;
				}else if(v <= 1000)
				{
					eff = 1;
				}else
				{
					eff = 2;
				}
				oe.CurPartsCtrl.SetEffect(7, 105 + eff, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, oe.Direction, true, 90, 1, 0, -1, 0, 0, 0, 105 + eff, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				oe.CurPartsCtrl.Heal(v);
			}
			break;
		case 2:
			// 全体に発動
			for(int i = 0; i < logic.CharaNum; i++){
				TChara co = header.Chara[i];
				if(ch.Team == co.Team)
				{
					// 生きているやつだけ
					if(co.Hp <= 0)continue;
					int v = (int)(co.MaxHp * SkillMaster.GetValue(ch.DoingSkillId));
					co.Hp += v;
					if(co.Hp > co.MaxHp)co.Hp = co.MaxHp;
					int eff = 0;
					if(v <= 300)
					{
						eff = 0;
					}else if(v <= 1000)
					{
						eff = 1;
					}else
					{
						eff = 2;
					}
					co.CurPartsCtrl.SetEffect(7, 105 + eff, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, co.Direction, true, 90, 1, 0, -1, 0, 0, 0, 105 + eff, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
					co.CurPartsCtrl.Heal(v);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Regeneration: instead of changing HP now, it stores SupportHeal and SupportHealTimer on each
	/// recipient and puts the same effect on both direction controllers.
	/// </summary>
	void SkillCategory_2(int index)
	{
		TChara ch = header.Chara[index];
		
		// Se
		SePlay.Play(68);
		
		// スキル範囲の計算
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		switch(range)
		{
		case 0:
			// 自身に発動
			if(ch.Hp > 0)
			{
				// 回復
				ch.SupportHeal = SkillMaster.GetValue(ch.DoingSkillId);
				ch.SupportHealTimer = SkillMaster.GetTimer(ch.DoingSkillId);
				ch.PartsCtrl[0].SetEffect(7, 122, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, -1, 1, 0, -1, 0, 0, 0, 122, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				ch.PartsCtrl[1].SetEffect(7, 122, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, -1, 1, 0, -1, 0, 0, 0, 122, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			}
			break;
		case 1:
			// 標的に発動
			TChara oe = header.Chara[ch.DoingSkillTarget];
			if(oe.Hp > 0)
			{
				// 回復
				oe.SupportHeal = SkillMaster.GetValue(ch.DoingSkillId);
				oe.SupportHealTimer = SkillMaster.GetTimer(ch.DoingSkillId);
				oe.PartsCtrl[0].SetEffect(7, 122, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, oe.Direction, true, -1, 1, 0, -1, 0, 0, 0, 122, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				oe.PartsCtrl[1].SetEffect(7, 122, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, oe.Direction, true, -1, 1, 0, -1, 0, 0, 0, 122, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			}
			break;
		case 2:
			// 全体に発動
			for(int i = 0; i < logic.CharaNum; i++){
				TChara co = header.Chara[i];
				if(ch.Team == co.Team)
				{
					// 生きているやつだけ
					if(co.Hp <= 0)continue;
					// 回復
					co.SupportHeal = SkillMaster.GetValue(ch.DoingSkillId);
					co.SupportHealTimer = SkillMaster.GetTimer(ch.DoingSkillId);
					co.PartsCtrl[0].SetEffect(7, 122, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, co.Direction, true, -1, 1, 0, -1, 0, 0, 0, 122, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
					co.PartsCtrl[1].SetEffect(7, 122, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, co.Direction, true, -1, 1, 0, -1, 0, 0, 0, 122, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				}
			}

			break;
		}
	}
	
	// 蘇生スキル
	void SkillCategory_3(int index, bool is_self = false)
	{
		// Revive. Picks a character range (self, target, or the caster's team span), then gives
		// each dead member that is not in a Megante step the skill value's share of MaxHp and
		// calls ChangeStatus with 6. The caster is skipped unless is_self is true, which
		// SkillCategory_22 passes.
		TChara ch = header.Chara[index];
		
		// Se
		SePlay.Play(68);
		
		// スキル範囲の計算
		int k_start = index;
		int k_end = k_start + 1;
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		switch(range)
		{
		case 0:
			k_start = index;
			k_end = k_start + 1;
			break;
		case 1:
			k_start = ch.DoingSkillTarget;
			k_end = k_start + 1;
			break;
		case 2:
			if(ch.Team == 0)
			{
				k_start = 0;
				k_end = logic.Team1Num;
			}else
			{
				k_start = logic.Team1Num;
				k_end = logic.Team1Num + logic.Team2Num;
			}
			break;
		default:
			return;
		}
		// スキル本体
		
		for(int i = k_start; i < k_end; i++){
			TChara co = header.Chara[i];
			if(!is_self && i == index)continue;
			// 生きている時は対象外
			if(co.Hp > 0)continue;
			// メガンテの準備か開始時は復活しない
			if(co.MeganteStep > 0) continue;
			
			// 体力に変動
			co.Hp = (int)(co.MaxHp * SkillMaster.GetValue(ch.DoingSkillId));
			// Example: MaxHp 1500 with value 0.5 revives at 750 HP before the status change.
			logic.ChangeStatus(i, 6);
			ch.AttackType = 0;
			co.CurPartsCtrl.SetEffect(7, 110, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, co.Direction, true, 90, 1, 50, -1, 0, 0, 0, 110, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			
		}
	}
	
	/// <summary>
	/// Cleanse: clears the ailment, restores any stat multiplier below 1 to 1 with its timer, and
	/// raises speed below its passive baseline to that baseline. Buffs above 1 are kept.
	/// </summary>
	void SkillCategory_4(int index)
	{
		TChara ch = header.Chara[index];
		
		// Se
		SePlay.Play(69);
		
		// スキル範囲の計算
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		switch(range)
		{
		case 0:
			// 自身に発動
			if(ch.Hp > 0)
			{
				// Ailment 4 is what SetAilment sets for parameter 21. Clearing it also has
				// logic.ChangeTarget recompute the character's target, as SkillCategory_11 does.
				if(ch.SupportAilment == 4)
				{
					logic.ChangeTarget(index);
				}
				ch.SupportAilment = 0;
				ch.SupportAilmentTimer = 0;
				// ステータス低下を元に戻す
				if(ch.SupportPhyAtk < 1.0f)
				{
					ch.SupportPhyAtk = 1.0f;
					ch.SupportPhyAtkTimer = 0;
				}
				if(ch.SupportPhyDef < 1.0f)
				{
					ch.SupportPhyDef = 1.0f;
					ch.SupportPhyDefTimer = 0;
				}
				if(ch.SupportMagAtk < 1.0f)
				{
					ch.SupportMagAtk = 1.0f;
					ch.SupportMagAtkTimer = 0;
				}
				if(ch.SupportMagDef < 1.0f)
				{
					ch.SupportMagDef = 1.0f;
					ch.SupportMagDefTimer = 0;
				}
				// パッシブスキルでの速度は生かす
				if(ch.SupportSpeed < ch.SupportAlwaysSpeed)
				{
					ch.SupportSpeed = ch.SupportAlwaysSpeed;
					ch.SupportSpeedTimer = 0;
				}
				ch.CurPartsCtrl.DestroyEffect(7);
				ch.CurPartsCtrl.SetCondition(8);
				ch.CurPartsCtrl.SetEffect(7, 109, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 60, 10, 0, -1, 0, 0, 0, 109, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			}
			break;
		case 1:
			// 標的に発動
			TChara oe = header.Chara[ch.DoingSkillTarget];
			if(oe.Hp > 0)
			{
				if(oe.SupportAilment == 4)
				{
					logic.ChangeTarget(ch.DoingSkillTarget);
				}
				oe.SupportAilment = 0;
				oe.SupportAilmentTimer = 0;
				// ステータス低下を元に戻す
				if(oe.SupportPhyAtk < 1.0f)
				{
					oe.SupportPhyAtk = 1.0f;
					oe.SupportPhyAtkTimer = 0;
				}
				if(oe.SupportPhyDef < 1.0f)
				{
					oe.SupportPhyDef = 1.0f;
					oe.SupportPhyDefTimer = 0;
				}
				if(oe.SupportMagAtk < 1.0f)
				{
					oe.SupportMagAtk = 1.0f;
					oe.SupportMagAtkTimer = 0;
				}
				if(oe.SupportMagDef < 1.0f)
				{
					oe.SupportMagDef = 1.0f;
					oe.SupportMagDefTimer = 0;
				}
				// パッシブスキルでの速度は生かす
				if(oe.SupportSpeed < oe.SupportAlwaysSpeed)
				{
					oe.SupportSpeed = oe.SupportAlwaysSpeed;
					oe.SupportSpeedTimer = 0;
				}
				oe.CurPartsCtrl.DestroyEffect(7);
				oe.CurPartsCtrl.SetCondition(8);
				oe.CurPartsCtrl.SetEffect(7, 109, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, oe.Direction, true, 60, 10, 0, -1, 0, 0, 0, 109, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			}
			break;
		case 2:
			// 全体に発動
			for(int i = 0; i < logic.CharaNum; i++){
				TChara co = header.Chara[i];
				if(ch.Team == co.Team)
				{
					// 生きているやつだけ
					if(co.Hp <= 0)continue;
					if(co.SupportAilment == 4)
					{
						logic.ChangeTarget(i);
					}
					co.SupportAilment = 0;
					co.SupportAilmentTimer = 0;
					// ステータス低下を元に戻す
					if(co.SupportPhyAtk < 1.0f)
					{
						co.SupportPhyAtk = 1.0f;
						co.SupportPhyAtkTimer = 0;
					}
					if(co.SupportPhyDef < 1.0f)
					{
						co.SupportPhyDef = 1.0f;
						co.SupportPhyDefTimer = 0;
					}
					if(co.SupportMagAtk < 1.0f)
					{
						co.SupportMagAtk = 1.0f;
						co.SupportMagAtkTimer = 0;
					}
					if(co.SupportMagDef < 1.0f)
					{
						co.SupportMagDef = 1.0f;
						co.SupportMagDefTimer = 0;
					}
					// パッシブスキルでの速度は生かす
					if(co.SupportSpeed < co.SupportAlwaysSpeed)
					{
						co.SupportSpeed = co.SupportAlwaysSpeed;
						co.SupportSpeedTimer = 0;
					}
					co.CurPartsCtrl.DestroyEffect(7);
					co.CurPartsCtrl.SetCondition(8);
					co.CurPartsCtrl.SetEffect(7, 109, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, co.Direction, true, 60, 10, 0, -1, 0, 0, 0, 109, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Stat buff; timing-10 skills go to the permanent baseline multipliers instead. Parameters 1-4
	/// select physical attack, magic attack, physical defense or magic defense, and 65 sets all
	/// four. The value replaces the current multiplier rather than multiplying it, and the timer
	/// restarts.
	/// </summary>
	void SkillCategory_5(int index, bool use_eff = true)
	{
		TChara ch = header.Chara[index];
		
		if(SkillMaster.GetTiming(ch.DoingSkillId) == 10)
		{
			SkillCategory_5_Passive(index);
			return;
		}
		
		// Se
		SePlay.Play(69);
		
		// スキル範囲の計算
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		switch(range)
		{
		case 0:
			// 自身に発動
			if(ch.Hp > 0)
			{
				switch(SkillMaster.GetParameter(ch.DoingSkillId))
				{
				case 1:
					ch.SupportPhyAtk = SkillMaster.GetValue(ch.DoingSkillId);
					ch.SupportPhyAtkTimer = SkillMaster.GetTimer(ch.DoingSkillId);
					break;
				case 2:
					ch.SupportMagAtk = SkillMaster.GetValue(ch.DoingSkillId);
					ch.SupportMagAtkTimer = SkillMaster.GetTimer(ch.DoingSkillId);
					break;
				case 3:
					ch.SupportPhyDef = SkillMaster.GetValue(ch.DoingSkillId);
					ch.SupportPhyDefTimer = SkillMaster.GetTimer(ch.DoingSkillId);
					break;
				case 4:
					ch.SupportMagDef = SkillMaster.GetValue(ch.DoingSkillId);
					ch.SupportMagDefTimer = SkillMaster.GetTimer(ch.DoingSkillId);
					break;
				case 65:
					float v = SkillMaster.GetValue(ch.DoingSkillId);
					ch.SupportPhyAtk = v;
					ch.SupportMagAtk = v;
					ch.SupportPhyDef = v;
					ch.SupportMagDef = v;
					int t = SkillMaster.GetTimer(ch.DoingSkillId);
					ch.SupportPhyAtkTimer = t;
					ch.SupportMagAtkTimer = t;
					ch.SupportPhyDefTimer = t;
					ch.SupportMagDefTimer = t;
					break;
				}
				// use_eff is false when called from StartSkillCheck; the stats still change.
				if(use_eff)
				{
					ch.CurPartsCtrl.SetCondition(5);
					ch.CurPartsCtrl.SetEffect(7, 108, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 60, 10, 0, -1, 0, 0, 0, 108, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				}

			}
			break;
		case 1:
			// 標的に発動
			TChara oe = header.Chara[ch.DoingSkillTarget];
			if(oe.Hp > 0)
			{
				switch(SkillMaster.GetParameter(ch.DoingSkillId))
				{
				case 1:
					oe.SupportPhyAtk = SkillMaster.GetValue(ch.DoingSkillId);
					oe.SupportPhyAtkTimer = SkillMaster.GetTimer(ch.DoingSkillId);
					break;
				case 2:
					oe.SupportMagAtk = SkillMaster.GetValue(ch.DoingSkillId);
					oe.SupportMagAtkTimer = SkillMaster.GetTimer(ch.DoingSkillId);
					break;
				case 3:
					oe.SupportPhyDef = SkillMaster.GetValue(ch.DoingSkillId);
					oe.SupportPhyDefTimer = SkillMaster.GetTimer(ch.DoingSkillId);
					break;
				case 4:
					oe.SupportMagDef = SkillMaster.GetValue(ch.DoingSkillId);
					oe.SupportMagDefTimer = SkillMaster.GetTimer(ch.DoingSkillId);
					break;
				case 65:
					float v = SkillMaster.GetValue(ch.DoingSkillId);
					oe.SupportPhyAtk = v;
					oe.SupportMagAtk = v;
					oe.SupportPhyDef = v;
					oe.SupportMagDef = v;
					int t = SkillMaster.GetTimer(ch.DoingSkillId);
					oe.SupportPhyAtkTimer = t;
					oe.SupportMagAtkTimer = t;
					oe.SupportPhyDefTimer = t;
					oe.SupportMagDefTimer = t;
					break;
				}
				if(use_eff)
				{
					oe.CurPartsCtrl.SetCondition(5);
					oe.CurPartsCtrl.SetEffect(7, 108, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, oe.Direction, true, 60, 10, 0, -1, 0, 0, 0, 108, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				}

			}
			break;
		case 2:
			// 全体に発動
			for(int i = 0; i < logic.CharaNum; i++){
				TChara co = header.Chara[i];
				if(ch.Team == co.Team)
				{
					// 生きているやつだけ
					if(co.Hp <= 0)continue;
					switch(SkillMaster.GetParameter(ch.DoingSkillId))
					{
					case 1:
						co.SupportPhyAtk = SkillMaster.GetValue(ch.DoingSkillId);
						co.SupportPhyAtkTimer = SkillMaster.GetTimer(ch.DoingSkillId);
						break;
					case 2:
						co.SupportMagAtk = SkillMaster.GetValue(ch.DoingSkillId);
						co.SupportMagAtkTimer = SkillMaster.GetTimer(ch.DoingSkillId);
						break;
					case 3:
						co.SupportPhyDef = SkillMaster.GetValue(ch.DoingSkillId);
						co.SupportPhyDefTimer = SkillMaster.GetTimer(ch.DoingSkillId);
						break;
					case 4:
						co.SupportMagDef = SkillMaster.GetValue(ch.DoingSkillId);
						co.SupportMagDefTimer = SkillMaster.GetTimer(ch.DoingSkillId);
						break;
					case 65:
						float v = SkillMaster.GetValue(ch.DoingSkillId);
						co.SupportPhyAtk = v;
						co.SupportMagAtk = v;
						co.SupportPhyDef = v;
						co.SupportMagDef = v;
						int t = SkillMaster.GetTimer(ch.DoingSkillId);
						co.SupportPhyAtkTimer = t;
						co.SupportMagAtkTimer = t;
						co.SupportPhyDefTimer = t;
						co.SupportMagDefTimer = t;
						break;
					}
					if(use_eff)
					{
						co.CurPartsCtrl.SetCondition(5);
						co.CurPartsCtrl.SetEffect(7, 108, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, co.Direction, true, 60, 10, 0, -1, 0, 0, 0, 108, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
					}
				}
			}
			break;
		}
	}

	// 通常ステータスアップのパッシブスキル
	void SkillCategory_5_Passive(int index)
	{
		// Overwrites the baseline multiplier unconditionally, so the last passive of each kind
		// wins.
		var ch = header.Chara[index];
		switch(SkillMaster.GetParameter(ch.DoingSkillId))
		{
		case 1:
			ch.SupportAlwaysPhyAtk = SkillMaster.GetValue(ch.DoingSkillId);
			break;
		case 2:
			ch.SupportAlwaysMagAtk = SkillMaster.GetValue(ch.DoingSkillId);
			break;
		case 3:
			ch.SupportAlwaysPhyDef = SkillMaster.GetValue(ch.DoingSkillId);
			break;
		case 4:
			ch.SupportAlwaysMagDef = SkillMaster.GetValue(ch.DoingSkillId);
			break;
		case 65:
			float v = SkillMaster.GetValue(ch.DoingSkillId);
			ch.SupportAlwaysPhyAtk = v;
			ch.SupportAlwaysMagAtk = v;
			ch.SupportAlwaysPhyDef = v;
			ch.SupportAlwaysMagDef = v;
			break;
		}
	}

	/// <summary>
	/// Speed buff scaled from the passive baseline: SupportAlwaysSpeed 1.2 with value 1.5 gives
	/// 1.8, replacing any current temporary speed.
	/// </summary>
	void SkillCategory_6(int index, bool use_eff = true)
	{
		TChara ch = header.Chara[index];
		
		if(SkillMaster.GetTiming(ch.DoingSkillId) == 10)
		{
			SkillCategory_6_Passive(index);
			return;
		}
		
		// Se
		SePlay.Play(69);
		
		// スキル範囲の計算
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		switch(range)
		{
		case 0:
			// 自身に発動
			if(ch.Hp > 0)
			{
				ch.SupportSpeed = ch.SupportAlwaysSpeed * SkillMaster.GetValue(ch.DoingSkillId);
				ch.SupportSpeedTimer = SkillMaster.GetTimer(ch.DoingSkillId);
				
				if(use_eff)
				{
					ch.CurPartsCtrl.SetCondition(5);
					ch.CurPartsCtrl.SetEffect(7, 108, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 60, 10, 0, -1, 0, 0, 0, 108, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				}
			}
			break;
		case 1:
			// 標的に発動
			TChara oe = header.Chara[ch.DoingSkillTarget];
			if(oe.Hp > 0)
			{
				oe.SupportSpeed = oe.SupportAlwaysSpeed * SkillMaster.GetValue(ch.DoingSkillId);
				oe.SupportSpeedTimer = SkillMaster.GetTimer(ch.DoingSkillId);
				
				if(use_eff)
				{
					oe.CurPartsCtrl.SetCondition(5);
					oe.CurPartsCtrl.SetEffect(7, 108, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, oe.Direction, true, 60, 10, 0, -1, 0, 0, 0, 108, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				}
			}
			break;
		case 2:
			// 全体に発動
			for(int i = 0; i < logic.CharaNum; i++){
				TChara co = header.Chara[i];
				if(ch.Team == co.Team)
				{
					// 生きているやつだけ
					if(co.Hp <= 0)continue;
					co.SupportSpeed = co.SupportAlwaysSpeed * SkillMaster.GetValue(ch.DoingSkillId);
					co.SupportSpeedTimer = SkillMaster.GetTimer(ch.DoingSkillId);
					
					if(use_eff)
					{
						co.CurPartsCtrl.SetCondition(5);
						co.CurPartsCtrl.SetEffect(7, 108, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, co.Direction, true, 60, 10, 0, -1, 0, 0, 0, 108, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
					}
				}
			}
			break;
		}
	}
	
	// 通常スピードアップのパッシブスキル
	void SkillCategory_6_Passive(int index)
	{
		// Keeps the higher of the current baseline and the skill value, and resets current speed
		// to it, which drops any temporary speed change in effect.
		var ch = header.Chara[index];
		if(ch.SupportAlwaysSpeed < SkillMaster.GetValue(ch.DoingSkillId))
		{
			ch.SupportAlwaysSpeed = SkillMaster.GetValue(ch.DoingSkillId);
			ch.SupportSpeed = ch.SupportAlwaysSpeed;
		}
	}
	
	// 召喚スキル
	void SkillCategory_7(int index)
	{
		// Summon cast, aimed at the caster's target or at the caster when there is none. A
		// negative first table ID is replaced with table 31. Otherwise, with two or more tables,
		// the last is dropped, matching PreShowSummon, which saves the last table as the summon's
		// hide effect.
		TChara ch = header.Chara[index];
		
		// 標的を対象にする
		ch.DoingSkillTarget = ch.Target;
		// 空欄の場合は自分から
		if(ch.DoingSkillTarget < 0)ch.DoingSkillTarget = index;
		
		// エフェクトIDを取り出し
		int[] eff_ids = SkillMaster.GetEffect(ch.DoingSkillId);
		
		int eff_num = eff_ids.Length;

		// 召喚用の場合は最後のデータを省く
		if(eff_ids[0] < 0){	
			eff_ids[0] = 31;
		}else if(eff_num >= 2)
		{
			var new_eff_ids = new int[eff_num - 1];
			for(int i = 0; i < eff_num - 1; i++)
			{
				new_eff_ids[i] = eff_ids[i];
			}
			eff_ids = new_eff_ids;
		}
		
		// 演出開始
		SetupSkillEffect(index, eff_ids);
	}
	
	// 召喚キャラクターを発現させる処理
	void PreShowSummon(TCharaEffect eff, int eff_idx)
	{
		// Starts the summon's entrance when its 1301 row spawns. It places the summon beside the
		// skill target, gives it the caster's target and the skill timer as lifetime, and hides
		// its shadows. When the row has an end frame, it drops the summon in from 500 units above
		// with an iTween move.
		var oe = header.Chara[eff.Player];
		var idx = oe.SummonIndex;
		if(idx < 0)return;
		var sm = header.Chara[idx];
		var sm_dt = header.SummonData[idx];
		var ot = header.Chara[eff.Target];
		sm.Direction = -1;
		// SummonLifeStep is 1 here, 2 when ShowSummon completes and 4 when hiding starts;
		// ActiveSkillCheck refuses a new summon while it is above 0.
		sm.SummonLifeStep = 1;
		// 召喚した本人のスキルIDと消滅時に使うスキルをセットしておく
		sm.SummonHideSkillId = eff.SkillId;
		sm.SummonHideEffectId = -1;
		// 終了エフェクトへの対応
		int[] eff_ids = SkillMaster.GetEffect(oe.DoingSkillId);
		int eff_num = eff_ids.Length;
		// The skill's last table becomes the hide effect unless this slot is itself playing that
		// table. With tables {10, 11}, SkillCategory_7 plays 10 and 11 is saved here.
		if(eff_num >= 2 && eff.EffectId != eff_ids[eff_num - 1])
		{
			sm.SummonHideEffectId = eff_ids[eff_num - 1];
		}
		sm.Target = oe.Target;
		// スキル(1種のみ有)
		logic.setCharacterSkill(idx);
		// 向き決定
		if(ot.Direction != 0)
		{
			// Placed PositionX away from the target with the facing chosen from the target's: a
			// target at PosX 200 facing 0 with offset 80 puts the summon at 280, facing 1.
			sm.Direction = 0;
			sm.GObj = sm.GObjCtrl[0];
			sm.CurPartsCtrl = sm.PartsCtrl[0];
			sm.PosX = ot.PosX - eff.PositionX[eff_idx];
		}else
		{
			sm.Direction = 1;
			sm.GObj = sm.GObjCtrl[1];
			sm.CurPartsCtrl = sm.PartsCtrl[1];
			sm.PosX = ot.PosX + eff.PositionX[eff_idx];
		}
		sm.PosY = ot.PosY + eff.PositionY[eff_idx];
		sm.PosZ = ot.PosZ + 10;
		sm.SummonRemainTimer = SkillMaster.GetTimer(oe.DoingSkillId);
		// ターゲット決定
		logic.ChangeTarget(idx);
		// 影非表示
		sm.PartsCtrl[0].shadow.SetActive(false);
		sm.PartsCtrl[1].shadow.SetActive(false);
		// 終了時間が0の場合は移動しない
		if (eff.FrameEnd [eff_idx] <= 0) {
			return;
		}
		var pos0 = BattleLogic.AdjustPos(sm.PosX, sm.PosY + 500, sm.PosZ, -1);
		var pos = BattleLogic.AdjustPos(sm.PosX, sm.PosY, sm.PosZ, -1);
		sm.GObj.transform.position = pos0;
		// Drop time in seconds is the frames left before the end minus 15, divided by 15, and
		// never negative: FrameEnd 60 at frame 0 gives 45 / 15 = 3 seconds.
		float time2 = ((float)eff.FrameEnd[eff_idx] - (float)eff.Frame[eff_idx] - 15f);
		if(time2 < 0f)time2 = 0f;
		time2 = time2 / 15f;
		// When the move ends, iTween calls AnimeCameraShake on this object.
		iTween.MoveTo(
						sm.GObj,
						iTween.Hash(
							"x", pos.x,
							"y", pos.y,
							"easetype", iTween.EaseType.easeOutCubic,
							"time", time2,
							"oncomplete", "AnimeCameraShake",
							"oncompletetarget", this.gameObject
							));
	}

	/// <summary>
	/// Starts the coroutine that shakes the camera; use_se adds the summon sound. Id 1998 rows call
	/// it with false.
	/// </summary>
	void AnimeCameraShake(bool use_se = true)
	{
		StartCoroutine (_AnimeCameraShake (use_se));
	}

	/// <summary>
	/// Plays the shake animation for 0.8 seconds, then stops it.
	/// </summary>
	IEnumerator _AnimeCameraShake(bool use_se)
	{
		Debug.Log ("hoge");
		movie.CameraShake.animation.Play ("Camera_shake");
		if (use_se) {
			// 召喚SE
			SePlay.Play (66);
		}
		yield return new WaitForSeconds (0.8f);
		movie.CameraShake.animation.Stop ();
	}
	
	// 召喚キャラクターの発現完了判定
	bool ShowSummon(TCharaEffect eff, int eff_idx)
	{
		// Completion check for the 1301 row. Returns true once the row's frame reaches its end, or
		// at once when it has no end, after setting SummonLifeStep to 2 and showing the shadows.
		// An invalid SummonIndex throws on lookup and is caught, which also ends the row.
		var oe = header.Chara[eff.Player];
		TChara sm;
		try
		{
			sm = header.Chara[oe.SummonIndex];
		}catch{
			if(Const.IsDebugBuild())
			{
				string msg = "Not found summon index. pl no=" + eff.Player + ", team=" + oe.Team + ", skill id=" + eff.SkillId + ", summon idx=" + oe.SummonIndex;
				Debug.Log(msg);
				AppLifecycleComponent.SetLogAndQuit(msg);
			}
			return true;
		}
		float d_size = BattleData.CHARA_DEFAULT_SCALE[sm.CharaType];
		// 終了時間が0の場合は即完了
		if (eff.FrameEnd [eff_idx] <= 0) {
			sm.SummonLifeStep = 2;
			// 完全に終了して実体化
			sm.PartsCtrl[0].shadow.SetActive(true);
			sm.PartsCtrl[1].shadow.SetActive(true);
			return true;
		}
		if(eff.Frame[eff_idx] >= eff.FrameEnd[eff_idx])
		{
			sm.SummonLifeStep = 2;
			// 完全に終了して実体化
			sm.PartsCtrl[0].shadow.SetActive(true);
			sm.PartsCtrl[1].shadow.SetActive(true);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Only summons (index at or above CharaNum) can hide; for anyone else this does nothing and
	/// HideSummon finishes the row at once. Sets SummonLifeStep to 4 and, when the row has an end
	/// frame, shrinks the object to zero over (end - frame) / 15 seconds, so 45 frames take 3
	/// seconds.
	/// </summary>
	void PreHideSummon(TCharaEffect eff, int eff_idx)
	{
		if(eff.Player < logic.CharaNum)return;
		TChara sm = header.Chara[eff.Player];
		// 影非表示
		sm.PartsCtrl[0].shadow.SetActive(false);
		sm.PartsCtrl[1].shadow.SetActive(false);

		// 終了時間が0の場合は縮小しない
		if(eff.FrameEnd[eff_idx] <= 0)
		{
			sm.SummonLifeStep = 4;
			return;
		}
		sm.SummonLifeStep = 4;
		float t = (float)eff.FrameEnd[eff_idx] - (float)eff.Frame[eff_idx];
		if(t < 0f)t = 0f;
		t = t / 15f;
		// 縮小
		iTween.ScaleTo(	sm.GObj, 
		               	iTween.Hash( 
								"x", 0f,
								"y", 0f,
								"z", 0f,
								"time", t
						));
	}
	
	// 召喚キャラクターを消す処理
	bool HideSummon(TCharaEffect eff, int eff_idx)
	{
		// Deactivates the summon's object once the end frame is reached, or immediately when the
		// row has no end frame.
		if(eff.Player < logic.CharaNum)return true;
		TChara sm = header.Chara[eff.Player];
		float d_size = BattleData.CHARA_DEFAULT_SCALE[sm.CharaType];
		// 終了時間が0の場合は即非表示
		if(eff.FrameEnd[eff_idx] <= 0)
		{
			sm.GObj.SetActive(false);
			return true;
		}
		if(eff.Frame[eff_idx] >= eff.FrameEnd[eff_idx])
		{
			sm.GObj.SetActive(false);
			return true;
		}
		return false;
	}

	// オーバーチャージ
	void SkillCategory_8(int index)
	{
		// Shows a one-shot effect on the DoingSkillTarget; no stat changes are made here.
		TChara ch = header.Chara[index];
		
		TChara oe = header.Chara[ch.DoingSkillTarget];
		// 効果エフェクト出し
		oe.CurPartsCtrl.SetEffect(7, 111, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, oe.Direction, true, 60, 1, 0, -1, 0, 0, 0, 111, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
	}
	
	// 瞬間移動スキル
	void SkillCategory_9(int index)
	{
		// Teleport: shifts the caster's PosX by move_x, spawns two self-deleting effects, and sets
		// AttackInterval to 5. Elements 0 and 2 derive the shift from logic.CalcVectorX and a
		// spacing chosen by the target's type (64 for type 0, otherwise 100). Element 1 moves 200
		// units (+200 when the caster faces 0, -200 otherwise) within stage limits.
		TChara ch = header.Chara[index];
		TChara oe = header.Chara[ch.Target];
		int ele = SkillMaster.GetElement(ch.DoingSkillId);
		
		Vector3 adjust = new Vector3(0, 0, 0);
		
		GameObject so = ch.GObj;		// オリジナルの位置
		GameObject to = oe.GObj;		// 敵の位置
		// オリジナルから移動させるX座標
		int move_x = 0;
		
		float base_x = logic.CalcVectorX(ch, oe);
		
		switch(oe.CharaType)
		{
		case 0:	// カガヒエン
			move_x = 64;
			break;
		case 1:	// モグリン
			move_x = 100;
			break;
		case 2:	// バエ
			move_x = 100;
			break;
		case 3:	// マイミン
			move_x = 100;
			break;
		case 4:	// ワズラ
			move_x = 100;
			break;
		}
		
		switch(ele)
		{
		case 0:
			// 物理の場合は標的からずらす
			if(oe.Direction == 0)
			{
				move_x = (int)base_x - move_x;
			}else
			{
				move_x = (int)base_x + move_x;
			}
			if(oe.Direction == 0)
			{
				move_x *= -1;
			}else
			{
				move_x *= 1;
			}
			break;
		case 1:
			// 魔法の場合は自分で
			if(ch.Direction == 0)
			{
				move_x = 200;
			}else
			{
				move_x = -200;
			}

			// 移動限界をはじく
			if(logic.BgType >= 4 && logic.BgType <= 7){
				// BgType 4-7 keep the caster between PosX 10 and 450; otherwise, when a boss
				// exists, non-bosses stay between -270 and 730. Example: PosX 400 + 200 = 600
				// exceeds 450, so move_x becomes 50.
				float pos = (float)ch.PosX + (float)move_x;
				if(pos > 450)
				{
					move_x = (int)(450 - ch.PosX);
				}else if(pos < 10)
				{
					move_x = (int)(10 - ch.PosX);
				}
			}else if(logic.IsBossExist && ch.IsBoss == 0){
				float pos = (float)ch.PosX + (float)move_x;
				if(pos > 730)
				{
					move_x = (int)(730 - ch.PosX);
				}else if(pos < -270)
				{
					move_x = (int)(-270 - ch.PosX);
				}
			}
			
			break;
		case 2:
			// 命の場合は標的側で
			if(oe.Direction == 0)
			{
				move_x = (int)base_x + move_x * 2;
			}else
			{
				move_x = (int)base_x - move_x * 2;
			}
			break;
		}
		
		ch.PosX += move_x;
		
		GameObject eff0 = (GameObject)Instantiate(Effect.EffectSource[112], new Vector3(so.transform.position.x, so.transform.position.y, so.transform.position.z + 100), Quaternion.identity) as GameObject;
		// The first effect marks the old spot; the second sits at the old world X minus move_x, at
		// the target's height and depth.
		GameObject eff1 = (GameObject)Instantiate(Effect.EffectSource[113], new Vector3(so.transform.position.x + move_x * -1, to.transform.position.y, to.transform.position.z + 100), Quaternion.identity) as GameObject;
		// Both effects get AutoDeleteGameObject with a 100-frame delete; the component is added
		// when the prefab lacks it.
		AutoDeleteGameObject sa0 = eff0.GetComponent<AutoDeleteGameObject>();
		if(sa0 == null)sa0 = eff0.AddComponent<AutoDeleteGameObject>();
		sa0.setDeleteFrame(100);
		AutoDeleteGameObject sa1 = eff1.GetComponent<AutoDeleteGameObject>();
		if(sa1 == null)sa1 = eff1.AddComponent<AutoDeleteGameObject>();
		sa1.setDeleteFrame(100);
		
		// For element 2, a caster facing differently from the target is flipped (0 becomes 1,
		// anything else 0), so with facings 0 and 1 it ends up facing like the target.
		if(ele == 2)
		{
			int d = 0;
			if(ch.Direction == 0)
			{
				d = 1;
			}
			if(oe.Direction != ch.Direction)ch.Direction = d;
		}
		
		ch.AttackInterval = 5;
	}

	/// <summary>
	/// Resolves the caster's index and forwards to the TChara overload, which SetAilment also
	/// calls.
	/// </summary>
	void SkillCategory_10(int index)
	{
		// 弱体デバフ
		var ch = header.Chara[index];
		SkillCategory_10(ch);
	}
	
	void SkillCategory_10(TChara ch)
	{
		// Debuff. Only a DoingSkillTarget of CharaType 0 lets it run, and this gate applies to the
		// all-enemies range too. Parameters 13-17 lower one stat each, speed relative to its
		// passive baseline. Each target's resistance entry multiplies the timer, and 0 blocks the
		// debuff: timer 300 with resistance 0.5 lasts 150 frames.
		var oe = header.Chara[ch.DoingSkillTarget];
	
		if(oe.CharaType != 0)return;
		
		var range = SkillMaster.GetRange(ch.DoingSkillId);
		var success = false;
		switch(range)
		{
		case 3:
			// 標的に発動
			if(oe.Hp > 0)
			{
				switch(SkillMaster.GetParameter(ch.DoingSkillId))
				{
				case 13:
					// 物攻ダウン
					if(oe.SupportResistParaDown[0] != 0f)
					{
						oe.SupportPhyAtk = SkillMaster.GetValue(ch.DoingSkillId);
						oe.SupportPhyAtkTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * oe.SupportResistParaDown[0]);
						success = true;
					}
					break;
				case 14:
					// 魔攻ダウン
					if(oe.SupportResistParaDown[1] != 0f)
					{
						oe.SupportMagAtk = SkillMaster.GetValue(ch.DoingSkillId);
						oe.SupportMagAtkTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * oe.SupportResistParaDown[1]);
						success = true;
					}
					break;
				case 15:
					// 物防ダウン
					if(oe.SupportResistParaDown[2] != 0f)
					{
						oe.SupportPhyDef = SkillMaster.GetValue(ch.DoingSkillId);
						oe.SupportPhyDefTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * oe.SupportResistParaDown[2]);
						success = true;
					}
					break;
				case 16:
					// 魔防ダウン
					if(oe.SupportResistParaDown[3] != 0f)
					{
						oe.SupportMagDef = SkillMaster.GetValue(ch.DoingSkillId);
						oe.SupportMagDefTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * oe.SupportResistParaDown[3]);
						success = true;
					}
					break;
				case 17:
					// 素早さダウン
					if(oe.SupportResistParaDown[4] != 0f)
					{
						oe.SupportSpeed = oe.SupportAlwaysSpeed * SkillMaster.GetValue(ch.DoingSkillId);
						oe.SupportSpeedTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * oe.SupportResistParaDown[4]);
						success = true;
					}
					break;	
				}
			}
			
			// The visual is shown only if a stat was actually changed.
			if(!success)
			{
				break;
			}
			// エフェクト表示
			oe.CurPartsCtrl.SetCondition(4);
			oe.PartsCtrl[0].SetEffect(7, 126, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, oe.Direction, true, -1, 1, 0, -1, 0, 0, 0, 126, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			oe.PartsCtrl[1].SetEffect(7, 126, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, oe.Direction, true, -1, 1, 0, -1, 0, 0, 0, 126, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			break;
		case 5:
			// 全体に発動
			for(int i = 0; i < logic.CharaNum; i++){
				// Range 5 applies to every living regular character on another team, with a visual
				// for each success.
				oe = header.Chara[i];
				success = false;
				if(ch.Team != oe.Team)
				{
					// 生きているやつだけ
					if(oe.Hp <= 0)continue;
					switch(SkillMaster.GetParameter(ch.DoingSkillId))
					{
					case 13:
						// 物攻ダウン
						if(oe.SupportResistParaDown[0] != 0f)
						{
							oe.SupportPhyAtk = SkillMaster.GetValue(ch.DoingSkillId);
							oe.SupportPhyAtkTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * oe.SupportResistParaDown[0]);
							success = true;
						}
						break;
					case 14:
						// 魔攻ダウン
						if(oe.SupportResistParaDown[1] != 0f)
						{
							oe.SupportMagAtk = SkillMaster.GetValue(ch.DoingSkillId);
							oe.SupportMagAtkTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * oe.SupportResistParaDown[1]);
							success = true;
						}
						break;
					case 15:
						// 物防ダウン
						if(oe.SupportResistParaDown[2] != 0f)
						{
							oe.SupportPhyDef = SkillMaster.GetValue(ch.DoingSkillId);
							oe.SupportPhyDefTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * oe.SupportResistParaDown[2]);
							success = true;
						}
						break;
					case 16:
						// 魔防ダウン
						if(oe.SupportResistParaDown[3] != 0f)
						{
							oe.SupportMagDef = SkillMaster.GetValue(ch.DoingSkillId);
							oe.SupportMagDefTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * oe.SupportResistParaDown[3]);
							success = true;
						}
						break;
					case 17:
						// 素早さダウン
						if(oe.SupportResistParaDown[4] != 0f)
						{
							oe.SupportSpeed = oe.SupportAlwaysSpeed * SkillMaster.GetValue(ch.DoingSkillId);
							oe.SupportSpeedTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * oe.SupportResistParaDown[4]);
							success = true;
						}
						break;	
					}
					if(!success)
					{
						continue;
					}
					// エフェクト表示
					oe.CurPartsCtrl.SetCondition(4);
					oe.PartsCtrl[0].SetEffect(7, 126, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, oe.Direction, true, -1, 1, 0, -1, 0, 0, 0, 126, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
					oe.PartsCtrl[1].SetEffect(7, 126, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, oe.Direction, true, -1, 1, 0, -1, 0, 0, 0, 126, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				}
			}
			break;
		}
	}
	
	// 対異常状態スキル
	private void SkillCategory_11(int index)
	{
		// Single-target ailment. Only CharaType 0 targets can be affected, and a timer of -1 (set
		// by SkillCategory_36) blocks new ailments.
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.DoingSkillTarget];
		
		if (tch.CharaType != 0)
			return;
		
		// 状態異常付与不可
		if(tch.SupportAilmentTimer == -1)return;

		int param = SkillMaster.GetParameter(ch.DoingSkillId);
		
		// 混乱中なら一旦通常に戻す
		if(tch.SupportAilment == 4)
		{
			// Confusion is cleared and the target's target recomputed before the new ailment is
			// tried, even if the new ailment then fails or the range is not 3.
			tch.SupportAilment = 0;
			logic.ChangeTarget(ch.DoingSkillTarget);
		}
		
		// スキル範囲の計算
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		if(range == 3 && tch.Hp > 0)
		{
			// 状態異常付与
			SetAilment(ch, tch, param);
		}
	}
	
	// 状態異常付与
	bool SetAilment(TChara ch, TChara t_ch, int param, bool use_paradown = false)
	{
		// エフェクトはスキルエフェクトテーブルを使う
		var e_id0 = 0;
		// Applies the ailment for param. Duration is the skill timer times the target's matching
		// resistance, truncated: timer 200 × 0.25 gives 50 frames, and resistance 0 gives 0, which
		// means immune. On success it plays a sound, sets the ailment, timer and condition, shows
		// the visuals and returns true. An unmatched param with use_paradown runs the stat-down
		// path and returns true.
		var e_id1 = 0;
		Vector3 pos0 = Vector3.zero;
		Vector3 ang0 = Vector3.zero;
		var e_id2 = 0;
		Vector3 pos1 = Vector3.zero;
		Vector3 ang1 = Vector3.zero;
		var is_success = false;
		var frame = 0;
		// Parameter to ailment code: 18→1, 19→2, 20→3, 21→4, 22→5, 23→6, 59→9, 62→7 and 63→8.
		// Parameters 18 and 19 share the poison resistance.
		switch(param)
		{
		case 18:
			frame = (int)(SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistPoison);
			if(frame > 0)
			{
				// 毒
				SePlay.Play(70);
				t_ch.SupportAilment = 1;
				t_ch.SupportAilmentTimer = frame;
				t_ch.CurPartsCtrl.SetCondition(0);
				// エフェクト
				e_id0 = 7;
				e_id1 = 114;
				pos0 = new Vector3(0, 0, 0);
				ang0 = new Vector3(0, 180, 0);
				e_id2 = 123;
				pos1 = new Vector3(0, 0, 0);
				ang1 = new Vector3(0, 180, 0);
				is_success = true;
			}
			break;
		// Heavy poison works like poison but sets ailment 2.
		case 19:
			frame = (int)(SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistPoison);
			if(frame > 0)
			{
				// 劇毒
				SePlay.Play(70);
				t_ch.SupportAilment = 2;
				t_ch.SupportAilmentTimer = frame;
				t_ch.CurPartsCtrl.SetCondition(0);
				// エフェクト
				e_id0 = 7;
				e_id1 = 114;
				pos0 = new Vector3(0, 0, 0);
				ang0 = new Vector3(0, 180, 0);
				e_id2 = 123;
				pos1 = new Vector3(0, 0, 0);
				ang1 = new Vector3(0, 180, 0);
				is_success = true;
			}
			break;
		case 20:
			frame = (int)(SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistParalysis);
			if(frame > 0)
			{
				// 麻痺
				SePlay.Play(71);
				t_ch.SupportAilment = 3;
				t_ch.SupportAilmentTimer = frame;
				t_ch.CurPartsCtrl.SetCondition(1);
				// エフェクト
				e_id0 = 7;
				e_id1 = 115;
				pos0 = new Vector3(0, 100, 0);
				ang0 = new Vector3(0, 0, 0);
				e_id2 = 124;
				pos1 = new Vector3(0, 0, 0);
				ang1 = new Vector3(0, 180, 0);
				is_success = true;
			}
			break;
		case 21:
			frame = (int)(SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistConfusion);
			if(frame > 0)
			{
				// 混乱
				SePlay.Play(72);
				t_ch.SupportAilment = 4;
				t_ch.SupportAilmentTimer = frame;
				t_ch.CurPartsCtrl.SetCondition(2);
				// エフェクト
				e_id0 = 7;
				e_id1 = 116;
				pos0 = new Vector3(0, 0, 0);
				ang0 = new Vector3(0, 0, 0);
				e_id2 = 125;
				pos1 = new Vector3(0, 0, 0);
				ang1 = new Vector3(0, 0, 180);
				is_success = true;
			}
			break;
		case 22:
			frame = (int)(SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistSkill);
			if(frame > 0)
			{
				// スキル封印
				SePlay.Play(73);
				t_ch.SupportAilment = 5;
				t_ch.SupportAilmentTimer = frame;
				t_ch.CurPartsCtrl.SetCondition(3);
				// エフェクト
				e_id0 = 7;
				e_id1 = 117;
				pos0 = new Vector3(0, 0, 0);
				ang0 = new Vector3(0, 180, 0);
				e_id2 = 126;
				pos1 = new Vector3(0, 0, 0);
				ang1 = new Vector3(0, 180, 0);
				is_success = true;
			}
			break;
		case 23:
			frame = (int)(SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistCritical);
			if(frame > 0)
			{
				// ＣＲＩ減少
				SePlay.Play(74);
				t_ch.SupportAilment = 6;
				t_ch.SupportAilmentTimer = frame;
				t_ch.CurPartsCtrl.SetCondition(3);
				// エフェクト
				e_id0 = 7;
				e_id1 = 118;
				pos0 = new Vector3(0, 0, 0);
				ang0 = new Vector3(0, 180, 0);
				e_id2 = 126;
				pos1 = new Vector3(0, 0, 0);
				ang1 = new Vector3(0, 180, 0);
				is_success = true;
			}
			break;
		case 59:
			frame = (int)(SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistParalysisPoison);
			if(frame > 0)
			{
				// 超麻痺
				SePlay.Play(71);
				t_ch.SupportAilment = 9;
				t_ch.SupportAilmentTimer = frame;
				t_ch.CurPartsCtrl.SetCondition(0);
				// エフェクト
				e_id0 = 7;
				e_id1 = 159;
				pos0 = new Vector3(0, 100, 0);
				ang0 = new Vector3(0, 0, 0);
				e_id2 = 159;
				pos1 = new Vector3(0, 0, 0);
				ang1 = new Vector3(0, 180, 0);
				is_success = true;
			}
			break;
		case 62:
			frame = (int)(SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistAttack);
			if(frame > 0)
			{
				SePlay.Play(74);
				t_ch.SupportAilment = 7;
				t_ch.SupportAilmentTimer = frame;
				t_ch.CurPartsCtrl.SetCondition(3);
				// エフェクト
				e_id0 = 7;
				e_id1 = 118;
				pos0 = new Vector3(0, 0, 0);
				ang0 = new Vector3(0, 180, 0);
				e_id2 = 126;
				pos1 = new Vector3(0, 0, 0);
				ang1 = new Vector3(0, 180, 0);
				is_success = true;
			}
			break;
		case 63:
			frame = (int)(SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistMove);
			if(frame > 0)
			{
				SePlay.Play(74);
				t_ch.SupportAilment = 8;
				t_ch.SupportAilmentTimer = frame;
				t_ch.CurPartsCtrl.SetCondition(3);
				// エフェクト
				e_id0 = 7;
				e_id1 = 118;
				pos0 = new Vector3(0, 0, 0);
				ang0 = new Vector3(0, 180, 0);
				e_id2 = 126;
				pos1 = new Vector3(0, 0, 0);
				ang1 = new Vector3(0, 180, 0);
				is_success = true;
			}
			break;
		default:
			// ステータスダウン
			if(use_paradown)
			{
				// Returns true without checking whether any stat was changed.
				SkillCategory_10(ch);
				return true;
			}
			break;
		}
		
		// 成功時のみエフェクト
		if(!is_success)return false;
		
		t_ch.CurPartsCtrl.SetEffect(e_id0, e_id1, pos0, new Vector3(0, 0, 0), 1, t_ch.Direction, true, 90, 1, 0, -1, 0, 0, 0, e_id1, pos0, ang0, -1);
		t_ch.PartsCtrl[0].SetEffect(7, e_id2, pos1, new Vector3(0, 0, 0), 1, t_ch.Direction, true, -1, 1, 0, -1, 0, 0, 0, e_id2, pos1, ang1, -1);
		t_ch.PartsCtrl[1].SetEffect(7, e_id2, pos1, new Vector3(0, 0, 0), 1, t_ch.Direction, true, -1, 1, 0, -1, 0, 0, 0, e_id2, pos1, ang1, -1);
		
		return true;
	}
	
	// 吸収系スキル
	private void SkillCategory_12(int index)
	{
		// Drain. Heals the caster by the skill value times SkillDamage, which must already hold
		// the damage just dealt. It acts only for range 3 with a living target and positive
		// damage. Example: 0.2 × 2500 heals 500 and picks the middle effect.
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.DoingSkillTarget];
		
		// Se
		SePlay.Play(75);
		
		// スキル範囲の計算
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		if(range == 3 && tch.Hp > 0)
		{
			if(ch.SkillDamage > 0)
			{
				// ＨＰを回復させて終了
				float vl = SkillMaster.GetValue(ch.DoingSkillId) * ch.SkillDamage;
				ch.Hp += (int)vl;
				if(ch.Hp > ch.MaxHp)ch.Hp = ch.MaxHp;
				
				int v = 0;
				if(vl <= 300f)
				{
					v = 0;
				}else if(vl <= 1000f)
				{
					v = 1;
				}else
				{
					v = 2;
				}
				// 影響を受けちゃった表示
				tch.CurPartsCtrl.SetCondition(6);
				// 数値を表示(奪った側に)
				ch.CurPartsCtrl.Heal((int)vl);
				ch.CurPartsCtrl.SetEffect(7, 105 + v, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 60, 1, 0, -1, 0, 0, 0, 105 + v, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				tch.CurPartsCtrl.SetEffect(7, 119, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, tch.Direction, true, 90, 1, 45, -1, 0, 0, 0, 119, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			}
		}
	}
	
	// バフ解除スキル
	private void SkillCategory_13(int index)
	{
		// Dispel: resets all four stat multipliers to 1 and clears their timers, removing debuffs
		// as well as buffs. Speed is left untouched.
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.DoingSkillTarget];
		
		// Se
		SePlay.Play(76);
		
		if(tch.Hp > 0)
		{
			tch.SupportPhyAtk = 1.0f;
			tch.SupportPhyAtkTimer = 0;
			tch.SupportPhyDef = 1.0f;
			tch.SupportPhyDefTimer = 0;
			tch.SupportMagAtk = 1.0f;
			tch.SupportMagAtkTimer = 0;
			tch.SupportMagDef = 1.0f;
			tch.SupportMagDefTimer = 0;
			// エフェクト表示
			tch.CurPartsCtrl.SetCondition(7);
			// エフェクト表示
			tch.CurPartsCtrl.SetEffect(7, 118, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, tch.Direction, true, 60, 1, 0, -1, 0, 0, 0, 118, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		}
	}
	
	// 状態異常耐性スキル
	private void SkillCategory_14(int index)
	{
		// Resistances multiply ailment and debuff durations (see SetAilment and SkillCategory_10),
		// so lower is stronger and only a lower skill value replaces one. Parameter 24 lowers
		// every ailment resistance, and 26 every stat-down resistance while setting move and
		// attack resistance outright. Parameters 60 and 61 do nothing here, and the skill acts
		// only for range 0 with a living caster.
		TChara ch = header.Chara[index];
		
		// スキル範囲の計算
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		float v = 0f;
		if(range == 0 && ch.Hp > 0)
		{
			// 自分のみ
			switch(SkillMaster.GetParameter(ch.DoingSkillId))
			{
			case 60:
				break;
			case 61:
				break;
			case 18:
				if(ch.SupportResistPoison > SkillMaster.GetValue(ch.DoingSkillId))ch.SupportResistPoison = SkillMaster.GetValue(ch.DoingSkillId);
				break;
			case 20:
				if(ch.SupportResistParalysis > SkillMaster.GetValue(ch.DoingSkillId))ch.SupportResistParalysis = SkillMaster.GetValue(ch.DoingSkillId);
				break;
			case 21:
				if(ch.SupportResistConfusion > SkillMaster.GetValue(ch.DoingSkillId))ch.SupportResistConfusion = SkillMaster.GetValue(ch.DoingSkillId);
				break;
			case 22:
				if(ch.SupportResistSkill > SkillMaster.GetValue(ch.DoingSkillId))ch.SupportResistSkill = SkillMaster.GetValue(ch.DoingSkillId);
				break;
			case 23:
				if(ch.SupportResistCritical > SkillMaster.GetValue(ch.DoingSkillId))ch.SupportResistCritical = SkillMaster.GetValue(ch.DoingSkillId);
				break;
			case 24:
				v = SkillMaster.GetValue(ch.DoingSkillId);
				if(ch.SupportResistPoison > v)ch.SupportResistPoison = v;
				if(ch.SupportResistParalysis > v)ch.SupportResistParalysis = v;
				if(ch.SupportResistConfusion > v)ch.SupportResistConfusion = v;
				if(ch.SupportResistSkill > v)ch.SupportResistSkill = v;
				if(ch.SupportResistCritical > v)ch.SupportResistCritical = v;
				if(ch.SupportResistParalysisPoison > v)ch.SupportResistParalysisPoison = v;
				break;
			case 26:
				// ステータスダウン耐性
				v = SkillMaster.GetValue(ch.DoingSkillId);
				if(ch.SupportResistParaDown[0] > v)ch.SupportResistParaDown[0] = v;
				if(ch.SupportResistParaDown[1] > v)ch.SupportResistParaDown[1] = v;
				if(ch.SupportResistParaDown[2] > v)ch.SupportResistParaDown[2] = v;
				if(ch.SupportResistParaDown[3] > v)ch.SupportResistParaDown[3] = v;
				if(ch.SupportResistParaDown[4] > v)ch.SupportResistParaDown[4] = v;
				ch.SupportResistMove = v;
				ch.SupportResistAttack = v;
				break;
			case 59:
				if(ch.SupportResistParalysisPoison > SkillMaster.GetValue(ch.DoingSkillId))ch.SupportResistParalysisPoison = SkillMaster.GetValue(ch.DoingSkillId);
				break;
			case 62:
				if(ch.SupportResistAttack > SkillMaster.GetValue(ch.DoingSkillId))ch.SupportResistAttack = SkillMaster.GetValue(ch.DoingSkillId);
				break;
			case 63:
				if(ch.SupportResistMove > SkillMaster.GetValue(ch.DoingSkillId))ch.SupportResistMove = SkillMaster.GetValue(ch.DoingSkillId);
				break;
			}
		}
	}

	// HP増減
	private void SkillCategory_15(int index)
	{
		// Adds value − 1 to the max-HP multiplier, so from a base of 1, skills of 1.1 and 1.2 give
		// 1.3. PassiveSkillCheck applies the total.
		TChara ch = header.Chara[index];
		ch.SupportHpMaxUp += SkillMaster.GetValue(ch.DoingSkillId) - 1f;
	}

	// クリティカル調整
	private void SkillCategory_16(int index)
	{
		// Same additive rule for the critical multiplier: 1.1 and 1.2 add 0.1 and 0.2.
		TChara ch = header.Chara[index];
		ch.SupportCritical += SkillMaster.GetValue(ch.DoingSkillId) - 1f;
	}

	// BP調整
	private void SkillCategory_17(int index)
	{
	}

	// 獲得ゴールド調整
	private void SkillCategory_18(int index)
	{
		TChara ch = header.Chara[index];
		// Multiplies the quest's result gold in place, so repeated firings compound: 1000 × 1.5 ×
		// 1.5 = 2250.
		Quest.ResultGold = (int)((float)Quest.ResultGold * SkillMaster.GetValue(ch.DoingSkillId));
	}

	// 属性ダメージアップ
	private void SkillCategory_19(int index)
	{
		// Adds value − 1 to the attack multiplier of the skill's element.
		TChara ch = header.Chara[index];
		ch.SupportElementAtk[SkillMaster.GetElement(ch.DoingSkillId)] += SkillMaster.GetValue(ch.DoingSkillId) - 1f;
	}

	// 属性ダメージダウン
	private void SkillCategory_20(int index)
	{
		// Element damage reduction. Passive (timing 10) keeps the lowest value in
		// SupportElementDef. Otherwise it sets a timed active multiplier on each living character
		// in range: 0 self, 1 a random living teammate, 2 the own team, 3 the current target, 5
		// the opposing team. A value of 1 or more is shown as a weakening, and below 1 as a boost.
		TChara ch = header.Chara[index];
			
		if(SkillMaster.GetTiming(ch.DoingSkillId) == 10)
		{
			int ele = SkillMaster.GetElement(ch.DoingSkillId);
			// 低い補正値で上書き
			if(ch.SupportElementDef[ele] > SkillMaster.GetValue(ch.DoingSkillId)){
				ch.SupportElementDef[ele] = SkillMaster.GetValue(ch.DoingSkillId);
			}
			return;
		}
		
		int k_start = 0;
		// Ranges not listed below keep this default span.
		int k_end = logic.CharaNum + 1;
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		switch(range)
		{
		case 0:
			k_start = index;
			k_end = k_start + 1;
			break;
		case 1:
			k_start = getTargetRangeFriend(index);
			if(k_start < 0)return;
			k_end = k_start + 1;
			break;
		case 2:
			if(ch.Team == 0)
			{
				k_start = 0;
				k_end = logic.Team1Num;
			}else
			{
				k_start = logic.Team1Num;
				k_end = logic.Team1Num + logic.Team2Num;
			}
			break;
		case 3:
			k_start = ch.Target;
			k_end = k_start + 1;
			break;
		case 5:
			if(ch.Team == 0)
			{
				k_start = logic.Team1Num;
				k_end = logic.Team1Num + logic.Team2Num;
			}else
			{
				k_start = 0;
				k_end = logic.Team1Num;
			}
			break;
		}
		
		if(k_start < 0)return;
		
		// スキル本体
		for(int i = k_start; i < k_end; i++){
			TChara co = header.Chara[i];
			// 死体には無効
			if(co.Hp <= 0)continue;
			// 属性
			int ele = SkillMaster.GetElement(ch.DoingSkillId);
			// スキル用属性耐性を設定
			co.SupportElementDefActive[ele] = SkillMaster.GetValue(ch.DoingSkillId);
			co.SupportElementDefActiveTime[ele] = SkillMaster.GetTimer(ch.DoingSkillId);
			
			if(co.SupportElementDefActive[ele] >= 1.0f)
			{
				// 弱体表示
				co.CurPartsCtrl.SetCondition(4);
				co.PartsCtrl[0].SetEffect(7, 126, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, co.Direction, true, -1, 1, 0, -1, 0, 0, 0, 126, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				co.PartsCtrl[1].SetEffect(7, 126, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, co.Direction, true, -1, 1, 0, -1, 0, 0, 0, 126, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			}else
			{
				// 強化表示
				co.CurPartsCtrl.SetEffect(7, 108, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, co.Direction, true, 60, 10, 0, -1, 0, 0, 0, 108, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			}
		}
	}

	// ボススキル・カウンタースキル
	private void SkillCategory_23(int index)
	{
		// Boss and counter skills. First table IDs 1-3 play a boss effect table. IDs 4-9 put two
		// fixed effects on the caster's current controller, the second using the skill value, and
		// then hold the skill lock for SkillWait frames through SetupDummyEffect. Other IDs do
		// nothing.
		TChara ch = header.Chara[index];
		int[] eff_ids = SkillMaster.GetEffect(ch.DoingSkillId);
		switch(eff_ids[0])
		{
		case 1:
		case 2:
		case 3:
			SetupBossSkillEffect(index, eff_ids[0]);
			break;
		case 4:		//カガヒエンのスーパーカウンタースキル
			ch.CurPartsCtrl.SetEffect(7, 174, new Vector3(15f, 0f, 2.5f), new Vector3(0, 0, 0), 1, ch.Direction, true, 70, 27, 55, -1, 0, 0, 0, 174, new Vector3(15f, 0f, -2.5f), new Vector3(0, 0, 0), 60);
			ch.CurPartsCtrl.SetEffect(20, 175, new Vector3(100, 0f, -11.5f), new Vector3(0, 0, 0), 1, ch.Direction, true, 80, 37, 65, 40, 3, (int)SkillMaster.GetValue(ch.DoingSkillId), 0, 175, new Vector3(100, 0f, 11.5f), new Vector3(0, 0, 0), -1);
			SetupDummyEffect(index, ch.SkillWait);
			break;
		case 5:		//モグリンのスーパーカウンタースキル
			ch.CurPartsCtrl.SetEffect(7, 176, new Vector3(15f, 0f, 2.5f), new Vector3(0, 0, 0), 1, ch.Direction, true, 70, 27, 55, -1, 0, 0, 0, 176, new Vector3(15f, 0f, -2.5f), new Vector3(0, 0, 0), 60);
			ch.CurPartsCtrl.SetEffect(20, 177, new Vector3(100, 0f, -11.5f), new Vector3(0, 0, 0), 1, ch.Direction, true, 80, 37, 65, 40, 3, (int)SkillMaster.GetValue(ch.DoingSkillId), 0, 177, new Vector3(100, 0f, 11.5f), new Vector3(0, 0, 0), -1);
			SetupDummyEffect(index, ch.SkillWait);
			break;
		case 6:		//バエのスーパーカウンタースキル
			ch.CurPartsCtrl.SetEffect(7, 178, new Vector3(15f, 0f, 2.5f), new Vector3(0, 0, 0), 1, ch.Direction, true, 70, 27, 55, -1, 0, 0, 0, 178, new Vector3(15f, 0f, -2.5f), new Vector3(0, 0, 0), 60);
			ch.CurPartsCtrl.SetEffect(20, 179, new Vector3(100, 0f, -11.5f), new Vector3(0, 0, 0), 1, ch.Direction, true, 80, 37, 65, 40, 3, (int)SkillMaster.GetValue(ch.DoingSkillId), 1, 179, new Vector3(100, 0f, 11.5f), new Vector3(0, 0, 0), -1);
			SetupDummyEffect(index, ch.SkillWait);
			break;
		case 7:		//マイミンのスーパーカウンタースキル
			ch.CurPartsCtrl.SetEffect(7, 180, new Vector3(15f, 0f, 2.5f), new Vector3(0, 0, 0), 1, ch.Direction, true, 70, 27, 55, -1, 0, 0, 0, 180, new Vector3(15f, 0f, -2.5f), new Vector3(0, 0, 0), 60);
			ch.CurPartsCtrl.SetEffect(20, 181, new Vector3(100, 0f, -11.5f), new Vector3(0, 0, 0), 1, ch.Direction, true, 80, 37, 65, 40, 3, (int)SkillMaster.GetValue(ch.DoingSkillId), 3, 181, new Vector3(100, 0f, 11.5f), new Vector3(0, 0, 0), -1);
			SetupDummyEffect(index, ch.SkillWait);
			break;			
		case 8:		//ワズラのスーパーカウンタースキル
			ch.CurPartsCtrl.SetEffect(20, 182, new Vector3(50, 70f, 0f), new Vector3(0, 0, 0), 1, ch.Direction, true, 70, 25, 56, -1, 0, 0, 0, 182, new Vector3(50, 70f, -20f), new Vector3(0, 0, 0), 60);
			ch.CurPartsCtrl.SetEffect(7, 183, new Vector3(50, 10f, -10f), new Vector3(0, 0, 0), 1, ch.Direction, true, 70, 24, 56, 40, 3, (int)SkillMaster.GetValue(ch.DoingSkillId), 0, 183, new Vector3(50, 10f, 10f), new Vector3(0, 0, 0), -1);
			SetupDummyEffect(index, ch.SkillWait);
			break;
		case 9:		//エスメリルのスーパーカウンタースキル
			ch.CurPartsCtrl.SetEffect(7, 184, new Vector3(15f, 0f, 2.5f), new Vector3(0, 0, 0), 1, ch.Direction, true, 70, 27, 55, -1, 0, 0, 0, 184, new Vector3(15f, 0f, -2.5f), new Vector3(0, 0, 0), 60);
			ch.CurPartsCtrl.SetEffect(20, 185, new Vector3(100, 0f, -11.5f), new Vector3(0, 0, 0), 1, ch.Direction, true, 80, 37, 65, 40, 3, (int)SkillMaster.GetValue(ch.DoingSkillId), 0, 185, new Vector3(100, 0f, 11.5f), new Vector3(0, 0, 0), -1);
			SetupDummyEffect(index, ch.SkillWait);
			break;
		}
	}

	/// <summary>
	/// Only the character holding header.EffectSkillCharaIndex gets a dummy slot: one invisible row
	/// (Id 2000) that finishes at end_frame. SkillEffectLoopAll then sees IsDummy and clears the
	/// lock. With end_frame 0 or less, the row never finishes by frame.
	/// </summary>
	void SetupDummyEffect(int index, int end_frame)
	{

		if (index != header.EffectSkillCharaIndex
			)return;

		var eff = header.AssignCharaEffect();
		eff.EffectId = -1;
		eff.Player = index;
		eff.Target = index;
		eff.SkillId = -1;
		eff.IsDummy = true;
		eff.DataNum = 1;
		eff.Id[0] = 2000;
		eff.FrameStart[0] = 0;
		eff.FrameEnd[0] = end_frame;
		eff.GObj[0] = null;
		eff.Frame[0] = 0;
		eff.IsStarted[0] = false;
		eff.IsFinished[0] = false;
		eff.IsAssinged = true;
	}
	
	// みちづれスキル
	private void SkillCategory_22(int index)
	{
		// Revive that includes the caster itself (is_self true).
		SkillCategory_3(index, true);
	}
	
	private void SkillCategory_24(int index)
	{
	}
	
	// 特殊スキル
	void SkillCategory_25(int index)
	{
		// Routes by parameter: ailment parameters to category_25_Ailment, 13-17 to stat-down, and
		// 24 to the random-ailment effect. Other parameters do nothing.
		var ch = header.Chara[index];
		var param = SkillMaster.GetParameter(ch.DoingSkillId);
		if((param >= 18 && param <= 23)
			|| (param == 59)
			|| (param == 62)
			|| (param == 63))
		{
			// 状態異常付与
			category_25_Ailment(index);
		}else if(param >= 13 && param <= 17)
		{
			// 弱体デバフ
			category_25_paraDown(index);
		}else if(param == 24)
		{
			// クレイジースロット
			category_25_CrazySlot(index);
		}
	}
	
	// 状態異常付与
	void category_25_Ailment(int index)
	{
		// Applies the ailment to the DoingSkillTarget for range 3, otherwise to every regular
		// character. Either way, only living CharaType 0 members of another team whose ailment
		// timer is not -1 are affected.
		TChara ch = header.Chara[index];
		TChara t_ch;
		int param = SkillMaster.GetParameter(ch.DoingSkillId);
		
		// 単体対象の場合は対象、全体の場合は全員
		int k_start = 0;
		int k_end = logic.CharaNum;
		if(SkillMaster.GetRange(ch.DoingSkillId) == 3)
		{
			k_start = ch.DoingSkillTarget;
			k_end = k_start + 1;
		}
		for(int k = k_start; k < k_end; k++){
			bool success = false;
			t_ch = header.Chara[k];
			if(t_ch.CharaType != 0)continue;
			
			// 状態異常付与不可
			if(t_ch.SupportAilmentTimer == -1)continue;
			// 死体には無効
			if(t_ch.Hp <= 0)continue;
			// 自陣営は無効
			if(t_ch.Team == ch.Team)continue;
			
			// 混乱中なら一旦通常に戻す
			if(t_ch.SupportAilment == 4)
			{
				t_ch.SupportAilment = 0;
				logic.ChangeTarget(k);
			}
			// 状態異常付与
			SetAilment(ch, t_ch, param, true);
		}
	}
	
	// ステータスダウン
	void category_25_paraDown(int index)
	{
		// Same debuff rules as SkillCategory_10, except the CharaType 0 check is made per target.
		TChara ch = header.Chara[index];
		TChara t_ch;
		
		var range = SkillMaster.GetRange(ch.DoingSkillId);
		var success = false;
		switch(range)
		{
		case 3:
			// 単体
			t_ch = header.Chara[ch.DoingSkillTarget];
			if(t_ch.CharaType != 0)break;
			if(t_ch.Hp <= 0)break;
			switch(SkillMaster.GetParameter(ch.DoingSkillId))
			{
			case 13:
				// 物攻ダウン
				if(t_ch.SupportResistParaDown[0] != 0f)
				{
					t_ch.SupportPhyAtk = SkillMaster.GetValue(ch.DoingSkillId);
					t_ch.SupportPhyAtkTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistParaDown[0]);
					success = true;
				}
				break;
			case 14:
				// 魔攻ダウン
				if(t_ch.SupportResistParaDown[1] != 0f)
				{
					t_ch.SupportMagAtk = SkillMaster.GetValue(ch.DoingSkillId);
					t_ch.SupportMagAtkTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistParaDown[1]);
					success = true;
				}
				break;
			case 15:
				// 物防ダウン
				if(t_ch.SupportResistParaDown[2] != 0f)
				{
					t_ch.SupportPhyDef = SkillMaster.GetValue(ch.DoingSkillId);
					t_ch.SupportPhyDefTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistParaDown[2]);
					success = true;
				}
				break;
			case 16:
				// 魔防ダウン
				if(t_ch.SupportResistParaDown[3] != 0f)
				{
					t_ch.SupportMagDef = SkillMaster.GetValue(ch.DoingSkillId);
					t_ch.SupportMagDefTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistParaDown[3]);
					success = true;
				}
				break;
			case 17:
				// 素早さダウン
				if(t_ch.SupportResistParaDown[4] != 0f)
				{
					t_ch.SupportSpeed = t_ch.SupportAlwaysSpeed * SkillMaster.GetValue(ch.DoingSkillId);
					t_ch.SupportSpeedTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistParaDown[4]);
					success = true;
				}
				break;	
			}
			if(!success)break;
			t_ch.CurPartsCtrl.SetCondition(4);
			t_ch.PartsCtrl[0].SetEffect(7, 126, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, t_ch.Direction, true, -1, 1, 0, -1, 0, 0, 0, 126, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			t_ch.PartsCtrl[1].SetEffect(7, 126, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, t_ch.Direction, true, -1, 1, 0, -1, 0, 0, 0, 126, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			break;
		case 5:
			// 全体に発動
			for(int i = 0; i < logic.CharaNum; i++){
				t_ch = header.Chara[i];
				if(ch.Team != t_ch.Team && t_ch.CharaType == 0)
				{
					if(t_ch.Hp <= 0)continue;
					switch(SkillMaster.GetParameter(ch.DoingSkillId))
					{
					case 13:
						// 物攻ダウン
						if(t_ch.SupportResistParaDown[0] != 0f)
						{
							t_ch.SupportPhyAtk = SkillMaster.GetValue(ch.DoingSkillId);
							t_ch.SupportPhyAtkTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistParaDown[0]);
							success = true;
						}
						break;
					case 14:
						// 魔攻ダウン
						if(t_ch.SupportResistParaDown[1] != 0f)
						{
							t_ch.SupportMagAtk = SkillMaster.GetValue(ch.DoingSkillId);
							t_ch.SupportMagAtkTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistParaDown[1]);
							success = true;
						}
						break;
					case 15:
						// 物防ダウン
						if(t_ch.SupportResistParaDown[2] != 0f)
						{
							t_ch.SupportPhyDef = SkillMaster.GetValue(ch.DoingSkillId);
							t_ch.SupportPhyDefTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistParaDown[2]);
							success = true;
						}
						break;
					case 16:
						// 魔防ダウン
						if(t_ch.SupportResistParaDown[3] != 0f)
						{
							t_ch.SupportMagDef = SkillMaster.GetValue(ch.DoingSkillId);
							t_ch.SupportMagDefTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistParaDown[3]);
							success = true;
						}
						break;
					case 17:
						// 素早さダウン
						if(t_ch.SupportResistParaDown[4] != 0f)
						{
							t_ch.SupportSpeed = t_ch.SupportAlwaysSpeed * SkillMaster.GetValue(ch.DoingSkillId);
							t_ch.SupportSpeedTimer = (int)((float)SkillMaster.GetTimer(ch.DoingSkillId) * t_ch.SupportResistParaDown[4]);
							success = true;
						}
						break;	
					}
					if(!success)continue;
					t_ch.CurPartsCtrl.SetCondition(4);
					t_ch.PartsCtrl[0].SetEffect(7, 126, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, t_ch.Direction, true, -1, 1, 0, -1, 0, 0, 0, 126, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
					t_ch.PartsCtrl[1].SetEffect(7, 126, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, t_ch.Direction, true, -1, 1, 0, -1, 0, 0, 0, 126, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				}
			}
			break;
		}
	}
	
	// クレイジースロット
	void category_25_CrazySlot(int index)
	{
		// Starts one effect slot per eligible target (non-boss, CharaType 0, ailment timer not -1,
		// alive), each using Category25CrazySlotSub as hit handler. Each target is frozen with
		// ChangeStatus 0 and MotionFrame 20. Ranges other than 3 and 5, or no eligible target,
		// release the skill lock at once.
		TChara ch = header.Chara[index];
		TChara t_ch;
		
		// 対象範囲の計算
		int k_start = -1;
		int k_end = -1;
		switch(SkillMaster.GetRange(ch.DoingSkillId))
		{
		case 3:
			k_start = ch.DoingSkillTarget;
			k_end = k_start + 1;
			break;
		case 5:
			if(ch.Team == 0)
			{
				k_start = logic.Team1Num;
				k_end = logic.Team1Num + logic.Team2Num;
			}else
			{
				k_start = 0;
				k_end = logic.Team1Num;
			}
			break;
		}
		
		if(k_start < 0)
		{
			header.EffectSkillCharaIndex = -1;
			return;
		}
		
		bool is_end = true;
		
		for(int i = k_start; i < k_end; i++){
			t_ch = header.Chara[i];
			// ボス・対象外タイプには効かない
			if(t_ch.IsBoss != 0 || t_ch.CharaType != 0)continue;
			// 状態異常付与不可
			if(t_ch.SupportAilmentTimer == -1)continue;
			// 死体には無効
			if(t_ch.Hp <= 0)continue;

			// 演出開始
			var eff_ids = SkillMaster.GetEffect(ch.DoingSkillId);
			// Each target gets its own slot aimed at it, so three targets play the same tables in
			// three slots.
			SetupSkillEffect(index, eff_ids, i, Category25CrazySlotSub);
			logic.ChangeStatus(i, 0);
			// どけてしまうので硬直を付けておく
			t_ch.MotionFrame = 20;

			is_end = false;
		}
		if(is_end)
		{
			// 対象がいない場合はスキルを中断させる
			header.EffectSkillCharaIndex = -1;
		}

	}
	
	/// <summary>
	/// Hit handler: draws two ailments from the seven listed, prefers the second unless the target
	/// is fully immune to it, and applies the choice through SetAilment. If that fails, the
	/// target's MaxHp and Hp are multiplied by the skill value instead, each floored at 1, and
	/// ChangeStatus 44 is set.
	/// </summary>
	void Category25CrazySlotSub(int eff_idx, int num)
	{
		var eff = header.CharaEffect[eff_idx];
		var oe = header.Chara[eff.Player];
		var ot = header.Chara[eff.Target];
		// 死体には効かない
		if(ot.Hp <= 0)return;
		
		// ランダムに選ぶ状態異常
		int[] ailms = new int[]{
			18,
			19,
			20,
			21,
			22,
			23,
			59
		};
		// Range with int bounds excludes the upper bound, so each index is 0-6.
		int rand1 = UnityEngine.Random.Range(0, ailms.Length) % ailms.Length;
		int rand2 = UnityEngine.Random.Range(0, ailms.Length) % ailms.Length;
		var ailms2 = new int[]{
			ailms[rand1],
			ailms[rand2]
		};
		
		// 無効化される状態異常をチェック
		var check = new int[2];
		for(int j = 0; j < 2; j++)
		{
			if(ot.SupportAilmentTimer == -1)continue;
			if(ailms2[j] == 18 && ot.SupportResistPoison == 0)
			{
				check[j] += 1;
			}else if(ailms2[j] == 19 && ot.SupportResistPoison == 0)
			{
				check[j] += 1;
			}else if(ailms2[j] == 20 && ot.SupportResistParalysis == 0)
			{
				check[j] += 1;
			}else if(ailms2[j] == 21 && ot.SupportResistConfusion == 0)
			{
				check[j] += 1;
			}else if(ailms2[j] == 22 && ot.SupportResistSkill == 0)
			{
				check[j] += 1;
			}else if(ailms2[j] == 23 && ot.SupportResistCritical == 0)
			{
				check[j] += 1;
			}else if(ailms2[j] == 59 && ot.SupportResistParalysisPoison == 0)
			{
				check[j] += 1;
			}
		}
		int set_ailm = ailms2[0];
		if(check[1] == 0)
		{
			set_ailm = ailms2[1];
		}
		else
		{
			set_ailm = ailms2[0];
		}
		if(ot.SupportAilment == 4)
		{
			ot.SupportAilment = 0;
			logic.ChangeTarget(eff.Target);
		}
		
		if(SetAilment(oe, ot, set_ailm, false))
		{
			return;
		}
		else	//ダメージ表示追加
		{
			ot.CurPartsCtrl.SetCondition(4);
			float val = SkillMaster.GetValue(eff.SkillId);
			// Example: value 0.5 turns MaxHp 3000 and Hp 1200 into 1500 and 600.
			ot.MaxHp *= val;
			if(ot.MaxHp < 1)ot.MaxHp = 1;
			ot.Hp *= val;
			if(ot.Hp < 1)ot.Hp = 1;
			logic.ChangeStatus(eff.Target, 44);
		}
		
	}
	
	// 超根性スキル
	private void SkillCategory_26(int index)
	{
		// Skill type 2 sets SupportSkillRun to 2; type 3 resets it to 0 unless it is already 2.
		var ch = header.Chara[index];
		
		if(SkillMaster.GetSkillType(ch.DoingSkillId) == 2)
		{
			// 予約
			ch.SupportSkillRun = 2;
		}
		if(SkillMaster.GetSkillType(ch.DoingSkillId) == 3 && ch.SupportSkillRun != 2)
		{
			// 実行中はリセットしない
			ch.SupportSkillRun = 0;
		}
	}
	
	// スーパーアーマー
	private void SkillCategory_27(int index)
	{
		// Keeps the higher floored armor value and restarts its term only on an increase: 2.7
		// floors to 2, which replaces 1 but not 2.
		var ch = header.Chara[index];
		
		int value = (int)Mathf.Floor(SkillMaster.GetValue(ch.DoingSkillId));
		// 耐性が高い時のみ
		if(value > ch.SupportSuperArmor)
		{
			ch.SupportSuperArmor = value;
			ch.SuperArmorInvincibleTerm = SkillMaster.GetTimer(ch.DoingSkillId);
		}
	}

	// マブケルスキルセット
	private void SkillCategory_28(int index)
	{
		// Stores several passive values. Parameter 36 raises MagicBallSpeed, used by MoveEffect
		// for skill -1 shots, building the six-key table on first use. Parameter 34 sets the
		// all-target ball rate and adds the use count to its number; 44-55 do the same for a smash
		// entry. Parameters 37-39 keep the highest of three rate values.
		var ch = header.Chara[index];
		
		if (SkillMaster.GetParameter (ch.DoingSkillId) == 36) {
			Dictionary<string, float> content;
			if(ch.SupportAddPercent == null)
			{
				content = new Dictionary<string, float>();
				content["MagicPlus"] = 0f;	//魔法玉加算値
				content["MagicBallSpeed"] = 1f;	//魔法玉速度倍
				content["2chainAttack"] = 0f;
				content["3chainAttack"] = 0f;
				content["MagicBall"] = 0f;
				content["JumpRollAttack"] = 0f;
			}else
			{
				content = ch.SupportAddPercent;
			}
			ch.SupportAddPercent = new Dictionary<string, float>();
			switch(SkillMaster.GetParameter(ch.DoingSkillId))
			{
			case 36:	//ポイズンマジックブラスト
				var skillPower = content["MagicBallSpeed"];
				if(skillPower < SkillMaster.GetValue(ch.DoingSkillId))
				{
					skillPower = SkillMaster.GetValue(ch.DoingSkillId);
					content["MagicBallSpeed"] = skillPower;
				}
				
				break;
			}
			ch.SupportAddPercent = content;
		}
		
		if(SkillMaster.GetParameter(ch.DoingSkillId) == 34)	//アクセルウルフマジック
		{
			setEtcSkilldata(index, ch.DoingSkillId, "ALL_Target_MagicBall-Rate", SkillMaster.GetValue(ch.DoingSkillId), false);
			setEtcSkilldata(index, ch.DoingSkillId, "ALL_Target_MagicBall-Num", getEtcSkilldata(index, "ALL_Target_MagicBall-Num") + SkillMaster.GetUseNum(ch.DoingSkillId), false);
		}
		
		// 痛恨スマッシュ
		if(SkillMaster.GetParameter(ch.DoingSkillId) >= 44
        && SkillMaster.GetParameter(ch.DoingSkillId) <= 55)
		{
			// Example: parameter 46 uses SMASH_MOTION_STRING[2] for both the value key and its
			// -Num count key.
			int index2 = SkillMaster.GetParameter(ch.DoingSkillId) - 44;
			string tName = SkillMaster.SMASH_MOTION_STRING[index2];

			setEtcSkilldata(index, ch.DoingSkillId, "Smash-" + tName, SkillMaster.GetValue(ch.DoingSkillId), false);
			setEtcSkilldata(index, ch.DoingSkillId, "Smash-" + tName + "-Num", getEtcSkilldata(index, "Smash-" + tName + "-Num") + SkillMaster.GetUseNum(ch.DoingSkillId), false);
		}
		
		if(SkillMaster.GetParameter(ch.DoingSkillId) >= 37 
		   && SkillMaster.GetParameter(ch.DoingSkillId) <= 39)
		{
			// Parameters 37-39 keep the higher value: SkillRateUP feeds every trigger roll in this
			// class, and the other two keys are only stored here.
			var text3 = string.Empty;
			Dictionary<string, float> content;
			if(ch.SupportEtcSkillData == null)
			{
				content = new Dictionary<string, float>();
				content["SkillRateUP"] = 0f;
				content["ObuGetUP"] = 0f;
				content["StontGetUP"] = 0f;
			}else
			{
				content = ch.SupportEtcSkillData;
			}
			var rate_up = content["SkillRateUP"];
			float value;
			switch(SkillMaster.GetParameter(ch.DoingSkillId))
			{
			case 37:
				// rateup
				if(rate_up < SkillMaster.GetValue(ch.DoingSkillId))
				{
					content["SkillRateUP"] = SkillMaster.GetValue(ch.DoingSkillId);
				}
				text3 = "SkillRateUP";
				break;
			case 38:
				// obuget
				value = content["ObuGetUP"];
				if(value < SkillMaster.GetValue(ch.DoingSkillId))
				{
					content["ObuGetUP"] = SkillMaster.GetValue(ch.DoingSkillId);
					text3 = "ObuGetUP";
				}
				break;
			case 39:
				// StontGetUP
				value = content["StontGetUP"];
				if(value < SkillMaster.GetValue(ch.DoingSkillId))
				{
					content["StontGetUP"] = SkillMaster.GetValue(ch.DoingSkillId);
					text3 = "StontGetUP";
				}
				break;
			}
			ch.SupportEtcSkillData = content;
		}
	}

	// 根性値の加算
	private void SkillCategory_29(int index)
	{
		// Adds a random amount from half the skill value up to one less than the value, at least
		// 1, to SuperGuts: value 10 adds 5-9, and value 1 adds 1.
		var ch = header.Chara[index];
		
		int value = (int)getEtcSkilldata(index, "SuperGuts");
		int spedValue = (int)SkillMaster.GetValue (ch.DoingSkillId);
		spedValue = UnityEngine.Random.Range (spedValue / 2, spedValue);
		if(spedValue <= 0)spedValue = 1;
		value += spedValue;
		setEtcSkilldata(index, ch.DoingSkillId, "SuperGuts", (float)value, false);
	}

	// 対属性防御
	private void SkillCategory_30(int index)
	{
		// Protection buff. Picks the key Protection-Physics (parameter 25), Protection-Magic (40)
		// or Protection-<element name> (41), and raises both that entry and its -Time entry (from
		// the skill timer) if higher. Range 1 uses a random living teammate and range 2 every
		// living teammate. Category46Sub treats a positive -Time entry as full protection.
		var ch = header.Chara[index];
		TChara t_ch = null;
		// Se
		SePlay.Play(68);
		
		// 設定値
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		
		string temp_name = "Protection-";
		if (SkillMaster.GetParameter (ch.DoingSkillId) == 25) {
			temp_name = temp_name + "Physics";
		}
		if (SkillMaster.GetParameter (ch.DoingSkillId) == 40) {
			temp_name = temp_name + "Magic";
		}
		if (SkillMaster.GetParameter (ch.DoingSkillId) == 41) {
			temp_name = temp_name + SkillMaster.SKILL_ELEMENT_STRING [SkillMaster.GetElement (ch.DoingSkillId)];
		}

		bool is_loop = true;
		int p_no = -1;
		switch(range)
		{
		case 1:
			p_no = getTargetRangeFriend(index);	
			if(p_no < 0)return;
			t_ch = header.Chara[p_no];
			// スキル数値の計算
			setEtcSkilldata(p_no, ch.DoingSkillId, temp_name);
			setEtcSkilldata(p_no, ch.DoingSkillId, temp_name + "-Time", "Time");
			
			// 効果エフェクト出し
			t_ch.CurPartsCtrl.SetCondition(5);
			t_ch.CurPartsCtrl.SetEffect(7, 108, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, t_ch.Direction, true, 60, 10, 0, -1, 0, 0, 0, 108, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			break;
		case 2:
			// 全体に発動
			for(int i = 0; i < logic.CharaNum; i++){
				t_ch = header.Chara[i];
				if(ch.Team == t_ch.Team)
				{
					// 生きているやつだけ
					if(t_ch.Hp <= 0)continue;
					// スキル数値の計算
					setEtcSkilldata(i, ch.DoingSkillId, temp_name);
					setEtcSkilldata(i, ch.DoingSkillId, temp_name + "-Time", "Time");
					
					// 効果エフェクト出し
					t_ch.CurPartsCtrl.SetCondition(5);
					t_ch.CurPartsCtrl.SetEffect(7, 108, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, t_ch.Direction, true, 60, 10, 0, -1, 0, 0, 0, 108, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
				}
			}

			break;
		}
	}
	
	// 与えたダメージ分回復
	private void SkillCategory_31(int index)
	{
		// Heals the caster by the full SkillDamage, for range 3 only, clamped to MaxHp.
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.DoingSkillTarget];
		
		// Se
		SePlay.Play(75);
		
		// スキル範囲の計算
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		if(range == 3)
		{
			// ＨＰを回復させて終了
			float vl2 = ch.SkillDamage;
			ch.Hp += (int)vl2;
			// 自分が最大HP限界を超える場合
			if(ch.Hp > ch.MaxHp)ch.Hp = ch.MaxHp;
			
			int v = 0;
			if(vl2 <= 300f)
			{
				v = 0;
			}else if(vl2 <= 1000f)
			{
				v = 1;
			}else
			{
				v = 2;
			}
			// 影響を受けちゃった表示
			tch.CurPartsCtrl.SetCondition(6);
			// 数値を表示(奪った側に)
			ch.CurPartsCtrl.Heal((int)vl2);
			ch.CurPartsCtrl.SetEffect(7, 105 + v, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 60, 1, 0, -1, 0, 0, 0, 105 + v, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
			tch.CurPartsCtrl.SetEffect(7, 119, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, tch.Direction, true, 90, 1, 45, -1, 0, 0, 0, 119, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		}
	}
	
	/// <summary>
	/// Parameter 32 raises MagicFort to the skill value; the table starts it at -1, so any value
	/// above -1 replaces it.
	/// </summary>
	private void SkillCategory_32(int index)
	{
		var ch = header.Chara[index];
		if (SkillMaster.GetParameter (ch.DoingSkillId) == 32) {
			setEtcSkilldata(index, ch.DoingSkillId, "MagicFort");
		}
	}
	
	/// <summary>
	/// Evasion and defense keep the higher value, truncated to int. Parameters 30-33 raise one
	/// chain or ball entry in SupportAddPercent to the skill value if higher, building the six-key
	/// table first.
	/// </summary>
	private void SkillCategory_33(int index)
	{
		var ch = header.Chara[index];
		if(SkillMaster.GetParameter(ch.DoingSkillId) == 28
		   && ch.SupportAddEvasion < SkillMaster.GetValue(ch.DoingSkillId)){
			ch.SupportAddEvasion = (int)(SkillMaster.GetValue(ch.DoingSkillId));
		}
		if(SkillMaster.GetParameter(ch.DoingSkillId) == 29 
		   && ch.SupportAddDefense < SkillMaster.GetValue(ch.DoingSkillId)){
			ch.SupportAddDefense = (int)(SkillMaster.GetValue(ch.DoingSkillId));
		}

		if(SkillMaster.GetParameter(ch.DoingSkillId) >= 30
		   && SkillMaster.GetParameter(ch.DoingSkillId) <= 33){
			Dictionary<string, float> content;
			if(ch.SupportAddPercent == null)
			{
				content = new Dictionary<string, float>();
				content["MagicPlus"] = 0f;	//魔法玉加算値
				content["MagicBallSpeed"] = 1f;	//魔法玉速度倍
				content["2chainAttack"] = 0f;
				content["3chainAttack"] = 0f;
				content["MagicBall"] = 0f;
				content["JumpRollAttack"] = 0f;
			}else
			{
				content = ch.SupportAddPercent;
			}
			ch.SupportAddPercent = new Dictionary<string, float>();
			switch(SkillMaster.GetParameter(ch.DoingSkillId))
			{
			case 30:	//2chainAttack
				var value = content["2chainAttack"];
				if(value < SkillMaster.GetValue(ch.DoingSkillId))
				{
					content["2chainAttack"] = SkillMaster.GetValue(ch.DoingSkillId);
				}
				break;
			case 31:
				value = content["3chainAttack"];
				if(value < SkillMaster.GetValue(ch.DoingSkillId))
				{
					content["3chainAttack"] = SkillMaster.GetValue(ch.DoingSkillId);
				}
				break;
			case 32:
				value = content["MagicBall"];
				if(value < SkillMaster.GetValue(ch.DoingSkillId))
				{
					content["MagicBall"] = SkillMaster.GetValue(ch.DoingSkillId);
				}
				break;
			case 33:
				value = content["JumpRollAttack"];
				if(value < SkillMaster.GetValue(ch.DoingSkillId))
				{
					content["JumpRollAttack"] = SkillMaster.GetValue(ch.DoingSkillId);
				}
				break;
			}
			ch.SupportAddPercent = content;
		}
	}

	/// <summary>
	/// Parameter 35 sets Counter to 1, and 34 sets MagicPlus to 1. Parameters 60 and 61 raise the
	/// guard or avoid key chosen by range 0, 1 or 2; Category46Sub reads the MagicSkill and
	/// MagicAll guard keys.
	/// </summary>
	private void SkillCategory_34(int index)
	{
		var ch = header.Chara[index];
		if (SkillMaster.GetParameter (ch.DoingSkillId) == 35) {
			setEtcSkilldata(index, ch.DoingSkillId, "Counter", 1.0f, false);
		}
		if(SkillMaster.GetParameter(ch.DoingSkillId) == 34){	//ダブルマジック
			Dictionary<string, float> content;
			if(ch.SupportAddPercent == null)
			{
				content = new Dictionary<string, float>();
				content["MagicPlus"] = 0f;	//魔法玉加算値
				content["MagicBallSpeed"] = 1f;	//魔法玉速度倍
				content["2chainAttack"] = 0f;
				content["3chainAttack"] = 0f;
				content["MagicBall"] = 0f;
				content["JumpRollAttack"] = 0f;
			}else
			{
				content = ch.SupportAddPercent;
			}
			ch.SupportAddPercent = new Dictionary<string, float>();
			float value;
			switch(SkillMaster.GetParameter(ch.DoingSkillId))
			{
			case 34:
				content["MagicPlus"] = 1f;
				break;
			}
			ch.SupportAddPercent = content;
		}
		if(SkillMaster.GetParameter(ch.DoingSkillId) == 60){
			if(SkillMaster.GetRange(ch.DoingSkillId) == 0){
				setEtcSkilldata(index, ch.DoingSkillId, "MagicBall-guard");
			}
			if(SkillMaster.GetRange(ch.DoingSkillId) == 1){
				setEtcSkilldata(index, ch.DoingSkillId, "MagicSkill-guard");
			}
			if(SkillMaster.GetRange(ch.DoingSkillId) == 2){
				setEtcSkilldata(index, ch.DoingSkillId, "MagicAll-guard");
			}
		}
		if(SkillMaster.GetParameter(ch.DoingSkillId) == 61){
			if(SkillMaster.GetRange(ch.DoingSkillId) == 0){
				setEtcSkilldata(index, ch.DoingSkillId, "MagicBall-Avoid");
			}
			if(SkillMaster.GetRange(ch.DoingSkillId) == 1){
				setEtcSkilldata(index, ch.DoingSkillId, "MagicSkill-Avoid");
			}
			if(SkillMaster.GetRange(ch.DoingSkillId) == 2){
				setEtcSkilldata(index, ch.DoingSkillId, "MagicAll-Avoid");
			}
		}
	} 

	/// <summary>
	/// Critical damage keeps the higher value, truncated to int.
	/// </summary>
	private void SkillCategory_35(int index)
	{
		var ch = header.Chara[index];
		if(ch.SupportCriticalDamage < SkillMaster.GetValue(ch.DoingSkillId) ){
			ch.SupportCriticalDamage = (int)(SkillMaster.GetValue(ch.DoingSkillId));
		}
	}
	
	// 永続毒付与
	private void SkillCategory_36(int index)
	{
		// Permanent poison, handled only for element 7. Unless the target is immune (resistance
		// 0), it sets ailment 1 with timer -1. SkillCategory_11, category_25_Ailment and
		// category_25_CrazySlot skip targets with that timer.
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.DoingSkillTarget];

		bool success = false;
		
		int d = -1;
		int e = -1;
		Vector3 pos1 = new Vector3(0, 0, 0);
		Vector3 ang1 = new Vector3(0, 0, 0);
		int f = -1;
		Vector3 pos2 = new Vector3(0, 0, 0);
		Vector3 ang2 = new Vector3(0, 0, 0);
		
		int ele = SkillMaster.GetElement(ch.DoingSkillId);
		switch(ele)
		{
		case 7:
		// 毒
			if(tch.SupportResistPoison == 0)return;
			tch.SupportAilment = 1;
			tch.SupportAilmentTimer = -1;
			tch.CurPartsCtrl.SetCondition(0);
			// エフェクト
			d = 7;
			e = 114;
			pos1 = new Vector3(0, 0, 0);
			ang1 = new Vector3(0, 180, 0);
			f = 123;
			pos2 = new Vector3(0, 0, 0);
			ang2 = new Vector3(0, 180, 0);
			success = true;
			break;
		}
		
		// 状態異常追加成功の場合
		if(!success)return;
		
		tch.CurPartsCtrl.SetEffect(d, e, pos1, new Vector3(0, 0, 0), 1, tch.Direction, true, 90, 1, 0, -1, 0, 0, 0, e, pos1, ang1, -1);
		tch.PartsCtrl[0].SetEffect(7, f, pos2, new Vector3(0, 0, 0), 1, tch.Direction, true, -1, 1, 0, -1, 0, 0, 0, f, pos2, ang2, -1);
		tch.PartsCtrl[1].SetEffect(7, f, pos2, new Vector3(0, 0, 0), 1, tch.Direction, true, -1, 1, 0, -1, 0, 0, 0, f, pos2, ang2, -1);
		
	}
	
	// AIタイプ・標的集中
	private void SkillCategory_37(int index)
	{
		// Timing 10 stores AI_Type 1 for parameter 6 or 2 for parameter 0. Timing 13 calls
		// logic.ChangeTargetMe for the caster and shows the buff visual.
		TChara ch = header.Chara[index];
		float time = 0f;
		int param;
		int skill_id = ch.DoingSkillId;
		if(SkillMaster.GetTiming(skill_id) == 10)
		{
			param = SkillMaster.GetParameter(skill_id);
			switch(param)
			{
			case 6:
				// 防御型AI
				setEtcSkilldata(index, skill_id, "AI_Type", 1f, false);
				break;
			case 0:
				// 攻撃型AI
				setEtcSkilldata(index, skill_id, "AI_Type", 2f, false);
				break;
			}
			time = getEtcSkilldata (index, "AI_Type");
		}
		
		if(SkillMaster.GetTiming(skill_id) == 13)
		{
			param = SkillMaster.GetParameter(skill_id);
			logic.ChangeTargetMe(index);
			ch.CurPartsCtrl.SetCondition(5);
			ch.CurPartsCtrl.SetEffect(7, 108, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 60, 10, 0, -1, 0, 0, 0, 108, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		}
	}

	// HP入れ替え
	private void SkillCategory_38(int index)
	{
		// HP swap with the current target. Range 3 exchanges both HP values, each clamped to its
		// own MaxHp, and shows heal or damage numbers by the change. Range 0 only copies the
		// caster's HP onto the target. Example: caster 300/1000 and target 2000/2500 end at 1000
		// and 300.
		TChara ch = header.Chara[index];
		TChara tch = header.Chara[ch.Target];
		int skill_id = ch.DoingSkillId;
		
		int branch = 0;

		float hpdif = 0f;
		float oHp = ch.Hp;
		float tHp = tch.Hp;
	
			// 範囲指定あり
		switch(SkillMaster.GetRange(skill_id))
		{
		case 3:
			ch.Hp = tHp;
			tch.Hp = oHp;
			if(ch.MaxHp < ch.Hp)
			{
				ch.Hp = ch.MaxHp;
			}
			if(tch.MaxHp < tch.Hp)
			{
				tch.Hp = tch.MaxHp;
			}
			if(ch.Hp >= oHp){
				ch.CurPartsCtrl.Heal(ch.Hp - oHp);
			}
			if(ch.Hp < oHp){
				ch.CurPartsCtrl.ShowDamageNum((int)(oHp - ch.Hp));
			}
			hpdif = tch.Hp - tHp;
			if(hpdif > 0){
				tch.CurPartsCtrl.Heal(tch.Hp - tHp);
			}
			if(hpdif <= 0){
				tch.CurPartsCtrl.ShowDamageNum((int)(tHp - tch.Hp));
			}
			break;
		case 0:
			tch.Hp = oHp;
			if(tch.MaxHp < tch.Hp)
			{
				tch.Hp = tch.MaxHp;
			}
			hpdif = tch.Hp - tHp;
			if(hpdif > 0){
				tch.CurPartsCtrl.Heal(tch.Hp - tHp);
			}
			if(hpdif <= 0){
				tch.CurPartsCtrl.ShowDamageNum((int)(tHp - tch.Hp));
			}
			hpdif =  Mathf.Abs(hpdif);
			break;
		}
		hpdif = Mathf.Abs(hpdif);
		if(hpdif <= 300)
		{
			branch = 0;
		}else if(hpdif <= 1000)
		{
			branch = 1;
		}else
		{
			branch = 2;
		}
		tch.CurPartsCtrl.SetEffect(7, 119, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, tch.Direction, true, 90, 1, 45, -1, 0, 0, 0, 119, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
	}

	// 拡大縮小
	private void SkillCategory_39(int index)
	{
		// Resize. Collects recipients by range: 0 self, 1 a random living teammate, 2 the living
		// team, 3 the current target, 5 living enemies, 6 everyone living. Each non-boss gets a
		// 100-frame effect, both controllers cleared and scaled by value, and the value and timer
		// recorded. A skill value of 999 draws a new random factor from 0.1 to 3 for each
		// recipient.
		TChara ch = header.Chara[index];
		
		GameObject so = null;
		GameObject to = null;
		PartsController pc0 = null;
		PartsController pc1 = null;
		
		List<int> chara_ids = new List<int>();
		// 対象範囲の計算
		int range = SkillMaster.GetRange(ch.DoingSkillId);
		float value = SkillMaster.GetValue(ch.DoingSkillId);
		int timer = SkillMaster.GetTimer(ch.DoingSkillId);
		switch(range)
		{
		case 0:
			// 自分
			chara_ids.Add(index);
			break;
		case 1:
			// 味方１人
			int t_p = getTargetRangeFriend(index);
			if(t_p < 0)return;
			chara_ids.Add(t_p);
			break;
		case 2:
			// 全味方
			for(int tn = 0; tn < logic.CharaNum; tn++)
			{
				TChara tch = header.Chara[tn];
				if(tch.Hp <= 0)
				{
					continue;
				}
				if(ch.Team != tch.Team)
				{
					continue;
				}
				chara_ids.Add(tn);
			}
			break;
		case 3:
			// 単体
			chara_ids.Add(ch.Target);
			break;
		case 5:
			// 全敵
			for(int tn = 0; tn < logic.CharaNum; tn++)
			{
				TChara tch = header.Chara[tn];
				if(tch.Hp <= 0)
				{
					continue;
				}
				if(ch.Team == tch.Team)
				{
					continue;
				}
				chara_ids.Add(tn);
			}
			break;
		case 6:
			// 全員
			for(int tn = 0; tn < logic.CharaNum; tn++)
			{
				TChara tch = header.Chara[tn];
				if(tch.Hp <= 0)
				{
					continue;
				}
				chara_ids.Add(tn);
			}
			break;	
		}
		
		// スキル本体
		for(int i = 0; i < chara_ids.Count; i++){
			// 拡大縮小率をランダムに
			if(SkillMaster.GetValue(ch.DoingSkillId) == 999)
			{
				value = UnityEngine.Random.Range(0.1f,3.0f);
			}
		
			var idx = chara_ids[i];
			TChara tch = header.Chara[idx];
			GameObject to_obj = tch.GObj;
			// ボスは何もしない
			if(tch.IsBoss == 1) continue;
			
			// エフェクト作成
			GameObject eff0 = (GameObject)Instantiate(Effect.EffectSource[80], new Vector3(to_obj.transform.position.x, to_obj.transform.position.y + 50, to_obj.transform.position.z + 150), Quaternion.identity) as GameObject;
			AutoDeleteGameObject sa0 = eff0.GetComponent<AutoDeleteGameObject>();
			if(sa0 == null)sa0 = eff0.AddComponent<AutoDeleteGameObject>();
			sa0.setDeleteFrame(100);

			// 左右両方対象
			so = tch.GObjCtrl[0];
			to = tch.GObjCtrl[1];
			pc1 = tch.PartsCtrl[1];

			// Base size is the type's default scale times this character's scale factor;
			// ScaleBattle receives it with the factor.
			float ch_size = BattleData.CHARA_DEFAULT_SCALE[tch.CharaType] * BattleData.CharaScaleBridge[idx];
			for(int s = 0; s < 2; s++)
			{
				tch.PartsCtrl[s].DestroyAllEffect();
				tch.PartsCtrl[s].ScaleBattle(value, ch_size, false);
			}
			// バフタイマー
			tch.SupportResizeValue = value;
			tch.SupportResizeTime = timer;
		}
	}

	// しあわせＲＥＤ
	private void SkillCategory_42(int index)
	{
		// Heals the caster by SkillDamage, clamped to MaxHp. Every character in range 3 (current
		// target) or 5 (the opposing span, up to CharaNum) gets the drained visual. Other ranges
		// return before healing.
		TChara ch = header.Chara[index];
		
		// Se
		SePlay.Play(75);
		
		// 対象範囲の計算
		int k_start = 0;
		int k_end = logic.CharaNum;
		switch(SkillMaster.GetRange(ch.DoingSkillId))
		{
		case 3:
			k_start = ch.Target;
			k_end = k_start + 1;
			break;
		case 5:
			if(ch.Team == 0)
			{
				k_start = logic.Team1Num;
				k_end = logic.CharaNum;
			}else
			{
				k_start = 0;
				k_end = logic.Team1Num;
			}
			break;
		default:
			return;
		}
		
		// 与えたダメージ分回復
		float vl = ch.SkillDamage;
		ch.Hp += (int)vl;
		// 自分が最大HP限界を超える場合
		if(ch.Hp > ch.MaxHp)ch.Hp = ch.MaxHp;
		
		int v = 0;
		if(vl <= 300f)
		{
			v = 0;
		}else if(vl <= 1000f)
		{
			v = 1;
		}else
		{
			v = 2;
		}
		
		// 数値を表示(奪った側に)
		ch.CurPartsCtrl.Heal((int)vl);
		ch.CurPartsCtrl.SetEffect(7, 105 + v, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, ch.Direction, true, 60, 1, 0, -1, 0, 0, 0, 105 + v, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		
		for(int i = k_start; i < k_end; i++){
			TChara tch = header.Chara[i];
			// 影響を受けちゃった表示
			tch.CurPartsCtrl.SetCondition(6);
			tch.CurPartsCtrl.SetEffect(7, 119, new Vector3(0, 0, 0), new Vector3(0, 0, 0), 1, tch.Direction, true, 90, 1, 45, -1, 0, 0, 0, 119, new Vector3(0, 0, 0), new Vector3(0, 180, 0), -1);
		}
	}
	
	// 連続スキル
	private void SkillCategory_43(int index)
	{
		// Rapid multi-hit: a single table ID is repeated GetTimer times (table 12 with timer 4
		// becomes {12, 12, 12, 12}) and played through SetupRapidSkillEffect.
		var ch = header.Chara[index];
		// エフェクトIDを取り出し
		int[] eff_ids = SkillMaster.GetEffect(ch.DoingSkillId);
		
		int eff_num = eff_ids.Length;

		// 一つしか登録無い場合は連撃数分並べる
		if(eff_num <= 1)
		{
			int sk_num = SkillMaster.GetTimer(ch.DoingSkillId);
			var new_eff_ids = new int[sk_num];
			for(int i = 0; i < sk_num; i++)
			{
				new_eff_ids[i] = eff_ids[0];
			}
			eff_ids = new_eff_ids;
		}
		
		// 高速逐次発動
		SetupRapidSkillEffect(index, eff_ids);
	}

	// 種族キラー
	private void SkillCategory_44(int index)
	{
		// Keeps the highest killer multiplier for the character type given by the parameter.
		var ch = header.Chara[index];
		var ch_type = SkillMaster.GetParameter(ch.DoingSkillId);
		float skill_value = SkillMaster.GetValue(ch.DoingSkillId);
		if(ch.SupportTypeKiller[ch_type] < skill_value)
		{
			ch.SupportTypeKiller[ch_type] = skill_value;
		}
	}

	// 武器種別の被ダメージダウン
	private void SkillCategory_45(int index)
	{
		// Keeps the lowest damage-taken multiplier for the weapon type, indexed by the skill's
		// element value; Category46Sub applies it when it is below 1.
		var ch = header.Chara[index];
		int ele = SkillMaster.GetElement(ch.DoingSkillId);
		float val = SkillMaster.GetValue(ch.DoingSkillId);
		// 多重がけしない
		if(val < ch.SupportWeaponDef[ele])
		{
			ch.SupportWeaponDef[ele] = val;
		}
	}

	/// <summary>
	/// Sets MeganteStep to 1, which Timing1, 2, 5 and 6 and the revive all skip, and plays the
	/// effect with Category46Sub as hit handler. SkillEffectLoopAll moves the step to 2 when the
	/// effect ends.
	/// </summary>
	private void SkillCategory_46(int index)
	{
		var ch = header.Chara[index];
		ch.MeganteStep = 1;
		// エフェクトIDを取り出し
		int[] eff_ids = SkillMaster.GetEffect(ch.DoingSkillId);
		
		// 演出開始
		SetupSkillEffect(index, eff_ids, hit_fnc: Category46Sub);
	}
	
	/// <summary>
	/// Hit handler. When the slot's first table is 29, every hit row damages each living member of
	/// the opposing team directly; otherwise the normal EffectHitCheck runs. Damage is the skill
	/// value times the target's base max HP for non-boss type 0 targets, otherwise the caster's. It
	/// is then reduced by weapon and element resistances and zeroed by protections or a successful
	/// guard roll.
	/// </summary>
	void Category46Sub(int eff_idx, int num)
	{
		var eff = header.CharaEffect[eff_idx];
		var oc = header.Chara[eff.Player];
		if(eff.EffectId == 29)
		{
			// ダメージ受付
			int k_start;
			int k_end; 
			if(oc.Team == 0)
			{
				k_start = logic.Team1Num;
				k_end = logic.Team1Num + logic.Team2Num;
			}else
			{
				k_start = 0;
				k_end = logic.Team1Num;
			}

			// ダメージ受付
			for(int i = k_start; i < k_end; i++){
				TChara tch = header.Chara[i];
				if(tch.Hp <= 0)
				{
					continue;
				}
				
				bool is_defend = false;
				// 最大体力の割合
				float damage = 0f;
				// ダメージ計算
				if(tch.CharaType == 0 && tch.IsBoss == 0)
				{
					// Example: value 0.4 against MaxHp0 5000 deals 2000 before resistances.
					damage = tch.MaxHp0 * SkillMaster.GetValue(oc.DoingSkillId);
				}
				else
				{
					damage = oc.MaxHp0 * SkillMaster.GetValue(oc.DoingSkillId);
				}
				// 武器種別の防御
				if(tch.SupportWeaponDef[oc.WeaponType] < 1.0f)
				{
					damage *= tch.SupportWeaponDef[oc.WeaponType];
					is_defend = true;
				}
				// 属性別の攻撃力、防御力
				int ele = oc.Element[0];
				if(ele >= 0)
				{
					// 通常属性耐性
					float weak = tch.SupportElementDef[ele];
					// Element multipliers outside 0-1 count as 1, so this path never raises
					// damage. Index 10 is an all-element entry. The lower of each pair (passive,
					// then active) is taken, and the lower result applies: passive 0.8 with active
					// 0.5 gives ×0.5.
					if(weak < 0f || weak > 1.0f)
					{
						weak = 1.0f;
					}
					// 全属性耐性
					float weak_all = tch.SupportElementDef[10];
					if(weak_all < 0f || weak_all > 1.0f)
					{
						weak_all = 1.0f;
					}
					// 低い方を取る
					if(weak_all < weak)
					{
						weak = weak_all;
					}
					// スキルによる属性耐性
					float weak_active = tch.SupportElementDefActive[ele];
					if(weak_active < 0f || weak_active > 1.0f)
					{
						weak_active = 1.0f;
					}
					// 全属性耐性
					float weak_all_active = tch.SupportElementDefActive[10];
					if(weak_all_active < 0f || weak_all_active > 1.0f)
					{
						weak_all_active = 1.0f;
					}
					// 低い方を取る
					if(weak_all_active < weak_active)
					{
						weak_active = weak_all_active;
					}
					// 低い方の補正値を使う
					if(weak < weak_active)
					{
						damage *= weak;
					}else
					{
						damage *= weak_active;
					}
					
					// 属性防御中はダメージ0
					var e_pro = "Protection-" + SkillMaster.SKILL_ELEMENT_STRING[ele] + "-Time";
					// A running protection timer for the caster's element zeroes the damage.
					if(getEtcSkilldata(i, e_pro) > 0){
						damage = 0f;
						is_defend = true;
					}
				}
				// 防御スキル判定
				if(tch.CharaType == 0 
					&& tch.SupportAilment != 3 && tch.SupportAilment != 9 //まひ・超麻痺
					&& tch.ActionStatus != 8
					&& tch.ActionStatus != 42
					&& tch.ActionStatus != 22
					&& tch.ActionStatus != 21
					)
				{
					// 防御スキル所持判定
					float rand_defend = UnityEngine.Random.Range(0, 100);
					// Guarding needs a type 0 target that is not paralysed (ailments 3 and 9) and
					// not in action status 8, 42, 22 or 21. The roll is 0-99 and succeeds when it
					// is at most the higher guard value, so guard 30 succeeds on 31 of 100 rolls.
					// Success sets status 21 and skips all damage.
					var g_val = getEtcSkilldata(i, "MagicSkill-guard");
					if(g_val < getEtcSkilldata(i, "MagicAll-guard"))
					{
						g_val = getEtcSkilldata(i, "MagicAll-guard");
					}
					if(g_val > 0)
					{
						if(rand_defend <= g_val)
						{
							logic.ChangeStatus(i, 21);
							SePlay.Play(79);
							continue;
						}
					}
				}
				// 魔法防御を持つ場合もダメージ０
				var m_pro = "Protection-" + "Magic" + "-Time";
				// A running magic protection timer also zeroes the damage.
				if(getEtcSkilldata(i, m_pro) > 0){
					damage = 0f;
					is_defend = true;
				}
				
				// 防御表示処理
				if(is_defend)
				{
					// Defended hits show the defend number and others the critical-style number;
					// HP is then lowered with no clamp at 0.
					tch.CurPartsCtrl.ShowDefendDamageNum((int)damage);
				}
				else
				{
					tch.CurPartsCtrl.ShowCriticalNum((int)damage);
				}
				
				// ダメージ反映
				tch.Hp -= (int)damage;
			}
		}else
		{
			logic.EffectHitCheck(eff_idx, num);
		}
	}
	
	/// <summary>
	/// Raises t_name to the skill value if higher. Every overload first ensures the table exists
	/// and reads content[t_name] before writing, so t_name must be a key InitSkillEtcTable creates,
	/// or the indexer throws.
	/// </summary>
	private void setEtcSkilldata(int index, int skillID, string t_name)
	{
		TChara ch = header.Chara[index];
		
		InitSkillEtcTable(index);
		Dictionary<string, float> content = ch.SupportEtcSkillData;
		float skill_data = content[t_name];
		if(skill_data < SkillMaster.GetValue(skillID))
		{
			content[t_name] = SkillMaster.GetValue(skillID);
		}
		ch.SupportEtcSkillData = content;
	}
	
	/// <summary>
	/// "Value" raises the entry to the skill value and "Time" to the skill timer; any other
	/// category changes nothing.
	/// </summary>
	public void setEtcSkilldata(int index, int skillID, string t_name, string setcategory)
	{
		TChara ch = header.Chara[index];
		InitSkillEtcTable(index);
		Dictionary<string, float> content = ch.SupportEtcSkillData;
		float skill_data = content[t_name];
		if(setcategory == "Value"){
			if(skill_data < SkillMaster.GetValue(skillID))
			{
				content[t_name] = SkillMaster.GetValue(skillID);
			}
		}else if(setcategory == "Time"){
			if(skill_data < SkillMaster.GetTimer(skillID))
			{
				content[t_name] = SkillMaster.GetTimer(skillID);
			}
		}
		
		ch.SupportEtcSkillData = content;
	}
	/// <summary>
	/// With highValueCheck false the value is always written, which is how SelfRestoration and
	/// SuperGuts can also go down.
	/// </summary>
	public void setEtcSkilldata(int index, int skillID, string t_name, float set_val, bool highValueCheck)
	{
		TChara ch = header.Chara[index];
		InitSkillEtcTable(index);
		Dictionary<string, float> content = ch.SupportEtcSkillData;
		float skill_data = content[t_name];
		if(skill_data < set_val || !highValueCheck)
		{
			content[t_name] = set_val;
		}
		ch.SupportEtcSkillData = content;
	}
	/// <summary>
	/// The Value and Time branches behave the same; any other category writes nothing.
	/// </summary>
	public void setEtcSkilldata(int index, int skillID, string t_name, float set_val, bool highValueCheck, string setcategory)
	{
		TChara ch = header.Chara[index];
		InitSkillEtcTable(index);
		Dictionary<string, float> content = ch.SupportEtcSkillData;
		float skill_data = content[t_name];
		if(setcategory == "Value"){
			if(skill_data < set_val || !highValueCheck)
			{
				content[t_name] = set_val;
			}
		}else if(setcategory == "Time"){
			if(skill_data < set_val || !highValueCheck)
			{
				content[t_name] = set_val;
			}
		}
		ch.SupportEtcSkillData = content;
	}

	/// <summary>
	/// Returns 0 when the table was never created; otherwise the key must exist, or the indexer
	/// throws.
	/// </summary>
	public float getEtcSkilldata(int index, string name){
		TChara ch = header.Chara[index];
		float returnValue = 0;
		if(ch.SupportEtcSkillData != null){
			Dictionary<string, float> content = ch.SupportEtcSkillData;
			returnValue = content[name];
		}
		return returnValue;
	}

	// 他スキルを参照したランダムスキル用のスキルＩＤ変換処理
	int getRandomMagic(int skillNum){
		// Replaces skills 288-290 with one of six IDs chosen uniformly: a base of 0, 3, 6, 9, 12
		// or 15 plus skillNum − 288, so 289 can become 1, 4, 7, 10, 13 or 16. Returns -1 for
		// summon-category skills and every other ID, which the caller reads as no change.
		if(SkillMaster.GetCategory(skillNum) == 7){
			return -1;
		}
		if(skillNum != 288
		   && skillNum != 289
		   && skillNum != 290
		   ) return -1;
		int returnNum = skillNum;
		int rand = 0;
		int addCounter = skillNum % 288;
		// Range with int bounds returns 1-6, so each case is equally likely.
		rand = UnityEngine.Random.Range(1,7);
		switch(rand){
		case 1:
			returnNum = 0 + addCounter;
			break;
		case 2:
			returnNum = 3 + addCounter;
			break;
		case 3:
			returnNum = 6 + addCounter;
			break;
		case 4:
			returnNum = 9 + addCounter;
			break;
		case 5:
			returnNum = 12 + addCounter;
			break;
		case 6:
			returnNum = 15 + addCounter;
			break;
		default:
			returnNum = 0 + addCounter;
			break;
		}
		return returnNum;
	}
	
	/// <summary>
	/// Creates the full key set once, every entry 0 except MagicFort at -1, including a pair per
	/// element and per smash motion. An existing table is left as it is.
	/// </summary>
	void InitSkillEtcTable(int charaindex){
		TChara ch = header.Chara[charaindex];
		Dictionary<string, float> content;
		if(ch.SupportEtcSkillData == null){
			content = new Dictionary<string, float>();
			content["SkillRateUP"] = 0f;
			content["ObuGetUP"] = 0f;
			content["StontGetUP"] = 0f;
			content["SelfRestoration"] = 0f;
			content["Protection-Physics"] = 0f;
			content["Protection-Physics-Time"] = 0f;
			content["Protection-Magic"] = 0f;
			content["Protection-Magic-Time"] = 0f;
			// element
			for(int i = 0; i < SkillMaster.SKILL_ELEMENT_STRING.Length; i++)
			{
				content["Protection-" + SkillMaster.SKILL_ELEMENT_STRING[i]] = 0f;
				content["Protection-" + SkillMaster.SKILL_ELEMENT_STRING[i] + "-Time"] = 0f;
			}
			
			// 死ぬギリで１回だけＨＰが残る
			content["SuperGuts"] = 0f;
			content["Counter"] = 0f;
			content["FullCounter"] = 0f;
			content["MagicFort"] = -1f;
			content["AI_Type"] = 0f;
			content["ALL_Target_MagicBall-Rate"] = 0f;
			content["ALL_Target_MagicBall-Num"] = 0f;
			for(int i = 0; i < SkillMaster.SMASH_MOTION_STRING.Length; i++)
			{
				content["Smash-" + SkillMaster.SMASH_MOTION_STRING[i]] = 0f;
				content["Smash-" + SkillMaster.SMASH_MOTION_STRING[i] + "-Num"] = 0f;
			}
			// マジックバブルガード
			content["MagicBall-guard"] = 0f;
			// 技被対象時に防御の判定
			content["MagicSkill-guard"] = 0f;
			content["MagicAll-guard"] = 0f;
			// マジックバブル回避
			content["MagicBall-Avoid"] = 0f;
			// 技被対象時に回避の判定
			content["MagicSkill-Avoid"] = 0f;
			content["MagicAll-Avoid"] = 0f;
		}else
		{
			content = ch.SupportEtcSkillData;
		}
		ch.SupportEtcSkillData = content;
	}
}
