using UnityEngine;

// サウンド用コンポーネント
public class SoundSe : MonoBehaviour
{
	/// <summary>
	/// Each constant is an index into SoundLoaded and SoundSource, so values must stay contiguous
	/// from 0 and below SE_NUM; the JGL_ entries are played through the same arrays as the SE_
	/// ones.
	/// </summary>
	public const int JGL_BTL_WIN			 = 0; //バトルスコア勝利
	public const int JGL_BTL_LOSE			 = 1; //ゲームオーバー
	public const int JGL_QUEST_CLEAR		 = 2; //クエストクリア
	public const int JGL_TITLE				 = 3; //タイトルBgm
	public const int SE_CMN_DECISION		 = 4; //決定1
	public const int SE_CMN_CANCEL			 = 5; //キャンセル-確認
	public const int SE_CMN_EXCHANGE1		 = 6; //交換1
	public const int SE_CMN_EXCHANGE2		 = 7; //交換2
	public const int SE_CMN_WINDOW1			 = 8; //ウィンドウ表示1
	public const int SE_CMN_WINDOW2			 = 9; //ウィンドウ表示2
	public const int SE_CMN_QUEST1			 = 10; //クエスト開始ボタン	
	public const int SE_CMN_QUEST2			 = 11; //クエスト開始
	public const int SE_CMN_ITEM			 =	12;	//アイテムゲット
	public const int SE_CMN_SYNTHESIS1		 = 13; //合成1
	public const int SE_CMN_SYNTHESIS2		 =	14;	//合成2
	public const int SE_CMN_LEVELUP			 =	15;	//レベルアップ
	public const int SE_CMN_RANKUP			 =	16;	//ランクアップ
	public const int SE_CMN_CARD1			 =	17;	//カードめくり1
	public const int SE_CMN_CARD2			 =	18;	//カードめくり2
	public const int SE_CMN_CARD3			 =	19;	//カードめくり3
	public const int SE_CMN_CHANGE			 =	20;	//画面遷移時のSE
	public const int SE_CMN_GACHA_NOTICE1	 = 21; //ガチャ告知1(星２)
	public const int SE_CMN_GACHA_NOTICE2	 = 22; //ガチャ告知2(星２～３)
	public const int SE_CMN_GACHA_NOTICE3	 = 23; //ガチャ告知3(星４～５)
	public const int SE_CMN_TALK			 = 24; //クエスト会話
	public const int SE_CMN_QUEST100		 = 25; //クエストバトル開始100(動く？)
	public const int SE_BTL_CUT1_S			 =	26;	//共通斬撃S
	public const int SE_BTL_CUT1_M			 = 27;	//共通斬撃M
	public const int SE_BTL_CUT1_L			 = 28;	//共通斬撃L
	public const int SE_BTL_CUT2_S			 = 29;  //共通斬撃S
	public const int SE_BTL_CUT2_M			 = 30;  //共通斬撃M
	public const int SE_BTL_CUT2_L			 = 31;	//共通斬撃L
	public const int SE_BTL_PUNCH_S			 = 32;	//共通打撃s
	public const int SE_BTL_PUNCH_M			 = 33;	//共通打撃m
	public const int SE_BTL_PUNCH_L			 = 34;	//共通打撃l
	public const int SE_BTL_HIT_FIRE_S		 = 35;	//攻撃炎属性　S
	public const int SE_BTL_HIT_FIRE_M		 = 36;	//攻撃炎属性　M
	public const int SE_BTL_HIT_FIRE_L		 = 37;	//攻撃炎属性　L
	public const int SE_BTL_HIT_WATER_S		 = 38;	//攻撃水属性　S
	public const int SE_BTL_HIT_WATER_M		 = 39;	//攻撃水属性　M
	public const int SE_BTL_HIT_WATER_L2	 = 40;	//攻撃水属性　L2
	public const int SE_BTL_HIT_WATER_L		 = 41;	//攻撃水属性　L
	public const int SE_BTL_HIT_WIND_S		 = 42;	//攻撃風属性　S
	public const int SE_BTL_HIT_WIND_M		 = 43;	//攻撃風属性　M
	public const int SE_BTL_HIT_WIND_L 	     = 44;	//攻撃風属性　L
	public const int SE_BTL_HIT_EARTH_S		 = 45;	//攻撃土属性　S
	public const int SE_BTL_HIT_EARTH_M		 = 46;	//攻撃土属性　M
	public const int SE_BTL_HIT_EARTH_L		 = 47;	//攻撃土属性　L
	public const int SE_BTL_HIT_LIGHT_S		 = 48;	//攻撃光属性　S
	public const int SE_BTL_HIT_LIGHT_M		 = 49;	//攻撃光属性　M
	public const int SE_BTL_HIT_LIGHT_L		 = 50;	//攻撃光属性　L
	public const int SE_BTL_HIT_DARK_S		 = 51;	//攻撃闇属性　S
	public const int SE_BTL_HIT_DARK_M		 = 52; 	//攻撃闇属性　M
	public const int SE_BTL_HIT_DARK_L		 = 53; 	//攻撃闇属性　L
	public const int SE_BTL_HIT_DARK_L2		 = 54; 	//攻撃闇属性　L2
	public const int SE_BTL_HIT_MAGIC		 = 55; 	//攻撃_オリジナル
	public const int SE_BTL_SKILL1			 = 56; 	//サポート_フィールド
	public const int SE_BTL_SKILL2			 = 57; 	//オーラ_フィールド
	public const int SE_BTL_MAGIC_S			 = 58; 	//魔法_チャージ
	public const int SE_BTL_MAGIC_L			 = 59; 	//魔法_発動
	public const int SE_BTL_BRESS			 = 60;	//ブレス
	public const int SE_BTL_GAS				 = 61;  //ガス
	public const int SE_BTL_BOSSCRY1		 = 62;  //ボス咆哮1
	public const int SE_BTL_BOSSCRY2		 = 63;  //ボス咆哮2
	public const int SE_BTL_BOSSCRY3		 = 64;  //ボス咆哮3
	public const int SE_BTL_BOSSDEAD		 = 65;  //ボス撃破
	public const int SE_BTL_DOWN			 = 66;  //戦闘不能
	public const int SE_BTL_WARP			 = 67;  //ワープ
	public const int SE_BTL_HPUP			 = 68;  //HP回復
	public const int SE_BTL_STA_GOOD		 = 69;  //よし
	public const int SE_BTL_STA_POISON		 = 70;  //毒付与
	public const int SE_BTL_STA_PARALYS		 = 71;  //麻痺付与
	public const int SE_BTL_STA_CONFUSE		 = 72;  //混乱付与
	public const int SE_BTL_STA_NOSKILL		 = 73;  //スキル発動不可付与
	public const int SE_BTL_STA_NOCRITICAL	 = 74;  //クリティカル出ない
	public const int SE_BTL_STA_ABORPTION	 = 75;  //エイド吸収付与
	public const int SE_BTL_STA_CANCEL		 = 76;  //ステータスキャンセル
	public const int SE_BTL_STA_SUMMON		 = 77;  //召喚
	public const int SE_BTL_HIT_EVEN		 = 78;  //属性有利
	public const int SE_BTL_HIT_DEFENSE		 = 79;  //属性不利
	public const int JGL_GACHA				 = 80;  //ガチャ
	/// <summary>
	/// Count of entries, used as the loop bound; both arrays are sized with a literal 81, so adding
	/// a sound means raising SE_NUM and both array sizes together.
	/// </summary>
	public const int SE_NUM					 = 81;  //数
	
