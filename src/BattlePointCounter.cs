/*
 * Shows a battle result as digit meshes: points earned this battle in red digits, a running total
 * in normal digits, and a win count. Set draws the starting values and holds Update off for half a
 * second. After that, each frame moves one point from the earned count to the total. Skip finishes
 * the transfer at once, and IsCountEnd reports when the count has finished.
 */
using System.Collections;
using UnityEngine;

public class BattlePointCounter : MonoBehaviour
{
    /// <summary>
    /// Digit slots for the earned points, ones digit first; values above seven digits lose their
    /// high digits.
    /// </summary>
    public GameObject	BattleGetPoint1;
    public GameObject	BattleGetPoint2;
    public GameObject	BattleGetPoint3;
    public GameObject	BattleGetPoint4;
    public GameObject	BattleGetPoint5;
    public GameObject	BattleGetPoint6;
    public GameObject	BattleGetPoint7;
                        
    /// <summary>
    /// Ten digit slots for the total, ones digit first, filled the same way as the earned-point
    /// slots.
    /// </summary>
    public GameObject	BattleTotalPoint1;
    public GameObject	BattleTotalPoint2;
    public GameObject	BattleTotalPoint3;
    public GameObject	BattleTotalPoint4;
    public GameObject	BattleTotalPoint5;
    public GameObject	BattleTotalPoint6;
    public GameObject	BattleTotalPoint7;
    public GameObject	BattleTotalPoint8;
    public GameObject	BattleTotalPoint9;
    public GameObject	BattleTotalPoint10;

    /// <summary>
    /// Parent object of the win-count digits; hiding it hides the whole win display.
    /// </summary>
    public GameObject	BattleWins;
    /// <summary>
    /// Win-count digit slots, ones digit first; their count must match WINS_FIGURE.
    /// </summary>
    public GameObject	BattleWins1;
    public GameObject	BattleWins2;
    public GameObject	BattleWins3;
    public GameObject	BattleWins4;

    /// <summary>
    /// Digit meshes picked by value 0 to 9 in SetMesh; the red set below is used by SetRedMesh.
    /// </summary>
    public Mesh	MeshNumber0;
    public Mesh MeshNumber1;
    public Mesh MeshNumber2;
    public Mesh MeshNumber3;
    public Mesh MeshNumber4;
    public Mesh MeshNumber5;
    public Mesh MeshNumber6;
    public Mesh MeshNumber7;
    public Mesh MeshNumber8;
    public Mesh MeshNumber9;

    public Mesh MeshNumberRed0;
    public Mesh MeshNumberRed1;
    public Mesh MeshNumberRed2;
    public Mesh MeshNumberRed3;
    public Mesh MeshNumberRed4;
    public Mesh MeshNumberRed5;
    public Mesh MeshNumberRed6;
    public Mesh MeshNumberRed7;
    public Mesh MeshNumberRed8;
    public Mesh MeshNumberRed9;

    /// <summary>
    /// Earned points still to move; it ends at -1 once Update has drawn the final zero.
    /// </summary>
    int GetPts;
    int TotalPts;
	/// <summary>
	/// True during the half-second pause after Set, so Update leaves the starting values on screen.
	/// </summary>
	bool WaitFlag;
    bool isCountEnd;
    /// <summary>
    /// Number of win digit slots looped over in SetWinsPoint.
    /// </summary>
    static int WINS_FIGURE = 4;

    public void Set(int getPts , int totalPts , int wins)
    {
        StartCoroutine(_Set(getPts, totalPts, wins));
    }

    IEnumerator _Set(int getPts , int totalPts, int wins)
    {
        // Cleared first so IsCountEnd reads false until the new count has run.
        isCountEnd = false;

        GetPts  = getPts;
        TotalPts = totalPts;
        SetBattlePoint(GetPts);
        SetTotalPoint(TotalPts);
        SetWinsPoint(wins);
        WaitFlag = true;
        yield return new WaitForSeconds(0.5f) ; 
        WaitFlag = false;
    }

    /// <summary>
    /// Values outside 0 to 9 match no case and leave the mesh unchanged; callers pass only a digit
    /// taken with % 10 from a non-negative number.
    /// </summary>
    void SetMesh(GameObject obj , int val)
    {
        switch(val)
        {
            case 0:
                obj.GetComponent<MeshFilter>().mesh = MeshNumber0;
                break;
            case 1:
                obj.GetComponent<MeshFilter>().mesh = MeshNumber1;
                break;
            case 2:
                obj.GetComponent<MeshFilter>().mesh = MeshNumber2;
                break;
            case 3:
                obj.GetComponent<MeshFilter>().mesh = MeshNumber3;
                break;
            case 4:
                obj.GetComponent<MeshFilter>().mesh = MeshNumber4;
                break;
            case 5:
                obj.GetComponent<MeshFilter>().mesh = MeshNumber5;
                break;
            case 6:
                obj.GetComponent<MeshFilter>().mesh = MeshNumber6;
                break;
            case 7:
                obj.GetComponent<MeshFilter>().mesh = MeshNumber7;
                break;
            case 8:
                obj.GetComponent<MeshFilter>().mesh = MeshNumber8;
                break;
            case 9:
                obj.GetComponent<MeshFilter>().mesh = MeshNumber9;
                break;
        }
    }

