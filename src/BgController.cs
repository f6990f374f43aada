/*
 * Builds a stage background from a type index 0–8. Set first resets every layer: it turns on the
 * base copies, turns off all front layers, flares, effects and the alternate backgrounds. It then
 * takes the texture paths from the tables or from a caller-supplied pair, attaches an
 * ImageLoadComponent to each textured object, enables the layers for the chosen type and records
 * BgMain and BgSub. Each frame, Update calls Move while BgSub is set. Move leapfrogs the two
 * background copies around the camera so the background never runs out horizontally.
 */
using UnityEngine;

public class BgController : MonoBehaviour
{
	public GameObject Bg1;					// 背景１
	public GameObject Bg1Sub;				// 背景子１

	public GameObject Bg1Texture;	
	public GameObject Bg1SubTexture;
	public GameObject Bg1FrontTexture;		// 背景前面表示１
	public GameObject Bg1FrontTextureSub;	// 背景前面表示子１
	public GameObject Bg2FrontTexture;		// 背景前面表示２
	public GameObject Bg2FrontTextureSub;	// 背景前面表示子２
	public GameObject Bg3FrontTexture;		// 背景前面表示３
	public GameObject Bg3FrontTextureSub;	// 背景前面表示子３
	public GameObject Bg4FrontTexture;		// 背景前面表示４
	public GameObject Bg4FrontTextureSub;	// 背景前面表示子４
	public GameObject Bg9FrontTexture;		// 背景前面表示９
	public GameObject Bg9FrontTextureSub;	// 背景前面表示子９

	public GameObject Bg1024;				// 背景２
	public GameObject Bg1024Texture;		// 背景２テクスチャ
	public GameObject Bg5;					// 背景５
	public GameObject Bg6;
	public GameObject Bg7;
	public GameObject Bg8;
	public GameObject Effect3;				// エフェクト３
	public GameObject Effect4;
	public GameObject Effect5;
	public GameObject Effect6;
	public GameObject Flare1;				// フレア１
	public GameObject Flare2;
	public GameObject Flare3;
	public GameObject Flare5;
	public GameObject Flare6;
	public GameObject Flare7;
	public GameObject Flare8;
	public GameObject Flare9;

	public GameObject GameCamera;			// カメラ

	private GameObject BgMain;				// 背景取得用
	private GameObject BgSub;				// 背景子取得用

	// 街背景（奥）テーブル
	private readonly string[] BG_BACK_TBL = { 
		"bg/bg_01_01_001", "bg/bg_01_02_001", "bg/bg_01_03_001", "bg/bg_01_04_001", "bg/bg_01_05_001",
		"bg/bg_01_06_001", "bg/bg_01_07_001", "bg/bg_01_08_001", "bg/bg_01_09_001"
	};
	// 街背景（手前）テーブル
	private readonly string[] BG_FRONT_TBL = { 
		"bg/bg_01_01_002", "bg/bg_01_02_002", "bg/bg_01_03_002", "bg/bg_01_04_002", "bg/bg_01_05_002",
		"bg/bg_01_06_002", "bg/bg_01_07_002", "bg/bg_01_08_002", "bg/bg_01_09_002"
	};

