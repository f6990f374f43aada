/*
 * Holds the card icon objects of one dock row, which CardDockController.OnCycleItem shows, hides
 * and fills.
 */
using UnityEngine;

public class CardDockSubController : MonoBehaviour {
	public GameObject[] CardIcons;
	void Start () {
	
	}
	
	void Update () {
	
	}
}
