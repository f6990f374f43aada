/*
 * Runs the opening tutorial page on the top screen: it steps through NPC messages on touches, then
 * guides the player into the main menu. OnEnable starts the scene-entry fade, which shows message
 * 0 when Status is 0. Each later touch in Update shows the next message and advances
 * Tutorial.Status, until an arrow points at the menu button. The menu button is live only at
 * NO_01_05, and opening the main menu at that status greys out every entry, points at the next
 * target and advances Status once more.
 */
using UnityEngine;
using System.Collections;

public class Tutorial_16 : SceneBase {
    public GameObject TopMenuButtonMenu;
    public GameObject TopMenuButtonMenuOff;
    public GameObject TopMenuButtonBack;

    public GameObject MainMenu;
    public GameObject MainMenuButtonCancel;
    public GameObject MainMenuButtonHome;
    public GameObject MainMenuButtonSynthesis;
    public GameObject MainMenuButtonShop;
    public GameObject MainMenuButtonArena;
    public GameObject MainMenuButtonFriend;
    public GameObject MainMenuButtonEquip;
    public GameObject MainMenuButtonOption;
    public GameObject MainMenuButtonHomeOff;
    public GameObject MainMenuButtonSynthesisOff;
    public GameObject MainMenuButtonShopOff;
    public GameObject MainMenuButtonArenaOff;
    public GameObject MainMenuButtonFriendOff;
    public GameObject MainMenuButtonEquipOff;
    public GameObject MainMenuButtonOptionOff;

    private Tutorial tutorialScript;
    private GameObject tutorialWindow;
    private Sound soundPlay;

    /// <summary>
    /// Debug builds only: shows the current Tutorial.Status at the top left.
    /// </summary>
    void OnGUI()
    {
        if (!Const.IsDebugBuild()) return;

        int i = 0;

        GUI.Button(new Rect(0, i++ * 40, 400, 40), "Tutorial=" + Tutorial.Status);
    }

    protected override void Awake()
    {
        base.Awake();

        // チュートリアルが開始しているかチェック
        if (Player.IsTutorialEnd())
        {
            this.gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start()
    {
        soundPlay = GameObject.Find("GameSound").GetSafeComponent<Sound>();
        // Play(0) runs only when the index reported as playing is not 0.
        if (soundPlay != null && soundPlay.isPlayingIndex() != 0)
        {
            // SEだけ鳴っている場合はSEを停止してから再生すると
            // クリックフィルター時間中に頭切れする
            soundPlay.Play(0);
        }

        // EffectEnterScene tests this reference before using it.
        tutorialScript = GameObject.Find("TutorialObject").GetSafeComponent<Tutorial>();

        // バックボタンを非表示にする
        TopMenuButtonBack.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Tutorial.Status == TutorialStatus.END) return;

        // タッチ入力待ち
        if (Tutorial.isTouch)
        {
            Tutorial.isTouch = false;

            // Status 0 follows message 0 from the entry fade; the first touch greys the menu
            // button and shows message 1.
            if ((int)Tutorial.Status == 0)
            {
                // TOPメニューボタン非表示(再表示不要時)
                TopMenuButtonMenu.SetActive(false);
                TopMenuButtonMenuOff.SetActive(true);

                // バックボタン非表示
                TopMenuButtonBack.SetActive(false);

                tutorialScript.Message(1);
                Tutorial.Status++;
            }
            else if (Tutorial.Status == TutorialStatus.NO_01_02)
            {
                tutorialScript.Message(2);
                Tutorial.Status++;
            }
            else if (Tutorial.Status == TutorialStatus.NO_01_03)
            {
                tutorialScript.Message(3);
                Tutorial.Status++;
            }
            else if (Tutorial.Status == TutorialStatus.NO_01_04)
            {
                // 矢印出す
                tutorialScript.Npc(false);
                // The block below makes the live menu button visible only at NO_01_05.
                tutorialScript.Arrow(-200, 120, 0, 0.5f);

                Tutorial.Status++;
            }
        }

        // TOPメニューのボタン表示
        if (Tutorial.Status == TutorialStatus.NO_01_05)
        {
            // The menu button state is forced every frame: live only at NO_01_05 and greyed at
            // every other status.
            TopMenuButtonMenu.SetActive(true);
            TopMenuButtonMenuOff.SetActive(false);
        }
        else
        {
            TopMenuButtonMenu.SetActive(false);
            TopMenuButtonMenuOff.SetActive(true);
        }

        // メインメニューを開いている間
        if (Tutorial.Status == TutorialStatus.NO_01_05 && this.MainMenu.activeSelf)
        {
            // Hides cancel and swaps every entry for its Off variant; the Status++ at the end
            // makes this run only once.
            MainMenuButtonCancel.SetActive(false);
            MainMenuButtonHomeOff.SetActive(true);
            MainMenuButtonSynthesisOff.SetActive(true);
            MainMenuButtonShopOff.SetActive(true);
            MainMenuButtonArenaOff.SetActive(true);
            MainMenuButtonFriendOff.SetActive(true);
            MainMenuButtonEquipOff.SetActive(true);
            MainMenuButtonOptionOff.SetActive(true);
            MainMenuButtonHome.SetActive(false);
            MainMenuButtonSynthesis.SetActive(false);
            MainMenuButtonShop.SetActive(false);
            MainMenuButtonArena.SetActive(false);
            MainMenuButtonFriend.SetActive(false);
            MainMenuButtonEquip.SetActive(false);
            MainMenuButtonOption.SetActive(false);

            // 矢印出す
            tutorialScript.Arrow(50, 50, 0, 0.5f);

            Tutorial.Status++;
        }
    }

    private void OnEnable()
    {
        // Each enable replays the entry fade.
        EffectEnterScene();
    }
    
    private void EffectEnterScene()
    {
        StartCoroutine(_EffectEnterScene());
    }

    /// <summary>
    /// Shows the scene-change cover for 0.5 s, then fades it out, hides both loading indicators and
    /// removes the cover 0.2 s later.
    /// </summary>
    private IEnumerator _EffectEnterScene()
    {
        SceneChangeBg.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        SceneChangeBg.animation.Play("Default_fadeout");

        SceneBase.Loading1.SetActive(false);
        SceneBase.Loading2.SetActive(false);

        yield return new WaitForSeconds(0.2f);

        SceneChangeBg.SetActive(false);

        // Unity's implicit bool test is false for a null or destroyed component, so without a
        // Tutorial the first message is skipped.
        if (tutorialScript)
        {
            // タップ待ちを表示
            if ((int)Tutorial.Status == 0)
            {
                tutorialScript.Message(0);
            }
        }
    }
}
