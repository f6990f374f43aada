/*
 * Fills a grimoire detail window: title, description, cost and owned amounts, colour-matched orbs
 * and book, volume marker, and the decide button's state and label. Show and Hide are coroutines.
 * Each can play a zoom animation and wait 0.3 seconds, and Hide deactivates the window only after
 * that wait.
 */
using UnityEngine;

public class GrimoireDetailController : MonoBehaviour {
    public GameObject Title;
    public GameObject Description;
    public GameObject DecideButtonOn;
    public GameObject DecideButtonOff;
    public GameObject DecideButtonOnText;
    public GameObject DecideButtonOffText;
    public GameObject[] Books = new GameObject[10];
    public GameObject[] BookVols = new GameObject[10];
    public GameObject[] OrbTops = new GameObject[2];
    /// <summary>
    /// This jagged array is filled from Orbs1 and Orbs2 inside Setup, so nothing should read it
    /// before Setup runs.
    /// </summary>
    public GameObject[][] Orbs = new GameObject[2][];
    public GameObject[] Orbs1 = new GameObject[10];
    public GameObject[] Orbs2 = new GameObject[10];
    public GameObject[] DispSets = new GameObject[3];
    public GameObject[] GemCosts = new GameObject[3];
    public GameObject[] OrbCosts = new GameObject[3];
    public GameObject[] GemOwns = new GameObject[3];
    public GameObject[] OrbOwns = new GameObject[3];

    /// <summary>
    /// Rows are indexed by disp (0 orb only, 1 gem only, 2 both). The two columns are the positions
    /// of the two OrbTops.
    /// </summary>
    readonly private Vector3[,] ORB_POS_TBL = new Vector3[,] {
        {new Vector3(-48f, 20f, 1), new Vector3(-48f, -26f, 1)},
        {new Vector3(-48f, 20f, 1), new Vector3(-48f, -26f, 1)},
        {new Vector3(-48f, 17f, 1), new Vector3(-48f, -36f, 1)}
    };

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Setup(string title, string desc, int color, int book_vol, int cost_gem, int cost_orb, int own_gem, int own_orb, int limit_cnt=-1) {
        Orbs[0] = Orbs1;
        Orbs[1] = Orbs2;
        Title.GetComponent<TextMesh>().text = title;
        Description.GetComponent<TextMesh>().text = desc;

        DecideButtonOn.SetActive(false);
        DecideButtonOff.SetActive(true);
        // The button is enabled only when limit_cnt is not zero and some positive cost is covered
        // by what is owned. Example: cost_orb 5, own_orb 5 and limit -1 enables it; limit 0
        // disables it whatever is owned.
        if(limit_cnt != 0 && ((cost_gem > 0 && own_gem >= cost_gem) || (cost_orb > 0 && own_orb >= cost_orb))) {
            DecideButtonOn.SetActive(true);
            DecideButtonOff.SetActive(false);
        }

        DispSets[0].SetActive(false);
        DispSets[1].SetActive(false);
        DispSets[2].SetActive(false);

        int disp;

        if(cost_gem > 0 && cost_orb > 0) {
            disp = 2;
        }
        else if(cost_gem > 0) {
            // With a single currency, the other pair is copied from it so the four texts of the
            // active set agree. Disp 0 is also used when both costs are zero or less.
            disp = 1;
            cost_orb = cost_gem;
            own_orb = own_gem;
        }
        else {
            disp = 0;

            cost_gem = cost_orb;
            own_gem = own_orb;
        }

        DispSets[disp].SetActive(true);
        GemCosts[disp].GetComponent<TextMesh>().text = "" + cost_gem;
        OrbCosts[disp].GetComponent<TextMesh>().text = "" + cost_orb;
        GemOwns[disp].GetComponent<TextMesh>().text = "" + own_gem;
        OrbOwns[disp].GetComponent<TextMesh>().text = "" + own_orb;

        // Orb headers show for orb-only and for both currencies, and are hidden for gem-only.
        bool OrbDipsFlag = (disp == 0 || disp == 2);

        for(var i = 0; i < 2; i ++) {
            OrbTops[i].SetActive(OrbDipsFlag);
            OrbTops[i].transform.SetLocalPosition(ORB_POS_TBL[disp,i]);
        }

        for(int i = 0; i < 2; i ++) {
            for(int j = 0; j < 10; j ++) {
                Orbs[i][j].SetActive(j == color);
            }
        }

        for(var i = 0; i < 10; i ++) {
            Books[i].SetActive(i == color);
        }

        // book_vol is 1-based, so 1..10 map to indices 0..9. Any other value shows no volume.
        book_vol --;
        for(var i = 0; i < 10; i ++) {
            BookVols[i].SetActive(i == book_vol);
        }

        string decide_text = "決定";

        // A negative limit_cnt (the default is -1) keeps the plain label. Otherwise the remaining
        // count is shown, e.g. 3 gives "あと 3回".
        if(limit_cnt >= 0) {
            decide_text = "あと " + limit_cnt + "回";
        }

        DecideButtonOnText.GetComponent<TextMesh>().text = decide_text;
        DecideButtonOffText.GetComponent<TextMesh>().text = decide_text;
    }

    public System.Collections.IEnumerator Show(bool use_anim = true) {
        gameObject.SetActive(true);

        if(use_anim) {
            gameObject.animation.Play("Window_zoom_in");
            yield return new WaitForSeconds(0.3f);
        }
    }

    public System.Collections.IEnumerator Hide(bool use_anim = true) {
        if(use_anim) {
            gameObject.animation.Play("Window_zoom_out");
            yield return new WaitForSeconds(0.3f);
        }

        gameObject.SetActive(false);
    }

 }
