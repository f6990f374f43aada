/*
 * Runs the top bar: action and battle point counts, gauges and refill countdowns from Player, plus
 * the main-menu and back buttons. Start fills the bar once, from Player or, in debug scenes, with
 * fixed full values. Update refreshes everything each frame, picks each button's on or off variant
 * from debug, blackout, tutorial and history state, and handles clicks reported by Clicker. A back
 * press first runs the most recently pushed one-shot hook and moves back in Player's history only
 * when no hook is pending.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TopMenu : MonoBehaviour {
	
    public GameObject SceneChangeBg;

    public GameObject Loading1;
    public GameObject Loading2;

    public GameObject ButtonMainMenu;
    public GameObject ButtonMainMenuOff;
    public GameObject ButtonBack;
    public GameObject ButtonBackOff;

    public GameObject ActionPointMax;
    public GameObject ActionPointNow;
    public GameObject ActionPointGauge;
    public GameObject ActionPointMinute;
    public GameObject ActionPointSecond;

    public GameObject BattlePointMax;
    public GameObject BattlePointNow;
    public GameObject BattlePointGauge;
    public GameObject BattlePointMinute;
    public GameObject BattlePointSecond;

    public GameObject MainMenu;
    public GameObject BlackOut;
    public GameObject BlackOut2;

    public GameObject NewMark;

    GameObject SeObject;
    SoundSe SePlay;

    /// <summary>
    /// When set, receives a CloseMenu message before every back-navigation scene change.
    /// </summary>
    public static GameObject SceneScriptObject = null;
    /// <summary>
    /// True makes Start show fixed 999 values and makes Update show both buttons in their off
    /// variants.
    /// </summary>
    public static bool isSceneDebug = false;

    /// <summary>
    /// Last in, first out: after pushing A and then B, the first back press runs B, the second runs
    /// A, and the third falls through to history navigation.
    /// </summary>
    private Stack<System.Action> ButtonBackHookStack = new Stack<System.Action>();
    /// <summary>
    /// Changed only through Active; Update reads these flags to choose button variants and to gate
    /// click handling.
    /// </summary>
    private bool isActiveBack = true;
    private bool isActiveMenu = true;


    void Start() {

        // Both branches hide the off-state buttons; from then on Update sets the real variants
        // every frame.
        if (isSceneDebug == false) {
            ButtonMainMenuOff.SetActive(false);
            ButtonBackOff.SetActive(false);

            ActionPointMax.GetComponent<TextMesh>().text = "" + Player.MaxAp;
            ActionPointNow.GetComponent<TextMesh>().text = "" + Player.NowAp;

            Vector3 tmp = ActionPointGauge.transform.localScale;
            // Guards against dividing by zero here. Update applies the same guard.
            if (Player.MaxAp > 0) {
                tmp.x = ((float)Player.NowAp / (float)Player.MaxAp);
            } else {
                tmp.x = 0.0f;
            }
            ActionPointGauge.transform.localScale = tmp;

            BattlePointMax.GetComponent<TextMesh>().text = "" + Player.MaxBp;
            BattlePointNow.GetComponent<TextMesh>().text = "" + Player.NowBp;

            tmp = BattlePointGauge.transform.localScale;
            if (Player.MaxBp > 0) {
                tmp.x = ((float)Player.NowBp / (float)Player.MaxBp);
            } else {
                tmp.x = 0.0f;
            }
            BattlePointGauge.transform.localScale = tmp;

            // A GameObject named GameSe with a SoundSe component must exist here, or GetComponent
            // is called on null and throws; the debug branch does not look it up.
            SeObject = GameObject.Find("GameSe");
            SePlay = SeObject.GetComponent<SoundSe>();
        } else {
            ButtonMainMenuOff.SetActive(false);
            ButtonBackOff.SetActive(false);

            ActionPointMax.GetComponent<TextMesh>().text = "" + System.Convert.ToInt32(999);
            ActionPointNow.GetComponent<TextMesh>().text = "" + System.Convert.ToInt32(999);

            Vector3 tmp = ActionPointGauge.transform.localScale;
            tmp.x = 1.0f;
            ActionPointGauge.transform.localScale = tmp;

            BattlePointMax.GetComponent<TextMesh>().text = "" + System.Convert.ToInt32(999);
            BattlePointNow.GetComponent<TextMesh>().text = "" + System.Convert.ToInt32(999);

            tmp = BattlePointGauge.transform.localScale;
            tmp.x = 1.0f;
            BattlePointGauge.transform.localScale = tmp;
        }
    }

    void Update() {

        // The gauge width is the ratio on the x scale: NowAp 30 of MaxAp 120 gives 0.25.
        Vector3 tmp = ActionPointGauge.transform.localScale;
        // A maximum of 0 shows an empty gauge, as in Start.
        tmp.x = (Player.MaxAp > 0) ? (float)Player.NowAp/(float)Player.MaxAp : 0.0f;
        ActionPointGauge.transform.localScale = tmp;

        tmp = BattlePointGauge.transform.localScale;
        tmp.x = (Player.MaxBp > 0) ? (float)Player.NowBp / (float)Player.MaxBp : 0.0f;
        BattlePointGauge.transform.localScale = tmp;


        // Splits the remaining seconds into zero-padded minutes and seconds: 125 shows 02 and 05,
        // and 6000 or more seconds gives three minute digits.
        int iMin = Player.ApLastTime/60;
        if (iMin < 10) {
            ActionPointMinute.GetComponent<TextMesh>().text = "0" + iMin;
        } else {
            ActionPointMinute.GetComponent<TextMesh>().text = "" + iMin;
        }

        int iSec = Player.ApLastTime%60;
        if (iSec < 10) {
            ActionPointSecond.GetComponent<TextMesh>().text = "0" + iSec;
        } else {
            ActionPointSecond.GetComponent<TextMesh>().text = "" + iSec;
        }

        ActionPointMax.GetComponent<TextMesh>().text = "" + Player.MaxAp;
        ActionPointNow.GetComponent<TextMesh>().text = "" + Player.NowAp;

        iMin = Player.BpLastTime / 60;
        if (iMin < 10) {
            BattlePointMinute.GetComponent<TextMesh>().text = "0" + iMin;
        } else {
            BattlePointMinute.GetComponent<TextMesh>().text = "" + iMin;
        }

        iSec = Player.BpLastTime % 60;
        if (iSec < 10) {
            BattlePointSecond.GetComponent<TextMesh>().text = "0" + iSec;
        } else {
            BattlePointSecond.GetComponent<TextMesh>().text = "" + iSec;
        }

        BattlePointMax.GetComponent<TextMesh>().text = "" + Player.MaxBp;
        BattlePointNow.GetComponent<TextMesh>().text = "" + Player.NowBp;

        // Debug mode or a visible blackout shows both buttons in their off variants, whatever the
        // Active flags say.
        if ((isSceneDebug == true) || ((BlackOut != null && BlackOut.activeSelf == true)) || ((BlackOut2 != null && BlackOut2.activeSelf == true))) {
            ButtonMainMenu.SetActive(false);
            ButtonMainMenuOff.SetActive(true);

            ButtonBack.SetActive(false);
            ButtonBackOff.SetActive(true);
        } else {
            ButtonMainMenu.SetActive(this.isActiveMenu);
            ButtonMainMenuOff.SetActive(!this.isActiveMenu);

            ButtonBack.SetActive(this.isActiveBack);
            ButtonBackOff.SetActive(!this.isActiveBack);

            // With at most one history entry and no pending hook there is nowhere to go back, so
            // back is shown off.
            if (Player.HistoryNum <= 1 && ButtonBackHookStack.Count == 0) {
                ButtonBackOff.SetActive(true);
                ButtonBack.SetActive(false);
            }
        }

        // Runs after both branches, so during an unfinished tutorial the back button is off at
        // every step except NO_03_05.
        if (Player.IsTutorialEnd() == false && Tutorial.Status != TutorialStatus.NO_03_05) {
            ButtonBackOff.SetActive(true);
            ButtonBack.SetActive(false);
        }

        //New!表示
        this.NewMark.SetActive(MainMenuController.IsNewAlive() && this.isActiveMenu);


        // Click handling below checks only the Active flags, not the debug, blackout or tutorial
        // conditions above.
        if ((this.isActiveMenu == false) && (this.isActiveBack == false)) return;
        GameObject targetObj = Clicker.Get();
        if (targetObj == null) return;

        if (this.isActiveMenu == true) {
            // Opens the menu only if it is not already open; turning BlackOut on makes the next
            // frame show both buttons off.
            if ((GameObject)targetObj == ButtonMainMenu && MainMenu.activeSelf == false) {
                SePlay.Play(9);
                if (BlackOut != null) {
                    BlackOut.SetActive(true);
                }
                MainMenu.SetActive(true);
                MainMenuController mainMenu = MainMenu.GetComponent<MainMenuController>();
                mainMenu.Open();
            }
        }

        if (this.isActiveBack == true && (GameObject)targetObj == ButtonBack) {

            // A pending hook takes the press: it is popped before it runs, so it fires once, and
            // no sound or scene change follows.
            if (ButtonBackHookStack.Count > 0) {
                var action = ButtonBackHookStack.Pop();
                action();
            } else {
                // With history to go back to, plays sound 5 and moves to the scene name that
                // Player.BackHistory returns.
                if (Player.HistoryNum > 1) {
                    SePlay.Play(5);
                    SceneChange(Player.BackHistory());
                }
            }

        }
    }

    /// <summary>
    /// Tells SceneScriptObject to close its menu, ignoring a missing handler, then hands the change
    /// to the SceneBase on the GameObject named Script, which must exist or the call throws
    /// NullReferenceException.
    /// </summary>
    void SceneChange(string scene_name) {
        if(SceneScriptObject != null) {
            SceneScriptObject.SendMessage("CloseMenu", SendMessageOptions.DontRequireReceiver);
        }

        GameObject go = GameObject.Find("Script");
        SceneBase sb = go.GetComponent<SceneBase>();
        sb.PerformSceneChange(scene_name, true, true);
    }


    /// <summary>
    /// Stores the flags read by Update and passes each one to its button's ButtonController; both
    /// buttons need that component.
    /// </summary>
    public void Active(bool flagMenu, bool flagBack) {
        this.isActiveMenu = flagMenu;
        this.isActiveBack = flagBack;
        
        ButtonController ScriptButton = ButtonMainMenu.GetComponent<ButtonController>();
        ScriptButton.Active(this.isActiveMenu);

        ScriptButton = ButtonBack.GetComponent<ButtonController>();
        ScriptButton.Active(this.isActiveBack);
    }
    /// <summary>
    /// Sets the menu and back flags to the same value.
    /// </summary>
    public void Active(bool flag) {
        this.Active(flag,flag);
    }

    public void SetButtonBackHookOneShot(System.Action cb) {
        ButtonBackHookStack.Push(cb);
    }

    /// <summary>
    /// Drops every pending hook without running any of them.
    /// </summary>
    public void ClearButtonBackHookOneShot() {
        ButtonBackHookStack.Clear();
    }
}
