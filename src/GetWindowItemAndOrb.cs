/*
 * Drives one reward row: an item or orb icon, a count, one of four ribbons and a button. SetAll
 * caches the OrbController from bonus_orb, so it must run before SetIcon is called on its own.
 * Update detects taps on the button with a raycast and forwards them by SendMessage to the target
 * and method given to SetOnButton.
 */
using UnityEngine;

public class GetWindowItemAndOrb : MonoBehaviour {

	public GameObject ribbon;
	public GameObject ribbon_invite;
	public GameObject ribbon_buddy;
	public GameObject ribbon_friend;
	public GameObject bonus_orb;
	public GameObject name_text;
	public GameObject num_text;
	public GameObject button;
	public GameObject quest_bonus;
	public GameObject bonus_gem_top;
	public GameObject gem_num_text;

	private OrbController bonus_orb_script;
	private string onbutton_event = string.Empty;
	private GameObject on_button_gameobj;

	void Start()
	{
	}

	public GameObject GetButton()
	{
		return button;
	}

	public void SetAll(int item_id, int item_num)
	{
		bonus_orb_script = bonus_orb.GetComponent<OrbController>();
		SetIcon(item_id);
		SetNum(item_num);
	}

	public void InsertMessage(string message)
	{
		name_text.GetComponent<TextMesh>().text = message;
	}

	/// <summary>
	/// The orb controller is cleared first, then one of three cases applies. Ids below 100100
	/// create an ItemIcon under bonus_orb at 0.4 scale. Id 110000 shows the gem header and hides
	/// the count. Any other id goes to OrbController.Set.
	/// </summary>
	public void SetIcon(int item_id)
	{
		bonus_gem_top.SetActive(false);
		num_text.SetActive(true);

		bonus_orb_script.Clear();
		if(item_id < 100100)
		{
			ItemIcon item = new ItemIcon(item_id);
			item.serParent(bonus_orb);
			item.setScale(new Vector3(0.4f, 0.4f, 0.4f));
			item.setPos(new Vector3(8f,-8f, 0.2f));
			item.setItem(item_id);
			item.InactiveSelfActiceFlame();

		}
		else if( item_id == 110000 )
		{
			bonus_gem_top.SetActive(true);
			num_text.SetActive(false);
		}
		else
		{
			bonus_orb_script.Set(item_id);
		}
	}

	public void SetName(int item_id)
	{
	}

	public void SetNum(int item_num)
	{
		// Both texts are set so that whichever one is visible shows the count. Example: 5 gives
		// "×5" and "5".
		num_text.GetComponent<TextMesh>().text = "×"+item_num;
		gem_num_text.GetComponent<TextMesh>().text = string.Empty+item_num;
	}


	public void SetOnButton(GameObject target_gameobj, string method_name)
	{
		on_button_gameobj = target_gameobj;
		onbutton_event = method_name;
	}

	void Update () {

		// onbutton_event starts as an empty string rather than null, so in practice only a missing
		// target stops the check.
		if(on_button_gameobj == null || onbutton_event == null) return;

		// The tap is taken on release, and only the first collider hit counts, so any collider in
		// front of the button takes the tap.
		if(Input.GetMouseButtonUp(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray,out hit))
			{
				GameObject selectedGameObject = hit.collider.gameObject;
				if(selectedGameObject == button)
				{
					on_button_gameobj.SendMessage(onbutton_event);
				}
			}
		}
	}

	/// <summary>
	/// Each ribbon setter leaves at most one ribbon visible: the chosen one takes the flag and the
	/// other three are turned off.
	/// </summary>
	public void SetActiveRibbon(bool flag)
	{
		ribbon.SetActive(flag);
		ribbon_invite.SetActive(false);
		ribbon_buddy.SetActive(false);
		ribbon_friend.SetActive(false);
	}
	public void SetActiveRibbonInvite(bool flag)
	{
		ribbon.SetActive(false);
		ribbon_invite.SetActive(flag);
		ribbon_buddy.SetActive(false);
		ribbon_friend.SetActive(false);
	}
	public void SetActiveRibbonBuddy(bool flag)
	{
		ribbon.SetActive(false);
		ribbon_invite.SetActive(false);
		ribbon_buddy.SetActive(flag);
		ribbon_friend.SetActive(false);
	}
	public void SetActiveRibbonFriend(bool flag)
	{
		ribbon.SetActive(false);
		ribbon_invite.SetActive(false);
		ribbon_buddy.SetActive(false);
		ribbon_friend.SetActive(flag);
	}
	public void SetInActiveRibbonAll()
	{
		ribbon.SetActive(false);
		ribbon_invite.SetActive(false);
		ribbon_buddy.SetActive(false);
		ribbon_friend.SetActive(false);
	}

	public void SetActiveButton(bool flag)
	{
		button.SetActive(flag);
	}
	public void SetActiveQuestBonus(bool flag)
	{
		quest_bonus.SetActive(flag);
	}
}
