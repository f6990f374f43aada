/*
 * Writes arena program text into the TextMesh components of the GameObjects held in its public
 * fields. SetProgramOpen fills in the name and both times and chooses which type marker is
 * visible. SetProgramClose fills in the name and the player's rank.
 */
using UnityEngine;

public class ArenaController : MonoBehaviour
{
    public GameObject ArenaProgramName;                  /* プログラム名表示用オブジェクト */
    public GameObject ArenaProgramTypeSolo;              /* プログラムタイプ表示用オブジェクト 1人プレイ */
    public GameObject ArenaProgramTypeParty;              /* プログラムタイプ表示用オブジェクト パーティプレイ */
    public GameObject ArenaProgramOpenTime;              /* プログラム開始時刻表示用オブジェクト */
    public GameObject ArenaProgramCloseTime;             /* プログラム終了時刻表示用オブジェクト */
    public GameObject ArenaProgramMyRank;              /* 自分の順位表示用オブジェクト */
	public GameObject ArenaProgramBttleStr;              /* バトル文言表示用オブジェクト */

    // アリーナ開始直前に表示する文章に設定する
    public void SetProgramOpen( string name, string open_time, string close_time, int type )
    {
        ArenaProgramName.GetComponent<TextMesh>().text = name;
        ArenaProgramOpenTime.GetComponent<TextMesh>().text = open_time;
        ArenaProgramCloseTime.GetComponent<TextMesh>().text = close_time;

        // Type 0 shows only the solo marker and 1 shows only the party marker. Type 2 hides both
        // markers and the battle text. Any other value leaves all three objects as they were.
        if ( type == 0 )
        {
            ArenaProgramTypeSolo.SetActive( true );
            ArenaProgramTypeParty.SetActive( false );
        }
        else if ( type == 1 )
        {
            ArenaProgramTypeSolo.SetActive( false );
            ArenaProgramTypeParty.SetActive( true );
        }
		else if ( type == 2 )
		{
			// グランプリなら、特別な表示をする
			ArenaProgramTypeSolo.SetActive( false );
			ArenaProgramTypeParty.SetActive( false );
			ArenaProgramBttleStr.SetActive( false );
		}

    }

    // アリーナ終了後に表示する文章に設定する
    public void SetProgramClose( string name, int my_rank )
    {
        ArenaProgramName.GetComponent<TextMesh>().text = name;
        // Concatenating with an empty string turns the int into text, so rank 3 displays as "3".
        ArenaProgramMyRank.GetComponent<TextMesh>().text = "" + my_rank;
    }
}
