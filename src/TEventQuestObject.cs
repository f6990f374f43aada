/*
 * Pairs one panel object with an array of 50 item icon objects.
 */
using UnityEngine;

public class TEventQuestObject
{
	public GameObject Panel;

	public GameObject[] ItemIconArray = new GameObject[50];
}
