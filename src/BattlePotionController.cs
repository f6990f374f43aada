/*
 * Shows a potion count as two digits by swapping the mesh in each digit object's MeshFilter. Set
 * passes the count to SetNum, which splits it into its ones and tens digits. SetMesh then maps
 * each digit to one of the ten number meshes.
 */
using UnityEngine;

/// <summary>
/// 体力ポーションのナンバー表示コントローラクラス
/// </summary>
public class BattlePotionController : MonoBehaviour {
	public GameObject	PotionNum1;		// ポーションの個数表示１
	public GameObject	PotionNum2;		// ポーションの個数表示２

	public Mesh			MeshNumber0;	// 画像：ポーションナンバー０
	public Mesh			MeshNumber1;	// 画像：ポーションナンバー1
	public Mesh			MeshNumber2;	// 画像：ポーションナンバー2
	public Mesh			MeshNumber3;	// 画像：ポーションナンバー3
	public Mesh			MeshNumber4;	// 画像：ポーションナンバー4
	public Mesh			MeshNumber5;	// 画像：ポーションナンバー5
	public Mesh			MeshNumber6;	// 画像：ポーションナンバー6
	public Mesh			MeshNumber7;	// 画像：ポーションナンバー7
	public Mesh			MeshNumber8;	// 画像：ポーションナンバー8
	public Mesh			MeshNumber9;	// 画像：ポーションナンバー9

	/// <summary>
	/// ナンバー表示コントローラの設定
	/// </summary>
	/// <param name="num">設定ポーション個数</param>
	public void Set(int num)
	{
		SetNum(num);
	}

	/// <summary>
	/// ナンバー画像の設定
	/// </summary>
	/// <param name="obj">設定先オブジェクト</param>
	/// <param name="val">設定数値</param>
	private void SetMesh(GameObject obj, int val)
	{
		// A value outside 0–9 matches no case and leaves the mesh unchanged. SetNum only ever
		// passes num % 10 with num at least 0, so every call hits a case.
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

	/// <summary>
	/// ポーションの個数設定
	/// </summary>
	/// <param name="num">設定ポーション個数</param>
	private void SetNum(int num)
	{
		// A negative count changes nothing, so both digits keep their previous meshes. For 37,
		// PotionNum1 gets 7, num becomes 3, and PotionNum2 gets 3. Above 99 only the last two
		// digits show: 123 gives 3, then 12 % 10 = 2.
		if( num >= 0 ){
			SetMesh(PotionNum1, num % 10);
			num /= 10;
			SetMesh(PotionNum2, num % 10);
		}
	}
}
