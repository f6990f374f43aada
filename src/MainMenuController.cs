/*
 * Runs the main menu popup and the new marks on its buttons. The marks live in static flags that
 * outlast scene changes: NewMarkPing polls the server at most once per ten seconds and its
 * callback only raises flags, while UpdateNewMark sets one flag and by default reports it. Open
 * shows the window and mirrors the flags onto the New objects; Update polls Clicker each frame,
 * where a navigation button clears its mark and switches scene through SceneBase, and cancel
 * closes the window. The current scene's script object is told of opening, closing and scene
 * changes through SendMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Selects which static flag UpdateNewMark sets and which server field it sends; synthesis and
/// option have no value, and Open always hides their marks.
/// </summary>
public enum MainMenuNewMark
{
    HOME,
    QUEST,
    ARENA,
    EVENT,
    SHOP,
    FRIEND,
}

public class MainMenuController : MonoBehaviour
{
    public GameObject BaseWindow = null;
    public GameObject ButtonCancel = null;
    public GameObject ButtonHome = null;
    public GameObject ButtonQuest = null;
    public GameObject ButtonSynthesis = null;
    public GameObject ButtonShop = null;
    public GameObject ButtonArena = null;
    public GameObject ButtonFriend = null;
    public GameObject ButtonEvent = null;
    public GameObject ButtonOption = null;

    public GameObject ButtonHomeOff = null;
    public GameObject ButtonQuestOff = null;
    public GameObject ButtonSynthesisOff = null;
    public GameObject ButtonShopOff = null;
    public GameObject ButtonArenaOff = null;
    public GameObject ButtonFriendOff = null;
    public GameObject ButtonEventOff = null;
    public GameObject ButtonOptionOff = null;

    public GameObject NewHome = null;
    public GameObject NewQuest = null;
    public GameObject NewSynthesis = null;
    public GameObject NewShop = null;
    public int NewOreangeGrimoireFlag = 0;
    public GameObject NewArena = null;
    public GameObject NewFriend = null;
    public GameObject NewEvent = null;
    public GameObject NewOption = null;

    public GameObject SceneChangeBg = null;
    public GameObject BlackOut = null;
    public GameObject Loading1 = null;
    public GameObject Loading2 = null;

    /// <summary>
    /// Receives the OpenMenu, CloseMenu and SceneClose messages; SceneChange clears it after
    /// sending SceneClose.
    /// </summary>
    public static GameObject SceneScriptObject = null;

    /// <summary>
    /// Static, so every menu instance shares these flags across scenes; the server reply only sets
    /// them, while button clicks, UpdateNewMark and ClearMark can reset them.
    /// </summary>
    private static bool IsNewHome = false;
    private static bool IsNewFriend = false;
    private static bool IsNewArena = false;
    private static bool IsNewShop = false;
    private static bool IsNewEvent = false;
    private static bool IsNewQuest = false;

    /// <summary>
    /// Captured in Awake so Open can put BlackOut back at its original depth.
    /// </summary>
    private float BlackOutPosZ = 0.0f;

    private SoundSe SePlay = null;

    /// <summary>
    /// Holds the earliest time the next unforced ping may run, not the last ping time; starting at
    /// minus the interval lets the first ping through.
    /// </summary>
    private static float NewMarkConnectLastTime = -NEW_MARK_INTERVAL;
    private const float NEW_MARK_INTERVAL = 10.0f;
    
    public static bool InputActive = true;
    
    private System.Action OpenListener;
    private System.Action CloseListener;
    
    
    //--------------------------------------- static head
    public static void SetMarkTutorialAfter()
    {
        // Raises the home and shop marks locally, without the tutorial check or server report that
        // UpdateNewMark makes.
        IsNewHome = true;
        IsNewShop = true;
    }
    
    public static void ClearMark()
    {
        IsNewHome   = false;
        IsNewFriend = false;
        IsNewArena  = false;
        IsNewShop   = false;
        IsNewEvent  = false;
        IsNewQuest  = false;
    }
    
    /// <summary>
    /// Before the tutorial ends nothing happens. Otherwise the flag is set and, unless ignore_conn,
    /// a request carrying pid and only this mark's field as 1 or 0 is sent with no callback, so its
    /// outcome is not checked here.
    /// </summary>
    public static void UpdateNewMark(MainMenuNewMark new_mark, bool is_on, bool ignore_conn = false)
    {
        if (!Player.IsTutorialEnd()) return;
        
        switch (new_mark)
        {
        case MainMenuNewMark.HOME:   IsNewHome   = is_on; break;
        case MainMenuNewMark.QUEST:  IsNewQuest  = is_on; break;
        case MainMenuNewMark.ARENA:  IsNewArena  = is_on; break;
        case MainMenuNewMark.EVENT:  IsNewEvent  = is_on; break;
        case MainMenuNewMark.SHOP:   IsNewShop   = is_on; break;
        case MainMenuNewMark.FRIEND: IsNewFriend = is_on; break;
        }
        
        if (ignore_conn) return;
        
        //ネット通信
        APIConnecter api_connecter = APIConnecter.Create(Const.HOUND_API_NEW_MARK);
        api_connecter.AddField("pid", Player.Pid);
        
        int flg = (is_on) ? 1 : 0;
        switch (new_mark)
        {
        case MainMenuNewMark.HOME:   api_connecter.AddField("is_new_home_flag", flg); break;
        case MainMenuNewMark.QUEST:  api_connecter.AddField("is_new_quest_flag", flg); break;
        case MainMenuNewMark.ARENA:  api_connecter.AddField("is_new_arena_flag", flg); break;
        case MainMenuNewMark.EVENT:  api_connecter.AddField("is_new_event_quest_flag", flg); break;
        case MainMenuNewMark.SHOP:   api_connecter.AddField("is_new_shop_flag", flg); break;
        case MainMenuNewMark.FRIEND: api_connecter.AddField("is_new_friend_flag", flg); break;
        }
        
        api_connecter.StartCoroutine(api_connecter.connect(null));
    }
    
    //お知らせ確認
    public static void NewMarkPing(bool is_force = false)
    {
        // Unforced calls are throttled: a ping at Time.time 3 sets the next allowed time to 13, so
        // a call at 8 returns and one at 13 proceeds. A forced ping skips the wait but still
        // restarts it.
        if (Player.Pid <= 0) return;
        if (!Player.IsTutorialEnd()) return;
        if (!is_force && Time.time < NewMarkConnectLastTime) return;
        
        NewMarkConnectLastTime = Time.time + NEW_MARK_INTERVAL;
        
        //ネット通信
        APIConnecter api_connecter = APIConnecter.Create(Const.HOUND_API_NEW_MARK);
        api_connecter.AddField("pid", Player.Pid);
        api_connecter.StartCoroutine(api_connecter.connect(NewMarkSetupCallback));
    }

    /// <summary>
    /// A failed request or an unfinished tutorial changes nothing. A reply_flag of 0 stores the
    /// maintenance message, sets maintenance mode and stops. Otherwise flags under player.status
    /// are only raised, never cleared, and the home mark is not read; a nonzero reboot flag sets
    /// SceneBase.IsForceBoot.
    /// </summary>
    public static void NewMarkSetupCallback(bool is_success, Dictionary<string, object> resp)
    {
        if (!is_success) return;
        if (!Player.IsTutorialEnd()) return;

        APIResponseReply reply = (APIResponseReply)resp.GetInt("reply_flag");
        if ((int)reply == 0)
        {
            SceneBase.MainteMsg = resp.GetStr("mainte_msg", string.Empty);
            SceneBase.IsMaintenance = true;
            return;
        }
        
        resp = resp.GetValue("player") as Dictionary<string, object>;
        if (resp == null) return;
        
        if (!IsNewFriend && resp.GetInt("status.is_new_friend_flag",       0) != 0) IsNewFriend = true;
        if (!IsNewArena  && resp.GetInt("status.is_new_arena_flag",        0) != 0) IsNewArena  = true;
        if (!IsNewEvent  && resp.GetInt("status.is_new_event_quest_flag",  0) != 0) IsNewEvent  = true;
        if (!IsNewShop   && resp.GetInt("status.is_new_shop_flag",         0) != 0) IsNewShop   = true;
        if (!IsNewQuest  && resp.GetInt("status.is_new_quest_flag")       != 0) IsNewQuest  = true;
        
        if (resp.GetInt("status.is_reboot_flag", 0) != 0) SceneBase.IsForceBoot = true;
    }
    
    public static bool IsNewAlive()
    {
        return IsNewHome | IsNewFriend | IsNewArena | IsNewShop | IsNewEvent | IsNewQuest;
    }
    //--------------------------------------- static tail

    void Awake()
    {
        // Needs an object named GameSe with a SoundSe component; Update plays click sounds through
        // it.
        SePlay = GameObject.Find("GameSe").GetComponent<SoundSe>();

        ButtonHomeOff.SetActive(false);
        ButtonQuestOff.SetActive(false);
        ButtonSynthesisOff.SetActive(false);
        ButtonShopOff.SetActive(false);
        ButtonArenaOff.SetActive(false);
        ButtonFriendOff.SetActive(false);
        ButtonEventOff.SetActive(false);
        ButtonOptionOff.SetActive(false);
        
        BlackOutPosZ = BlackOut.transform.position.z;
    }
    
    public void AddListener(System.Action open_dlg, System.Action close_dlg)
    {
        OpenListener  = open_dlg;
        CloseListener = close_dlg;
    }

    /// <summary>
    /// While InputActive is false this returns at once. The open listener runs before the window is
    /// activated and zooms in.
    /// </summary>
    public void Open() 
    {
        if (!InputActive) return;
        
        if (OpenListener != null) OpenListener();
        
        gameObject.SetActive(true);

        BaseWindow.SetActive(true);
        BlackOut.transform.SetPositionZ(BlackOutPosZ);

        gameObject.animation.Play("Window_zoom_in");

        ButtonHomeOff.SetActive(false);
        ButtonQuestOff.SetActive(false);
        ButtonSynthesisOff.SetActive(false);
        ButtonShopOff.SetActive(false);
        ButtonArenaOff.SetActive(false);
        ButtonFriendOff.SetActive(false);
        ButtonEventOff.SetActive(false);
        ButtonOptionOff.SetActive(false);
        
        // Every Off object was just hidden, so each mark shows exactly when its static flag is
        // set.
        NewHome.SetActive(IsNewHome && !ButtonHomeOff.activeSelf);
        NewQuest.SetActive(IsNewQuest && !ButtonQuestOff.activeSelf);
        NewSynthesis.SetActive(false);
        NewShop.SetActive(IsNewShop && !ButtonShopOff.activeSelf);
        NewArena.SetActive(IsNewArena && !ButtonArenaOff.activeSelf);
        NewFriend.SetActive(IsNewFriend && !ButtonFriendOff.activeSelf);
        NewEvent.SetActive(IsNewEvent && !ButtonEventOff.activeSelf);
        NewOption.SetActive(false);

        if (SceneScriptObject != null) SceneScriptObject.SendMessage("OpenMenu", SendMessageOptions.DontRequireReceiver);
    }
    
    void Update()
    {
        // Each scene button plays sound 4 and cancel plays 5.
        GameObject go = Clicker.Get();
        
        if (go == ButtonCancel)
        {
            SePlay.Play(5);
            CloseMenu();
        }

        if (go == ButtonHome)
        {
            SePlay.Play(4);
            ButtonHome.animation.Play("Tap_reactionB");
            // Home clears its mark locally only, without the server report the other buttons send.
            if (IsNewHome) IsNewHome = false;
            SceneChange("03_Home");
        }

        if (go == ButtonQuest)
        {
            SePlay.Play(4);
            // The quest UI is reset to the map only once the tutorial is over.
            if (Player.IsTutorialEnd()) Quest.UiStatus = QuestUiStatus.MAP;
            if (IsNewQuest)
            {
                IsNewQuest = false;
                UpdateNewMark(MainMenuNewMark.QUEST, false);
            }
            SceneChange("04_Quest");
        }

        if (go == ButtonSynthesis)
        {
            SePlay.Play(4);
            SceneChange("05_Synthesis2");
        }

        if (go == ButtonShop)
        {
            SePlay.Play(4);
            if (IsNewShop)
            {
                IsNewShop = false;
                UpdateNewMark(MainMenuNewMark.SHOP, false);
            }
            SceneChange("07_Shop");
        }

        if (go == ButtonArena)
        {
            SePlay.Play(4);
            if (IsNewArena)
            {
                IsNewArena = false;
                UpdateNewMark(MainMenuNewMark.ARENA, false);
            }
            SceneChange("06_Arena");
        }

        if (go == ButtonFriend)
        {
            SePlay.Play(4);
            if (IsNewFriend)
            {
                IsNewFriend = false;
                UpdateNewMark(MainMenuNewMark.FRIEND, false);
            }
            SceneChange("08_Friend");
        }

        if (go == ButtonEvent)
        {
            SePlay.Play(4);
            if (IsNewEvent)
            {
                IsNewEvent = false;
                UpdateNewMark(MainMenuNewMark.EVENT, false);
            }
            SceneChange("20_EventQuestEntry");
        }

        if (go == ButtonOption)
        {
            SePlay.Play(4);
            SceneChange("10_Option");
        }
    }

    void CloseMenu()
    {
        if (CloseListener != null) CloseListener();
        
        StartCoroutine(_CloseMenu());
    }
    
    /// <summary>
    /// BlackOut is hidden at once while the window animates out; after 0.2 seconds the object is
    /// deactivated and the scene script gets CloseMenu, which it may ignore.
    /// </summary>
    IEnumerator _CloseMenu() 
    {
        Debug.Log("--------------------- close menu");
        CloseController closeController = gameObject.GetComponent<CloseController>();
        closeController.Close("Window_zoom_out");

        if (null != BlackOut)
        {
            BlackOut.SetActive(false);
        }
        
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);

        if (SceneScriptObject != null) SceneScriptObject.SendMessage("CloseMenu", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Unlike the other messages, SceneClose requires a receiver; the static reference is cleared
    /// before SceneBase on the object named Script performs the change.
    /// </summary>
    void SceneChange(string scene_name)
    {
        if (SceneScriptObject)
        {
            SceneScriptObject.SendMessage("SceneClose");
            SceneScriptObject = null;
        }

        GameObject script = GameObject.Find("Script");
        SceneBase sceneBase = script.GetComponent<SceneBase>();
        sceneBase.PerformSceneChange(scene_name, true, true);
    }
}
