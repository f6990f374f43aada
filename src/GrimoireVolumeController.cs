/*
 * Shows the volume object that matches a 1-based volume number and hides the other nine.
 */
using UnityEngine;

public class GrimoireVolumeController : MonoBehaviour {
    public GameObject Volume01;
    public GameObject Volume02;
    public GameObject Volume03;
    public GameObject Volume04;
    public GameObject Volume05;
    public GameObject Volume06;
    public GameObject Volume07;
    public GameObject Volume08;
    public GameObject Volume09;
    public GameObject Volume10;

    /// <summary>
    /// All ten are hidden first. A value outside 1..10 matches no case and leaves every volume
    /// hidden.
    /// </summary>
    public void Set(int volume) {
        Volume01.SetActive(false);
        Volume02.SetActive(false);
        Volume03.SetActive(false);
        Volume04.SetActive(false);
        Volume05.SetActive(false);
        Volume06.SetActive(false);
        Volume07.SetActive(false);
        Volume08.SetActive(false);
        Volume09.SetActive(false);
        Volume10.SetActive(false);

        switch (volume) {
            case 1: { Volume01.SetActive(true); break; }
            case 2: { Volume02.SetActive(true); break; }
            case 3: { Volume03.SetActive(true); break; }
            case 4: { Volume04.SetActive(true); break; }
            case 5: { Volume05.SetActive(true); break; }
            case 6: { Volume06.SetActive(true); break; }
            case 7: { Volume07.SetActive(true); break; }
            case 8: { Volume08.SetActive(true); break; }
            case 9: { Volume09.SetActive(true); break; }
            case 10: { Volume10.SetActive(true); break; }
        }
    }
}