	/// <summary>
	/// When true, Play returns without sound and clears PlayingIndex to -1.
	/// </summary>
	bool isMuting = false;
	
	// サウンドの読み込み状況
	bool[] SoundLoaded = new bool[81];

	// サウンド用素材
	AudioClip[] SoundSource = new AudioClip[81];

	/// <summary>
	/// -1 means nothing has been requested since the last muted call or since start.
	/// </summary>
	int PlayingIndex = -1;												// 再生中のIndex
	/// <summary>
	/// True plays through PlayOneShot so clips stack; false swaps the source clip, cutting off
	/// whatever was playing.
	/// </summary>
	bool isOverLaying = true;											// 音を重ねてならすか
	
	// Use this for initialization
	void Awake()
	{
		// The object survives scene loads so clips are loaded once per run, not per scene.
		DontDestroyOnLoad( gameObject );
		AllSoundLoad();
	}
	
	// サウンドだけはじめにロード
	void AllSoundLoad()
	{
		// Flags are reset before loading so isSoundLoaded reports false until every index below is
		// filled.
		for(int i=0; i<SE_NUM; i++)
		{
			SoundLoaded[i]	= false;
		}
		// Every index 0 to SE_NUM-1 must get a SoundLoad call here, or isSoundLoaded stays false
		// forever; the first ten use bare numbers that must match the constants above.
		SoundLoad( 0, "se/jgl_btl_win" );					//勝利
		SoundLoad( 1, "se/jgl_btl_lose" );					//ゲームオーバー
		SoundLoad( 2, "se/jgl_quest_clear" );				//クエストクリア
		SoundLoad( 3, "se/jgl_title" );						//タイトルBgm
		SoundLoad( 4, "se/se_cmn_decision" );				//決定1
		SoundLoad( 5,"se/se_cmn_cancel" );					//キャンセル-確認
		SoundLoad( 6,"se/se_cmn_exchange1" );				//交換1
		SoundLoad( 7,"se/se_cmn_exchange2" );				//交換2
		SoundLoad( 8,"se/se_cmn_window1" );					//ウィンドウ表示1
		SoundLoad( 9,"se/se_cmn_window2" );					//ウィンドウ表示2
		SoundLoad( SE_CMN_QUEST1,"se/se_cmn_quest1" );		//クエスト開始ボタン	
		SoundLoad( SE_CMN_QUEST2,"se/se_cmn_quest2" );		//クエスト開始
		SoundLoad( SE_CMN_ITEM,"se/se_cmn_item" );			//アイテムゲット
		SoundLoad( SE_CMN_SYNTHESIS1,"se/se_cmn_synthesis1" );//合成1
		SoundLoad( SE_CMN_SYNTHESIS2,"se/se_cmn_synthesis2" );//合成2
		SoundLoad( SE_CMN_LEVELUP,"se/se_cmn_levelup" );	//レベルアップ
		SoundLoad( SE_CMN_RANKUP,"se/se_cmn_rankup" );		//ランクアップ
		SoundLoad( SE_CMN_CARD1,"se/se_cmn_card1" );		//カードめくり1
		SoundLoad( SE_CMN_CARD2,"se/se_cmn_card2" );		//カードめくり2
		SoundLoad( SE_CMN_CARD3,"se/se_cmn_card3" );		//カードめくり3
		SoundLoad( SE_CMN_CHANGE,"se/se_cmn_change" );		//画面遷移
		SoundLoad( SE_CMN_GACHA_NOTICE1,"se/se_cmn_gacha_notice1" );//ガチャ告知1(星２)
		SoundLoad( SE_CMN_GACHA_NOTICE2,"se/se_cmn_gacha_notice2" );//ガチャ告知2(星２～３)
		SoundLoad( SE_CMN_GACHA_NOTICE3,"se/se_cmn_gacha_notice3" );//ガチャ告知3(星４～５)
		SoundLoad( SE_CMN_TALK,"se/se_cmn_talk" );			//会話
		SoundLoad( SE_CMN_QUEST100,"se/se_cmn_quest100" );	//クエストバトル開始100(動く？)
		SoundLoad( SE_BTL_CUT1_S,"se/se_btl_cut1_s" );		//共通斬撃S
		SoundLoad( SE_BTL_CUT1_M,"se/se_btl_cut1_m" );		//共通斬撃M
		SoundLoad( SE_BTL_CUT1_L,"se/se_btl_cut1_l" );		//共通斬撃L
		SoundLoad( SE_BTL_CUT2_S,"se/se_btl_cut2_s" );		//共通斬撃S
		SoundLoad( SE_BTL_CUT2_M,"se/se_btl_cut2_m" );		//共通斬撃M
		SoundLoad( SE_BTL_CUT2_L,"se/se_btl_cut2_l" );		//共通斬撃L
		SoundLoad( SE_BTL_PUNCH_S,"se/se_btl_punch_s" );	//共通打撃s
		SoundLoad( SE_BTL_PUNCH_M,"se/se_btl_punch_m" );	//共通打撃m
		SoundLoad( SE_BTL_PUNCH_L,"se/se_btl_punch_l" );	//共通打撃l
		SoundLoad( SE_BTL_HIT_FIRE_S,"se/se_btl_hit_fire_s" );		//攻撃炎属性　S
		SoundLoad( SE_BTL_HIT_FIRE_M,"se/se_btl_hit_fire_m" );		//攻撃炎属性　M
		SoundLoad( SE_BTL_HIT_FIRE_L,"se/se_btl_hit_fire_l" ) ;		//攻撃炎属性　L
		SoundLoad( SE_BTL_HIT_WATER_S,"se/se_btl_hit_water_s" );	//攻撃水属性　S
		SoundLoad( SE_BTL_HIT_WATER_M,"se/se_btl_hit_water_m" ) ;	//攻撃水属性　M
		SoundLoad( SE_BTL_HIT_WATER_L2,"se/se_btl_hit_water_l2" ) ;	//攻撃水属性　L2
		SoundLoad( SE_BTL_HIT_WATER_L,"se/se_btl_hit_water_l" ) ;	//攻撃水属性　L
		SoundLoad( SE_BTL_HIT_WIND_S,"se/se_btl_hit_wind_s" ) ;		//攻撃風属性　S
		SoundLoad( SE_BTL_HIT_WIND_M,"se/se_btl_hit_wind_m" ) ;		//攻撃風属性　M
		SoundLoad( SE_BTL_HIT_WIND_L,"se/se_btl_hit_wind_l" ) ;		//攻撃風属性　L
		SoundLoad( SE_BTL_HIT_EARTH_S,"se/se_btl_hit_earth_s" );	//攻撃土属性　S
		SoundLoad( SE_BTL_HIT_EARTH_M,"se/se_btl_hit_earth_m" );	//攻撃土属性　M
		SoundLoad( SE_BTL_HIT_EARTH_L,"se/se_btl_hit_earth_l" ) ;	//攻撃土属性　L
		SoundLoad( SE_BTL_HIT_LIGHT_S,"se/se_btl_hit_light_s" );	//攻撃光属性　S
		SoundLoad( SE_BTL_HIT_LIGHT_M,"se/se_btl_hit_light_m" ) ;	//攻撃光属性　M
		SoundLoad( SE_BTL_HIT_LIGHT_L,"se/se_btl_hit_light_l" ) ;	//攻撃光属性　L
		SoundLoad( SE_BTL_HIT_DARK_S,"se/se_btl_hit_dark_s" ) ;		//攻撃闇属性　S
		SoundLoad( SE_BTL_HIT_DARK_M,"se/se_btl_hit_dark_m" ) ; 	//攻撃闇属性　M
		SoundLoad( SE_BTL_HIT_DARK_L,"se/se_btl_hit_dark_l" ) ; 	//攻撃闇属性　L
		SoundLoad( SE_BTL_HIT_DARK_L2,"se/se_btl_hit_dark_l2" ) ; 	//攻撃闇属性　L2
		SoundLoad( SE_BTL_HIT_MAGIC,"se/se_btl_hit_magic" ) ; 		//攻撃_オリジナル
		SoundLoad( SE_BTL_SKILL1,"se/se_btl_skill1" ); 		//サポート_フィールド
		SoundLoad( SE_BTL_SKILL2,"se/se_btl_skill2" ) ; 	//オーラ_フィールド
		SoundLoad( SE_BTL_MAGIC_S,"se/se_btl_magic_s" ) ; 	//魔法_チャージ
		SoundLoad( 	SE_BTL_MAGIC_L	,"se/se_btl_magic_l"	);	//魔法_発動
		SoundLoad( 	SE_BTL_BRESS	,"se/se_btl_bress"		);	//ブレス
		SoundLoad( 	SE_BTL_GAS		,"se/se_btl_gas"		);	//ガス
		SoundLoad( 	SE_BTL_BOSSCRY1	,"se/se_btl_bosscry1"	);  //ボス咆哮1
		SoundLoad( 	SE_BTL_BOSSCRY2	,"se/se_btl_bosscry2"	);  //ボス咆哮2
		SoundLoad( 	SE_BTL_BOSSCRY3	,"se/se_btl_bosscry3"	);  //ボス咆哮3
		SoundLoad( 	SE_BTL_BOSSDEAD	,"se/se_btl_bossdead"	);  //ボス撃破
		SoundLoad( 	SE_BTL_DOWN		,"se/se_btl_down"		);  //戦闘不能
		SoundLoad( 	SE_BTL_WARP		,"se/se_btl_warp"		);  //ワープ
		SoundLoad( 	SE_BTL_HPUP		,"se/se_btl_hpup"		);  //HP回復
		SoundLoad( 	SE_BTL_STA_GOOD		,"se/se_btl_sta_good" 		);  //よし
		SoundLoad( 	SE_BTL_STA_POISON	,"se/se_btl_sta_poison"	    );  //毒付与
		SoundLoad( 	SE_BTL_STA_PARALYS	,"se/se_btl_sta_paralys"	);  //麻痺付与
		SoundLoad( 	SE_BTL_STA_CONFUSE	,"se/se_btl_sta_confuse"	);  //混乱付与
		SoundLoad( 	SE_BTL_STA_NOSKILL	,"se/se_btl_sta_noskill" 	);  //スキル発動不可付与
		SoundLoad( 	SE_BTL_STA_NOCRITICAL	,"se/se_btl_sta_nocritical"	);  //クリティカル出ない
		// The resource path does not follow the constant name pattern, so renaming the asset must
		// keep this exact string.
		SoundLoad( 	SE_BTL_STA_ABORPTION	,"se/se_btl_sta__aborption"	);  //エイド吸収付与
		SoundLoad( 	SE_BTL_STA_CANCEL		,"se/se_btl_sta_cancel"		);  //ステータスキャンセル
		// The path drops the "sta" segment that the constant name carries.
		SoundLoad( 	SE_BTL_STA_SUMMON		,"se/se_btl_summon"			);  //召喚
		SoundLoad( 	SE_BTL_HIT_EVEN			,"se/se_btl_hit_even"		);  //属性有利
		SoundLoad( 	SE_BTL_HIT_DEFENSE		,"se/se_btl_hit_defense"	);  //属性不利
		SoundLoad( 	JGL_GACHA			,"se/jgl_gacha"					);  //ガチャ
	}

