/*
 * Prepares an equipment screen with a row of player models and arrow buttons that move between
 * them. Awake caches each model's transform and stores its PartsController in Player.ControllerN,
 * so it must run before Start, which reads those controllers. Start loads master and player data,
 * then calls Set on each controller with that character's gender, hair and six equipment slots.
 * The arrow handlers step currentPlayerIndex within the bounds of players and center the scroll
 * view on the chosen model.
 */
using UnityEngine;
using System.Collections;
using Global = jp.co.quaronex.common.GM;
using Msg = jp.co.quaronex.common.Message;

public class _UIEquip : MonoBehaviour
{
    public UIScrollView scrollView;
    public GameObject[] players;
    public UICenterOnChild centerOnChild;
    private int currentPlayerIndex;
    public GameObject[] itemSprites;
    private Transform[] playerTransformList = new Transform[3];

    void Awake()
    {
            for(int i = 0; i < players.Length; i++){
                playerTransformList [i] = players [i].transform;
                // The controller is looked up under the model's hierarchy, and slot i of
                // Player.ControllerN is tied to players[i] for later use in Start.
                Player.ControllerN [i] = players [i].GetComponentInChildren <PartsController> ();
                Player.ControllerN [i].GaugeType = -1;
                Player.ControllerN [i].DestroyAllEffect ();
                print ( Player.ControllerN [i]);
            }
    }

    /// マスターデータダウンロード＆チュートリアル挿入 from Database.cs (unity)　パーツ組み立てのみ

    //	-------------------------------------------
    void Start()
    {
        //------------------------------------------------
        //MASTER
        //------------------------------------------------

        //通常の起動フローの先頭から引用
        //HSPのファイルパスかどうか
        IEnumerator a = MasterDataManager.LoadCSV(Dynolib.GetDocumentPath());
        // Steps the loader's enumerator to its end in this frame rather than as a coroutine, so
        // the CSV load is done before DataMgr.Load runs.
        while (a.MoveNext()) { }
        DataMgr.Load();
        Player.HspMemberId = Const.DEBUG_HSP_MEMBER_ID;
        Player.Tutorial = 6;
        Player.Init(false);
        Player.Load();
        Player.Pid = Const.DEBUG_HSP_MEMBER_ID;

        // The count comes from Player.CharacterNum, not players.Length, and each index reads the
        // controller stored by Awake.
        for (int i = 0; i < Player.CharacterNum; i++)
        {
            Player.ControllerN[i].Set(
                                Player.Gender[i],
                                Player.HairType[i],
                                Player.HairColor[i],

                               Player.EquipData[i, 0],
                               Player.EquipData[i, 1],
                               Player.EquipData[i, 2],
                               Player.EquipData[i, 3],
                               Player.EquipData[i, 4],
                               Player.EquipData[i, 5],
                                false, false
                                    );
            Debug.Log(Player.EquipData[i, 0]);
         }
    }
//    ------------------------------------------------------------­

    void Update ()
    {
	
	
	}

    public void OnClickArrowLeft(bool isDown)
    {
        // At index 0 the index stays put but the view still recenters, so a left click on the
        // first model re-centers it.
        if (currentPlayerIndex - 1 >= 0)
        {
            currentPlayerIndex--;
        }

        centerOnChild.CenterOn(playerTransformList[currentPlayerIndex]);
    }

    public void OnClickArrowRight(bool isDown)
    {
        // With three players and the index at 2, the index stays at 2 and the view recenters on
        // the last model.
        if (currentPlayerIndex + 1 < players.Length)
        {
            currentPlayerIndex++;
        }
        
        centerOnChild.CenterOn(playerTransformList[currentPlayerIndex]);
    }

}
