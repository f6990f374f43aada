/*
 * Fills a character status window with text and shows or hides it. SetParameter takes every value
 * as an argument, while Set reads them from the static Player arrays by character index. Both
 * write the same TextMesh fields, hide the win/loss record, and total four combat stats over six
 * equipment slots, clamping negatives to zero. Both then pass appearance and equipment to
 * CharaEquipController. OpenStatus and CloseStatus toggle the backdrop and character model around
 * zoom animations. GetPlayerHp scales base HP by equipment skill multipliers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterStatus : MonoBehaviour
{
	/// <summary>
	/// Dimming backdrop: turned on by Set and OpenStatus, turned off by CloseStatus.
	/// </summary>
	public GameObject BlackOut;
	
	public GameObject StatusWindow;
	
	public GameObject ButtonCancel;
	
	public GameObject TopMenuObject;
	
	public GameObject ButtonEquip;
	
	public GameObject ButtonItem;
	
	public GameObject ButtonQuest;
	
	public GameObject ButtonArena;
	
	public GameObject CharacterObject;
	
	public GameObject CharacterName;
	
	public GameObject CharacterCountry;
	
	public GameObject CharacterLevel;
	
	public GameObject CharacterExp;
	
	public GameObject CharacterExpNext;
	
	public GameObject CharacterHp;
	
	public GameObject CharacterWinLose;
	
	public GameObject CharacterWin;

	public GameObject CharacterLose;
	
	public GameObject CharacterLine;
	
	public GameObject CharacterPhyAtk;
	
	public GameObject CharacterMagAtk;
	
	public GameObject CharacterPhyDef;
	
	public GameObject CharacterMagDef;
	
	public GameObject CharacterWp;
	
	public GameObject CharacterWpMax;
	
	/// <summary>
	/// Set hides both ButtonOn and ButtonOff, and no method here shows them again.
	/// </summary>
	public GameObject ButtonOn;

	public GameObject ButtonOff;
	
	public GameObject HitArea;
	
	private GameObject SeObject;
	
	private SoundSe SePlay;

	/// <summary>
	/// Caches the sound component from the scene object named GameSe; if that object is absent,
	/// Find returns null and GetComponent throws here.
	/// </summary>
	void Start ()
	{
		this.SeObject = GameObject.Find("GameSe");
		
		this.SePlay = SeObject.GetComponent<SoundSe>();
	}

	/// <summary>
	/// Shows caller-supplied values instead of reading Player. Unlike Set, it leaves BlackOut,
	/// CharacterObject and the on/off buttons untouched, and shows hp exactly as passed, with no
	/// skill scaling. Country must be a valid index into Const.CountryName.
	/// </summary>
	public void SetParameter(int country,int win, int lose, string name, int level, int exp, int hp, int wp, int gender, int hair_type, int hair_color, int weapon, int helmet, int mask, int shield, int armor, int acce, int weapon_level, int helmet_level, int mask_level, int shield_level, int armor_level, int acce_level) 
	{
		this.CharacterName.GetComponent<TextMesh> ().text = name;
		
		this.CharacterCountry.GetComponent<TextMesh> ().text = Const.CountryName [country];
		
		this.CharacterLevel.GetComponent<TextMesh> ().text = "" + level;

		this.CharacterExp.GetComponent<TextMesh> ().text = "" + exp;
		
		// From level 99 upward the next-level field shows "-" without querying LevelMaster; at
		// level 98 it shows GetNextExp(98).
		if (level >= 99)
		{
			this.CharacterExpNext.GetComponent<TextMesh> ().text = "-";
		}
		else
		{
			this.CharacterExpNext.GetComponent<TextMesh> ().text = "" + LevelMaster.GetNextExp(level);
		}

		this.CharacterHp.GetComponent<TextMesh> ().text = "" + hp;
		
		this.CharacterWin.GetComponent<TextMesh>().text = "" + win;
		
		this.CharacterLose.GetComponent<TextMesh>().text = "" + lose;
		
		this.CharacterWpMax.GetComponent<TextMesh> ().text = "" + wp;
		
		// 戦績は非表示に設定する
		this.CharacterWinLose.SetActive(false);
		
		this.CharacterLine.SetActive(false);
		
		this.CharacterWin.SetActive(false);
		
		this.CharacterLose.SetActive(false);

		// 物理攻撃
		int status = (int)(
			CardMaster.GetCardPhysicalAttack (weapon, weapon_level) + 
			CardMaster.GetCardPhysicalAttack (helmet, helmet_level) + 
			CardMaster.GetCardPhysicalAttack (mask, mask_level) +
			CardMaster.GetCardPhysicalAttack (shield, shield_level) + 
			CardMaster.GetCardPhysicalAttack (armor, armor_level) +
			CardMaster.GetCardPhysicalAttack (acce, acce_level));
		// A negative total is shown as zero; for example, a weapon giving 12 and armor giving -15
		// sum to -3, which is displayed as 0.
		if (status < 0)
		{
			status = 0;
		}
		this.CharacterPhyAtk.GetComponent<TextMesh>().text = "" + status;
		
		// 魔法攻撃
		status = (int)(
			CardMaster.GetCardMagicalAttack (weapon, weapon_level) + 
			CardMaster.GetCardMagicalAttack (helmet, helmet_level) + 
			CardMaster.GetCardMagicalAttack (mask, mask_level) +
			CardMaster.GetCardMagicalAttack (shield, shield_level) + 
			CardMaster.GetCardMagicalAttack (armor, armor_level) +
			CardMaster.GetCardMagicalAttack (acce, acce_level));
		if (status < 0)
		{
			status = 0;
		}
		this.CharacterMagAtk.GetComponent<TextMesh>().text = "" + status;
		
		// 物理防御
		status = (int)(
			CardMaster.GetCardPhysicalDeffence (weapon, weapon_level) + 
			CardMaster.GetCardPhysicalDeffence (helmet, helmet_level) + 
			CardMaster.GetCardPhysicalDeffence (mask, mask_level) +
			CardMaster.GetCardPhysicalDeffence (shield, shield_level) + 
			CardMaster.GetCardPhysicalDeffence (armor, armor_level) +
			CardMaster.GetCardPhysicalDeffence (acce, acce_level));
		if (status < 0)
		{
			status = 0;
		}
		this.CharacterPhyDef.GetComponent<TextMesh>().text = "" + status;
		
		// 魔法防御
		status = (int)(
			CardMaster.GetCardMagicalDeffence (weapon, weapon_level) + 
			CardMaster.GetCardMagicalDeffence (helmet, helmet_level) + 
			CardMaster.GetCardMagicalDeffence (mask, mask_level) +
			CardMaster.GetCardMagicalDeffence (shield, shield_level) + 
			CardMaster.GetCardMagicalDeffence (armor, armor_level) +
			CardMaster.GetCardMagicalDeffence (acce, acce_level));
		if (status < 0)
		{
			status = 0;
		}
		this.CharacterMagDef.GetComponent<TextMesh>().text = "" + status;
		
		// WP is summed from card ids alone, with no level and no zero clamp, unlike the four stats
		// above.
		this.CharacterWp.GetComponent<TextMesh> ().text = "" + (
			CardMaster.GetCardWp (weapon) + 
			CardMaster.GetCardWp (helmet) + 
			CardMaster.GetCardWp (mask) + 
			CardMaster.GetCardWp (shield) + 
			CardMaster.GetCardWp (armor) + 
			CardMaster.GetCardWp (acce)	);

		// Armor is passed before shield, which differs from this method's parameter order; Set
		// uses the same call order.
		CharaEquipController cec = this.CharacterObject.GetComponent<CharaEquipController>();
		cec.Set(gender, hair_type, hair_color, weapon, helmet, mask, armor, shield, acce);
	}
	
	// キャラクターの情報をセットする
	public void Set (long pid, int character_id) 
	{
		this.BlackOut.SetActive(true); 

		this.ButtonOn.SetActive(false);

		this.ButtonOff.SetActive(false);

		// 基本情報セット
		int country = Player.Country;
		
		int win = Player.Win;
		
		int lose = Player.Lose;
		
		string name = Player.Name [character_id];
		
		int level = Player.Level [character_id];
		
		int exp = Player.Exp [character_id];
		
		int hp = GetPlayerHp(character_id);
		
		int wp = Player.Wp [character_id];
		
		int gender = Player.Gender [character_id];
		
		int hair_type = Player.HairType [character_id];
		
		int hair_color = Player.HairColor [character_id];
		
		// 装備情報取得
		int weapon = Player.EquipData [character_id, 0];
		int helmet = Player.EquipData [character_id, 1];
		int mask = Player.EquipData [character_id, 2];
		int shield = Player.EquipData [character_id, 4];
		int armor = Player.EquipData [character_id, 3];
		int acce = Player.EquipData [character_id, 5];
		
		// 装備のレベルを取得
		int weaponLevel = Player.EquipLevel [character_id, 0];
		int helmetLevel = Player.EquipLevel [character_id, 1];
		int maskLevel   = Player.EquipLevel [character_id, 2];
		int shieldLevel = Player.EquipLevel [character_id, 4];
		int armorLevel  = Player.EquipLevel [character_id, 3];
		int acceLevel   = Player.EquipLevel [character_id, 5];
		
		this.CharacterName.GetComponent<TextMesh> ().text = name;
		
		this.CharacterCountry.GetComponent<TextMesh> ().text = Const.CountryName [country];
		
		this.CharacterLevel.GetComponent<TextMesh> ().text = "" + level;

		this.CharacterExp.GetComponent<TextMesh> ().text = "" + exp;
		
		if (level >= 99)
		{
			this.CharacterExpNext.GetComponent<TextMesh> ().text = "-";
		}
		else
		{
			this.CharacterExpNext.GetComponent<TextMesh> ().text = "" + LevelMaster.GetNextExp(level);
		}

		this.CharacterHp.GetComponent<TextMesh> ().text = "" + hp;
		
		this.CharacterWin.GetComponent<TextMesh>().text = "" + win;
		
		this.CharacterLose.GetComponent<TextMesh>().text = "" + lose;
		
		this.CharacterWpMax.GetComponent<TextMesh> ().text = "" + wp;
		
		// 戦績は非表示に設定する
		this.CharacterWinLose.SetActive(false);
		
		this.CharacterLine.SetActive(false);
		
		this.CharacterWin.SetActive(false);
		
		this.CharacterLose.SetActive(false);
		
		// 物理攻撃
		int status = (int)(
			CardMaster.GetCardPhysicalAttack(weapon, weaponLevel) + 
			CardMaster.GetCardPhysicalAttack(helmet, helmetLevel) + 
			CardMaster.GetCardPhysicalAttack(mask, maskLevel) +
			CardMaster.GetCardPhysicalAttack(shield, shieldLevel) + 
			CardMaster.GetCardPhysicalAttack(armor, armorLevel) +
			CardMaster.GetCardPhysicalAttack(acce, acceLevel));
		if (status < 0)
		{
			status = 0;
		}
		this.CharacterPhyAtk.GetComponent<TextMesh>().text = "" + status;
		
		// 魔法攻撃
		status = (int)(
			CardMaster.GetCardMagicalAttack(weapon, weaponLevel) + 
			CardMaster.GetCardMagicalAttack(helmet, helmetLevel) + 
			CardMaster.GetCardMagicalAttack(mask, maskLevel) +
			CardMaster.GetCardMagicalAttack(shield, shieldLevel) + 
			CardMaster.GetCardMagicalAttack(armor, armorLevel) +
			CardMaster.GetCardMagicalAttack(acce, acceLevel));
		if (status < 0)
		{
			status = 0;
		}
		this.CharacterMagAtk.GetComponent<TextMesh>().text = "" + status;
		
		// 物理防御
		status = (int)(
			CardMaster.GetCardPhysicalDeffence(weapon, weaponLevel) + 
			CardMaster.GetCardPhysicalDeffence(helmet, helmetLevel) + 
			CardMaster.GetCardPhysicalDeffence(mask, maskLevel) +
			CardMaster.GetCardPhysicalDeffence(shield, shieldLevel) + 
			CardMaster.GetCardPhysicalDeffence(armor, armorLevel) +
			CardMaster.GetCardPhysicalDeffence(acce, acceLevel));
		if (status < 0)
		{
			status = 0;
		}
		this.CharacterPhyDef.GetComponent<TextMesh>().text = "" + status;
		
		// 魔法防御
		status = (int)(
			CardMaster.GetCardMagicalDeffence(weapon, weaponLevel) + 
			CardMaster.GetCardMagicalDeffence(helmet, helmetLevel) + 
			CardMaster.GetCardMagicalDeffence(mask, maskLevel) +
			CardMaster.GetCardMagicalDeffence(shield, shieldLevel) + 
			CardMaster.GetCardMagicalDeffence(armor, armorLevel) +
			CardMaster.GetCardMagicalDeffence(acce, acceLevel));
		if (status < 0)
		{
			status = 0;
		}
		this.CharacterMagDef.GetComponent<TextMesh>().text = "" + status;
		
		// The model is activated before CharaEquipController.Set runs on it below.
		this.CharacterObject.SetActive(true);
		
		this.CharacterWp.GetComponent<TextMesh> ().text = "" + (
			CardMaster.GetCardWp (weapon) + 
			CardMaster.GetCardWp (helmet) + 
			CardMaster.GetCardWp (mask) + 
			CardMaster.GetCardWp (shield) + 
			CardMaster.GetCardWp (armor) + 
			CardMaster.GetCardWp (acce)	);
		
		this.CharacterObject.SetActive(true);
		
		CharaEquipController cec = this.CharacterObject.GetComponent<CharaEquipController>();
		cec.Set(gender, hair_type, hair_color, weapon, helmet, mask, armor, shield, acce);
	}

	void Update ()
	{
		
	}
	
	// ステータス画面を開く
	public void OpenStatus()
	{
		this.BlackOut.SetActive(true);
		
		this.CharacterObject.SetActive(true);
		
		gameObject.animation.Play("Window_zoom_in");
	}
	
	/// <summary>
	/// Coroutine form of opening: shows the backdrop, then waits on
	/// AssetBundleManager.WaitAndActive with the same zoom-in clip name.
	/// </summary>
	private IEnumerator _OpenStatus()
	{
		this.BlackOut.SetActive(true);
		yield return StartCoroutine(AssetBundleManager.WaitAndActive(this.gameObject, "Window_zoom_in"));
	}
	
	// ステータス画面を閉じる
	public void CloseStatus()
	{
		this.CharacterObject.SetActive(false);
		
		CloseController cc = gameObject.GetComponent<CloseController>();
		cc.Close("Window_zoom_out");
		
		this.BlackOut.SetActive(false);
	}
	
	// 装備品のスキルによる増加率を反映したHPを算出する
	public int GetPlayerHp(int character_id)
	{
		float hp = Player.HitPoint[character_id];
		
		Debug.Log ("/* ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ */");
		
		Debug.Log ("【total】 HP:" + hp);

		
		// 装備のスキル情報を取得する
		int[,] skillids = CardMaster.GetEquipSkillId (character_id);
		int[,] skilllevels = CardMaster.GetEquipSkillLevel (character_id);
		// Bonuses are added rather than multiplied: each skill adds its value minus 1. Skills
		// valued 1.1 and 1.2 give a rate of 1.3, so base 200 becomes 260.
		float sum = 1.0f;
		
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				// A skill counts only when the slot's EquipLevel (slot i, same column layout as
				// EquipData) is at least the level stored for that skill in skilllevels.
				if (SkillMaster.GetCategory (skillids [i, j]) == 15 && 
				    Player.EquipLevel [character_id, i] >= skilllevels [i, j])
				{
					sum += SkillMaster.GetValue (skillids [i, j]) - 1.0f;
				}
			}
		}
		
		Debug.Log ("【total】 total:" + hp);
		
		Debug.Log ("【total】 rate:" + sum);
		
		hp *= sum;
		
		// The log rounds up with Ceil, but the return value truncates toward zero: 101 × 1.1 ≈
		// 111.1 logs 112 and returns 111.
		Debug.Log ("【total】 total:" + Mathf.Ceil(hp));
		
		Debug.Log ("/* ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ */");
		
		return (int)hp;
	}
}
