/*
 * Runs the character-creation screen for the slot given by Player.CharacterNum. Start resets that
 * slot's gender and hair, picks a random sample name, shows the country's flag pair and fades the
 * screen in. Update then refreshes the labels and sends each mouse-up raycast hit to a handler.
 * Appearance edits write straight into the Player arrays and are mirrored on the preview model
 * through Equip. Confirming stores the name and runs Making, which grants the starting stats and
 * card once, uploads all data and, on success, saves and moves to the finish movie. One shared
 * window serves the notice, no-name, confirm and network-error messages, and while it is open only
 * its own buttons respond.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MakingCharacter : SceneBase
{
    /// <summary>
    /// Three left/right flag pairs, one per country branch in Start; exactly one pair is left
    /// active.
    /// </summary>
    public GameObject NationFlagL1;
    public GameObject NationFlagR1;
    public GameObject NationFlagL2;
    public GameObject NationFlagR2;
    public GameObject NationFlagL3;
    public GameObject NationFlagR3;
    //オブジェクト
    public GameObject PC;                  //キャラクター
    public GameObject ButtonNext;          //Nextボタン
    public GameObject ButtonBackTop;       //Tipbarに戻るボタン       
	public GameObject ButtonBack;          //戻るボタン
    /***追加分***/
    public GameObject GenderButtonLeft;    //左ボタン
    public GameObject GenderButtonRight;   //右ボタン
    public GameObject HairTypeButtonLeft;  //左ボタン
    public GameObject HairTypeButtonRight; //右ボタン
    public GameObject HairColorButtonLeft;    //左ボタン
    public GameObject HairColorButtonRight;   //右ボタン
    public GameObject GenderMark1;         //性別Mark男 
    public GameObject GenderMark2;         //性別Mark女
    public GameObject HairTypeNum;         //テキスト1
    public GameObject HairColorNum;        //テキスト2
    /// <summary>
    /// Collider that opens the on-screen keyboard when tapped; EditNameText shows the typed name
    /// or, when that is empty, the sample name.
    /// </summary>
    public GameObject EditNameFrame;
    public GameObject EditNameText;        //名前入力画面表示
    //ウィンドウ
	public GameObject WindowTop;           //ウィンドウ
    public GameObject WindowFrame;         //フレーム
	public GameObject WindowBtnMsg;        //メッセージボックス
	public GameObject WindowText;          //メッセージテキスト
	public GameObject WindowButtonCancel;  //左ボタン
	public GameObject WindowButtonTop;     //右ボタン
	public GameObject WindowButtonFrame;   //ボタンフレーム
    public GameObject WindowButtonDecide;  //決定マーク
    public GameObject WindowBlackOut;      //暗幕
    public GameObject WindowWhiteOut;      //暗幕
    //キャラクター
	int CharaIndex;
    /// <summary>
    /// Preview model's controller; every appearance change reaches it through Equip, which reads
    /// the Player arrays at CharaIndex.
    /// </summary>
    CharaEquipController charaEquipController;
    /// <summary>
    /// Kept after the keyboard closes, so once done is set Update re-reads its text every frame;
    /// opening it again replaces it.
    /// </summary>
    private TouchScreenKeyboard keyboard;
    /// <summary>
    /// The player's trimmed input, at most 12 characters; empty means the sample name is used both
    /// on screen and when the name is stored.
    /// </summary>
    private string InputName = string.Empty;
    /// <summary>
    /// Random name from the list that matches the current gender, drawn again on each gender
    /// change.
    /// </summary>
    private string SampleName = string.Empty;

    /// <summary>
    /// True until Making has granted the level-1 stats and starter card; Making clears it so a
    /// retry after a failed upload does not grant them twice, and the back button sets it again
    /// after undoing the counters.
    /// </summary>
    private bool  is1stMaking = true;
    /// <summary>
    /// Set while Making's upload is pending and blocks the confirm button so a second upload cannot
    /// start; only the failure paths clear it.
    /// </summary>
    private bool    isUploading;
    private static readonly string[] SAMPLE_NAME_MALE = { "アル", "イーサン", "ウィリアム", "エリック", "ギャスパー", "グレッグ", "ケビン",
                            "ザック", "ジェイク", "ジェラルド", "ジュード", "ショーン", "スティービー", "デニス", "トビー", "ハビエル",
                            "ヒース", "ブランドン", "ブルース", "ホアキン", "マット", "ラッセル", "ルーカス", "ローガン", "ロドリゴ",
                            "ロビン", "メロヴィクス", "アウディ", "デオテリア", "クロドシンダ", "ベルトアラ", "ウルデトラダ", "クンシナ",
                            "シギベルトゥス", "クラムヌス", "カルダ", "キルペリクス", "インゴベルガ", "ヴェネランダ", "ベルタ", "クロドメリス",
                            "クロデベルカ", "ファイレウバ", "テウディラ", "サムソン", "サケルドス", "ニケテゥス", "テトリクス", "ペトルス",
                            "シルヴェステル", "ユスティヌス", "ニケティウス", "カリュウ", "ハンス", "ザンビア", "ニース", "グーリッジ",
                            "カルロス", "アイン", "イシュティ", "ウーゴ", "エース", "オーランド", "カント", "ギルヴィ", "クリーヴランド",
                            "ケント", "コルヴィ", "サザーランド", "ジーク", "スラッシュ", "ゼッド", "ソルト", "タッキナルディ", "チェコ",
                            "テリー", "トルーマン", "ナスティ", "ニースケンス", "ネッティ", "ノーランド", "ハマン", "ヒルヴィ", "フンボルト",
                            "ベルトラン", "マクレガー", "マグリフ", "ミッドランド", "メリーウェザー", "モリス", "ヤンガー", "ラジーム",
                            "リュック", "ルディ", "レモ", "ロンバルディ", "ウィリー", "ウェズリー", "カルヴィン", "クロード"
    };
    /// <summary>
    /// Female counterpart, used while the gender is Female.
    /// </summary>
    private static readonly string[] SAMPLE_NAME_FEMALE = { "メロヴィナ", "ハンナ", "クローディア", "アンナ", "テウドリーナ", "イリス",
                            "メリーナ", "テオメリア", "ベルティア", "アレーナ", "クンシーナ", "マーガレット", "ヴェネツィア", "メリィ",
                            "ネリィ", "フローリア", "アルメイア", "アニー", "ウリア", "エッシェン", "クーニャ", "コロナ", "シルヴィア",
                            "スーラ", "セリィ", "セリカ", "アンセリカ", "ソニア", "ダリア", "チェリィ", "ニコル", "ヘザー", "クリスティ",
                            "ベッキー", "ケリー", "レイチェル", "エイミー", "ミーガン", "ローレン", "ルル", "ミシェル", "シャノン",
                            "ティシャ", "イェーナ", "スー", "キャンディ", "ジェーン", "ダイアナ", "ダイアン", "ティナ", "メイヤ",
                            "カーラ", "ケイティ", "アシュリー", "アンディ", "メロディ", "カーリー", "キャシー", "アニータ", "リンゼイ",
                            "ステファニー", "ローラ", "コリーン", "ファラ", "カレン", "ジル", "ジョディ", "ジェシカ", "リアン", "ダニエラ",
                            "アレッシア", "サラ","ヴィヴィアン", "エリザベッタ", "ベス", "エリー", "エリーゼ", "イライザ", "ラウラ",
                            "ネネ", "マルタ", "ジュリア", "カロリーナ", "サンディ", "ヴァレリア", "リタ", "サンドラ", "ペトラ", "イェシカ",
                            "カリン", "カノン", "セリーナ", "ミランダ", "ベラ", "シャルロッテ", "ルイーゼ", "テレーゼ", "リサ", "ニーナ",
                            "アイラ", "アマンダ", "イザベル"
    };
    private int SampleNameIdx = 0;
    //===================================================================================================
    //awake
    protected override void Awake( )
    {
        base.Awake();
    }


	// Use this for initialization
	IEnumerator Start()
    {
        // The screen starts fully whited out; it is faded and hidden only after asset bundles
        // finish loading below.
        WindowWhiteOut.SetActive(true);

        // The tutorial progress log is started as its own coroutine with no callback, so Start
        // does not wait for it.
        if (!Player.IsTutorialEnd(false))
        {
            APIConnecter api_conn = APIConnecter.Create(Const.HOUND_API_TUTORIAL_LOG);
            api_conn.AddField("pid", Player.Pid);
            api_conn.AddField("tutorial_no", (int)Tutorial.Status);
            StartCoroutine(api_conn.connect(null));
        }

        

        //0キャラクター
        CharaIndex = Player.CharacterNum;
        // The new character takes the slot equal to the current count, so with no characters yet
        // slot 0 is edited; Making later raises CharacterNum by one.
        Debug.Log("CHARACTER INDEX:" + CharaIndex);

        // Every visit starts from male, hair type 0 and colour 0, overwriting any earlier choices
        // for this slot.
        Player.Gender[CharaIndex] = (int)Const.Gender.Male;
        Player.HairType[CharaIndex] = 0;
        Player.HairColor[CharaIndex] = 0;

        // Random.Range with ints excludes the upper bound, so 0-999 is drawn and reduced modulo
        // the list length; with 100 names, for example, a roll of 250 picks index 50.
        SampleNameIdx = Random.Range(0, 1000);
        SampleNameIdx %= SAMPLE_NAME_MALE.Length;
        SampleName = SAMPLE_NAME_MALE[SampleNameIdx];
        EditNameText.GetComponent<TextMesh>().text = SampleName;

        // The return-to-top button is offered only when the first character (slot 0) is being
        // made.
        if (CharaIndex > 0)
        {
            ButtonBackTop.SetActive(false);
        }

        charaEquipController = PC.GetComponent<CharaEquipController>();
        // Male, hair 0/0, and -1 for all six equipment slots, so the preview wears nothing.
        charaEquipController.Set(
            (int)Const.Gender.Male, 0, 0,
            -1, -1, -1,-1,-1,-1
        );
        // 国旗アイコンを表示する
        if (Player.Country == Const.COUNTRY_VAL)
        {
            this.NationFlagL1.SetActive(true);
            this.NationFlagR1.SetActive(true);
            this.NationFlagL2.SetActive(false);
            this.NationFlagR2.SetActive(false);
            this.NationFlagL3.SetActive(false);
            this.NationFlagR3.SetActive(false);
        }
        else if (Player.Country == Const.COUNTRY_VAS)
        {
            this.NationFlagL1.SetActive(false);
            this.NationFlagR1.SetActive(false);
            this.NationFlagL2.SetActive(true);
            this.NationFlagR2.SetActive(true);
            this.NationFlagL3.SetActive(false);
            this.NationFlagR3.SetActive(false);
        }
        else
        {
            // Any country value other than the two checked above shows the third flag pair.
            this.NationFlagL1.SetActive(false);
            this.NationFlagR1.SetActive(false);
            this.NationFlagL2.SetActive(false);
            this.NationFlagR2.SetActive(false);
            this.NationFlagL3.SetActive(true);
            this.NationFlagR3.SetActive(true);
        }

        yield return StartCoroutine(AssetBundleManager.WaitRoutine());

        // The fade plays for 0.5 s before the white-out object is deactivated.
        WindowWhiteOut.animation.Play("Default_fadeout");
        SceneBase.Loading1.SetActive(false);
        SceneBase.Loading2.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        WindowWhiteOut.SetActive(false);

        Debug.Log("PlayerMaikingChar:"+ Player.makingCharcter);

        // A nonzero flag set elsewhere shows the new-character notice once and is then cleared.
        if (Player.makingCharcter != 0)
        {
            this.OpenWindowNewChara();
            Player.makingCharcter = 0;
        }


        yield break;
    }

	// Update is called once per frame
	void Update()
    {
        // Marks and hair numbers are redrawn every frame from the Player arrays, so the click
        // handlers only need to change those arrays.
        if (Player.Gender[CharaIndex] == (int)Const.Gender.Male)
        {
             GenderMark1.SetActive(true);
             GenderMark2.SetActive(false);
        }
        else
        {
            GenderMark1.SetActive(false);
            GenderMark2.SetActive(true);
        }

        // Stored indices are 0-based and shown 1-based, so HairType 0 displays as 1.
        HairTypeNum.GetComponent<TextMesh>().text = "" + (Player.HairType[CharaIndex] + 1);
        HairColorNum.GetComponent<TextMesh>().text = "" + (Player.HairColor[CharaIndex] + 1);

        if(keyboard != null)
        {
            // The text is trimmed, cut to 12 characters and trimmed again because the cut can end
            // on a space: "Hello World Again" is cut to "Hello World " and stored as "Hello
            // World".
            if(keyboard.done)
            {
                this.InputName = keyboard.text.Trim();
                if (this.InputName.Length > 12)
                {
                    this.InputName = this.InputName.Substring(0, 12).Trim();
                }
                // An empty result leaves InputName empty, so the sample name is shown and later
                // stored instead.
                if(this.InputName.Length > 0)
                {
                    EditNameText.GetComponent<TextMesh>().text = this.InputName;
                }
                else
                {
                    EditNameText.GetComponent<TextMesh>().text = SampleName;
                }
            }
        }

        // Clicks are handled on mouse-up by raycasting from the main camera and comparing the hit
        // object with the button fields.
        if (Input.GetMouseButtonUp(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit))
            {
                GameObject go = hit.collider.gameObject;

                // The two window buttons are tested before the WindowTop.activeSelf check so they
                // work while the window is open; every other control is ignored until it closes.
                if ( go == WindowButtonCancel )
                {
					SePlay.Play((int)SE_LIST.CANCEL);
					CloseWindow();
                }
                else if ( go == WindowButtonTop && !isUploading )
                {
                    // isUploading stops a second tap from starting Making again; a typed name
                    // takes priority over the sample name.
                    SePlay.Play((int)SE_LIST.DECIDE);
                    if (InputName.Length > 0)
                    {
                        Player.Name[CharaIndex] = InputName;
                    }
                    else
                    {
                        Player.Name[CharaIndex] = SampleName;
                    }
                    StartCoroutine(Making());
                }
                else if (WindowTop.activeSelf)
                {
                    return;
                }
                else if (go == EditNameFrame)
                {
                    SePlay.Play((int)SE_LIST.CURSOR);
                    // Opens the ASCII keyboard filled with the current input; the result is picked
                    // up by the keyboard.done check above.
                    keyboard = TouchScreenKeyboard.Open(this.InputName, TouchScreenKeyboardType.ASCIICapable);
                }
                else if ( go == ButtonNext )
                {
                    // The no-name notice appears only when both the input and the sample name are
                    // empty; otherwise the confirmation window opens.
                    if( InputName.Length <= 0 && SampleName.Length <= 0)
                    {
                        SePlay.Play((int)SE_LIST.BACK);
                        OpenWindowNoName();
                    }
                    else
                    {
                        SePlay.Play((int)SE_LIST.BACK);
                        OpenWindowDecide();
                    }


                }
                else if (go == ButtonBack)
                {
                    SePlay.Play((int)SE_LIST.CANCEL);
                    // If Making's grant block already ran (for example before a failed upload),
                    // this takes back its 5 card slots, one card and one character, so leaving and
                    // returning does not keep them.
                    if (!this.is1stMaking)
                    {
                        Player.CardMaxNum -= 5;
                        Player.CardNowNum--;
                        Player.CharacterNum--;
                        this.is1stMaking = true;
                    }
                    SceneChange("01_11_MakingMovieCountry");
                }
                else if (go == GenderButtonLeft)
                {
                    SePlay.Play((int)SE_LIST.CURSOR);
                    // Gender wraps between the two values: left below Male gives Female, and right
                    // above Female gives Male.
                    Player.Gender[CharaIndex]-- ;
                    if (Player.Gender[CharaIndex] < (int)Const.Gender.Male)
                    {
                        Player.Gender[CharaIndex] = (int)Const.Gender.Female;

                    }
                    // The preview is redrawn, then a new sample name is drawn from the matching
                    // list; the label changes only if nothing has been typed.
                    this.Equip( );
                    if (Player.Gender[CharaIndex] == (int)Const.Gender.Male)
                    {
                        SampleNameIdx = Random.Range(0, 1000) % SAMPLE_NAME_MALE.Length;
                        SampleName = SAMPLE_NAME_MALE[SampleNameIdx];
                        if( InputName.Length <= 0 )
                        {
                            EditNameText.GetComponent<TextMesh>().text = SampleName;
                        }
                    }
                    else
                    {
                        SampleNameIdx = Random.Range(0, 1000) % SAMPLE_NAME_FEMALE.Length;
                        SampleName = SAMPLE_NAME_FEMALE[SampleNameIdx];
                        if (InputName.Length <= 0)
                        {
                            EditNameText.GetComponent<TextMesh>().text = SampleName;
                        }
                    }
                }
                else if (go == GenderButtonRight)
                {
                    SePlay.Play((int)SE_LIST.CURSOR);
                    Player.Gender[CharaIndex] ++;

                    if (Player.Gender[CharaIndex] > (int)Const.Gender.Female)
                    {
                        Player.Gender[CharaIndex] = (int)Const.Gender.Male;
                    }
                    this.Equip();

                    if (Player.Gender[CharaIndex] == (int)Const.Gender.Male)
                    {
                        SampleNameIdx = Random.Range(0, 1000) % SAMPLE_NAME_MALE.Length;
                        SampleName = SAMPLE_NAME_MALE[SampleNameIdx];
                        if (InputName.Length <= 0)
                        {
                            EditNameText.GetComponent<TextMesh>().text = SampleName;
                        }
                    }
                    else
                    {
                        SampleNameIdx = Random.Range(0, 1000) % SAMPLE_NAME_FEMALE.Length;
                        SampleName = SAMPLE_NAME_FEMALE[SampleNameIdx];
                        if (InputName.Length <= 0)
                        {
                            EditNameText.GetComponent<TextMesh>().text = SampleName;
                        }
                    }
                }
                else if (go == HairTypeButtonLeft)
                {
                    SePlay.Play((int)SE_LIST.CURSOR);
                    Player.HairType[CharaIndex]--;

                    // Hair type cycles over 0..Max-1: left at Type01_Short wraps to Max-1, and
                    // right at Max-1 wraps back to Type01_Short.
                    if (Player.HairType[CharaIndex] < (int)Const.HairType.Type01_Short)
                    {
                        Player.HairType[CharaIndex] = (int)Const.HairType.Max - 1;

                    }
                    this.Equip();
                }
                else if (go == HairTypeButtonRight)
                {
                    SePlay.Play((int)SE_LIST.CURSOR);
                    Player.HairType[CharaIndex]++;

                    if (Player.HairType[CharaIndex] >= (int)Const.HairType.Max)
                    {
                        Player.HairType[CharaIndex] = (int)Const.HairType.Type01_Short;
                    }
                    this.Equip();
                }
                else if (go == HairColorButtonLeft)
                {
                    SePlay.Play((int)SE_LIST.CURSOR);
                    Player.HairColor[CharaIndex]--;

                    // Hair colour uses the same wrap over Color01..Max-1.
                    if (Player.HairColor[CharaIndex] < (int)Const.HairColor.Color01)
                    {
                        Player.HairColor[CharaIndex] = (int)Const.HairColor.Max-1;

                    }
                    this.Equip();
                }
                else if (go == HairColorButtonRight)
                {
                    SePlay.Play((int)SE_LIST.CURSOR);
                    Player.HairColor[CharaIndex]++;

                    if (Player.HairColor[CharaIndex] >= (int)Const.HairColor.Max)
                    {
                        Player.HairColor[CharaIndex] = (int)Const.HairColor.Color01;
                    }
                    this.Equip();
                }
            }

        }
    }

    /// <summary>
    /// Notice window with only the text and the cancel button; cancel closes it through
    /// CloseWindow.
    /// </summary>
    void OpenWindowNewChara()
    {
		WindowTop.SetActive( true );
		WindowTop.animation.Play("Window_zoom_in");

		WindowFrame.SetActive( true );
        WindowBtnMsg.SetActive( false );
		WindowText.SetActive( true );
        WindowText.GetComponent<TextMesh>().text = "新しいキャラクターが\n作成できるようになりました";

		WindowButtonCancel.SetActive( true );
        WindowButtonTop.SetActive( false );
		WindowButtonFrame.SetActive( false );
        WindowButtonDecide.SetActive( false );

		WindowBlackOut.SetActive( true );
    }

    /// <summary>
    /// Same layout as the notice window, asking the player to choose a name.
    /// </summary>
    void OpenWindowNoName()
    {
		WindowTop.SetActive( true );
		WindowTop.animation.Play("Window_zoom_in");

		WindowFrame.SetActive( true );
        WindowBtnMsg.SetActive( false );
		WindowText.SetActive( true );

        WindowText.GetComponent<TextMesh>().text = "名前を決めてください";

		WindowButtonCancel.SetActive( true );
        WindowButtonTop.SetActive( false );
		WindowButtonFrame.SetActive( false );
        WindowButtonDecide.SetActive( false );

		WindowBlackOut.SetActive( true );
    }

	/// <summary>
	/// Confirmation window that adds the confirm button, its frame and the decide mark beside
	/// cancel, and warns that the settings cannot be changed later; the confirm click in Update
	/// starts Making.
	/// </summary>
	void OpenWindowDecide()
	{
		WindowTop.SetActive( true );
		WindowTop.animation.Play("Window_zoom_in");

		WindowFrame.SetActive( true );
        WindowBtnMsg.SetActive( false );
		WindowText.SetActive( true );

        WindowText.GetComponent<TextMesh>().text = "これでよろしいですか？\n\n※名前、その他の設定は、\nあとで変更できません";

		WindowButtonCancel.SetActive( true );
        WindowButtonTop.SetActive( true );
		WindowButtonFrame.SetActive( true );
        WindowButtonDecide.SetActive( true );

		WindowBlackOut.SetActive( true );
	}

    /// <summary>
    /// Called by every window's cancel button, the network-error dialog included; the window's
    /// CloseController plays the zoom-out.
    /// </summary>
    void CloseWindow()
    {
		CloseController close_controller = WindowTop.GetComponent<CloseController>();
		close_controller.Close("Window_zoom_out");

        WindowBlackOut.SetActive( false );
    }

    IEnumerator Making()
    {
        // Blocks repeat confirms and covers the screen with the scene-change background and
        // loading indicators for 0.5 s before any data changes.
        this.isUploading = true;
        this.SceneChangeBg.SetActive(true);
        this.SceneChangeBg.animation.Play("Default_Fadein");
        SceneBase.Loading1.SetActive(true);
        SceneBase.Loading2.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        // The grant block runs once per visit to this screen; a retry after a failed upload skips
        // it and only uploads again.
        if (this.is1stMaking)
        {
            // The new character starts at level 1 with HP and WP from LevelMaster's level-1 values
            // and no experience.
            Player.Level[CharaIndex] = 1;
            Player.HitPoint[CharaIndex] = LevelMaster.GetHp(1);
            Player.Exp[CharaIndex] = 0;
            Player.Wp[CharaIndex] = LevelMaster.GetWp(1);

            // Adds five card slots and writes starter card CARD_01 at level 1 at index CardNowNum,
            // which equip slot 0 then points to; with CardNowNum 4, for example, the card goes to
            // index 4 and EquipCardIndex[slot, 0] becomes 4.
            Player.CardMaxNum += 5;
            Player.CardId[Player.CardNowNum] = (int)CardId.CARD_01;
            Player.CardLevel[Player.CardNowNum] = 1;
            Player.CardExp[Player.CardNowNum] = 0;
            Player.EquipCardIndex[CharaIndex, 0] = Player.CardNowNum;
            Player.EquipData[CharaIndex, 0] = (int)CardId.CARD_01;
            // Slots 1-5 are empty (-1) with level 0.
            Player.EquipData[CharaIndex, 1] = -1;
            Player.EquipData[CharaIndex, 2] = -1;
            Player.EquipData[CharaIndex, 3] = -1;
            Player.EquipData[CharaIndex, 4] = -1;
            Player.EquipData[CharaIndex, 5] = -1;
            Player.EquipLevel[CharaIndex, 0] = 1;
            Player.EquipLevel[CharaIndex, 1] = 0;
            Player.EquipLevel[CharaIndex, 2] = 0;
            Player.EquipLevel[CharaIndex, 3] = 0;
            Player.EquipLevel[CharaIndex, 4] = 0;
            Player.EquipLevel[CharaIndex, 5] = 0;
            //実際に装着
            CardMaster.Equip(CharaIndex, 0, Player.EquipData[CharaIndex, 0], Player.EquipLevel[CharaIndex, 0]);
            CardMaster.Equip(CharaIndex, 1, Player.EquipData[CharaIndex, 1], Player.EquipLevel[CharaIndex, 1]);
            CardMaster.Equip(CharaIndex, 2, Player.EquipData[CharaIndex, 2], Player.EquipLevel[CharaIndex, 2]);
            CardMaster.Equip(CharaIndex, 4, Player.EquipData[CharaIndex, 4], Player.EquipLevel[CharaIndex, 4]);
            CardMaster.Equip(CharaIndex, 3, Player.EquipData[CharaIndex, 3], Player.EquipLevel[CharaIndex, 3]);
            CardMaster.Equip(CharaIndex, 5, Player.EquipData[CharaIndex, 5], Player.EquipLevel[CharaIndex, 5]);

            // The counters move on only after the card is written at the old CardNowNum; the back
            // button reverses exactly these increments.
            Player.CardNowNum++;
            Player.CharacterNum++;
            this.is1stMaking = false;
        }
        // The upload runs as its own coroutine; OnUploaded decides whether to save and leave or to
        // show the error dialog.
        Player.SetupGameObject(false);
        StartCoroutine(Player._UploadAllData(false, this.OnUploaded));
    }

    /**
     * キャラクター作成が終わった最後のタイミング
     * @param is_success 通信の成否(通信の失敗ではビジネスロジックNGは含まない)
     * @param resp サーバーから返却されたJSONレスポンスをパースしたデータ
     */
    private void OnUploaded(bool is_success, Dictionary<string, object> resp)
    {
        // A failed connection re-enables the confirm button and shows the retry dialog; the
        // granted data stays in Player because is1stMaking is already false.
        if (!is_success)
        {
            this.isUploading = false;
            this.OpenNetworkErrorDialog();
            return;
        }
        
        // A server reply other than success is handled the same way as a failed connection.
        var reply_flag = (APIResponseReply)resp.GetInt("reply_flag");
        if (reply_flag != APIResponseReply.RESPONSE_REPLAY_SUCCESS)
        {
            this.isUploading = false;
            this.OpenNetworkErrorDialog();
            return;
        }
        
        // Only a fully successful upload saves locally and moves on to the finish movie.
        Player.SaveAll();
        DataMgr.Save(0, null);
        SceneChange("01_51_MakingMovieFinish");
    }

    void Equip()
    {
        // Passes this slot's current gender and hair with -1 for the six equipment slots, so the
        // preview always shows the character unequipped.
        charaEquipController.Set(
            Player.Gender[CharaIndex], Player.HairType[CharaIndex], Player.HairColor[CharaIndex],
            -1, -1, -1, -1, -1, -1
        );
    }

    /**
     * ネットワーク通信が失敗したダイアログを画面中央に表示する
     */
    void OpenNetworkErrorDialog()
    {
        // Hides the loading overlay that Making turned on and shows the shared window with only
        // the cancel button, whose click reaches CloseWindow through Update.
        SceneBase.Loading1.SetActive(false);
        SceneBase.Loading2.SetActive(false);
        SceneChangeBg.SetActive(false);
        WindowTop.SetActive(true);
        WindowTop.animation.Play("Window_zoom_in");

        WindowButtonCancel.SetActive(true);
        WindowBtnMsg.SetActive(false);
        WindowButtonDecide.SetActive(false);
        WindowButtonTop.SetActive(false);
        WindowText.GetComponent<TextMesh>().text = "通信に失敗しました\n電波の届く場所で\nリトライして下さい";
        this.BlackOut.SetActive(true);
    }

    void OpenMainteDialog()
    {
        // Shows the maintenance message with every window button hidden.
        SceneBase.Loading1.SetActive(false);
        SceneBase.Loading2.SetActive(false);
        SceneChangeBg.SetActive(false);
        WindowTop.SetActive(true);
        WindowTop.animation.Play("Window_zoom_in");

        WindowButtonCancel.SetActive(false);
        WindowBtnMsg.SetActive(false);
        WindowButtonDecide.SetActive(false);
        WindowButtonTop.SetActive(false);
        WindowText.GetComponent<TextMesh>().text = "ただいまメンテナンス中です";
        this.BlackOut.SetActive(true);

    }
    /**
	 * ネットワーク通信ダイアログを消す
	 */
    IEnumerator CloseNetworkErrorDialog()
    {
        // The zoom-out gets 0.3 s to play before the window is deactivated.
        WindowTop.animation.Play("Window_zoom_out");
        this.BlackOut.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        WindowTop.SetActive(false);
    }
    
    private void SceneChange(string scene_name)
    {
        // The arena menu entry is flagged as new whenever the player has three characters at the
        // moment of leaving; the back path runs this check as well.
        if (Player.CharacterNum == 3)
        {
            MainMenuController.UpdateNewMark(MainMenuNewMark.ARENA, true, false);
        }
        this.PerformSceneChange(scene_name, false, false);
    }


}
