/*
 * Pairs an arena panel with one icon slot per prize entry.
 */
using UnityEngine;

public class TArenaObject {
	public GameObject Panel;
	public GameObject[] ItemIconArray = new GameObject[TArenaInfo.PRIZE_MAX];
};
