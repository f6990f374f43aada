/*
 * Drives a tutorial dialogue overlay. Message picks text from the fixed MessageData table. Update
 * waits MESSAGE_WAIT_FRAME frames, reveals the text one character per frame, then shows a blinking
 * button. A click on MessageFrame either completes the text at once or, if it is already complete,
 * plays sound 24 and sets the static isTouch flag. Npc, Arrow and DelArrow show or hide the NPC
 * window and a pointing arrow. Most state is static, so it is shared across instances, and Awake
 * keeps the object alive across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour {
	/// <summary>
	/// Indexed by the num passed to Message; an index outside its 24 entries throws.
	/// </summary>
	private static readonly string[] MessageData = {
		"よく来たな。私は北方旅団長の”フェリクス”だ。\nキミのような本国からきた兵士の教育係だ。",
		"我々の任務は、悪しき神の力を宿した魔導書（グリモア）を一冊でも\n多く見つけ、本国に持ち帰ることだ。",
		"他国もグリモアを入手するため、精鋭をこの地に送りこんでいる。\n決しておくれを取るなよ。",
		"まずは”クエスト”をやってみるのだ。\n青い矢印に従って操作すれば、簡単に達成できるはずだ。",
		"よし、クエストに成功したな。ActionPoint（AP）がある限り、\nクエスト実行が可能だ。ポイントは時間と共に回復するぞ。",
		"どうやら、クエストで防具を入手したようだな。\n持っているだけでは意味がない。装備してみろ。",
		"装備できたようだな。\n少しはましな格好になったじゃないか。",
		"よし、もう一度クエストを実行だ！",
		"Goldを入手したようだな。Goldがあると武器を強化できるぞ。",
		"強化すると武器のランクが上がり、スキルが解放されることがある。\nスキル名をタップすると、スキル情報が確認できるぞ。",
		"Goldを注ぎこめば、より成長することも覚えておくがいい。\nでは、最後にもう一度クエストを実行してみてくれ",
		"どうやら、ボスが現れたようだな。\nこいつはかなりの強敵だ。今回は私達が共に戦おう。",
		"バディ、フレンドがいれば、ボス戦に参戦してもらうことも可能だ。\n今回は、私の部下を呼んでおいた。では、いくぞ！！",
		"強敵だったが、われわれの敵ではなかったな。\n次からは一人でたおせるよう、腕を上げろよ。",
		"これで私の指導は終わりだ。\nクエストをくり返して、一冊でも多くのグリモアを入手するのだ。",
		"グリモアは強力な武器を生み出す魔導書とも、\n持ち主にこの世ならざる力をあたえる禁書ともいわれている。",
		"この力が他の国にわたることは、我が国の存亡にかかわる。\n決して他国にはわたすなよ。",
		"ショップに緑のグリモアを用意しておいた。",
		"出発前に、今、手に入れたグリーンオーブを使って防具を手に入れよ。",
		"それとこれは私からのたむけだ。",
		"これを使えば、より高性能な装備が手に入る\nレッドグリモアを使うことができるぞ",
		"データロードを開始したぞ",
		"装備品を生み出すホワイトグリモアを用意した。\nロード中、装備の充実をはかるのだ！",
		"装備を整えたら、クエストへと旅立つのだ",
	};
	
	/// <summary>
	/// Arrow directions, which _Arrow maps to Z rotations of 0, 90, 270 and 180 degrees in this
	/// order.
	/// </summary>
	public const int ARROW_RIGHT_UP		= 0;
	public const int ARROW_RIGHT_DOWN	= 1;
	public const int ARROW_LEFT_UP		= 2;
	public const int ARROW_LEFT_DOWN	= 3;

	public GameObject TutorialNpc;
	public GameObject TutorialBlackOut;

	public static TutorialStatus Status = TutorialStatus.NO_01_01;
	public static bool isTouch = false;
	public static bool IsBossStandby = false;

	private SoundSe SePlay;
	private const int MESSAGE_WAIT_FRAME = 10;
	public GameObject TutorialArrow;
	public GameObject MessageTop;
	public GameObject MessageFrame;
	public GameObject MessageText;
	public GameObject MessageBtn;
	/// <summary>
	/// Shared between a pending _Arrow delay and DelArrow, so DelArrow can cancel an arrow that has
	/// not appeared yet.
	/// </summary>
	private static bool IsArrowOn = false;

	private static List<string> TipsLst = new List<string>();
	private static int TipsIdx = 0;
	
	/// <summary>
	/// MessageSrc holds the full text still being revealed and is null once it is fully shown.
	/// MessageWait counts the frames left before the reveal starts.
	/// </summary>
	private static int MessageWait = 0;
	private static string MessageSrc = null;
	
	/// <summary>
	/// Tipsデータ作成
	/// </summary>
	public static void SetTipsData(string src)
	{
		// Splits on commas, trims each entry and drops empty ones, replacing the previous list.
		var split_lst = src.Split(","[0]);
		TipsLst.Clear();
		for(var i = 0; i < split_lst.Length; ++i)
		{
			var tmp = split_lst[i].Trim();
			if(tmp.Length <= 0)
			{
				continue;
			}
			TipsLst.Add(tmp);
		}
	}
	
	/// <summary>
	/// Tips情報取得
	/// </summary>
	public static string GetTips()
	{
		if(TipsLst.Count <= 0)
		{
			return string.Empty;
		}

		// Random.Range with int bounds excludes the upper bound, so rnd falls between 0 and
		// Count-2. Bumping it by one when it matches the last pick avoids an immediate repeat:
		// with 3 tips and last index 1, a roll of 1 becomes 2. The modulo keeps the stored index
		// usable as a list position.
		var rnd = Random.Range(0, TipsLst.Count - 1);
		if(rnd == TipsIdx)
		{
			rnd += 1;
		}
		TipsIdx = rnd;
		
		return TipsLst[TipsIdx % TipsLst.Count];
	}
	
	// Use this for initialization
	void Awake ()
	{
		Debug.Log("TUTORIAL:" + Player.Tutorial);
		// When the tutorial is already finished, the object is switched off before
		// DontDestroyOnLoad is reached.
		if(Player.IsTutorialEnd(false))
		{
			gameObject.SetActive(false);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start ()
	{
		SePlay = GameObject.Find("GameSe").GetSafeComponent<SoundSe>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(MessageSrc != null)
		{
			if(MessageWait > 0)
			{
				MessageWait -= 1;
			}
			else
			{
				// Typewriter step. The shown text grows by one character of MessageSrc each frame
				// until the lengths match, then the button appears and MessageSrc is cleared.
				var num = MessageText.GetSafeComponent<TextMesh>().text.Length;
				if(num < MessageSrc.Length)
				{
					MessageText.GetSafeComponent<TextMesh>().text = MessageSrc.Substring(0, num + 1);
				}
				else
				{
					MessageBtn.SetActive(true);
					MessageBtn.animation.Play("Message_button_blink");
					MessageSrc = null;
				}
			}
		}
		
		var clicker = Clicker.Get();
		if(clicker == null)
		{
			return;
		}
		
		if(clicker == MessageFrame)
		{
			var num = MessageText.GetSafeComponent<TextMesh>().text.Length;
			// A click while the text is still revealing shows it whole. A click after that counts
			// as a touch.
			if((MessageSrc != null) && (num < MessageSrc.Length))
			{
				MessageBtn.SetActive(true);
				MessageBtn.animation.Play("Message_button_blink");
				MessageText.GetSafeComponent<TextMesh>().text = MessageSrc;
				MessageSrc = null;
			}
			else
			{
				try
				{
					SePlay.Play(24);
				}
				catch
				{
					// Looks up GameSe again and retries once; a second failure is not caught.
					SePlay = GameObject.Find("GameSe").GetSafeComponent<SoundSe>();
					SePlay.Play(24);
				}
				isTouch = true;
			}
		}
	}
	
	public void Message(int num)
	{
		if(!TutorialNpc.activeSelf)
		{
			TutorialNpc.SetActive(true);
			TutorialBlackOut.SetActive(true);
		}
		if(!MessageTop.activeSelf)
		{
			MessageTop.SetActive(true);
		}
		
		// Resetting the wait and clearing the text makes Update restart the reveal from the first
		// character after the delay.
		MessageWait = MESSAGE_WAIT_FRAME;
		
		MessageBtn.SetActive(false);
		MessageSrc = MessageData[num];
		
		MessageText.GetSafeComponent<TextMesh>().text = string.Empty;
	}
	
	public void Npc(bool flag)
	{
		TutorialNpc.SetActive(flag);
		TutorialBlackOut.SetActive(flag);
		MessageTop.SetActive(flag);
		// The arrow is hidden whether the window opens or closes.
		TutorialArrow.SetActive(false);
		
		if(flag)
		{
			TutorialNpc.animation.Play("Window_zoom_in");
			MessageTop.animation.Play("Window_zoom_in");
		}
		else
		{
			TutorialNpc.animation.Play("Window_zoom_out");
			MessageTop.animation.Play("Window_zoom_out");
		}
	}
	
	public void Arrow(float x, float y, int direction, float delay)
	{
		StartCoroutine(_Arrow(x, y, direction, delay));
	}
	private IEnumerator _Arrow(float x, float y, int direction, float delay)
	{
		IsArrowOn = true;
		TutorialArrow.SetActive(false);
		// IsArrowOn is set before the wait, so a DelArrow call during the delay keeps the arrow
		// hidden. Position and rotation are still applied after the delay.
		yield return new WaitForSeconds(delay);
		if(IsArrowOn)
		{
			TutorialArrow.SetActive(true);
		}
		TutorialArrow.transform.position = new Vector3(x, y, 101);
		// A direction outside the four constants keeps the arrow's previous rotation.
		switch(direction)
		{
		case ARROW_RIGHT_UP:
			Debug.Log("RIGHT_UP");
			TutorialArrow.transform.rotation = Quaternion.Euler(0, 0, 0);
			break;
		case ARROW_RIGHT_DOWN:
			Debug.Log("RIGHT_DOWN");
			TutorialArrow.transform.rotation = Quaternion.Euler(0, 0, 90);
			break;
		case ARROW_LEFT_UP:
			Debug.Log("LEFT_UP");
			TutorialArrow.transform.rotation = Quaternion.Euler(0, 0, 270);
			break;
		case ARROW_LEFT_DOWN:
			Debug.Log("LEFT_DOWN");
			TutorialArrow.transform.rotation = Quaternion.Euler(0, 0, 180);
			break;
		}
	}
	public void DelArrow()
	{
		IsArrowOn = false;
		if(TutorialArrow.activeSelf)
		{
			TutorialArrow.SetActive(false);
		}
	}
}
