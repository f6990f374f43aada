/*
 * Drives one on-screen character in Unity: it applies equipment or boss textures, queues body and
 * facial animation, scales HP bars, and shows floating damage, critical and heal numbers, ailment
 * icons and timed skill effects. Calls such as Anime, FacialCommon and FacialStep only record a
 * pending clip, and LateUpdate plays it, so when several come in one frame only the last one runs.
 * EffectLoop and TriggerSkillEffectHit are per-tick methods called from outside. They count down
 * the per-slot counters filled by SetEffect, spawn particles through StartEffect, destroy them and
 * fire hit callbacks, and they also run the heal-display delay and the damage-number hide timer.
 * Set must run before Scale or ScaleBattle, because the equipment ids it stores pick the equip
 * effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartsController : MonoBehaviour {

	/// <summary>
	/// Gives each character its own depth for its digits (Z = 980 + index) and is passed as the
	/// first argument of the skill-hit callback.
	/// </summary>
	public int CharacterIndex;
	/// <summary>
	/// 0 selects the player path: equipment textures and facial animation. Any other value is a
	/// boss type whose asset letter is char(65 + type), so 1 gives 'B', 2 gives 'C', up to 4 giving
	/// 'E'.
	/// </summary>
	public int CharacterType;
	/// <summary>
	/// Passed to the Effect equip helpers, and in BossReloadTexture it selects the mirrored offsets
	/// (mostly a flipped Z sign) for boss attachments.
	/// </summary>
	public bool CharacterReverse;

	/// <summary>
	/// Root whose Animation component plays body motions. It is the parent of skill-effect slots 19
	/// and 20, and for bosses its material instance is shared by every part.
	/// </summary>
	public GameObject pc;

	public GameObject face;
	public GameObject hair;
	public GameObject head;
	public GameObject helmet;
	public GameObject l_downarm;
	public GameObject l_downleg;
	public GameObject l_foot;
	public GameObject l_uparm;
	public GameObject l_upleg;
	public GameObject r_downarm;
	public GameObject r_downleg;
	public GameObject r_foot;
	public GameObject r_uparm;
	public GameObject r_upleg;
	public GameObject shadow;
	public GameObject shield;
	public GameObject skirt;
	public GameObject weapon;
	public GameObject etc1;
	public GameObject etc2;
	public GameObject etc3;
	public GameObject etc4;
	
	/// <summary>
	/// Container for the gauges and digits. Update shows or hides it from GaugeType, and
	/// ScaleBattle counter-scales it.
	/// </summary>
	public GameObject GaugeAndDamage;
	public GameObject hp_gauge_frame;
	public GameObject hp_gauge_enemy_frame;
	public GameObject hp_gauge;
	public GameObject hp_gauge_enemy;
	/// <summary>
	/// Digit objects from ones (damage1) up to ten-thousands. SetDamagePos moves each one's parent
	/// transform, while the Set*Mesh helpers swap the mesh on the object itself.
	/// </summary>
	public GameObject damage1;
	public GameObject damage10;
	public GameObject damage100;
	public GameObject damage1000;
	public GameObject damage10000;

	/// <summary>
	/// Three sets of ten glyph meshes indexed by digit value: plain ones tinted by the caller's
	/// colour, red ones for criticals and heal ones, both tinted with the default grey.
	/// </summary>
	public Mesh MeshNumber0;
	public Mesh MeshNumber1;
	public Mesh MeshNumber2;
	public Mesh MeshNumber3;
	public Mesh MeshNumber4;
	public Mesh MeshNumber5;
	public Mesh MeshNumber6;
	public Mesh MeshNumber7;
	public Mesh MeshNumber8;
	public Mesh MeshNumber9;
	public Mesh MeshNumberRed0;
	public Mesh MeshNumberRed1;
	public Mesh MeshNumberRed2;
	public Mesh MeshNumberRed3;
	public Mesh MeshNumberRed4;
	public Mesh MeshNumberRed5;
	public Mesh MeshNumberRed6;
	public Mesh MeshNumberRed7;
	public Mesh MeshNumberRed8;
	public Mesh MeshNumberRed9;
	public Mesh MeshNumberHeal0;
	public Mesh MeshNumberHeal1;
	public Mesh MeshNumberHeal2;
	public Mesh MeshNumberHeal3;
	public Mesh MeshNumberHeal4;
	public Mesh MeshNumberHeal5;
	public Mesh MeshNumberHeal6;
	public Mesh MeshNumberHeal7;
	public Mesh MeshNumberHeal8;
	public Mesh MeshNumberHeal9;

	public GameObject ConditionConfus;
	public GameObject ConditionDispel;
	public GameObject ConditionDown;
	public GameObject ConditionDrain;
	public GameObject ConditionEnclos;
	public GameObject ConditionParaly;
	public GameObject ConditionPoison;
	public GameObject ConditionRecovr;
	public GameObject ConditionUp1;

	/// <summary>
	/// Fraction written every frame into the X scale of both HP bars. NaN resets it to 1, values
	/// below 0 are clamped to 0, and no upper clamp is applied.
	/// </summary>
	public float HpGauge = 1.0f;

	/// <summary>
	/// The first time a pending facial or body clip is applied, the matching Animation component is
	/// toggled off and on once before playing.
	/// </summary>
	private bool mIsInitedAnimHead = false;
	private bool mIsInitedAnimPc = false;

	/// <summary>
	/// Ids stored by Set. For mask, helmet, armor, shield and weapon, -1 means the dummy texture.
	/// Scale and ScaleBattle read them again to pick equip effects, so calling those before Set
	/// uses id 0.
	/// </summary>
	private int PlayerGender = 0;
	private int PlayerHairType = 0;
	private int PlayerHairColor = 0;
	private int PlayerWeapon = 0;
	private int PlayerHelmet = 0;
	private int PlayerMask = 0;
	private int PlayerArmor = 0;
	private int PlayerShield = 0;
	private int PlayerAcce = 0;

	public bool EffectOn = true;
	public bool AnimationOn = true;
	public float ScaleValue = 1.0f;

	/// <summary>
	/// Per-slot effect lists handed to Effect.SetEquipEffect and Effect.ClearEquipEffect. Their
	/// contents are managed by those helpers.
	/// </summary>
	private List<GameObject> WeaponEffList = new List<GameObject>();
	private List<GameObject> ShieldEffList = new List<GameObject>();
	private List<GameObject> HeadEffList = new List<GameObject>();
	private List<GameObject> FaceEffList = new List<GameObject>();
	private List<GameObject> ArmorEffList = new List<GameObject>();
	private GameObject[] ShieldEffect = new GameObject[2];
	private GameObject WeaponEffect;
	private GameObject ArmorEffect;

	/// <summary>
	/// StartTimer is the number of EffectLoop ticks left before the pooled heal number appears.
	/// OutputTimer is the number of ticks left before the digits are hidden.
	/// </summary>
	private int StartTimer = 0;
	private int OutputTimer = 0;
	/// <summary>
	/// Heal amount, truncated to an int, waiting for StartTimer to expire. ShowHealNum consumes it
	/// by repeated division.
	/// </summary>
	private int PoolValueHeal;

	/// <summary>
	/// Last requested facial and body clips. Together with IsFacialChanged and IsMotionChanged they
	/// form a pending request that LateUpdate applies once per frame.
	/// </summary>
	private string FacialPool = string.Empty;
	public string MotionPool = string.Empty;
	/// <summary>
	/// Set by Walk. While true, every throttled Update step replays "walk" and moves the object +4
	/// on X, and it takes priority over UpFlag and DownFlag. This class never resets it to false.
	/// </summary>
	private bool WalkFlag = false;
	private bool UpFlag = false;
	private bool DownFlag = false;

	private bool IsFacialChanged = false;
	private bool IsMotionChanged = false;
	/// <summary>
	/// Makes the clear branch of Scale and ScaleBattle run only once until effects are set again.
	/// </summary>
	private bool IsEquipEffectCleared = false;

	/// <summary>
	/// Twenty-one parallel arrays, one entry per effect slot, filled by SetEffect. The frame
	/// counters are measured in EffectLoop ticks, and a value of 0 means that countdown is idle.
	/// StartEffect spawns objects only for slots 7, 17, 19 and 20.
	/// </summary>
	private GameObject[] EffectPartsObject = new GameObject[21];
	private int[] EffectPartsId = new int[21];
	private Vector3[] EffectPartsPos = new Vector3[21];
	private Vector3[] EffectPartsRotate = new Vector3[21];
	private float[] EffectPartsScale = new float[21];
	private int[] EffectPartsDirection = new int[21];
	private bool[] EffectPartsRewrite = new bool[21];
	private int[] EffectPartsFrame = new int[21];
	private int[] EffectPartsStartFrame = new int[21];
	private int[] EffectPartsFadeOutFrame = new int[21];
	private int[] EffectPartsHitFrame = new int[21];
	private int[] EffectPartsHitArea = new int[21];
	private int[] EffectPartsHitDamage = new int[21];
	private int[] EffectPartsHitAilment = new int[21];
	private int[] EffectPartsReverseId = new int[21];
	private Vector3[] EffectPartsReversePos = new Vector3[21];
	private Vector3[] EffectPartsReverseRotate = new Vector3[21];
	private int[] EffectPartsSound = new int[21];

	/// <summary>
	/// 1/16 s = 0.0625 s, the minimum real time between movement steps in Update, which gives at
	/// most 16 steps a second whatever the render rate.
	/// </summary>
	private float UnitFrameSec = 1.0f / 16.0f;

	/// <summary>
	/// Real time of the last movement step. It comes from Time.realtimeSinceStartup, so
	/// Time.timeScale does not slow the stepping.
	/// </summary>
	private float LastFrameSec = 0;

	/// <summary>
	/// Grey tint used when the caller passes no colour, and always used for red and heal digits.
	/// </summary>
	private static readonly Color DEFAULT_DAMAGE_COLOR = new Color (150/255f,150/255f,150/255f,255);
	private static readonly Color DEFEND_DAMAGE_COLOR = new Color (0,78/255f,155/255f,1);

	/// <summary>
	/// Digit parent transforms, indexed 0 = ones up to 4 = ten-thousands. Their authored local X
	/// positions are cached so that SetDamagePos can re-centre any digit count.
	/// </summary>
	private Transform[] DamageTrans = new Transform[5];
	private float[] DamageLocalPos0X = new float[5];
	private float DamageLocalPosXUnit;

	/// <summary>
	/// Runs before Start and before any Show call, and every later positioning depends on these
	/// cached values.
	/// </summary>
	void Awake() {
		DamageTrans[0] = this.damage1.transform.parent.transform;
		DamageTrans[1] = this.damage10.transform.parent.transform;
		DamageTrans[2] = this.damage100.transform.parent.transform;
		DamageTrans[3] = this.damage1000.transform.parent.transform;
		DamageTrans[4] = this.damage10000.transform.parent.transform;

		for (var i = 0; i < 5; i++ ) {
			this.DamageLocalPos0X[i] = DamageTrans[i].localPosition.x;
		}
		// The spacing is taken from the first two slots and assumed even across all five. Authored
		// X values of 30, 20, 10, 0 and −10 give a unit of −10, and the sign carries the direction
		// from the ones digit toward higher digits.
		this.DamageLocalPosXUnit = this.DamageLocalPos0X[1] - this.DamageLocalPos0X[0];
	}

	/// <summary>
	/// Centres the visible digits on slot 2's authored X. With X values 30, 20, 10, 0, −10 (unit
	/// −10): one digit goes to 10; two digits to 15 and 5; three to 20, 10, 0; four to 25, 15, 5,
	/// −5; five to 30 through −10. Every case has its centre at 10.
	/// </summary>
	private void SetDamagePos(int val) {
		for (var i=0; i<5; i++) {
			// Z is set for all five slots, including hidden ones, so each character's numbers sit
			// at their own depth. For example, index 3 gives 983.
			DamageTrans[i].SetPositionZ(980 + this.CharacterIndex);
		}

		if (val < 10) {
			float posX = this.DamageLocalPos0X [2];
			DamageTrans[0].SetLocalPositionX(posX);
		} else if (val < 100) {
			float posX = this.DamageLocalPos0X[1] + this.DamageLocalPosXUnit/2;
			for (var i=0; i<2; i++) {
				DamageTrans[i].SetLocalPositionX(posX);
				posX += this.DamageLocalPosXUnit;
			}
		} else if ( val < 1000) {
			float posX = this.DamageLocalPos0X[1];
			for (var i=0; i<3; i++) {
				DamageTrans[i].SetLocalPositionX(posX);
				posX += this.DamageLocalPosXUnit;
			}
		} else if ( val < 10000) {
			float posX = this.DamageLocalPos0X[1] - this.DamageLocalPosXUnit/2;
			for (var i=0; i<4; i++) {
				DamageTrans[i].SetLocalPositionX(posX);
				posX += this.DamageLocalPosXUnit;
			}
		} else {
			float posX = this.DamageLocalPos0X [0];
			for (var i=0; i<5; i++) {
				DamageTrans[i].SetLocalPositionX(posX);
				posX += this.DamageLocalPosXUnit;
			}
		}
	}

	/// <summary>
	/// Clamps the value to 0–99999 and enables one digit object per significant digit. It then
	/// positions the digits and assigns meshes from the lowest digit up with %10 and /10. For
	/// example, 4071 gives ones 1, tens 7, hundreds 0, thousands 4, and the ten-thousands object
	/// stays hidden. The digits disappear 60 EffectLoop ticks later.
	/// </summary>
	public void ShowDamageNum(int damage, Color col = default(Color) ) {
		// default(Color) is transparent black, so that colour cannot be requested; it always maps
		// to the grey default.
		if (col == default(Color)) {
			col = DEFAULT_DAMAGE_COLOR;
		}

		if (damage<=0) {
			damage = 0;
		}
		if (damage>=100000) {
			damage = 99999;
		}
		
		// Every digit clip is stopped before any is replayed, so a new number does not carry on
		// from the previous number's animation.
		this.damage10000.animation.Stop();
		this.damage1000.animation.Stop();
		this.damage100.animation.Stop();
		this.damage10.animation.Stop();
		this.damage1.animation.Stop();
		
		if (damage >= 10000) {
			this.damage10000.SetActive(true);
			this.damage10000.animation.Play("Battle_number");
		} else {
			this.damage10000.SetActive(false);
		}
		if (damage >= 1000) {
			this.damage1000.SetActive(true);
			this.damage1000.animation.Play("Battle_number");
		} else {
			this.damage1000.SetActive(false);
		}
		if (damage >= 100) {
			this.damage100.SetActive(true);
			this.damage100.animation.Play("Battle_number");
		} else {
			this.damage100.SetActive(false);
		}
		if (damage >= 10) {
			this.damage10.SetActive(true);
			this.damage10.animation.Play("Battle_number");
		} else {
			this.damage10.SetActive(false);
		}
		// The ones digit is always shown, so a value of 0 displays as a single "0".
		this.damage1.SetActive(true);	
		this.damage1.animation.Play("Battle_number");

		// Positioning uses the clamped value, so the number of placed slots matches the digits
		// enabled above.
		SetDamagePos(damage);
		
		SetMesh(this.damage1, damage%10, col);
		damage /= 10;
		SetMesh(this.damage10, damage%10, col);
		damage /= 10;
		SetMesh(this.damage100, damage%10, col);
		damage /= 10;
		SetMesh(this.damage1000, damage%10, col);
		damage /= 10;
		SetMesh(this.damage10000, damage%10, col);
		
		this.OutputTimer = 60;
	}

	/// <summary>
	/// Same display as ShowDamageNum, tinted with the blue defend colour.
	/// </summary>
	public void ShowDefendDamageNum(int dmg) {
		ShowDamageNum (dmg, DEFEND_DAMAGE_COLOR);
	}

	/// <summary>
	/// Same digit logic and clamping as ShowDamageNum, but it uses the red glyph meshes with the
	/// fixed grey tint.
	/// </summary>
	public void ShowCriticalNum(int damage) {
		if (damage<=0) {
			damage = 0;
		}
		if (damage>=100000) {
			damage = 99999;
		}
		
		this.damage10000.animation.Stop();
		this.damage1000.animation.Stop();
		this.damage100.animation.Stop();
		this.damage10.animation.Stop();
		this.damage1.animation.Stop();
		
		if (damage >= 10000) {
			this.damage10000.SetActive(true);
			this.damage10000.animation.Play("Battle_number");
		} else {
			this.damage10000.SetActive(false);
		}
		if (damage >= 1000) {
			this.damage1000.SetActive(true);
			this.damage1000.animation.Play("Battle_number");
		} else {
			this.damage1000.SetActive(false);
		}
		if (damage >= 100) {
			this.damage100.SetActive(true);
			this.damage100.animation.Play("Battle_number");
		} else {
			this.damage100.SetActive(false);
		}
		if (damage >= 10) {
			this.damage10.SetActive(true);
			this.damage10.animation.Play("Battle_number");
		} else {
			this.damage10.SetActive(false);
		}
		this.damage1.SetActive(true);	
		this.damage1.animation.Play("Battle_number");

		SetDamagePos(damage);

		SetRedMesh(this.damage1, damage%10);
		damage /= 10;
		SetRedMesh(this.damage10, damage%10);
		damage /= 10;
		SetRedMesh(this.damage100, damage%10);
		damage /= 10;
		SetRedMesh(this.damage1000, damage%10);
		damage /= 10;
		SetRedMesh(this.damage10000, damage%10);
		
		this.OutputTimer = 60;
	}
	
	/// <summary>
	/// Defers the heal display by 20 EffectLoop ticks. The amount is truncated, so 37.9 shows as
	/// 37. A second call inside the delay overwrites the amount and restarts the countdown.
	/// </summary>
	public void Heal(float heal) {
		this.StartTimer = 20;
		this.PoolValueHeal = (int)heal;
	}
	/// <summary>
	/// Called by EffectLoop when StartTimer reaches 0. The digits are extracted by dividing
	/// PoolValueHeal in place, so for values under 100000 it is 0 afterwards.
	/// </summary>
	public void ShowHealNum() {
		this.damage10000.animation.Stop();
		this.damage1000.animation.Stop();
		this.damage100.animation.Stop();
		this.damage10.animation.Stop();
		this.damage1.animation.Stop();
		
		if (this.PoolValueHeal >= 10000) {
			this.damage10000.SetActive(true);
			this.damage10000.animation.Play("Battle_number");
		} else {
			this.damage10000.SetActive(false);
		}
		if (this.PoolValueHeal >= 1000) {
			this.damage1000.SetActive(true);
			this.damage1000.animation.Play("Battle_number");
		} else {
			this.damage1000.SetActive(false);
		}
		if (this.PoolValueHeal >= 100) {
			this.damage100.SetActive(true);
			this.damage100.animation.Play("Battle_number");
		} else {
			this.damage100.SetActive(false);
		}
		if (this.PoolValueHeal >= 10) {
			this.damage10.SetActive(true);
			this.damage10.animation.Play("Battle_number");
		} else {
			this.damage10.SetActive(false);
		}
		this.damage1.SetActive(true);	
		this.damage1.animation.Play("Battle_number");

		SetDamagePos(this.PoolValueHeal);

		SetHealMesh(this.damage1, this.PoolValueHeal%10);
		this.PoolValueHeal /= 10;
		SetHealMesh(this.damage10, this.PoolValueHeal%10);
		this.PoolValueHeal /= 10;
		SetHealMesh(this.damage100, this.PoolValueHeal%10);
		this.PoolValueHeal /= 10;
		SetHealMesh(this.damage1000, this.PoolValueHeal%10);
		this.PoolValueHeal /= 10;
		SetHealMesh(this.damage10000, this.PoolValueHeal%10);
		
		this.OutputTimer = 60;
	}
	/// <summary>
	/// Idle, Up and Down queue the clips "idle", "change" and "start" through Anime. Walk only sets
	/// a flag that the throttled part of Update acts on.
	/// </summary>
	public void Idle() {
		this.Anime("idle");
	}
	public void Walk() {
		this.WalkFlag = true;
	}
	public void Up() {
		this.Anime("change");
	}
	public void Down() {
		this.Anime("start");
	}

	/// <summary>
	/// Digits 0–9 select a mesh, and any other value leaves the current mesh in place. Reading
	/// Renderer.material gives this object its own material instance, so the tint does not spread
	/// to other digits.
	/// </summary>
	void SetMesh(GameObject gobj, int val, Color col) {
		switch (val) {
		case 0:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumber0;
			break;
		case 1:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumber1;
			break;
		case 2:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumber2;
			break;
		case 3:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumber3;
			break;
		case 4:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumber4;
			break;
		case 5:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumber5;
			break;
		case 6:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumber6;
			break;
		case 7:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumber7;
			break;
		case 8:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumber8;
			break;
		case 9:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumber9;
			break;
		}
		Renderer renderer = gobj.GetComponent<Renderer>();
		renderer.material.color = col;
	}

	void SetRedMesh(GameObject gobj, int val) {
		switch (val) {
		case 0:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberRed0;
			break;
		case 1:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberRed1;
			break;
		case 2:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberRed2;
			break;
		case 3:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberRed3;
			break;
		case 4:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberRed4;
			break;
		case 5:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberRed5;
			break;
		case 6:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberRed6;
			break;
		case 7:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberRed7;
			break;
		case 8:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberRed8;
			break;
		case 9:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberRed9;
			break;
		}
		Renderer renderer = gobj.GetComponent<Renderer>();
		renderer.material.color = DEFAULT_DAMAGE_COLOR;
	}
	
	void SetHealMesh(GameObject gobj, int val) {
		switch (val) {
		case 0:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberHeal0;
			break;
		case 1:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberHeal1;
			break;
		case 2:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberHeal2;
			break;
		case 3:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberHeal3;
			break;
		case 4:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberHeal4;
			break;
		case 5:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberHeal5;
			break;
		case 6:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberHeal6;
			break;
		case 7:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberHeal7;
			break;
		case 8:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberHeal8;
			break;
		case 9:
			gobj.GetComponent<MeshFilter>().mesh = this.MeshNumberHeal9;
			break;
		}
		Renderer renderer = gobj.GetComponent<Renderer>();
		renderer.material.color = DEFAULT_DAMAGE_COLOR;
	}

	/// <summary>
	/// Starts with the digit objects and every ailment icon hidden until something shows them.
	/// </summary>
	void Start() {
		this.damage1.SetActive(false);
		this.damage10.SetActive(false);
		this.damage100.SetActive(false);
		this.damage1000.SetActive(false);
		
		this.ConditionConfus.SetActive(false);
		this.ConditionDispel.SetActive(false);
		this.ConditionDown.SetActive(false);
		this.ConditionDrain.SetActive(false);
		this.ConditionEnclos.SetActive(false);
		this.ConditionParaly.SetActive(false);
		this.ConditionPoison.SetActive(false);
		this.ConditionRecovr.SetActive(false);
		this.ConditionUp1.SetActive(false);
	}

	/// <summary>
	/// Counts down each slot's positive hit counter once per call and invokes cb with
	/// (CharacterIndex, area, damage, ailment) on the call where it reaches 0. A counter of 3 fires
	/// on the third call, and counters at 0 or below are skipped, so each SetEffect gives at most
	/// one hit.
	/// </summary>
	public void TriggerSkillEffectHit(System.Action<int, int, int, int> cb) {
		for (int i=0; i < 21; i++) {
			if (this.EffectPartsHitFrame[i] <= 0) {
				continue;
			}
			if ((--this.EffectPartsHitFrame[i]) == 0) {
				cb(CharacterIndex, this.EffectPartsHitArea[i], this.EffectPartsHitDamage[i], this.EffectPartsHitAilment[i]);
			}
		}
	}

	/// <summary>
	/// Advances all 21 slots by one tick. For each slot, the lifetime countdown is checked before
	/// the start countdown, and both are measured from SetEffect rather than from the spawn. With
	/// Frame 10 and StartFrame 2, the particle spawns on tick 2 and is destroyed on tick 10.
	/// </summary>
	public void EffectLoop() {
		
		for (int i=0; i<21; i++) {
			if (this.EffectPartsFrame[i] > 0) {
				if ((--this.EffectPartsFrame[i]) == 0) {
					Destroy(this.EffectPartsObject[i]);
				}
			}
			if (this.EffectPartsStartFrame[i] > 0) {
				if ((--this.EffectPartsStartFrame[i]) == 0) {
					this.StartEffect(i);
				}
			}
			if (this.EffectPartsFadeOutFrame[i] > 0) {
				// The object check covers slots that have not spawned yet and slots that never
				// spawn. SetEnergy is called only when a ParticleController is attached.
				if ((--this.EffectPartsFadeOutFrame[i]) == 0 && this.EffectPartsObject[i] ) {
					ParticleController ParticleControll = this.EffectPartsObject[i].GetComponent<ParticleController>();
					if (ParticleControll) {
						ParticleControll.SetEnergy();
					}
				}
			}
		}
		
		// Heal numbers are delayed here rather than shown immediately by Heal.
		if(this.StartTimer > 0) {
			if ((--this.StartTimer) == 0) {
				this.ShowHealNum();
			}
		}
		// Hides the digits once the 60-tick display window set by the Show methods has passed.
		if(this.OutputTimer > 0) {
			if ((--this.OutputTimer) == 0) {
				this.damage1.SetActive(false);
				this.damage10.SetActive(false);
				this.damage100.SetActive(false);
				this.damage1000.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 0 shows the player gauge frame, 1 shows the enemy frame, and any other value hides the whole
	/// container. Update reapplies this every frame, so GaugeAndDamage.SetActive calls made
	/// elsewhere last only until the next Update when the value is 0 or 1.
	/// </summary>
	public int GaugeType = 0;

	// Update is called once per frame
	void Update () {
		if (this.GaugeType == 0) {
			this.GaugeAndDamage.SetActive(true);
			this.hp_gauge_frame.SetActive(true);
			this.hp_gauge_enemy_frame.SetActive(false);
		} else if (this.GaugeType == 1) {
			this.GaugeAndDamage.SetActive(true);
			this.hp_gauge_frame.SetActive(false);
			this.hp_gauge_enemy_frame.SetActive(true);
		} else {
			this.GaugeAndDamage.SetActive(false);
		}

		if (float.IsNaN (HpGauge)) {
			this.HpGauge = 1.0f;
		}
		// Only X is rewritten, keeping the bars' authored Y and Z. Both bars are updated whichever
		// frame is visible.
		Vector3 pos = this.hp_gauge.transform.localScale;
		pos.x = this.HpGauge;
		if (pos.x < 0) {
			pos.x = 0;
		}
		this.hp_gauge.transform.localScale = pos;

		pos = this.hp_gauge_enemy.transform.localScale;
		pos.x = this.HpGauge;
		if (pos.x < 0) {
			pos.x = 0;
		}
		this.hp_gauge_enemy.transform.localScale = pos;

		// The gauges above update every frame, but the movement below is skipped until at least
		// UnitFrameSec of real time has passed.
		var frameSec = this.UnitFrameSec;
		var current = Time.realtimeSinceStartup;
		if (current - this.LastFrameSec < frameSec) {
			return;
		}
		this.LastFrameSec = current;

		// Each step moves by a fixed amount, not one scaled by elapsed time. Up rises 2 per step
		// until y ≥ −40, and Down falls 2 per step until y ≤ −80. For example, rising from −80
		// takes 20 steps, which is 1.25 s at 16 steps a second.
		Vector3 move = this.gameObject.transform.position;
		if (this.WalkFlag) {
			// Re-queued on every step, so LateUpdate calls CrossFade("walk") again each time.
			this.Anime("walk");
			move.x += 4.0f;
		} else if (this.UpFlag) {
			move.y += 2.0f;
			if (move.y >= -40) {
				this.UpFlag = false;
			}
		} else if (this.DownFlag) {
			move.y -= 2.0f;
			if (move.y <= -80) {
				this.DownFlag = false;
			}
		}
		this.gameObject.transform.position = move;
	}

	/// <summary>
	/// Applies the pending facial and motion requests after Update, so every request made this
	/// frame is seen and only the latest is played.
	/// </summary>
	void LateUpdate() {
		if (this.IsFacialChanged) {
			if ( !this.mIsInitedAnimHead ) {
				this.mIsInitedAnimHead = true;
				this.head.animation.enabled = false;
				this.head.animation.enabled = true;
			}
			this.head.animation.Play(this.FacialPool);
			this.IsFacialChanged = false;
		}

		if (this.IsMotionChanged) {
			if ( !this.mIsInitedAnimPc ) {
				this.mIsInitedAnimPc = true;
				this.pc.animation.enabled = false;
				this.pc.animation.enabled = true;
			}

			// For "spell" and any clip whose name contains "attack", "idle" is played outright
			// first, so the crossfade blends from idle rather than from the previous clip.
			if (this.MotionPool == "spell" ||
			    this.MotionPool.IndexOf("attack") >= 0) {
				this.pc.animation.Play("idle");
			}
			this.pc.animation.CrossFade(this.MotionPool);
			this.IsMotionChanged = false;
		}
	}
	
	/// <summary>
	/// Loads asynchronously and writes the texture in the callback when the asset arrives. If the
	/// asset is not a Texture2D, the `as` cast yields null and that is assigned.
	/// </summary>
	void LoadTexture(GameObject obj, string fileName, bool is_small = false) {
		AssetBundleManager.LoadLocalAsset(fileName, is_small, (asset, url)=> {
			obj.renderer.material.mainTexture = asset as Texture2D;
		});
	}

	/// <summary>
	/// Stores the ids and queues "idle" with "facial_common". Boss types load boss textures and
	/// return, and in quest mode they first remove their condition node and, for some types, an
	/// attachment. Players get one texture per slot, taken from CardMaster's "filename1" or a dummy
	/// for -1, with limbs and skirt sharing one new material.
	/// </summary>
	public void Set(int _gender, int _hair_type, int _hair_color, int _weapon, int _helmet, int _mask, int _armor, int _shield, int _acce, bool _is_quest = false, bool _is_small_tex = false) {
		PlayerGender = _gender;
		PlayerHairType = _hair_type;
		PlayerHairColor = _hair_color;
		PlayerWeapon = _weapon;
		PlayerHelmet = _helmet;
		PlayerMask = _mask;
		PlayerArmor = _armor;
		PlayerShield = _shield;
		PlayerAcce = _acce;

		GameObject parentObj;
		// If reading gameObject throws, Set returns after storing the ids but before any animation
		// or texture work.
		try {
			parentObj = gameObject;
		} catch{
			return;
		}

		// Anime ignores the facial argument for boss types, so bosses get only the motion.
		this.Anime("idle", "facial_common");
		
		if (this.CharacterType != 0) {
			this.BossReloadTexture(PlayerGender);

			// Outside quest mode a boss is only retextured, and its child nodes and gauge
			// visibility stay untouched.
			if (!_is_quest) {
				return;
			}

			/* Battle */
			this.GaugeAndDamage.SetActive(false);
			Transform tr;
			// The child name letter follows CharacterType, the same mapping BossReloadTexture uses
			// for asset letters. Other types find nothing to remove.
			switch (this.CharacterType) {
			case 1:
				tr = parentObj.transform.Find("TypeB 1/abnormal_condition");
				break;
			case 2:
				tr = parentObj.transform.Find("TypeC 1/abnormal_condition");
				break;
			case 3:
				tr = parentObj.transform.Find("TypeD 1/abnormal_condition");
				break;
			case 4:
				tr = parentObj.transform.Find("TypeE 1/abnormal_condition");
				break;
			default:
				tr = null;
				break;
			}
			if (tr != null) {
				Destroy (tr.gameObject);
			}

			tr = null;
			// Only types 3 and 4 have an extra instantiated attachment removed, found by its full
			// bone path.
			switch(this.CharacterType) {
			case 3:
				tr = parentObj.transform.Find ("TypeD 1/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Neck/Bip001 Neck1/Bip001 Neck2/Bip001 Head/7.uphead/boss_sta_002(Clone)");
				break;
			case 4:
				tr = parentObj.transform.Find ("TypeE 1/Bip001/Bip001 Pelvis/Bip001 Spine/5.body/boss_sta_003(Clone)");
				break;
			}
			if (tr != null) {
				Destroy (tr.gameObject);
			}

			return;
		}

		Dictionary<string, string> dic;

		// A mask of -1 loads the dummy without the small-texture flag, while a real mask passes it
		// through.
		if (PlayerMask == -1) {
			LoadTexture(this.face, "pc/common/dummy");
		} else {
			dic = CardMaster.GetCardData (PlayerMask);
			LoadTexture(this.face, dic ["filename1"], _is_small_tex);
		}

		// Only genders 0 and 1 get a hair texture. Gender 2 and above get no hair load and a dummy
		// head.
		if (PlayerGender < 2) {
			dic = CardMaster.GetHairData (PlayerGender, PlayerHairType, PlayerHairColor);
			LoadTexture(this.hair, dic ["filename1"], _is_small_tex);
		}
		if (PlayerGender >= 2) {
			LoadTexture(this.head, "pc/common/dummy");
		} else if (PlayerGender == 0) {
			LoadTexture(this.head, "pc/head/hea_02_07", _is_small_tex);
		} else {
			LoadTexture(this.head, "pc/head/hea_03_07", _is_small_tex);
		}
		if (PlayerHelmet == -1) {
			LoadTexture(this.helmet, "pc/common/dummy");
		} else {
			dic = CardMaster.GetCardData (PlayerHelmet);
			LoadTexture(this.helmet, dic["filename1"], _is_small_tex);
		}

		string armor_filename;
		// A missing armor falls back to a default body file: gender 0 uses the 02 file, and every
		// other gender value uses the 03 file.
		if (PlayerArmor == -1) {
			if (PlayerGender == 0) {
				armor_filename = "pc/body/bod_02_XX_01_001";
			} else {
				armor_filename = "pc/body/bod_03_XX_01_001";
			}
		} else {
			dic = CardMaster.GetCardData (PlayerArmor);
			armor_filename = dic ["filename1"];
		}
		// One fresh instance of the PC material from Resources is created per load, and all eleven
		// limb and skirt renderers share it, so one texture change there affects them all.
		AssetBundleManager.LoadLocalAsset(armor_filename, _is_small_tex, (asset, url)=> {
			Material mat = Instantiate(Resources.Load("Objects/PC/Materials/PC")) as Material;
			mat.mainTexture = asset as Texture2D;
			this.l_downarm.renderer.material = mat;
			this.l_downleg.renderer.material = mat;
			this.l_foot.renderer.material = mat;
			this.l_uparm.renderer.material = mat;
			this.l_upleg.renderer.material = mat;
			this.r_downarm.renderer.material = mat;
			this.r_downleg.renderer.material = mat;
			this.r_foot.renderer.material = mat;
			this.r_uparm.renderer.material = mat;
			this.r_upleg.renderer.material = mat;
			this.skirt.renderer.material = mat;
		});
		LoadTexture(this.shadow, "pc/common/shadow");
		if (PlayerShield == -1) {
			LoadTexture(this.shield, "pc/common/dummy");
		} else {
			dic = CardMaster.GetCardData (PlayerShield);
			LoadTexture(this.shield, dic["filename1"], _is_small_tex);
		}
		if (PlayerWeapon == -1) {
			LoadTexture(this.weapon, "pc/common/dummy");
		} else {
			dic = CardMaster.GetCardData (PlayerWeapon);
			LoadTexture(this.weapon, dic["filename1"], _is_small_tex);
		}
		if (!this.pc.activeSelf) {
			this.pc.SetActive(false);
		}
		
		// In quest mode the player's condition node is removed and the gauge container is hidden.
		// Update re-enables the container while GaugeType is 0 or 1.
		if (_is_quest) {
			Transform condition = parentObj.transform.Find("TypeA 1/abnormal_condition");
			if (condition != null) {
				Destroy (condition.gameObject);
			}
			this.GaugeAndDamage.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sets a uniform scale and then either rebuilds the five equip effects at that scale from the
	/// stored ids or clears them once. Armor effects hang off l_uparm and mask effects off face.
	/// </summary>
	public void Scale(float scale, bool use_equip_eff = true) {
		this.ScaleValue = scale;
		// If setting the scale throws, the method returns before touching any effects.
		try {
			this.gameObject.transform.SetLocalScale(scale, scale, scale);
		} catch {
			return;
		}

		if (use_equip_eff) {
			IsEquipEffectCleared = false;
			Effect.SetEquipEffect(this.CharacterReverse, this.helmet, this.HeadEffList, this.PlayerHelmet, this.AnimationOn, scale);
			Effect.SetEquipEffect(this.CharacterReverse, this.shield, this.ShieldEffList, this.PlayerShield, this.AnimationOn, scale);
			Effect.SetEquipEffect(this.CharacterReverse, this.weapon, this.WeaponEffList, this.PlayerWeapon, this.AnimationOn, scale);
			Effect.SetEquipEffect(this.CharacterReverse, this.l_uparm, this.ArmorEffList, this.PlayerArmor, this.AnimationOn, scale);
			Effect.SetEquipEffect(this.CharacterReverse, this.face, this.FaceEffList, this.PlayerMask, this.AnimationOn, scale);
		} else {
			// Clearing also removes the skill-effect slots that spawn objects (7, 17, 19, 20), and
			// the flag stops repeated calls from clearing again.
			if (!IsEquipEffectCleared) {
				IsEquipEffectCleared = true;
				DestroyAllEffect();
				Effect.ClearEquipEffect(this.CharacterReverse, this.helmet, this.HeadEffList);
				Effect.ClearEquipEffect(this.CharacterReverse, this.shield, this.ShieldEffList);
				Effect.ClearEquipEffect(this.CharacterReverse, this.weapon, this.WeaponEffList);
				Effect.ClearEquipEffect(this.CharacterReverse, this.l_uparm, this.ArmorEffList);
				Effect.ClearEquipEffect(this.CharacterReverse, this.face, this.FaceEffList);
			}
		}
	}

	// Scale for Battle Screen (HPの位置調整を含む)
	public void ScaleBattle(float scale, float default_scale, bool use_effect = true) {
		// The gauge container gets the inverse of scale, so its effective scale stays at
		// default_scale. For example, default 0.5 and scale 2 give a total of 1, a gauge local
		// scale of 0.5 and an effective 0.5.
		var scaleTotal = default_scale * scale;
		var scaleE = 1.0f / scale;
		this.ScaleValue = scaleTotal;

		// 位置を一旦戻してから計算開始
		this.GaugeAndDamage.transform.SetLocalPosition(0.0f, 0.0f, 0.0f);
		// Measured after the container is moved back to local zero, so that repeated calls do not
		// add up their offsets.
		var before = this.hp_gauge_frame.transform.position.y;

		// HPバー含むオブジェクトのスケールを調整、2Dの表示サイズに変更
		this.gameObject.transform.SetLocalScale(scaleTotal, scaleTotal, scaleTotal);

		// 位置を再計算して、HP位置を調整
		var after = this.hp_gauge_frame.transform.position.y;
		// The container is shifted by how far hp_gauge_frame's world Y moved during the rescale.
		// For example, 100 before and 130 after gives +30. No shift is applied when scale is
		// exactly 1.
		this.GaugeAndDamage.transform.SetLocalScale(scaleE, scaleE, scaleE);
		if(scaleE != 1.0f) {
			this.GaugeAndDamage.transform.AddPositionY(after - before);
		}

		// Equip effects are rebuilt at the combined scale, not the relative one. The clear branch
		// behaves as it does in Scale.
		if (use_effect) {
			IsEquipEffectCleared = false;
			Effect.SetEquipEffect(this.CharacterReverse, this.helmet, this.HeadEffList, this.PlayerHelmet, this.AnimationOn, scaleTotal);
			Effect.SetEquipEffect(this.CharacterReverse, this.shield, this.ShieldEffList, this.PlayerShield, this.AnimationOn, scaleTotal);
			Effect.SetEquipEffect(this.CharacterReverse, this.weapon, this.WeaponEffList, this.PlayerWeapon, this.AnimationOn, scaleTotal);
			Effect.SetEquipEffect(this.CharacterReverse, this.l_uparm, this.ArmorEffList, this.PlayerArmor, this.AnimationOn, scaleTotal);
			Effect.SetEquipEffect(this.CharacterReverse, this.face, this.FaceEffList, this.PlayerMask, this.AnimationOn, scaleTotal);
		} else {
			if (!IsEquipEffectCleared) {
				IsEquipEffectCleared = true;
				DestroyAllEffect();
				Effect.ClearEquipEffect(this.CharacterReverse, this.helmet, this.HeadEffList);
				Effect.ClearEquipEffect(this.CharacterReverse, this.shield, this.ShieldEffList);
				Effect.ClearEquipEffect(this.CharacterReverse, this.weapon, this.WeaponEffList);
				Effect.ClearEquipEffect(this.CharacterReverse, this.l_uparm, this.ArmorEffList);
				Effect.ClearEquipEffect(this.CharacterReverse, this.face, this.FaceEffList);
			}
		}
	}
	
	/// <summary>
	/// Facial changes apply only to type 0 and only when the clip differs, and the head animation
	/// stops at once. A non-null motion is always queued, even if it is the same clip. Passing null
	/// leaves the pending motion untouched.
	/// </summary>
	public void Anime(string motion, string facial = null) {
		if (this.CharacterType == 0) {
			if (facial != null && facial != FacialPool) {
				head.animation.Stop ();
				FacialPool = facial;
				IsFacialChanged = true;
			}
		}
		
		if (motion != null) {
			this.MotionPool = motion;
			IsMotionChanged = true;
		}
	}
	/// <summary>
	/// Stops the body and head clips immediately. Pending requests stay queued, so LateUpdate can
	/// still play them.
	/// </summary>
	public void AnimeStop() {
		this.pc.animation.Stop();
		this.head.animation.Stop();
	}

	/// <summary>
	/// Disabling the components freezes both body and head. Queued clips are still issued by
	/// LateUpdate.
	/// </summary>
	public void AnimeEnabled( bool enabled )
	{
		this.pc.animation.enabled = enabled;
		this.head.animation.enabled = enabled;
	}

	/// <summary>
	/// Unlike Anime, this queues "facial_common" without stopping the current head animation. Boss
	/// types ignore it.
	/// </summary>
	public void FacialCommon() {
		string facial = "facial_common";
		if (this.CharacterType == 0) {
			if (facial != null && this.FacialPool != facial) {
				this.FacialPool = facial;
				IsFacialChanged = true;
			}
		}
	}

	/// <summary>
	/// Same as FacialCommon but for "facial_step".
	/// </summary>
	public void FacialStep() {
		string facial = "facial_step";
		if (this.CharacterType == 0) {
			if (facial != null && this.FacialPool != facial) {
				this.FacialPool = facial;
				IsFacialChanged = true;
			}
		}
	}

	public string GetFacialAnim() {
		return head.animation.GetCurrentPlayingAnimationClip();
	}
	
	/// <summary>
	/// Besides showing or hiding pc, hides the lower four digits and every ailment icon and drops
	/// any pending animation. Emptying the pools makes the next facial request count as a change.
	/// </summary>
	public void Active(bool flag) {
		this.pc.SetActive(flag);
		
		this.damage1.SetActive(false);
		this.damage10.SetActive(false);
		this.damage100.SetActive(false);
		this.damage1000.SetActive(false);
		
		this.ConditionConfus.SetActive(false);
		this.ConditionDispel.SetActive(false);
		this.ConditionDown.SetActive(false);
		this.ConditionDrain.SetActive(false);
		this.ConditionEnclos.SetActive(false);
		this.ConditionParaly.SetActive(false);
		this.ConditionPoison.SetActive(false);
		this.ConditionRecovr.SetActive(false);
		this.ConditionUp1.SetActive(false);

		this.FacialPool = string.Empty;
		this.MotionPool = string.Empty;
		this.IsFacialChanged = false;
		this.IsMotionChanged = false;
	}
	
	/// <summary>
	/// The type parameter selects a variant; Set passes PlayerGender here. Types 2–4 attach extra
	/// prefabs from Effect.EffectSource to the head, helmet or skirt. Then a texture path is built
	/// from the letter and variant + 1: CharacterType 2 with type 0 gives
	/// "Resources/images/Boss/TypeC/Boss_C_1".
	/// </summary>
	public void BossReloadTexture(int type) {
		switch(this.CharacterType) {
		case 2: {
			GameObject item01 = (GameObject)Instantiate(Effect.EffectSource[194], new Vector3(0, 0, 0), Quaternion.identity);
			GameObject item02 = (GameObject)Instantiate(Effect.EffectSource[194], new Vector3(0, 0, 0), Quaternion.identity);

			item01.transform.parent = this.head.transform;
			item02.transform.parent = this.head.transform;
			// Variants 0–3 have tuned offsets. Any other variant leaves both items where they were
			// instantiated.
			switch (type) {
			case 0:
				// The mirrored rig uses the same X and Y with the Z signs swapped.
				if (this.CharacterReverse) {
					item01.transform.localPosition = new Vector3(60.66f, -8.69f, 3f);
					item02.transform.localPosition = new Vector3(46.87f, -7.55f, -1f);
				} else {
					item01.transform.localPosition = new Vector3(60.66f, -8.69f, -3f);
					item02.transform.localPosition = new Vector3(46.87f, -7.55f, 1f);
				}
				break;
			case 1:
				if (this.CharacterReverse) {
					item01.transform.localPosition = new Vector3(56.25f, -8.7f, 3f);
					item02.transform.localPosition = new Vector3(35.95f, -2.1f, -1f);
				} else {
					item01.transform.localPosition = new Vector3(56.25f, -8.7f, -3f);
					item02.transform.localPosition = new Vector3(35.95f, -2.1f, 1f);
				}
				break;
			case 2:
				if (this.CharacterReverse) {
					item01.transform.localPosition = new Vector3(57.9f, -15.7f, 3f);
					item02.transform.localPosition = new Vector3(42.9f, -9.9f, -1f);
				} else {
					item01.transform.localPosition = new Vector3(57.9f, -15.7f, -3f);
					item02.transform.localPosition = new Vector3(42.9f, -9.9f, 1f);
				}
				break;
			case 3:
				if (this.CharacterReverse) {
					item01.transform.localPosition = new Vector3(60.1f, -11.2f, 3f);
					item02.transform.localPosition = new Vector3(47.1f, -4.58f, -1f);
				} else {
					item01.transform.localPosition = new Vector3(60.1f, -11.2f, -3f);
					item02.transform.localPosition = new Vector3(47.1f, -4.58f, 1f);
				}
				break;
			}
			item01.transform.localEulerAngles = new Vector3(0, 0, 0);
			item01.transform.localScale = new Vector3(1, 1, 1);
			
			item02.transform.localEulerAngles = new Vector3(0, 0, 0);
			item02.transform.localScale = new Vector3(1, 1, 1);
			
			break;
		}
		case 3: {
			GameObject item01 = (GameObject)Instantiate(Effect.EffectSource[195], new Vector3(0, 0, 0), Quaternion.identity);
			
			item01.transform.parent = this.helmet.transform;
			if (this.CharacterReverse) {
				item01.transform.localPosition = new Vector3(33.79f, -0.34f, -5f);
			} else {
				item01.transform.localPosition = new Vector3(33.79f, -0.34f, 5f);
			}
			item01.transform.localEulerAngles = new Vector3(0, 0, 0);
			item01.transform.localScale = new Vector3(1, 1, 1);
			
			break;
		}
		case 4: {
			GameObject item01 = (GameObject)Instantiate(Effect.EffectSource[196], new Vector3(0, 0, 0), Quaternion.identity);
			
			item01.transform.parent = this.skirt.transform;
			// Type 4 mirrored uses a different position and no rotation, while the normal side
			// rotates the item (0, 270, 270).
			if (this.CharacterReverse) {
				item01.transform.localPosition = new Vector3(-8f, 28f, -30f);
				item01.transform.localEulerAngles = new Vector3(0, 0, 0);
			} else {
				item01.transform.localPosition = new Vector3(30f, 0f, -0.369f);
				item01.transform.localEulerAngles = new Vector3(0, 270, 270);
			}
			item01.transform.localScale = new Vector3(1, 1, 1);
			break;
		}
		}
		
		string num = System.Convert.ToChar(65 + this.CharacterType).ToString();
		// pc's material instance is captured before the load, and the callback writes the texture
		// into it and shares it with every part that exists. Bosses may lack some parts, hence the
		// checks.
		Material material = this.pc.renderer.material;
		AssetBundleManager.LoadLocalAsset("Resources/images/Boss/Type"+num+"/Boss_"+num+"_"+(type+1), false, (asset, url)=> {
			material.mainTexture = asset as Texture2D;
			if(this.skirt) this.skirt.renderer.material = material;
			if(this.face) this.face.renderer.material = material;
			if(this.hair) this.hair.renderer.material = material;
			if(this.head) this.head.renderer.material = material;
			if(this.helmet) this.helmet.renderer.material = material;
			if(this.l_downarm) this.l_downarm.renderer.material = material;
			if(this.l_downleg) this.l_downleg.renderer.material = material;
			if(this.l_foot) this.l_foot.renderer.material = material;
			if(this.l_uparm) this.l_uparm.renderer.material = material;
			if(this.l_upleg) this.l_upleg.renderer.material = material;
			if(this.r_downarm) this.r_downarm.renderer.material = material;
			if(this.r_downleg) this.r_downleg.renderer.material = material;
			if(this.r_foot) this.r_foot.renderer.material = material;
			if(this.r_uparm) this.r_uparm.renderer.material = material;
			if(this.r_upleg) this.r_upleg.renderer.material = material;
			if(this.shield) this.shield.renderer.material = material;
			if(this.weapon) this.weapon.renderer.material = material;
			if(this.etc1) this.etc1.renderer.material = material;
			if(this.etc2) this.etc2.renderer.material = material;
			if(this.etc3) this.etc3.renderer.material = material;
			if(this.etc4) this.etc4.renderer.material = material;
		});
		// The shadow uses the common texture for players and bosses alike.
		LoadTexture(this.shadow, "pc/common/shadow");
	}

	/// <summary>
	/// Maps status codes to icons: 0 Poison, 1 Paraly, 2 Confus, 3 Enclos, 4 Down, 5 Up1, 6 Drain,
	/// 7 Dispel, 8 Recovr. It only turns an icon on, and Active hides them all. Other codes are
	/// ignored.
	/// </summary>
	public void SetCondition(int status) {
		switch (status) {
		case 0:
			this.ConditionPoison.SetActive(true);
			this.ConditionPoison.animation.Play("Abnormal_condition");
			break;
		case 1:
			this.ConditionParaly.SetActive(true);
			this.ConditionParaly.animation.Play("Abnormal_condition");
			break;
		case 2:
			this.ConditionConfus.SetActive(true);
			this.ConditionConfus.animation.Play("Abnormal_condition");
			break;
		case 4:
			this.ConditionDown.SetActive(true);
			this.ConditionDown.animation.Play("Abnormal_Down");
			break;
		case 5:
			this.ConditionUp1.SetActive(true);
			this.ConditionUp1.animation.Play("Abnormal_UP_1");
			break;
		case 7:
			this.ConditionDispel.SetActive(true);
			this.ConditionDispel.animation.Play("Abnormal_condition");
			break;
		case 6:
			this.ConditionDrain.SetActive(true);
			this.ConditionDrain.animation.Play("Abnormal_condition");
			break;
		case 3:
			this.ConditionEnclos.SetActive(true);
			this.ConditionEnclos.animation.Play("Abnormal_condition");
			break;
		case 8:
			this.ConditionRecovr.SetActive(true);
			this.ConditionRecovr.animation.Play("Abnormal_condition");
			break;
		}
	}
	
	/// <summary>
	/// Loads all parameters into one slot (0–20) without spawning anything. EffectLoop spawns the
	/// effect when StartFrame counts down to 0, so a StartFrame of 0 or below never spawns. If
	/// rewrite is false and the slot holds a live object, the call is ignored entirely.
	/// </summary>
	public void SetEffect(int EffectParts, int EffectId, Vector3 EffectPos, Vector3 EffectRotate, float EffectScale, int EffectDirection, bool EffectRewrite, int EffectFrame, int EffectStartFrame, int EffectFadeOutFrame, int EffectHitFrame, int EffectHitArea, int EffectHitDamage, int EffectHitAilment, int EffectReverseId, Vector3 EffectReversePos, Vector3 EffectReverseRotate, int EffectSound) {
		// A destroyed Unity object tests false here, so a slot whose effect has already been
		// destroyed can be reused without rewrite.
		if (!EffectRewrite && this.EffectPartsObject[EffectParts]) {
			return;
		}
		
		Destroy(this.EffectPartsObject[EffectParts]);
		
		this.EffectPartsId[EffectParts] = EffectId;
		this.EffectPartsPos[EffectParts] = EffectPos;
		this.EffectPartsRotate[EffectParts] = EffectRotate;
		this.EffectPartsScale[EffectParts] = EffectScale;
		this.EffectPartsDirection[EffectParts] = EffectDirection;
		this.EffectPartsRewrite[EffectParts] = EffectRewrite;
		this.EffectPartsFrame[EffectParts] = EffectFrame;
		this.EffectPartsStartFrame[EffectParts] = EffectStartFrame;
		this.EffectPartsFadeOutFrame[EffectParts] = EffectFadeOutFrame;
		this.EffectPartsHitFrame[EffectParts] = EffectHitFrame;
		this.EffectPartsHitArea[EffectParts] = EffectHitArea;
		this.EffectPartsHitDamage[EffectParts] = EffectHitDamage;
		this.EffectPartsHitAilment[EffectParts] = EffectHitAilment;
		this.EffectPartsReverseId[EffectParts] = EffectReverseId;
		this.EffectPartsReversePos[EffectParts] = EffectReversePos;
		this.EffectPartsReverseRotate[EffectParts] = EffectReverseRotate;
		this.EffectPartsSound[EffectParts] = EffectSound;
	}
	
	/// <summary>
	/// A sound id of 0 or more plays through the SoundSe component on the object named "GameSe".
	/// Direction 0 uses the reverse id, position and rotation, and any other value uses the normal
	/// ones. Slots 19 and 20 attach to pc, 7 to skirt and 17 to weapon, and every other slot stores
	/// null.
	/// </summary>
	public void StartEffect(int EffectParts) {
		if (this.EffectPartsSound[EffectParts] >= 0) {
			GameObject obj = GameObject.Find("GameSe");
			SoundSe bgmscript = obj.GetComponent<SoundSe>();
			bgmscript.Play(this.EffectPartsSound[EffectParts]);
		}
		
		GameObject newparticle = null;
		if (EffectParts == 19 || EffectParts == 20) {
			if (this.EffectPartsDirection[EffectParts] == 0) {
				newparticle = (GameObject)Instantiate(Effect.EffectSource[this.EffectPartsReverseId[EffectParts]], new Vector3(0, 0, 0), Quaternion.identity);
				newparticle.transform.parent = this.pc.transform;
				newparticle.transform.localPosition = this.EffectPartsReversePos[EffectParts];
				newparticle.transform.localEulerAngles = this.EffectPartsReverseRotate[EffectParts];
			} else {
				newparticle = (GameObject)Instantiate(Effect.EffectSource[this.EffectPartsId[EffectParts]], new Vector3(0, 0, 0), Quaternion.identity);
				newparticle.transform.parent = this.pc.transform;
				newparticle.transform.localPosition = this.EffectPartsPos[EffectParts];
				newparticle.transform.localEulerAngles = this.EffectPartsRotate[EffectParts];
			}
			newparticle.transform.localScale = new Vector3(this.EffectPartsScale[EffectParts], this.EffectPartsScale[EffectParts], this.EffectPartsScale[EffectParts]);
		} else if (EffectParts == 7) {
			// Slot 7 returns without spawning when there is no skirt. The sound above has already
			// played, and the slot's stored object is not updated.
			if (this.skirt == null) {
				return;
			}
			
			if (this.EffectPartsDirection[EffectParts] == 0) {
				newparticle = (GameObject)Instantiate(Effect.EffectSource[this.EffectPartsReverseId[EffectParts]], new Vector3(0, 0, 0), Quaternion.identity);
				newparticle.transform.parent = this.skirt.transform;
				newparticle.transform.localPosition = this.EffectPartsReversePos[EffectParts];
				newparticle.transform.localEulerAngles = this.EffectPartsReverseRotate[EffectParts];
			} else {
				newparticle = (GameObject)Instantiate(Effect.EffectSource[this.EffectPartsId[EffectParts]], new Vector3(0, 0, 0), Quaternion.identity);
				newparticle.transform.parent = this.skirt.transform;
				newparticle.transform.localPosition = this.EffectPartsPos[EffectParts];
				newparticle.transform.localEulerAngles = this.EffectPartsRotate[EffectParts];
			}
			newparticle.transform.localScale = new Vector3(this.EffectPartsScale[EffectParts], this.EffectPartsScale[EffectParts], this.EffectPartsScale[EffectParts]);
		} else if (EffectParts == 17) {
			if (this.EffectPartsDirection[EffectParts] == 0) {
				newparticle = (GameObject)Instantiate(Effect.EffectSource[this.EffectPartsReverseId[EffectParts]], new Vector3(0, 0, 0), Quaternion.identity);
				newparticle.transform.parent = this.weapon.transform;
				newparticle.transform.localPosition = this.EffectPartsReversePos[EffectParts];
				newparticle.transform.localEulerAngles = this.EffectPartsReverseRotate[EffectParts];
			} else {
				newparticle = (GameObject)Instantiate(Effect.EffectSource[this.EffectPartsId[EffectParts]], new Vector3(0, 0, 0), Quaternion.identity);
				newparticle.transform.parent = this.weapon.transform;
				newparticle.transform.localPosition = this.EffectPartsPos[EffectParts];
				newparticle.transform.localEulerAngles = this.EffectPartsRotate[EffectParts];
			}
			newparticle.transform.localScale = new Vector3(this.EffectPartsScale[EffectParts], this.EffectPartsScale[EffectParts], this.EffectPartsScale[EffectParts]);
		}
		this.EffectPartsObject[EffectParts] = newparticle;
	}
	
	/// <summary>
	/// Zeroing the lifetime stops EffectLoop from destroying the slot again. The start, fade and
	/// hit counters keep running, so a slot still waiting to start will spawn later.
	/// </summary>
	public void DestroyEffect(int EffectParts) {
		this.EffectPartsFrame[EffectParts] = 0;
		if (this.EffectPartsObject[EffectParts] != null) {
			Destroy(this.EffectPartsObject[EffectParts]);
		}
		this.EffectPartsObject[EffectParts] = null;
	}
	/// <summary>
	/// Covers only the four slots StartEffect can spawn into.
	/// </summary>
	public void DestroyAllEffect() {
		this.DestroyEffect(19);
		this.DestroyEffect(20);
		this.DestroyEffect(7);
		this.DestroyEffect(17);
	}
}