	/// <summary>
	/// 背景１の設定
	/// </summary>
	/// <param name="type">背景タイプ</param>
	/// <param name="tex_pathes">背景テクスチャパス</param>
	public void Set( int type, string[] tex_pathes = null )
	{
		Debug.Log("//▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲");
		Debug.Log(">>>SetBackGroudData!! type:" + type);

		// The reset comes first so a second Set with a different type leaves no layer or effect
		// from the previous type showing. Bg1, Bg1Sub and Bg1024 are turned on here, and the
		// switch below turns off whichever set the type does not use.
		Bg1.SetActive( true );
		Bg1Sub.SetActive( true );

		Bg1024.SetActive( true );
		Bg5.SetActive( false );
		Bg6.SetActive( false );
		Bg7.SetActive( false );
		Bg8.SetActive( false );

		Bg1FrontTexture.SetActive( false );
		Bg1FrontTextureSub.SetActive( false );
		Bg2FrontTexture.SetActive( false );
		Bg2FrontTextureSub.SetActive( false );
		Bg3FrontTexture.SetActive( false );
		Bg3FrontTextureSub.SetActive( false );
		Bg4FrontTexture.SetActive( false );
		Bg4FrontTextureSub.SetActive( false );
		Bg9FrontTexture.SetActive( false );
		Bg9FrontTextureSub.SetActive( false );

		Flare1.SetActive( false );
		Flare2.SetActive( false );
		Flare3.SetActive( false );
		Flare5.SetActive( false );
		Flare6.SetActive( false );
		Flare7.SetActive( false );
		Flare8.SetActive( false );
		Flare9.SetActive( false );

		Effect3.SetActive( false );
		Effect4.SetActive( false );
		Effect5.SetActive( false );
		Effect6.SetActive( false );

		string tex_path_front;	// 使用テクスチャの手前
		string tex_path_back;	// 使用テクスチャの奥

		// ベントリー特別対応
		if( tex_pathes != null ){
			// tex_pathes needs at least two entries, front at [0] and back at [1]. Forcing type to
			// 0 sends these textures through the case 0 layers, whatever type was passed.
			tex_path_front = tex_pathes[0];
			tex_path_back = tex_pathes[1];
			type = 0;	// ベントリーは街かどうか判定する為にテクスチャを強制指定する
		}
		else{
			// The index comes straight from type, so a type outside 0–8 with no tex_pathes throws
			// IndexOutOfRangeException. For example, type 4 picks the fifth entry of each table.
			tex_path_front = BG_FRONT_TBL[ type ];
			tex_path_back = BG_BACK_TBL[ type ];
		}

		// 背景テクスチャのセット
		if( type >= 4 && type <= 7 )
		{
			// 背後に出す背景の場合
			BgSub = null;

			Debug.Log("//▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲");
			Debug.Log(">>>LoadBackGroundResouce!!");
			Debug.Log("Path F:" + tex_path_front);
			Debug.Log("Path B:" + tex_path_back);
			Debug.Log("//▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲");

			// The loader's Set is only called when the component is first added. A later Set call
			// on an object that already carries an ImageLoadComponent does not pass it the new
			// path.
			if( Bg1024Texture.GetComponent<ImageLoadComponent>() == null )
			{
				Bg1024Texture.AddComponent<ImageLoadComponent>();
				Bg1024Texture.GetComponent<ImageLoadComponent>().Set( Bg1024Texture, tex_path_back );
			}
		}else{
			Debug.Log("//▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲");
			Debug.Log(">>>LoadBackGroundResouce!!");
			Debug.Log("Path F:" + tex_path_front);
			Debug.Log("Path B:" + tex_path_back);
			Debug.Log("//▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲");

			// レイヤ1/子
			if( Bg1Texture.GetComponent<ImageLoadComponent>() == null )
			{
				// Both Bg1 copies take the same back texture, because Move scrolls them as
				// interchangeable tiles.
				Bg1Texture.AddComponent<ImageLoadComponent>();
				Bg1Texture.GetComponent<ImageLoadComponent>().Set( Bg1Texture, tex_path_back );
			}

			if( Bg1SubTexture.GetComponent<ImageLoadComponent>() == null )
			{
				Bg1SubTexture.AddComponent<ImageLoadComponent>();
				Bg1SubTexture.GetComponent<ImageLoadComponent>().Set( Bg1SubTexture, tex_path_back );
			}
		}

		// Cases 0 to 3 and 8 pair Bg1 with Bg1Sub for scrolling, and each enables its own front
		// layer pair plus, in some cases, an effect. Cases 4 to 7 use Bg1024 as BgMain, with
		// BgSub cleared above so nothing scrolls.
		switch( type )
		{
			case 0:	// 背景１
			{
				// 街背景１テクスチャ登録

				BgMain = Bg1;	// 整列処理用に保存
				BgSub = Bg1Sub;

				Bg1FrontTexture.SetActive( true );
				Bg1FrontTextureSub.SetActive( true );

				// The front pair, like the back pair, shares one path so both scrolling copies
				// look the same.
				GameObject frontTexObj = Bg1FrontTexture;
				GameObject frontTexSubObj = Bg1FrontTextureSub;

				if( frontTexObj.GetComponent<ImageLoadComponent>() == null )
				{
					frontTexObj.AddComponent<ImageLoadComponent>();
					frontTexObj.GetComponent<ImageLoadComponent>().Set( frontTexObj, tex_path_front );
				}

				if( frontTexSubObj.GetComponent<ImageLoadComponent>() == null )
				{
					frontTexSubObj.AddComponent<ImageLoadComponent>();
					frontTexSubObj.GetComponent<ImageLoadComponent>().Set( frontTexSubObj, tex_path_front );
				}

				Bg1024.SetActive( false );
				break;
			}
			case 1:	// 背景２
			{
				// 街背景２テクスチャ登録

				BgMain = Bg1;	// 整列処理用に保存
				BgSub = Bg1Sub;

				Bg2FrontTexture.SetActive( true );
				Bg2FrontTextureSub.SetActive( true );

				GameObject frontTexObj = Bg2FrontTexture;
				GameObject frontTexSubObj = Bg2FrontTextureSub;

				if( frontTexObj.GetComponent<ImageLoadComponent>() == null )
				{
					frontTexObj.AddComponent<ImageLoadComponent>();
					frontTexObj.GetComponent<ImageLoadComponent>().Set( frontTexObj, tex_path_front );
				}

				if( frontTexSubObj.GetComponent<ImageLoadComponent>() == null )
				{
					frontTexSubObj.AddComponent<ImageLoadComponent>();
					frontTexSubObj.GetComponent<ImageLoadComponent>().Set( frontTexSubObj, tex_path_front );
				}

				Bg1024.SetActive( false );
				break;
			}
			case 2:	// 背景３
			{
				// 街背景３テクスチャ登録

				BgMain = Bg1;	// 整列処理用に保存
				BgSub = Bg1Sub;

				Bg3FrontTexture.SetActive( true );
				Bg3FrontTextureSub.SetActive( true );

				GameObject frontTexObj = Bg3FrontTexture;
				GameObject frontTexSubObj = Bg3FrontTextureSub;

				if( frontTexObj.GetComponent<ImageLoadComponent>() == null )
				{
					frontTexObj.AddComponent<ImageLoadComponent>();
					frontTexObj.GetComponent<ImageLoadComponent>().Set( frontTexObj, tex_path_front );
				}

				if( frontTexSubObj.GetComponent<ImageLoadComponent>() == null )
				{
					frontTexSubObj.AddComponent<ImageLoadComponent>();
					frontTexSubObj.GetComponent<ImageLoadComponent>().Set( frontTexSubObj, tex_path_front );
				}

				Effect3.SetActive( true );
				Bg1024.SetActive( false );
				break;
			}
			case 3:	// 背景４
			{
				// 街背景４テクスチャ登録

				BgMain = Bg1;	// 整列処理用に保存
				BgSub = Bg1Sub;

				Bg4FrontTexture.SetActive( true );
				Bg4FrontTextureSub.SetActive( true );

				GameObject frontTexObj = Bg4FrontTexture;
				GameObject frontTexSubObj = Bg4FrontTextureSub;

				if( frontTexObj.GetComponent<ImageLoadComponent>() == null )
				{
					frontTexObj.AddComponent<ImageLoadComponent>();
					frontTexObj.GetComponent<ImageLoadComponent>().Set( frontTexObj, tex_path_front );
				}

				if( frontTexSubObj.GetComponent<ImageLoadComponent>() == null )
				{
					frontTexSubObj.AddComponent<ImageLoadComponent>();
					frontTexSubObj.GetComponent<ImageLoadComponent>().Set( frontTexSubObj, tex_path_front );
				}

				Effect5.SetActive( true );
				Bg1024.SetActive( false );
				break;
			}
			case 4:	// 背景５
			{
				// 背景テクスチャ登録

				BgMain = Bg1024;	// ハイレイヤー処理用に保存

				Bg5.SetActive( true );
				// Transform.Find returns null when no child has this name, and .gameObject would
				// then throw. The front texture goes on this child, while the back texture was
				// loaded into Bg1024Texture above.
				GameObject texObj = Bg5.transform.Find("bg_01_05_002").gameObject;

				if( texObj.GetComponent<ImageLoadComponent>() == null )
				{
					texObj.AddComponent<ImageLoadComponent>();
					texObj.GetComponent<ImageLoadComponent>().Set( texObj, tex_path_front );
				}

				// These types draw with Bg1024 and the Bg5–Bg8 objects, so the scrolling Bg1 pair
				// switched on during the reset is hidden again.
				Bg1.SetActive( false );
				Bg1Sub.SetActive( false );
				break;
			}
			case 5:	// 背景６
			{
               // 背景テクスチャ登録
                  
				BgMain = Bg1024;	// ハイレイヤー処理用に保存

				Bg6.SetActive( true );
				GameObject texObj = Bg6.transform.Find("bg_01_06_002").gameObject;

				if( texObj.GetComponent<ImageLoadComponent>() == null )
				{
					texObj.AddComponent<ImageLoadComponent>();
					texObj.GetComponent<ImageLoadComponent>().Set( texObj, tex_path_front );
				}

				Bg1.SetActive( false );
				Bg1Sub.SetActive( false );
				break;
			}
			case 6:	// 背景７
			{
				// 背景テクスチャ登録

				BgMain = Bg1024;	// ハイレイヤー処理用に保存

				Bg7.SetActive( true );
				GameObject texObj = Bg7.transform.Find("bg_01_07_002").gameObject;

				if( texObj.GetComponent<ImageLoadComponent>() == null )
				{
					texObj.AddComponent<ImageLoadComponent>();
					texObj.GetComponent<ImageLoadComponent>().Set( texObj, tex_path_front );
				}

				Bg1.SetActive( false );
				Bg1Sub.SetActive( false );
				break;
			}
			case 7:	// 背景８
			{
				// 背景テクスチャ登録

				BgMain = Bg1024;	// ハイレイヤー処理用に保存

				Bg8.SetActive( true );
				GameObject texObj = Bg8.transform.Find("bg_01_08_002").gameObject;

				if( texObj.GetComponent<ImageLoadComponent>() == null )
				{
					texObj.AddComponent<ImageLoadComponent>();
					texObj.GetComponent<ImageLoadComponent>().Set( texObj, tex_path_front );
				}

				Effect4.SetActive( true );
				Bg1.SetActive( false );
				Bg1Sub.SetActive( false );
				break;
			}
			case 8:	// 背景９
			{
				// 背景９テクスチャ登録

				BgMain = Bg1;
				BgSub = Bg1Sub;

				Bg9FrontTexture.SetActive( true );
				Bg9FrontTextureSub.SetActive( true );

				GameObject frontTexObj = Bg9FrontTexture;
				GameObject frontTexSubObj = Bg9FrontTextureSub;

				if( frontTexObj.GetComponent<ImageLoadComponent>() == null )
				{
					frontTexObj.AddComponent<ImageLoadComponent>();
					frontTexObj.GetComponent<ImageLoadComponent>().Set( frontTexObj, tex_path_front );
				}

				if( frontTexSubObj.GetComponent<ImageLoadComponent>() == null )
				{
					frontTexSubObj.AddComponent<ImageLoadComponent>();
					frontTexSubObj.GetComponent<ImageLoadComponent>().Set( frontTexSubObj, tex_path_front );
				}

				Effect6.SetActive( true );
				Bg1024.SetActive( false );
				break;
			}
		}
		Debug.Log("//▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲▽▲");
	}

