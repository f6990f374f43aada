/*
 * Runs the country-selection screen as a stack of state handlers in a state machine that is
 * updated every frame. An intro dialog asks the player to choose a country, and closing it pushes
 * the idle state. In the idle state, tapping one of the three flag icons pushes a detail state
 * that carries that country's value. The detail state stores the country in Player.Country at once
 * and shows the matching panel; cancel pops back to idle, and decide moves on to the character
 * movie scene.
 */
using UnityEngine;
using System;
using System.Collections;

public class MakingCountry : SceneBase
{
    //オブジェクト
    public GameObject IconValentia;      //国旗
    public GameObject IconVasconia;      //国旗
    public GameObject IconLednica;       //国旗
    //ウィンドウ
	public GameObject NationDetail;               //ウィンドウ
    public GameObject NationDetailValentia;
    public GameObject NationDetailVasconia;
    public GameObject NationDetailLednica;
    public GameObject NationDetailButtonCancel;
    public GameObject NationDetailButtonDecide;
    public GameObject NationDetailBlackOut;      //暗幕
    
    /// <summary>
    /// Created on first use in the intro state and reused if it already exists.
    /// </summary>
    private CommonDialog CommonDialogInst;
    
    protected override void Awake( )
    {
        base.Awake();
	}

    void Start()
    {
        //チュートリアルログ送信
        if ( !Player.IsTutorialEnd(false) )
        {
            // The tutorial progress log is started as a coroutine without waiting for a reply.
            APIConnecter api_conn = APIConnecter.Create(Const.HOUND_API_TUTORIAL_LOG);
            api_conn.AddField("pid", Player.Pid);
            api_conn.AddField("tutorial_no", (int)Tutorial.Status);
            StartCoroutine(api_conn.connect(null));
        }
        sm = new jp.co.quaronex.common.StateMachine(1, 8);
        // State index 0 starts in the intro state; the later states are pushed from the handlers.
        sm.PushState(0, HowtoState, null, null);
    }
	
    void Update()
    {
        sm.UpdateAll();
    }

    /// <summary>
    /// Starts the coroutine on every call; the coroutine treats loop 0 as setup and later values as
    /// click polling.
    /// </summary>
    private void HowtoState(int idx, uint loop, object dlv)
    {
        StartCoroutine(_HowtoState(idx, loop, dlv));
    }
    private IEnumerator _HowtoState(int idx, uint loop, object dlv)
    {
        using (sm.Bind(idx))
        {
            if (loop == 0)
            {
                // Half-second pause before the dialog and its blackout appear.
                yield return new WaitForSeconds(0.5f);
                
                this.NationDetailBlackOut.SetActive(true);
                
                String msg = "あなたの国を選んでください";
                if (this.CommonDialogInst == null)
                {
                    this.CommonDialogInst = CommonDialog.Create(msg, false);
                }
                this.CommonDialogInst.SetDetailText(msg);
                // Only the cancel button is shown, so cancel is the single way on to the idle
                // state.
                this.CommonDialogInst.SetButtonActive("cancelButton", true, null);
                this.CommonDialogInst.SetButtonActive("Decide_Button_ON", false, null);
                this.CommonDialogInst.SetDetailFontSize(5f);
                this.CommonDialogInst.SetDetailAnchor(TextAnchor.MiddleCenter);
                this.CommonDialogInst.SetDetailAlignment(TextAlignment.Center);
                this.CommonDialogInst.OpenAnimation();
                this.CommonDialogInst.SetStatus(0);
            }
            else
            {
                // Nothing changes on a run without a click.
                var clk = Clicker.Get();
                if (clk == null)
                {
                    yield break;
                }
                if (this.CommonDialogInst.IsCancelClick(clk))
                {
                    this.CommonDialogInst.CloseAnimation();
                    this.NationDetailBlackOut.SetActive(false);
                    sm.PushState(idx, IdleState, null, null);
                }
            }
        }
        yield break;
    }
    private void IdleState(int idx, uint loop, object dlv)
    {
        var clk = Clicker.Get();
        // Each flag passes its country value as the pushed state's data; clicks anywhere else are
        // ignored.
        if (clk == IconValentia)
        {
            sm.PushState(idx, NationDetailState, null, Const.COUNTRY_VAL);
        }
        else if (clk == IconVasconia)
        {
            sm.PushState(idx, NationDetailState, null, Const.COUNTRY_VAS);
        }
        else if (clk == IconLednica)
        {
            sm.PushState(idx, NationDetailState, null, Const.COUNTRY_LED);
        }
    }

    private void NationDetailState(int idx, uint loop, object dlv)
    {
        if (loop == 0)
        {
            SePlay.Play((int)SE_LIST.DECIDE);
            // The country is stored as soon as the panel opens, so a cancel keeps it until another
            // flag is viewed.
            int country = (int)dlv;
            Player.Country = country;
            NationDetail.SetActive(true);
            NationDetail.animation.Play("Window_zoom_in");
            // Values other than Valentia and Vasconia show the Lednica panel.
            if(country == Const.COUNTRY_VAL)
            {
                NationDetailValentia.SetActive(true);
                NationDetailVasconia.SetActive(false);
                NationDetailLednica.SetActive(false);
            }
            else if(country == Const.COUNTRY_VAS)
            {
                NationDetailValentia.SetActive(false);
                NationDetailVasconia.SetActive(true);
                NationDetailLednica.SetActive(false);
            }
            else
            {
                NationDetailValentia.SetActive(false);
                NationDetailVasconia.SetActive(false);
                NationDetailLednica.SetActive(true);
            }
            NationDetailBlackOut.SetActive(true);
        }

        // Buttons are checked on every run, the first one included.
        var clk = Clicker.Get();
        if (clk == this.NationDetailButtonCancel)
        {
            SePlay.Play((int)SE_LIST.CANCEL);
            CloseController close_controller = NationDetail.GetComponent<CloseController>();
            close_controller.Close("Window_zoom_out");
            NationDetailBlackOut.SetActive(false);
            // Popping returns to the idle state beneath.
            sm.PopState(idx);
        }
        else if(clk == this.NationDetailButtonDecide)
        {
            sm.PushState(idx, null, null, null);
            SePlay.Play((int)SE_LIST.DECIDE);
            SceneChange("01_31_MakingMovieCharacter");
        }
    }

    private void SceneChange(string sceneName)
    {
        PerformSceneChange(sceneName, false, false);
    }

}