    void SetRedMesh(GameObject obj, int val)
    {
        switch (val)
        {
            case 0:
                obj.GetComponent<MeshFilter>().mesh = MeshNumberRed0;
                break;
            case 1:
                obj.GetComponent<MeshFilter>().mesh = MeshNumberRed1;
                break;
            case 2:
                obj.GetComponent<MeshFilter>().mesh = MeshNumberRed2;
                break;
            case 3:
                obj.GetComponent<MeshFilter>().mesh = MeshNumberRed3;
                break;
            case 4:
                obj.GetComponent<MeshFilter>().mesh = MeshNumberRed4;
                break;
            case 5:
                obj.GetComponent<MeshFilter>().mesh = MeshNumberRed5;
                break;
            case 6:
                obj.GetComponent<MeshFilter>().mesh = MeshNumberRed6;
                break;
            case 7:
                obj.GetComponent<MeshFilter>().mesh = MeshNumberRed7;
                break;
            case 8:
                obj.GetComponent<MeshFilter>().mesh = MeshNumberRed8;
                break;
            case 9:
                obj.GetComponent<MeshFilter>().mesh = MeshNumberRed9;
                break;
        }
    }
		    
	/// <summary>
	/// Draws the current values and then moves one point. For example, earned 2 and total 10 show
	/// 2/10, then 1/11, then 0/12. The third frame leaves GetPts at -1, which stops the count and
	/// sets isCountEnd.
	/// </summary>
	void Update ()
    {
        if (GetPts >= 0 && !WaitFlag )
		{
			
			SetBattlePoint(GetPts);
			SetTotalPoint(TotalPts);
			GetPts--;
			TotalPts++;

            if (GetPts < 0)
		    {
				isCountEnd = true;
			}
		}
	}

	public void Skip()
	{
		// Adds all the remaining points in one step, so the shown total equals what the frame
		// count would reach. For example, earned 1 and total 11 become 0 and 12.
		TotalPts += GetPts;
        GetPts = 0;

        SetBattlePoint(GetPts);
        SetTotalPoint(TotalPts);

        isCountEnd = true;
    }

    /// <summary>
    /// Negative values leave the display unchanged. Otherwise each slot gets one digit, with
    /// leading zeros shown; for example, 345 shows 5, 4, 3, then zeros.
    /// </summary>
    void SetBattlePoint(int point)
    {
        if (point >= 0)
        {
            SetRedMesh(BattleGetPoint1, point % 10);
            point /= 10;

            SetRedMesh(BattleGetPoint2, point % 10);
            point /= 10;

            SetRedMesh(BattleGetPoint3, point % 10);
            point /= 10;

            SetRedMesh(BattleGetPoint4, point % 10);
            point /= 10;

            SetRedMesh(BattleGetPoint5, point % 10);
            point /= 10;

            SetRedMesh(BattleGetPoint6, point % 10);
            point /= 10;

            SetRedMesh(BattleGetPoint7, point % 10);
        }
    }

    void SetTotalPoint(int point)
    {
		if (point >= 0)
		{
	        SetMesh(BattleTotalPoint1, point % 10);
	        point /= 10;
	
	        SetMesh(BattleTotalPoint2, point % 10);
	        point /= 10;
	
	        SetMesh(BattleTotalPoint3, point % 10);
	        point /= 10;
	
	        SetMesh(BattleTotalPoint4, point % 10);
	        point /= 10;
	
	        SetMesh(BattleTotalPoint5, point % 10);
	        point /= 10;
	
	        SetMesh(BattleTotalPoint6, point % 10);
	        point /= 10;
	
	        SetMesh(BattleTotalPoint7, point % 10);
	        point /= 10;
	
	        SetMesh(BattleTotalPoint8, point % 10);
	        point /= 10;
	
	        SetMesh(BattleTotalPoint9, point % 10);
	        point /= 10;
	
	        SetMesh(BattleTotalPoint10, point % 10);
		}
    }
    void SetWinsPoint(int wins)
    {
        // Listed in ones-first order, so index i holds the 10^i digit.
        GameObject[] obj = { BattleWins1, BattleWins2, BattleWins3, BattleWins4 };
        BattleWins.SetActive(true);
        // Only counts from 2 to 9999 are shown; 0, 1 or a count too wide for the four slots hides
        // the whole group.
        if ( 2 <= wins && wins <= 9999 )
        {
            for( int i = 0; i < WINS_FIGURE; i++ ){
                // Once the higher digits run out, the remaining slots are hidden instead of
                // showing zeros. For example, 42 shows 2 and 4, and the last two slots are hidden.
                if( wins < 1){ 
                    obj[i].SetActive(false);
                    continue;
                }
                obj[i].SetActive(true);
                SetMesh(obj[i] , wins % 10);
                wins /= 10;
            }
        }
        else
        {           
            BattleWins.SetActive(false);
        }
    }

    public bool IsCountEnd()
    {
        return isCountEnd;
    }

}
