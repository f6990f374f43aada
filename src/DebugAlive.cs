/*
 * Holds a private enum giving six enemy kinds fixed integer values; Awake is empty.
 */
using UnityEngine;

public class DebugAlive : MonoBehaviour {

	void Awake () {
	}

	private enum Enemy : int {
		//ドラゴン
		DragonGreen	=	405,
		DragonWhite	=	412,
		DragonBlue	=	418,

		//ミイラ
		Wraith	=	409,
		Wight	=	421,

		//ゴースト
		Lich	=	411,
	}
}
