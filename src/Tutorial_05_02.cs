/*
 * Places tutorial arrows on the equipment detail screen and advances the shared Tutorial.Status as
 * the player opens and closes ItemDetail. Start handles the entry statuses NO_05_01 and NO_05_04,
 * and Update reacts to later statuses each frame. ArrowSetFinFlag makes sure the last arrow is
 * placed only once after the detail closes.
 */
using UnityEngine;

public class Tutorial_05_02 : SceneBase {
    // TOPメニュー
    public GameObject TopMenuObject;
    private TopMenu TopMenuScript;

    // 武具詳細
    public GameObject ItemDetail;

    // チュートリアルオブジェクト
    private GameObject TutorialObject;
    private Tutorial TutorialScript;
    private GameObject TutorialWindow;

    // 判定系フラグ
    private bool ArrowSetFinFlag = true;

    // チュートリアルが開始しているかチェック
    protected override void Awake()
    {
        base.Awake();

        if (Player.IsTutorialEnd())
        {
            gameObject.SetActive(false);
        }
    }

	// Use this for initialization
	private void Start () {
        // チュートリアルオブジェクト取得
        TutorialObject = GameObject.Find("TutorialObject");
        TutorialScript = TutorialObject.GetComponent<Tutorial>();

        // TOPメニュー
        TopMenuScript = TopMenuObject.GetComponent<TopMenu>();
        TopMenuScript.Active(false);

        // 最初のテンプレート：矢印
        if (Tutorial.Status == TutorialStatus.NO_05_01)
        {
            // The two checks run in sequence, so a status advanced by the first one is then tested
            // by the second.
            TutorialScript.Arrow(180, 20, 2, 1f);

            Tutorial.Status++;
        }

        // 最初のテンプレート：矢印
        if (Tutorial.Status == TutorialStatus.NO_05_04)
        {
            TutorialScript.Arrow(80, 20, 2, 1f);

            Tutorial.Status++;
        }

        // 判定系フラグ初期化
        ArrowSetFinFlag = true;
	}

	// Update is called once per frame
    private void Update()
    {
        if (Tutorial.Status == TutorialStatus.END)
        {
            return;
        }

        // テンプレート切替：メニュー詳細
        // 矢印
        if (Tutorial.Status == TutorialStatus.NO_05_02 && ItemDetail.activeSelf)
        {
            // Status advances at once, so this arrow is set only once.
            TutorialScript.Arrow(-40, -70, 3, 0.5f);

            Tutorial.Status++;
        }

        // テンプレート切替：武器詳細
        // 矢印
        else if (Tutorial.Status == TutorialStatus.NO_05_05 && ItemDetail.activeSelf)
        {
            TutorialScript.Arrow(-40, -70, 3, 0.5f);

            Tutorial.Status++;
            // Arms the one-shot arrow below, which is placed when the detail closes again.
            ArrowSetFinFlag = false;
        }

        // テンプレート切替：武器
        // 矢印
        else if (Tutorial.Status == TutorialStatus.NO_05_06 && !ArrowSetFinFlag && !ItemDetail.activeSelf)
        {
            TutorialScript.Arrow(-100, 100, 0, 0.5f);
            // Set to true so the arrow is not placed again each frame while the detail stays
            // closed.
            ArrowSetFinFlag = true;
        }
    }
}
