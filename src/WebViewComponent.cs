using UnityEngine;
using System.Collections;

/// <summary>
/// WEBビューコンポーネント.
/// </summary>
public class WebViewComponent : MonoBehaviour
{
	[SerializeField]
	private GameObject WebViewBase;			// WEBビューベース
	[SerializeField]
	private GameObject BtnCancel;			// キャンセルボタン
	[SerializeField]
	private GameObject BlackOut;			// 画面背境黒まわし
	[SerializeField]
	private GameObject Loading;				// ロード中アニメーション

	private Animation Anim;					// アニメション

	private WebViewObject WebViewCtrl;		// WEBビューコントローラ

	private Color BlackOutColor;			// 背景黒マワシ色

	private string ChangeSceneName = null;	// 変更シーン名

	private bool _IsUsing = false;

	// awake
	private void Awake()
	{
		// 初期化
		Anim = GetComponent<Animation>();

		// 背境黒まわしを開始
		BlackOutColor = new Color(0.5882353f, 0.5882353f, 0.5882353f, 0.0f);

		// 背景マテリアルに数値をセット
		BlackOut.renderer.material.color = BlackOutColor;
	}

	// Update is called once per frame
	void Update()
	{
		// 背景マテリアルに数値をセット
		BlackOut.renderer.material.color = BlackOutColor;

		// alpha値加算
		BlackOutColor.a += 0.1f;

		// 値範囲制限
		if (BlackOutColor.a > 1.0) BlackOutColor.a = 1;
	}


	/// <summary>
	/// Show the specified url.
	/// </summary>
	/// <param name="url">URL.</param>
	public bool Show(string url)
	{
		// チュートリアル中か確認
		if (!Player.IsTutorialEnd(false))
		{
			return false;
		}

		// _IsUsing is set before the coroutine starts, so a second Show during the opening
		// animation returns false. Show returns false during the tutorial too.
		if (_IsUsing)
		{
			// 使用中はなにもしない
			return false;
		}

		// 更新開始
		_IsUsing = true;

		// 初期化
		gameObject.SetActive(true);
		// Resetting alpha restarts the fade. Update adds 0.1 per frame, so the background is
		// opaque after about 10 frames.
		BlackOutColor.a = 0;

		// 画面を開く
		StartCoroutine(_Show(url));

		return true;
	}

	/// <summary>
	/// Shows the coroutine.
	/// </summary>
	/// <returns>The coroutine.</returns>
	/// <param name="url">URL.</param>
	private IEnumerator _Show(string url)
	{
		// The back key stays disabled for as long as the view is open.
		AppLifecycleComponent.SetBackKeyEnable(false);

		// 背境黒もわし点灯
		BlackOut.SetActive(true);

		// WEBビュー表示
		WebViewBase.SetActive(true);

		// ゴーム開きアニメション再生
		Anim.Play("Window_zoom_in");

		// アニメ終了を待つ
		yield return new WaitForSeconds(0.5f);

		// ローディング表示
		Loading.SetActive(true);

		// WEB View用コントローラ作成する。
		if (WebViewCtrl == null)
		{
			WebViewCtrl = gameObject.AddComponent<WebViewObject>();
		}

		// Waiting one frame gives the newly added WebViewObject a frame before Init is called on
		// it.
		yield return 1;

		bool is_webview_ready = false;
		bool is_webview_error = false;

		// WEBビュー初期化
		WebViewCtrl.Init((msg) =>
		{
			// スペース"," で区切る
			string[] lines = msg.Split(","[0]);

			// 受け取り処理
			if (lines[0].CompareTo("on_loaded") == 0)
			{
				// ロード完了
				is_webview_ready = true;
				Debug.Log("webview on_loaded");
			}
			else if (lines[0].CompareTo("on_error") == 0)
			{
				// エラー発生
				Debug.Log("webview on_error");

				// エラー表示ページを起動
				string local_url = "errors/errors_help.html";
				// On error, a page bundled with the Android assets is shown instead of the remote
				// page.
				local_url = System.IO.Path.Combine("file:///android_asset", local_url);
				WebViewCtrl.LoadHTML(local_url);
			}
			else if (lines.Length >= 2 && lines[0].CompareTo("on_jump") == 0)
			{
				// 画面遷移

				// scene取得
				string next_scene_name = "Assets/Scenes/" + lines[1] + ".unity";

				// Only names listed in Const.SCENE_LEVELS are accepted. An unknown scene leaves
				// ChangeSceneName unchanged, so the view stays open.
				foreach (string s in Const.SCENE_LEVELS)
				{
					if (s.CompareTo(next_scene_name) == 0)
					{
						// 一致するシーンがいるか確認
						ChangeSceneName = lines[1];
						break;
					}
				}
			}
			else if(lines.Length >= 2 && lines[0].CompareTo("on_browse") == 0)
			{
				// ブラウザ起動
				Application.OpenURL(lines[1]);
			}

		});

		yield return 1;

		// 余白設定
		Vector3 margin_guide = new Vector3(-203, 132, 0);			// 端までの余白位置
		// The world point (-203, 132) marks the view's corner on screen. The same x and y
		// distances are used as margins on opposite sides, so the view is centred.
		Vector3 tmp_vec = Camera.main.WorldToScreenPoint(margin_guide);
		// WEBビューの余白を設定する。
		int mx = (int)(Screen.width - tmp_vec.x);
		int my = (int)(Screen.height - tmp_vec.y);

		// 表示位置を設定する。
		WebViewCtrl.SetMargins(mx, my, mx, my);

		yield return 1;

		// URLロード
		string html_url = Const.HOUND_STATIC_URL + "/" + url + "?r=" + UnityEngine.Random.Range(0, 0xffff);
		// UnityEngine.Random.Range with ints excludes the upper bound, so r runs from 0 to 65534
		// and changes the URL on each load.
		Debug.Log("HTML load : " + html_url);
		WebViewCtrl.LoadURL(html_url);

		yield return 1;

		// ループ
		bool is_webview_cancel = false;
		bool is_webview_shown = false;
		while (is_webview_cancel == false)
		{
			if (is_webview_shown == false && is_webview_ready == true)
			{
				// ローディングを閉じる
				Loading.SetActive(false);

				// WEBビューを表示
				WebViewCtrl.SetVisibility(true);
			}

			GameObject clk = Clicker.Get();
			if (clk == BtnCancel)
			{
				is_webview_cancel = true;
				break;
			}

			// シーン移動があるか確認
			if (ChangeSceneName != null) break;

			yield return 1;
		}

		// WEBビュー閉じる
		WebViewCtrl.SetVisibility(false);

		// ゴーム閉じるアニメション再生
		Anim.Play("Window_zoom_out");

		// アニメ終了まで待つ
		yield return new WaitForSeconds(0.5f);

		// WEB表示を閉じる
		WebViewBase.SetActive(false);

		// 背境黒もわしを閉じる
		BlackOut.SetActive(false);

		// コンポーネント破棄
		gameObject.SetActive(false);

		AppLifecycleComponent.SetBackKeyEnable(true);

		// シーン移動
		if (ChangeSceneName != null)
		{
			GameObject script = GameObject.Find("Script");
			if (script)
			{
				// シーン移動
				script.GetComponent<SceneBase>().PerformSceneChange(ChangeSceneName, true, true);
			}
		}

		_IsUsing = false;
	}

	/// <summary>
	/// Determines whether this instance is using.
	/// </summary>
	/// <returns><c>true</c> if this instance is using; otherwise, <c>false</c>.</returns>
	public bool IsUsing()
	{
		return _IsUsing;
	}

}