	// サウンドのロード
	void SoundLoad( int index, string name )
	{
		 // Resources.Load returns null when no asset exists at the path, and the cast yields null
		 // for a non-AudioClip asset; the slot is still marked loaded, so a missing file shows up
		 // only at play time.
		 SoundSource[index] = Resources.Load( name ) as AudioClip;
		 SoundLoaded[index] = true;
	}

	// サウンドのロードが完了したかどうか
	public bool isSoundLoaded()
	{
		// Loading is synchronous in Awake, so after Awake this returns true unless SE_NUM exceeds
		// the calls made above.
		for(int i=0; i<SE_NUM; i++)
		{
			if( !SoundLoaded[i] )
			{
				return false;
			}
		}
		return true;
	}

	// サウンドを再生
	public void Play( int index )
	{
		if( isMuting )
		{
			// A muted call still records that nothing is playing, so isPlayingIndex never reports
			// a clip that was skipped.
			PlayingIndex = -1;
			return;
		}
		
		// Recorded before playback; it is the last index requested, not proof the clip is still
		// sounding.
		PlayingIndex = index;
		
		if( isOverLaying )
		{
			// Volume scale 1 leaves the AudioSource volume unchanged; Stop also ends clips started
			// this way.
			audio.PlayOneShot(SoundSource[index],1f);
		}
		else{
			// The index is not range-checked; a value outside 0 to SE_NUM-1 throws
			// IndexOutOfRangeException.
			audio.clip = SoundSource[index];
		
			audio.Play();
		}
	}

	// 音を重ねるか設定
	public void SetOverLaying( bool is_overlaying )
	{
		isOverLaying = is_overlaying;
	}

	// SE停止
	public void Stop()
	{
		// Stops every clip on this source, one-shots included, but leaves PlayingIndex as it was.
		audio.Stop();
	}
	
	// SEをミュート設定
	public void MuteOn()
	{
		Debug.Log("SE MUTE:ON");
		isMuting = true;
	}
	
	// SEをONに設定
	public void MuteOff()
	{
		Debug.Log("SE MUTE:OFF");
		isMuting = false;
	}

	// 再生中かどうか
	public bool isPlaying()
	{
		// Reflects the AudioSource as a whole, not whichever index was last passed to Play.
		return audio.isPlaying;
	}

	// 再生中の番号を返す
	public int isPlayingIndex()
	{
		return PlayingIndex;
	}
}
