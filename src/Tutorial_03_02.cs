/*
 * Drives one tutorial page on the equipment screen by reading and advancing the shared
 * Tutorial.Status. Awake switches the component off once the tutorial is finished. Start hides the
 * top menu and, depending on the status, shows either an arrow or the first NPC message. From then
 * on, Update hides the equipment buttons the player must not use every frame, steps the dialogue
 * on touches, and locks down the main menu once it opens at NO_03_07.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial_03_02 : SceneBase {
    // TOPメニュー
    public GameObject TopMenuObject;
    private TopMenu TopMenuScript;

    // 武具
    public GameObject ButtonWeapon;
    public GameObject ButtonShield;
    public GameObject ButtonArmor;
    public GameObject ButtonArmorOff;
    public GameObject ButtonHelmet;
    public GameObject ButtonMask;
    public GameObject ButtonAcce;

    // 案内メッセージ
    public GameObject MessageWindow;

    // メインメニュー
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

    // チュートリアルオブジェクト
    private GameObject TutorialObject;
    private Tutorial TutorialScript;
    private GameObject TutorialWindow;

    // チュートリアルが開始しているかチェック
    protected override void Awake()
    {
        base.Awake();

        if (Player.IsTutorialEnd())
        {
            gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    private IEnumerator Start()
    {
        // チュートリアルオブジェクト取得
        TutorialObject = GameObject.Find("TutorialObject");
        TutorialScript = TutorialObject.GetComponent<Tutorial>();

        // TOPメニュー
        TopMenuScript = TopMenuObject.GetComponent<TopMenu>();
        TopMenuScript.Active(false);

        // インターバルテンプレート
        if (Tutorial.Status == TutorialStatus.NO_03_03)
        {
            // 矢印表示
            TutorialScript.Arrow(-20, 30, 0, 0.5f);
        }
        // 最初の会話
        else if (Tutorial.Status == TutorialStatus.NO_03_05)
        {
            // After 2 s the message window moves 500 units down; the NO_03_07 touch moves it the
            // same 500 back up, so the two offsets must match.
            yield return new WaitForSeconds(2f);

            // 武具戦力を隠す
            MessageWindow.transform.SetPositionY(
                    MessageWindow.transform.position.y - 500);

            // NPCテキスト変更
            TutorialScript.Npc(true);
            TutorialScript.Message(6);

            // Advances Status by one so that the next touch is handled in Update.
            Tutorial.Status++;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Nothing runs once the tutorial has ended.
        if (Tutorial.Status == TutorialStatus.END)
        {
            return;
        }

        // ボタンを非表示に
        if (ButtonWeapon.activeSelf)
        {
            ButtonWeapon.SetActive(false);
        }
        if (ButtonShield.activeSelf)
        {
            ButtonShield.SetActive(false);
        }
        if (ButtonHelmet.activeSelf)
        {
            ButtonHelmet.SetActive(false);
        }
        if (ButtonMask.activeSelf)
        {
            ButtonMask.SetActive(false);
        }
        if (ButtonAcce.activeSelf)
        {
            ButtonAcce.SetActive(false);
        }
        // At status 19 or above the live armor button is hidden as well; below 19 its Off variant
        // is hidden instead.
        if ((int)Tutorial.Status >= 19)
        {
            if (ButtonArmor.activeSelf)
            {
                ButtonArmor.SetActive(false);
            }
        }
        if ((int)Tutorial.Status < 19)
        {
            ButtonArmorOff.SetActive(false);
        }

        // 案内テキスト送り
        if (Tutorial.isTouch)
        {
            Tutorial.isTouch = false;

            // Only the NO_03_06 touch advances Status. The NO_03_07 touch shows the menu and an
            // arrow but leaves Status to the menu block below.
            if (Tutorial.Status == TutorialStatus.NO_03_06)
            {
                // 会話
                TutorialScript.Message(7);

                Tutorial.Status++;
            }
            else if (Tutorial.Status == TutorialStatus.NO_03_07)
            {
                // TOPメニューの表示
                TopMenuScript.Active(true);

                // 武具戦力を表示
                MessageWindow.transform.SetPositionY(
                        MessageWindow.transform.position.y + 500);

                // NPC非表示
                TutorialScript.Npc(false);

                // 矢印を表示
                TutorialScript.Arrow(-200, 120, 0, 0);
            }
        }

        // メインメニューを開いている間
        if (Tutorial.Status == TutorialStatus.NO_03_07 && MainMenu.activeSelf)
        {
            // Hides cancel and swaps every entry for its Off variant, so the menu can be neither
            // used nor closed; the Status++ at the end makes this run only once.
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

            // 矢印を表示
            TutorialScript.Arrow(50, 50, 0, 0);

            Tutorial.Status++;
        }
    }
}
