/*
 * Six main menu sections in a fixed order, with HOME first at 0.
 */
using UnityEngine;

public enum MainMenuNewMark{
	HOME,
	QUEST,
	EVENT,
	SHOP,
	ARENA,
	FRIEND,
}