	/// <summary>
	/// 背景１の移動
	/// </summary>
	private void Move()
	{
		// Each check moves whichever copy is behind the camera to 1433.6 units beyond the other.
		// The threshold is 100 units from a copy's centre. The checks run in order and read the
		// positions the earlier checks may have just changed. Take BgMain at 0 and BgSub at
		// 1433.6, with the camera at -150. The first check moves BgSub to -1433.6, and the fourth
		// then places BgMain at -1433.6 + 1433.6 = 0, where it already was. If the camera goes on
		// to -1600, the second check moves BgMain to -2867.2.
		if( GameCamera.transform.position.x < BgMain.transform.position.x - 100 )
		{
			BgSub.transform.SetPositionX( BgMain.transform.position.x - 1433.6f );
		}

		if( GameCamera.transform.position.x < BgSub.transform.position.x - 100 )
		{
			BgMain.transform.SetPositionX( BgSub.transform.position.x - 1433.6f );
		}

		if( GameCamera.transform.position.x > BgMain.transform.position.x + 100 )
		{
			BgSub.transform.SetPositionX( BgMain.transform.position.x + 1433.6f );
		}

		if( GameCamera.transform.position.x > BgSub.transform.position.x + 100 )
		{
			BgMain.transform.SetPositionX( BgSub.transform.position.x + 1433.6f );
		}

	}

	/// <summary>
	/// 背景の移動
	/// </summary>
	void Update()
	{
		// Only BgSub is checked, because Set assigns it only in the cases that also set BgMain. A
		// UnityEngine.Object reference that is null or destroyed tests false, so types 4–7 and the
		// time before the first Set never scroll.
		if( BgSub )
		{
			Move();
		}
	}
}
