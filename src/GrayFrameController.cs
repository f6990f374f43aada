/*
 * Shows two background paper children only in the scenes listed in put_gray_scene, and hides them
 * everywhere else. The check runs on Start and again after every level load.
 */
using UnityEngine;
using System;

public class GrayFrameController : MonoBehaviour
{

    GameObject pager1;
    GameObject pager2;

    readonly private string[] put_gray_scene
        = new string[] { 
        	"03_Ranking"
        ,	"03_ItemMenu"
        ,	"06_Arena"
        ,	"06_InArena"
        ,	"06_InArenaGrandprix"
        ,	"07_Shop"
        ,	"07_Gacha2"
        ,	"07_ShopItem"
        ,	"07_ShopGem"
        ,	"08_Friend"
        , 	"10_Option"
        ,	"17_TutorialArena"
        ,	"17_DungeonDetail"
        , 	"20_EventQuestEntry"
        , 	"20_EventQuestRanking"
    };

    void Awake()
    {
        // The children are found by name in Awake, so they exist before Start makes the first
        // FlipBackground call.
        pager1 = gameObject.transform.Find("11_01_01_bg_paper_1").gameObject;
        pager2 = gameObject.transform.Find("11_01_01_bg_paper_2").gameObject;
    }

    void Start()
    {
        FlipBackground();
    }

    void OnLevelWasLoaded(int level)
    {
        FlipBackground();
    }

    private void FlipBackground()
    {
        // The scene name must match an entry exactly. Any scene not listed hides both papers.
        if(System.Array.IndexOf(put_gray_scene, Application.loadedLevelName) >= 0)
        {
            pager1.SetActive(true);
            pager2.SetActive(true);
        }
        else
        {
            pager1.SetActive(false);
            pager2.SetActive(false);
        }
    }

}
