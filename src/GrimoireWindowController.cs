/*
 * Creates and fills small grimoire summary windows. MakeWindow loads the prefab once into a static
 * cache, instantiates it and parents the copy under the given object. Setup writes the id, title,
 * "owned/cost" texts and colour and volume visuals. SlideIn plays a slide animation from the
 * chosen side.
 */
using UnityEngine;

public class GrimoireWindowController : MonoBehaviour {

    static private GameObject Prefab = null;

    static public GameObject MakeWindow(GameObject parent) {
        if(Prefab == null) {
            Prefab = Resources.Load("Prefabs/Grimoire_window2", typeof(GameObject)) as GameObject;
        }
        GameObject retObj = Instantiate(Prefab) as GameObject;
        retObj.transform.parent = parent.transform;
        return retObj;
    }

    private int GrimoireId;
    public GameObject[] Orbs = new GameObject[10];
    public GameObject[] Books = new GameObject[10];
    public GameObject[] BookVols = new GameObject[10];
    public GameObject[] DispSets = new GameObject[3];
    public GameObject[] GemCosts = new GameObject[3];
    public GameObject[] OrbCosts = new GameObject[3];
    public GameObject OrbTop;
    public GameObject BookVolTop;
    public GameObject Title;

    /// <summary>
    /// Local Y positions for OrbTop, indexed by disp in the same order as DispSets.
    /// </summary>
    readonly private float[] ORB_POS_Y_TBL = new float[] {-15, -15, -30 };

    public int GetGrimoireId()
    {
        return GrimoireId;
    }

    /// <summary>
    /// Cost text reads owned over cost, e.g. own_gem 3 and cost_gem 10 give "3/10". Disp 0 is also
    /// chosen when both costs are zero or less. This method only activates objects, so on a reused
    /// window anything shown by an earlier call stays visible.
    /// </summary>
    public void Setup(int id, string title, int color, int book_vol, int cost_gem, int cost_orb, int own_gem, int own_orb) {
        GrimoireId = id;
        Title.GetComponent<TextMesh>().text = title;
        int disp;

        if(cost_gem > 0 && cost_orb > 0) {
            disp = 2;
            OrbTop.SetActive(true);
            GemCosts[disp].GetComponent<TextMesh>().text = "" + own_gem + "/" + cost_gem;
            OrbCosts[disp].GetComponent<TextMesh>().text = "" + own_orb + "/" + cost_orb;
        }
        else if(cost_gem > 0) {
            disp = 1;
            OrbTop.SetActive(false);
            GemCosts[disp].GetComponent<TextMesh>().text = "" + own_gem + "/" + cost_gem;
        }
        else {
            disp = 0;
            OrbTop.SetActive(true);
            OrbCosts[disp].GetComponent<TextMesh>().text = "" + own_orb + "/" + cost_orb;
        }

        OrbTop.transform.SetLocalPositionY(ORB_POS_Y_TBL[disp]);
        DispSets[disp].SetActive(true);
        Orbs[color].SetActive(true);
        Books[color].SetActive(true);
        // Only volumes 1..10 show a marker, at index book_vol-1.
        if(book_vol > 0 && book_vol <= 10) {
            BookVolTop.SetActive(true);
            BookVols[book_vol-1].SetActive(true);
        }
    }

    public void SlideIn(bool is_from_left = false) {
        if(is_from_left) {
            gameObject.animation.Play("Small_window_IN_L");
        }
        else {
            gameObject.animation.Play("Small_window_IN_R");
        }
        
    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
